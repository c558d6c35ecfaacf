/*
 * Places up to two station icons and a train icon on a radar. The radar is centred on the train
 * and turned with the active train camera's heading, or, when neither train camera is active,
 * centred ahead of the overview camera.
 */
using UnityEngine;

public class Radar : MonoBehaviour
{
	public GameObject[] targets;
	public GameObject trainIcon;
	public Transform cameraPos;
	public Transform train;
	public GameObject trainCam1;
	public GameObject trainCam2;
	
	private float minY = 14.0f;
	private float minZ = 16.0f;
	private float YToZScale = 1.2395f;
	
	public float scale = 4.0f;
	public float scaleZoom = 0.02f;
	
	private float maxDistance = 140.0f;
	private bool partsHidden = false;
	
	// Update is called once per frame
	void Update ()
	{
		if(QuestManager.currentQuest != null) {
			// Its parts are hidden and shown again, not the object itself, so Update keeps running;
			// they are switched only when a quest comes or goes.
			if(partsHidden) {
				foreach(Transform part in transform) part.gameObject.SetActive(true);
				partsHidden = false;
			}
			
			Vector3 center;
			float rotation = 0.0f;
			float currentZoom = 1.0f;
			if(trainCam1.activeInHierarchy) {
				center = train.position;
				rotation = trainCam1.transform.rotation.eulerAngles.y;
			} else if (trainCam2.activeInHierarchy) {
				center = train.position;
				rotation = trainCam2.transform.rotation.eulerAngles.y;
			} else {
				center = cameraPos.position;
				// Zoom is the camera's height above minY; at y 24 it is 10, and the centre moves
				// forward by 10 * 1.2395 + 16 = 28.395.
				currentZoom = center.y - minY;
				center.z += currentZoom*YToZScale + minZ;
			}
			
			// targets needs at least two entries; unused ones are hidden.
			for(int i = 0; i <= 1; i++) {
				if(i < Quest.activeStations.Count) {
					SetIconPosition(targets[i], Quest.activeStations[i].position, center, rotation, currentZoom);
				} else {
					targets[i].SetActive(false);
				}
			}
			SetIconPosition(trainIcon, train.position, center, rotation, currentZoom);
		} else if(!partsHidden) {
			foreach(Transform part in transform) part.gameObject.SetActive(false);
			partsHidden = true;
		}
	}
	
	void SetIconPosition(GameObject icon, Vector3 obj, Vector3 center, float rotation, float zoom) {
		
		// World X and Z offsets become the icon's local X and Y.
		Vector3 diffVector3 = new Vector3(obj.x - center.x,(obj.z - center.z),0);
		
		Quaternion rotationQ = Quaternion.Euler(0,0,rotation);
		diffVector3 = rotationQ * diffVector3;
		
        // Icons draw closer together as the camera rises: zoom 10 gives 4 * (1 - 10 * 0.02) = 3.2,
        // so an offset of (30, 40) grows to length 160 and is cut back to 140.
        diffVector3 *= scale * (1-zoom*scaleZoom);
        
        float distance = diffVector3.magnitude;
        if(distance > maxDistance) {
            diffVector3 *= maxDistance/distance;
        }
        icon.transform.localPosition = diffVector3;
		icon.SetActive(true);
	}
}
