/*
 * Picks which of three child variants to show from this object's yaw and the track pieces around
 * it. switchit turns the yaw into rotationMode and scans objects tagged Track or NRTrack within
 * 2.5 units. It sets a has flag for each matching piece name, with a different mapping for each
 * rotation. It then moves current forward and calls showCurrent, which skips any variant whose
 * flag is unset.
 */
using UnityEngine;
using System.Collections.Generic;

// Used to switch between different parts of a scene (an item, for example), or the same part but different rotations,
// based on the number of tracks that can be connected to it without overlap.

[System.Serializable]
public class @switch : MonoBehaviour {
	public GameObject i1;
	public GameObject i2;
	public GameObject i3;
	public int current;
	public int rotationMode;
	public bool has1;
	public bool has2;
	public bool has3;

	//based on rotation and number of connections, figure out which ones to activate
	public void switchit(){
		// A yaw that does not round to 0, 90, 180 or 270 leaves rotationMode as it was.
		if (Mathf.Round(transform.rotation.eulerAngles.y) == 0) rotationMode = 0;
		if (Mathf.Round(transform.rotation.eulerAngles.y) == 90) rotationMode = 1;
		if (Mathf.Round(transform.rotation.eulerAngles.y) == 180) rotationMode = 2;
		if (Mathf.Round(transform.rotation.eulerAngles.y) == 270) rotationMode = 3;
		
		var corners = new List<GameObject>(GameObject.FindGameObjectsWithTag("Track"));
		corners.AddRange(GameObject.FindGameObjectsWithTag("NRTrack"));
		GameObject[] objs = corners.ToArray();
	
		Vector3 loc;
		GameObject go;
		int hi;
		
		for (hi = 0; hi < objs.Length; hi++){
			go = objs[hi];
			loc = go.transform.position;
			if (Vector3.Distance(loc, transform.position) < 2.5f) {
				string name = go.name;
				// Turns names such as "NRTracksC2(Clone)" into "TracksC2", so clones, demo pieces
				// and NR pieces all match the same cases.
				name = name.Replace("(Clone)", "").Replace("(demo)", "").Replace("NR", "");
				// The same piece sets a different flag for each rotation; TracksC2 sets has1 at 0
				// degrees but has3 at 90 degrees.
				switch (rotationMode){
					case 0:
						switch (name){
							case "TracksC2":
								has1 = true;
								break;
							case "TracksH2":
								has2 = true;
								break;
							case "TracksC4":
								has3 = true;
								break;
						}
					break;
					case 1:
						switch (name){
							case "TracksC2":
								has3 = true;
								break;
							case "TracksV":
								has2 = true;
								break;
							case "TracksC3":
								has1 = true;
							break;
						}
					break;
					case 2:
						switch (name){
							case "TracksC1":
								has1 = true;
								break;
							case "TracksH2":
								has2 = true;
								break;
							case "TracksC3":
								has3 = true;
								break;
						}
					break;
					case 3:
						switch (name){
							case "TracksC1":
								has3 = true;
								break;
							case "TracksV":
								has2 = true;
								break;
							case "TracksC4":
								has1 = true;
								break;
						}				
					break;
				}				
			}
		}		
		// Each call moves to the next variant, so calling it again and again cycles through them.
		current++;
		showCurrent();
	}

	public void showCurrent(){
		if (current > 2) current = 0;
		// Example: with only has3 set and current 0, this step gives 1, the next gives 2, and 2
		// stays, so i2 is shown. With no flag set, the chain ends at 1.
		if (!has1 && current == 0) current = 1;
		if (!has2 && current == 1) current = 2;
		if (!has3 && current == 2) current = 0;
		if (!has3 && current == 2) current = 0;
		if (!has1 && current == 0) current = 1;
		i1.SetActive(false);
		i2.SetActive(false);
		i3.SetActive(false);
		// The index order differs from the field order: 1 shows i3 and 2 shows i2.
		if (current == 0) i1.SetActive(true);
		else if (current == 1) i3.SetActive(true);
		else if (current == 2) i2.SetActive(true);
		int numHas = 0;
		if (has1) numHas++;
		if (has2) numHas++;
		if (has3) numHas++;
		// With exactly one connection, all three renderers are turned off while the chosen object
		// stays active.
		if (numHas == 1){
			i1.GetComponent<Renderer>().enabled = false;
			i2.GetComponent<Renderer>().enabled = false;
			i3.GetComponent<Renderer>().enabled = false;
		}
		else {
			i1.GetComponent<Renderer>().enabled = true;
			i2.GetComponent<Renderer>().enabled = true;
			i3.GetComponent<Renderer>().enabled = true;
		}
	}
}
