using UnityEngine;

public class ButtonPauseMenuBack : MonoBehaviour 
{	
	void OnClick()
	{
		// Leaves the game scene for the Intro scene and resumes time, as ClosePauseMenu does.
		Time.timeScale = 1.0f;
		Application.LoadLevel("Intro"); 
	}
}
