/*
 * Toggles track switches by tap. On a Fire1 press it raycasts from this camera, up to 1000 units,
 * against trackLayerMask. If the hit object is tagged Switch and it or a child has an enabled
 * renderer, it plays the switch sound and sends ToggleSwitch.
 */
using UnityEngine;

public class  ClickTrainCams : MonoBehaviour {
	public LayerMask trackLayerMask;
	public GameObject switchSFX;
	
	bool multiTouching = false;
	
	void Start() {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Presses are ignored from the moment two or more touches are down until every touch has
		// lifted.
		if(!multiTouching &&  Input.touchCount > 1) {
			multiTouching = true;
		}
		else if (multiTouching && Input.touchCount == 0) {
			multiTouching = false;
		}
		
		if (Input.GetButtonDown("Fire1") &&  !multiTouching) {
			Ray ray = this.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit, 1000, trackLayerMask) ) {
				if(hit.transform.gameObject.tag  == "Switch") {
					Debug.Log("Toggle Switch");
					
					Transform[] switchTrackRenderers = hit.transform.gameObject.GetComponentsInChildren<Transform>();
					// ToggleSwitch is sent once, when the switch has a visible renderer.
					foreach(Transform t in switchTrackRenderers) {
						if(t.GetComponent<Renderer>() && t.GetComponent<Renderer>().enabled) {
							if(switchSFX && switchSFX.GetComponent<AudioSource>()) {
								switchSFX.GetComponent<AudioSource>().Play();
							}
							hit.transform.gameObject.SendMessage("ToggleSwitch", SendMessageOptions.DontRequireReceiver);
							break;
						}
					}
					
				}
			}
		
		}
	}
}
