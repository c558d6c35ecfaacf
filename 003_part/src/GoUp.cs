/*
 * Plays a rising effect: once Play starts it, each frame adds accelerate to the upward speed and
 * moves the object up in local space. A UILabel's alpha also fades. Collision with an object named
 * Sprinter_addons, or enabling with playOnActive, starts the effect. Stop freezes the effect in
 * place, and ResetObject restores the stored position and colour.
 */
using System;
using UnityEngine;

[Serializable]
public class GoUp : MonoBehaviour {
	public float speed = 10f;
	public float accelerate = 2f;
	public bool playOnActive;
	public string objectType = "UILabel";
	Color defaultColor;
	bool triggerEffect = false;
	Vector3 originalPosition;
	float currentSpeed;

	public virtual void Start() {
	}

	public virtual void Update() {
		if(triggerEffect==true){
			switch (objectType){
				case "UILabel":
					// The fade is per frame, not per second: after 60 frames, alpha is 0.98^60 ≈
					// 0.30 of its start.
					float a = (((UILabel)(GetComponent(typeof(UILabel)))).color.a*0.98f);
					Color c = ((UILabel)(GetComponent(typeof(UILabel)))).color;
					{
						c.a = a;
						((UILabel)(GetComponent(typeof(UILabel)))).color = c;
					}
					break;
				case "Star":
					break;
			}
			// Acceleration is also added per frame, so the rise gets faster at higher frame rates.
			currentSpeed += accelerate;
			float y = ((transform.localPosition).y + currentSpeed*Time.deltaTime);
			{
				Vector3 tmppos = transform.localPosition;{
					tmppos.y = y;
					transform.localPosition = tmppos;
				}
			}
		}
	}

	public virtual void OnTriggerEnter(Collider other) {
		if(other.gameObject.name=="Sprinter_addons")Play();
	}

	public virtual void Play() {
		// A Play while the effect runs keeps the start point and colour the first one stored.
		bool replay = triggerEffect;
		triggerEffect = true;	
		if (!replay) originalPosition = transform.localPosition;
		// A replay restarts from base speed but continues from the current height.
		currentSpeed = speed;
		switch (objectType){
			case "UILabel":
				if (!replay) defaultColor = ((UILabel)(GetComponent(typeof(UILabel)))).color;
				break;
			case "Star":
				ParticleSystem psys = null;
				psys = (ParticleSystem)(GetComponentInChildren(typeof(ParticleSystem)));
				if(psys)psys.Play();
				// Missing volume keys default to 0.5.
				float sfxVolume = PlayerPrefs.GetFloat(FirstVars.currentProfile + "SFXVolume",0.5f);
				GetComponent<AudioSource>().volume = sfxVolume;
				GetComponent<AudioSource>().Play();
				break;
		}
	}

	public virtual void Stop() {
		// Because this clears the flag, disabling a stopped effect later does not move it back.
		triggerEffect = false;
		currentSpeed = 0f;
	}

	public virtual void ResetObject() {
		triggerEffect = false;
		transform.localPosition = originalPosition;
		currentSpeed = 0f;
		switch (objectType){
			case "UILabel":
				((UILabel)(GetComponent(typeof(UILabel)))).color = defaultColor;
				break;
			case "Star":
				break;
			default :
				break;
		}
	}

	/// <summary>
	/// Resetting on disable lets playOnActive replay from the original place next time; an effect
	/// that never ran has nothing to reset.
	/// </summary>
	public virtual void OnDisable() {
		if (triggerEffect) ResetObject();
	}

	public virtual void OnEnable() {
		if(playOnActive)Play();
	}

	public virtual void Main() {
	}
}
