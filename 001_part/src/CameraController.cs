/*
 * Eases this object's transform toward one of three anchor objects (top view and two train views)
 * on every physics step, with a damping factor that creeps toward 1. Setting CurrentCamera picks
 * the anchor, toggles the top camera controller and edit-mode GUI, and restarts damping low so
 * each switch eases in. Awake registers the instance in FirstVars, and TopCam must carry a
 * TopCameraController.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	int currentCamera = -1;

	public GameObject TopCam;
	public GameObject TopCamGUI;
	public GameObject TrainCam;
	public GameObject TrainCam2;

	float zoomPosition = 1;

	TopCameraController topCameraController;

	private void Awake () {
		FirstVars.cameraController = this;
		topCameraController = TopCam.GetComponent<TopCameraController>();
	}

	// Use this for initialization
	void Start () {
		TopCamGUI.SetActive(true);

		CurrentCamera = 0;
		damping = 1;
	}

	GameObject targetCamera;

	public int CurrentCamera {
		set {
			// Out-of-range values clamp rather than wrap, e.g. 3 becomes 2, which is why
			// NextCamera wraps from 2 to 0 itself.
			currentCamera = Mathf.Clamp(value, 0, 2);
			switch(currentCamera) {
				case 0:
					targetCamera = TopCam;
					topCameraController.Reposition();
					topCameraController.enabled = true;
					TopCamGUI.BroadcastMessage("ActivateEditMode");
					break;
				case 1:
					targetCamera = TrainCam;
					topCameraController.enabled = false;
					TopCamGUI.BroadcastMessage("DeactivateEditMode");
					break;
				case 2:
					targetCamera = TrainCam2;
					topCameraController.enabled = false;
					TopCamGUI.BroadcastMessage("DeactivateEditMode");
					break;
			}
			damping = 0.025f;
			zoomOut = false;
		}
		get {
			return currentCamera;
		}
	}

	public void NextCamera() {
		if (CurrentCamera == 2) {
			CurrentCamera = 0;
		} else {
			++CurrentCamera;
		}
	}

	public void SetTopCameraZoom(float value) {
		topCameraController.SetZoom(value);
	}

	bool rolling = false;
	public bool Rolling {
		set {
			// Only a change switches camera, so repeated speed updates do not restart the easing.
			if (rolling != value) {
				rolling = value;
				if (rolling) {
					CurrentCamera = 2;
				} else {
					CurrentCamera = 0;
				}
			}
		}
		get {
			return rolling;
		}
	}

	float damping;

	bool zoomOut = false;

	public void FlyTo(Transform target) {
		topCameraController.MoveTo(target.position);
		// Starts at 1.25e-05 so the flight begins almost still.
		damping = 10 * 1.25e-06f;
		zoomOut = true;
		zoomPosition = 0;
	}
	// Update is called once per frame
	void FixedUpdate () {
		if (!zoomOut) {
			damping += (1 - damping) * 0.0025f;

			transform.position = Vector3.Slerp(transform.position, targetCamera.transform.position, damping);
			
		} else if (zoomOut) {

			damping += (1 - damping) * 0.0005f;

			zoomPosition = Mathf.Lerp(zoomPosition, 1, damping);
			if (zoomPosition > 0.999) {
				zoomOut = false;
			}
			// While zoomPosition is below 0.8 the goal sits 150 units behind the anchor along the
			// view, so the camera backs off before settling in.
			transform.position = Vector3.Slerp(transform.position, targetCamera.transform.position -  transform.forward * (zoomPosition < 0.8f ? 150 : 0), damping);
			
		}
		transform.rotation = Quaternion.Slerp(transform.rotation, targetCamera.transform.rotation, damping);
	}
}
