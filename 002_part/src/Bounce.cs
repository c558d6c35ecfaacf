/*
 * Pushes the rigidbody upward by mag as an impulse at every collision.
 */
using UnityEngine;

public class Bounce : MonoBehaviour 
{
	public float mag=7;
	private void OnCollisionEnter(Collision col) 
	{
		GetComponent<Rigidbody>().AddForce(Vector3.up*mag, ForceMode.Impulse);
	}
}
