/*
 * Moves the head items under the head bone once at start, when a head bone is set.
 */
using UnityEngine;

public class AvatarAnimateHats : MonoBehaviour {
	
	public GameObject headBone;
	public GameObject headItems;

	void Start () {
		if(headBone) {
			headItems.transform.parent = headBone.transform;
		}
	}
}
