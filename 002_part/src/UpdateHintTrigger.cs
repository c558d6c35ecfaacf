using UnityEngine;

public class UpdateHintTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// Instance is null after the manager is destroyed, e.g. while the game quits.
		var manager = UpdateHintManager.Instance;
		if (manager != null) manager.ShowDialog ();
	}
}
