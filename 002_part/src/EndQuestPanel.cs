/*
 * Deactivates its own object the configured number of seconds after each time it is enabled.
 */
using UnityEngine;
using System.Collections;

public class EndQuestPanel : MonoBehaviour {
	public GameObject atmoSounds;
	public float duration = 5.0f;
	
	void Start () {
		OnEnable();
	}
	
	void OnEnable() {
		StartCoroutine(Waiter());
	}
	
	IEnumerator Waiter() {
		yield return new WaitForSeconds(duration);
		this.gameObject.SetActive(false);
	}
}
