/*
 * Sets text on its own UILabel, found at Start; calls made before Start or without a label do
 * nothing.
 */
using UnityEngine;

public class UpdateStarInfo : MonoBehaviour
{
	private UILabel uilabelscript;
	
	// Use this for initialization
	void Start () {
		uilabelscript = transform.GetComponent<UILabel>();
	}
	
	public void UpdateLabel(string newText) {
		if(uilabelscript) {
			uilabelscript.text = newText;
		}
	}
}
