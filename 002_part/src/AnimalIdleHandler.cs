/*
 * Cycles an object's idle animations. Start collects every animation state whose name contains
 * "Idle" into a list and keeps one whose name contains "Pause"; pausing is switched off when there
 * is no such clip. StartIdle sets isIdling and calls ChangeIdle, which stops the current clip and
 * either plays the pause clip for a few seconds through AddPauseCR or goes straight to
 * ChangeIdleNow. ChangeIdleNow picks and plays an idle clip, then uses Invoke to call ChangeIdle
 * again when that clip ends, which keeps the loop going. StopIdle ends the loop by stopping the
 * clip, the coroutine and the pending Invoke.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimalIdleHandler : MonoBehaviour {
	public bool startRandomFrame = false;
	public bool usePause = true;
	
	private bool isIdling = false;
	
	private int numberOfIdles = 0;
	private int currentIdle = 0;
	
	private List<AnimationClip> animList;
	
	private AnimationClip pauseAnimation;
	
	private void Start () {
		animList = new List<AnimationClip>();
		
		if (gameObject.GetComponent<Animation>()) {
			foreach (AnimationState state in gameObject.GetComponent<Animation>()) {
				if (state.name.IndexOf("Idle") >= 0) {
					numberOfIdles++;
					animList.Add(state.clip);
				}
				// A state whose name contains both words lands in both places, and if several
				// contain "Pause" the last one found wins.
				if (state.name.IndexOf("Pause") >= 0) 
				{
					pauseAnimation = state.clip;
				}
				
			}
			if (pauseAnimation == null) { usePause = false; }
		}
		StartIdle();
	}

	public void StartIdle () {
		isIdling = true;	
		ChangeIdle();
	}
	private void ChangeIdle () {
		// With no idle clips nothing is played, but isIdling stays true after StartIdle.
		if (numberOfIdles <= 0) { return; }
		if (isIdling == false) { return; }
		
		if (gameObject.GetComponent<Animation>()) {
			// StopIdle clears isIdling, and ChangeIdleNow sets it again once a clip is playing.
			StopIdle();
			if(usePause)
			{
				StartCoroutine(AddPauseCR());
			}
			else
			{
				ChangeIdleNow();
			}
		}
	}
	
	private void ChangeIdleNow()
	{
		if (gameObject.GetComponent<Animation>()) {
			StopIdle();
			
			// The int overload of Random.Range excludes its maximum, so this gives 1 to 100 and
			// the first idle clip gets a 60% chance. With three idles and a chance of 75, Range(2,
			// 4) picks clip 2 or 3, each 20% overall.
			int chance = Random.Range(1, 101);
			if (chance <= 60 || numberOfIdles < 2) {
				currentIdle = 1;
			} else {
				currentIdle = Random.Range(2, numberOfIdles + 1);
			}
			// currentIdle counts from 1, so the list index is one less.
			gameObject.GetComponent<Animation>().clip = animList[currentIdle - 1];
			
			float randomTime = 0.0f;
			// Only the first clip played starts at a random point, because the flag is cleared
			// afterwards.
			if (startRandomFrame) {
				randomTime = Random.Range(0.0f ,gameObject.GetComponent<Animation> ().clip.length);
				gameObject.GetComponent<Animation>()[animList[currentIdle - 1].name].time = randomTime; 
				startRandomFrame = false;
			}
			gameObject.GetComponent<Animation>().Play();
			isIdling = true;
			// The delay is the time left in the clip: a 4 s clip started at 1.5 s changes after
			// 2.5 s.
			Invoke("ChangeIdle", gameObject.GetComponent<Animation>().clip.length - randomTime);
		}
	}
	
	private IEnumerator AddPauseCR()
	{
		// Whole seconds from 1 to 6, since the maximum is excluded.
		int randomValue=Random.Range(1,7);
		if(gameObject.GetComponent<Animation>()!=null && pauseAnimation!=null)
		{
			gameObject.GetComponent<Animation>().clip = pauseAnimation;
			gameObject.GetComponent<Animation>().Play();
		}
		yield return new WaitForSeconds(randomValue);
		ChangeIdleNow();
	}
	
	public void StopIdle () {
		if (gameObject.GetComponent<Animation>()) {
			gameObject.GetComponent<Animation>().Stop();
		}
		// A running pause or a scheduled change would start the next idle clip.
		StopAllCoroutines();
		CancelInvoke("ChangeIdle");
		isIdling = false;
	}
}
