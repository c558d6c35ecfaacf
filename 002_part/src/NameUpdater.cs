using UnityEngine;

public class NameUpdater : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		Globals.Initialize ();
		
		UILabel theLabel = GetComponent<UILabel>();
		if(theLabel != null) {
			// Read once at Start; an empty string when the profile has no name.
			theLabel.text = PlayerPrefs.GetString(FirstVars.currentProfile + "AvatarName", string.Empty);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
