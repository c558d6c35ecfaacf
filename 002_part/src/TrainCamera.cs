/*
 * Each physics step, moves the camera 15% of the way toward a point Distance behind the target,
 * tilted by Angle about the target's x axis, and turns it to face the target.
 */
using UnityEngine;

public class TrainCamera : MonoBehaviour {
	public Transform Target;
	public float Distance;
	public float Angle;
	
	private Quaternion q;
	
	void Start () {
		q = Quaternion.Euler (new Vector3(Angle, 0, 0));
	}
	
	void FixedUpdate () {
		transform.position = Vector3.Lerp(transform.position, Target.transform.position +
			Target.transform.rotation*q*Vector3.back*Distance, 0.15f);
		transform.LookAt (Target.transform.position);
	}
}
