/*
 * Binds one option slider to stored profile preferences. Start loads the stored value into the
 * slider, or 0.5 if none is stored, and only then sets initialized. Before that point, change
 * callbacks neither save nor apply anything. Music volume is applied straight to the GameMusic
 * AudioSource. SFX and voice volumes are mapped to decibels on the audio mixer.
 */
using System;
using UnityEngine;
using AudioMixer = UnityEngine.Audio.AudioMixer;

[Serializable]
public class OptionsManager : MonoBehaviour {
	public string option;
	public AudioMixer audioMixer;
	bool initialized;

	public virtual void Start() {
		UISlider slider = null;
		if (!(string.IsNullOrEmpty(option))) {
			switch(option) {
				case "MusicVolume":
				case "SFXVolume":
				case "VoiceVolume":
					slider = (UISlider)(GetComponent(typeof(UISlider)));
					if(slider){
						if(PlayerPrefs.HasKey(FirstVars.currentProfile + option)){
							slider.sliderValue = PlayerPrefs.GetFloat(FirstVars.currentProfile + option);
						} else {
							slider.sliderValue = 0.5f;
						}
					}
					break;
				default:
					break;
			}
			// Set for any non-empty option, including ones without a slider branch. With an empty
			// option it stays false, and no handler ever acts.
			initialized = true;

		}
	}

	public virtual void OnMusicVolumeChange(float volume) {
		if(initialized){
			GameObject musicObject;
			musicObject = GameObject.Find("GameMusic");
			if(musicObject) musicObject.GetComponent<AudioSource>().volume = volume;
			if(!string.IsNullOrEmpty(option))PlayerPrefs.SetFloat(FirstVars.currentProfile + option,volume);
		}
	}

	public virtual void OnSFXVolumeChange(float volume) {
		if((!string.IsNullOrEmpty(option)) && initialized){
			PlayerPrefs.SetFloat(FirstVars.currentProfile + option,volume);
			if(volume == 0){
				audioMixer.SetFloat("SFXVolume",-80);
			} else{
				// Maps 0–1 linearly to -20–0 dB: 0.5 gives -10 dB and 1 gives 0 dB. Exactly 0
				// jumps to -80 so the sound goes silent instead of sitting at -20 dB.
				var sfxValue = (volume-1)*20;
				audioMixer.SetFloat("SFXVolume",sfxValue);
			}
		}
	}

	public virtual void OnVoiceVolumeChange(float volume) {
		if((!string.IsNullOrEmpty(option)) && initialized){
			PlayerPrefs.SetFloat(FirstVars.currentProfile + option,volume);
			if(volume == 0){
				audioMixer.SetFloat("VoiceVolume",-80);
			} else{
				// Same mapping as for SFX: 0.25 gives -15 dB, and 0 is forced to -80.
				var voiceValue = (volume-1)*20;
				audioMixer.SetFloat("VoiceVolume",voiceValue);
			}	
		}
	}
	public virtual void Main() {
	}
}
