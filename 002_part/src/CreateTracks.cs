/*
 * At start, removes duplicate recorded tracks through a HashSet, which relies on TrackStructure's
 * equality. It then instantiates the prefab for each track type below 6 at that track's x and z.
 */
using UnityEngine;
using System.Collections.Generic;

public class  CreateTracks : MonoBehaviour {
	
	public GameObject[] tracksObjects;
	
	// Use this for initialization
	void Start () {
		HashSet<TrackStructure> hashSetTracks = new HashSet<TrackStructure>(TrackRecorder.tracks);
		TrackRecorder.tracks = new List<TrackStructure>(hashSetTracks);
		
		foreach(TrackStructure t in TrackRecorder.tracks) {
			int typeTemp = (int)t.trackType;
			if(typeTemp < 6) {
				Instantiate(tracksObjects[typeTemp], new Vector3(t.x, 0, t.z), Quaternion.identity);
			}
		}
	}	
}
