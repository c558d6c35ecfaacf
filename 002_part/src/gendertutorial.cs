/*
 * Plays tutorial voice-overs. At step 0, start initializes the globals and plays the welcome.
 * Clicks replay the welcome on steps 0 and 1 and the name-entry prompt on any other step.
 */
using UnityEngine;

public class GenderTutorial : MonoBehaviour {
    public int nextStep;

    private void Start () {
        if (nextStep == 0) {
            Globals.Initialize();
            TriggerWelcome();
        }
	}
	
	public void TriggerWelcome () {
        Globals.VoiceOverHandler.SetVoiceOver(238, true);
	}
    
    public void TriggerNameEntry () {
        Globals.VoiceOverHandler.SetVoiceOver(239, true);
	}
    
    private void OnClick(){
        if (nextStep == 0 || nextStep == 1) {
            TriggerWelcome();
        }else {
            TriggerNameEntry();
        }
    }
}
