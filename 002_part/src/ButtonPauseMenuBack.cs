using UnityEngine;

public class ButtonPauseMenuBack : MonoBehaviour 
{	
	void OnClick()
	{
		// Leaves the game scene for the Intro scene.
		Application.LoadLevel("Intro"); 
	}
}
