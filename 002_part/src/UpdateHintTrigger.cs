using UnityEngine;

public class UpdateHintTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// Instance can be null after the manager is destroyed, which would make the next call
		// throw.
		var manager = UpdateHintManager.Instance;
		manager.ShowDialog ();
	}
}
