/*
 * On click, loads scene 0 once the tutorial is over, otherwise scene 1.
 */
using UnityEngine;

public class AvatarGoBack : MonoBehaviour {
	
	void Start () {
	
	}
	
	void OnClick () {
		if(FirstVars.tutorialOver) {
			Application.LoadLevel(0);
		}
		else {
			Application.LoadLevel(1);
		}
	}
}
