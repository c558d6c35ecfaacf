/*
 * Removes this bumper if track overlaps its spot, or if no track lies three units along its local
 * right.
 */
using UnityEngine;

[System.Serializable]
public class BumperBrain : MonoBehaviour {
	public LayerMask trackMask;
	
	public virtual void testBumper() {
		if(Physics.CheckSphere(transform.position, 1f, trackMask)) {
			Destroy(gameObject);
		}
		Vector3 testBumper = transform.position + transform.right*3;
		if(!Physics.CheckSphere(testBumper, 1f, trackMask)) {
			Destroy(gameObject);
		}
	}
}
