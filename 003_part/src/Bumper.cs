/*
 * Places bumper prefabs beside a track piece on the sides where no track continues.
 * generateBumpers picks two sides from the piece's object name. Each side method probes a point
 * six units out with radius-1 spheres against the track and bumper layers, and spawns a bumper one
 * unit nearer only when both probes are empty.
 */
using UnityEngine;

[System.Serializable]
public class Bumper : MonoBehaviour {
	public LayerMask trackMask;
	public LayerMask bumperMask;
	public GameObject bumper;
	public GameObject cursor;
	/// <summary>
	/// This is the probe distance, and bumpers spawn at one unit less: 6 gives a probe at 6 units
	/// and a bumper at 5.
	/// </summary>
	private float bumperOffsetor = 6f;
	
	#region generateBumper
	public virtual void isTrackLeft() {
		Vector3 isTrackLeft = transform.position-new Vector3(bumperOffsetor,0,0);
		Vector3 newPosition = transform.position-new Vector3(bumperOffsetor-1,0,0);
		// The bumper-layer check stops a second bumper from spawning where one already sits.
		if(!Physics.CheckSphere(isTrackLeft, 1f, trackMask) && !Physics.CheckSphere(isTrackLeft, 1f, bumperMask)) {
			Instantiate (bumper, newPosition, Quaternion.identity);
		}
	}
	
	public virtual void isTrackRight() {
		Vector3 isTrackRight = transform.position-new Vector3(-bumperOffsetor,0,0);
		Vector3 newPosition = transform.position-new Vector3(-(bumperOffsetor-1),0,0);
		if(!Physics.CheckSphere(isTrackRight, 1f, trackMask) && !Physics.CheckSphere(isTrackRight, 1f, bumperMask)) {
			Instantiate (bumper, newPosition, Quaternion.Euler(0,180,0));
		}
	}
	
	public virtual void isTrackUp() {
		// Subtracting a negative z offset probes six units toward +z.
		Vector3 isTrackUp = transform.position-new Vector3(0,0,-bumperOffsetor);
		Vector3 newPosition = transform.position-new Vector3(0,0,-(bumperOffsetor-1));
		if(!Physics.CheckSphere(isTrackUp, 1f, trackMask) && !Physics.CheckSphere(isTrackUp, 1f, bumperMask)) {
			Instantiate (bumper, newPosition, Quaternion.Euler(0,90f,0));
		}
	}
	
	public virtual void isTrackDown() {
		Vector3 isTrackDown = transform.position-new Vector3(0,0,bumperOffsetor);
		Vector3 newPosition = transform.position-new Vector3(0,0,bumperOffsetor-1);
		if(!Physics.CheckSphere(isTrackDown, 1f, trackMask) && !Physics.CheckSphere(isTrackDown, 1f, bumperMask)) {
			Instantiate (bumper, newPosition, Quaternion.Euler(0,270f,0));
		}
	}
	#endregion
		
	public virtual void generateBumpers() {
		
		string trackName = gameObject.name;
		// Replace removes every match, so "TracksC1(Clone)" becomes "TracksC1", and names not
		// listed below spawn nothing.
		trackName = trackName.Replace("(Clone)", string.Empty).Replace("NR", string.Empty);
		
		if (trackName == "TracksC1")
		{
			isTrackLeft();
			isTrackUp();
		}
		else if (trackName == "TracksC2")
		{
			isTrackRight();
			isTrackDown();
		}
		else if (trackName == "TracksC3")
		{
			isTrackLeft();
			isTrackDown();
		}
		else if (trackName == "TracksC4")
		{
			isTrackRight();
			isTrackUp();
		}
		else if (trackName == "TracksH2")
		{
			isTrackLeft();
			isTrackRight();
		}
		else if (trackName == "TracksV")
		{
			isTrackUp();
			isTrackDown();
		}
	}
}
