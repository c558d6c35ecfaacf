/*
 * Moves the object forward at speed units per second and, once past warpDistance from its start,
 * returns it there with x randomly shifted.
 */
using UnityEngine;

[System.Serializable]
public class Gostraight : MonoBehaviour {
	public float speed = 30.0f;
	public float xoffset;
	public float warpDistance = 100;
	private Vector3 startLocation;

	// Use this for initialization
	public void Start () 
	{
		startLocation = transform.position;
	}
	
	// Update is called once per frame
	public void LateUpdate () 
	{
					transform.Translate(new Vector3(0,0,speed * Time.deltaTime));
		
		if (Vector3.Distance(startLocation, transform.position) > warpDistance)
		{
			transform.position = startLocation;
			// The offset spans -xoffset/2 to xoffset/2, e.g. xoffset 10 gives -5 to 5.
			float x = transform.position.x + (Random.Range(0,xoffset)-xoffset/2);
			Vector3 tmpvector3 = transform.position;
			tmpvector3.x = x;
			transform.position = tmpvector3;
		}

	}
}
