using UnityEngine;

[System.Serializable]
public class ChangeSkinColor : MonoBehaviour {
	public string skinName = "Skin";
	public Color skinColor;
	public Material skinMaterial;
	public Material newMaterial;
	public bool reloader;
	Vector3 originalScale;
	
	public virtual void Start () {
		originalScale = transform.localScale;
		
		//also, see if the color has been saved before, and use the saved value
		checkReloader();
	}
	
	public virtual void xMouseDown() {//only for around playercharacter and level name
		transform.localScale = originalScale*0.9f;
	}
	
	public virtual void xMouseStillDown() {//only for around playercharacter and level name
		transform.localScale = originalScale*0.9f;
	}
	
	public virtual void xMouseLeave() {
		transform.localScale = originalScale;
	}
	
	public virtual void xMouseOver() {
		transform.localScale = originalScale*1.1f;
	}
	
	public virtual void xMouseUp() {
		transform.localScale = originalScale;
		skinMaterial.color = skinColor;
				
		//save the current skin color in PlayerPrefs, which also uses Profile Name
		PlayerPrefs.SetFloat(FirstVars.currentProfile + skinName +"R", skinColor.r);
		PlayerPrefs.SetFloat(FirstVars.currentProfile + skinName +"G", skinColor.g);
		PlayerPrefs.SetFloat(FirstVars.currentProfile + skinName +"B", skinColor.b);
		PlayerPrefs.SetFloat(FirstVars.currentProfile + skinName +"A", skinColor.a);
	}
	
	public virtual void checkReloader() {
		// Only objects with reloader set apply the saved colour on Start.
		if(reloader == true) {
			Color colorV;
			// Keys are profile + skinName + channel, for example a profile "P1" gives "P1SkinR";
			// each missing key falls back to this object's skinColor.
			colorV.r = PlayerPrefs.GetFloat(FirstVars.currentProfile + skinName + "R", skinColor.r);
			colorV.g = PlayerPrefs.GetFloat(FirstVars.currentProfile + skinName + "G", skinColor.g);
			colorV.b = PlayerPrefs.GetFloat(FirstVars.currentProfile + skinName + "B", skinColor.b);
			colorV.a = PlayerPrefs.GetFloat(FirstVars.currentProfile + skinName + "A", skinColor.a);
			skinMaterial.color = colorV;
		}
	}
	
	public virtual void OnClick() {
		// Colour is applied and saved on click only for these five names; other skinName values do
		// nothing here.
		if (skinName == "Skin" || skinName == "Hair" || skinName == "Eyes" || skinName == "TrainEyes" || skinName == "TrainSkin")
		{
			skinMaterial.color = skinColor;
		
			//save the current skin color in PlayerPrefs, which also uses Profile Name
			PlayerPrefs.SetFloat(FirstVars.currentProfile + skinName +"R", skinColor.r);
			PlayerPrefs.SetFloat(FirstVars.currentProfile + skinName +"G", skinColor.g);
			PlayerPrefs.SetFloat(FirstVars.currentProfile + skinName +"B", skinColor.b);
			PlayerPrefs.SetFloat(FirstVars.currentProfile + skinName +"A", skinColor.a);
		}
	}
}
