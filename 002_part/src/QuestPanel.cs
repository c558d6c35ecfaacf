/*
 * While shown, blocks passenger jumping, shows the avatar matching the profile's gender and fills
 * in the current quest's title and description.
 */
using UnityEngine;

public class QuestPanel : MonoBehaviour
{
	public UILabel QuestTitle;
	public UILabel QuestDescription;
	public GameObject AvatarBoy;
	public GameObject AvatarGirl;
	public Camera TopCamera;
	
	// Use this for initialization
	void Start ()
	{
		OnEnable();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnEnable() {
		PassengerManager.canJump = false;
		// A missing Gender key reads as 2, so the boy avatar is the default.
		if(PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender", 2) == 2) {
			if(AvatarBoy) AvatarBoy.SetActive(true);
			if(AvatarGirl) AvatarGirl.SetActive(false);
		} else {
			if(AvatarBoy) AvatarBoy.SetActive(false);
			if(AvatarGirl) AvatarGirl.SetActive(true);
		}
		
		
		if(!FirstVars.tutorialOver || QuestManager.currentQuest == null) {
			// Any exception from the text lookup or an unassigned label is ignored.
			try {QuestDescription.text = CSVFile.GetText(214, null); } catch {}
			// TopCamera therefore gets Deactivate only when a quest is shown, while OnDisable
			// sends Activate either way.
			return;
		} else {
			QuestTitle.text = QuestManager.currentQuest.GetTitleText();
			string descText = QuestManager.currentQuest.GetDescriptionText();
			QuestDescription.text = descText;
		}
		
		if(TopCamera != null) {
			TopCamera.SendMessage("Deactivate");
		}
	}
	void OnDisable() {
		PassengerManager.canJump = true;
		if(TopCamera != null) {
			TopCamera.SendMessage("Activate");
		}
	}
}
