/*
 * Enlarges this marker by scale when its parent's name is a station of the current quest; the
 * check runs only when the marker becomes visible to a camera.
 */
using UnityEngine;

public class StationMinimapUpdater : MonoBehaviour {
	
	private Vector3 defaultScale;
	public float scale = 1.5f;
	
	void Awake() {
		defaultScale = this.transform.localScale;
	}
	
	// Use this for initialization
	void Start () {	
	}
	
	void OnBecameVisible() {
		if(QuestManager.currentQuest != null && QuestManager.currentQuest.HasStation(transform.parent.gameObject.name)) {
			this.transform.localScale = defaultScale * scale;
		} else {
			this.transform.localScale = defaultScale;
		}
	}
}
