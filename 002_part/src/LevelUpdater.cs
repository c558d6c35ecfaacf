/*
 * Writes the current level into a TextMesh and a UILabel on the same object each frame. It
 * activates levelUp whenever the level differs from the value seen last, starting from the level
 * at Start.
 */
using UnityEngine;

public class LevelUpdater : MonoBehaviour
{
	public GameObject levelUp;
	private int oldLevel;

	// Use this for initialization
	void Start ()
	{
		Globals.Initialize ();
		oldLevel = Globals.currentLevel;
	}
	
	// Update is called once per frame
	void Update ()
	{
		TextMesh textMesh = GetComponent<TextMesh>();
		if(textMesh != null) {
			textMesh.text = Globals.currentLevel.ToString();
		}
		UILabel label = GetComponent<UILabel>();
		if(label != null) {
			label.text = Globals.currentLevel.ToString();
		}
		if(oldLevel != Globals.currentLevel) {
			if(levelUp) {
				levelUp.SetActive(true);
			}
			oldLevel = Globals.currentLevel;
		}
	}
}
