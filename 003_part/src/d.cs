/*
 * Reports whether an object named Sprinter_addons is inside this trigger, and CanRemoveTrack
 * returns false while it is.
 */
using UnityEngine;

[System.Serializable]
public class d : MonoBehaviour {
	/// <summary>
	/// Starts true, which allows removal before any contact.
	/// </summary>
	private bool canRemoveTrack = true;
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name == "Sprinter_addons")
		{
			canRemoveTrack = false;
		}
	}
	
	public virtual void OnTriggerExit(Collider other)
	{
		if (other.gameObject.name == "Sprinter_addons")
		{
			canRemoveTrack = true;
		}
	}
	
	public virtual bool CanRemoveTrack() {
		return canRemoveTrack;
	}
}
