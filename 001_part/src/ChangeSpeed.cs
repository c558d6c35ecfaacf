/*
 * Turns a drag on a knob into a train speed. While the knob is pressed, Update rotates it to
 * follow the mouse height within a fixed band of the screen. On release, OnPress maps the last
 * height to a speed in FirstVars and sets CameraController.Rolling. Deactivate blocks input, greys
 * the sprite and resets the knob to its stop angle.
 */
using UnityEngine;

public class ChangeSpeed : MonoBehaviour {
	
	public bool trackMouse = false;
	
	public GameObject knob;
	
	public bool doNothing = false;
	
	public CameraController cameraController;

	public float speedIncrease = 3;
	
	private float lastMousePosY = 0;
	
	private float currentMousePosY;
	
	private float minY = -0.4623377f;
	
	private float maxY = -0.2675325f;
	
	/// <summary>
	/// The band from minY to maxY divided by this gives 30, so knob angles run from 0 at the top of
	/// the band to 30 at the bottom.
	/// </summary>
	private const float faktorY = 0.0064935f;
	
	private int currentScreenHeight;
	
	private float currentMousePosYRel;
	
	private Quaternion knobRotation;
	
	private UISprite knobSprite;	
	private UIButton knobButton;
	
	// Use this for initialization
	void Start () {
		currentScreenHeight = Screen.height;
		knobButton = transform.GetComponent<UIButton>();
		knobSprite = transform.GetComponentInChildren<UISprite>();
	}
	
	public void Activate() {
		doNothing = false;
		if (!knobButton) {
			knobButton = transform.GetComponent<UIButton>();			
		}
		if (knobButton) {
			knobButton.enabled = true;
		}
		if (!knobSprite) {
			knobSprite = transform.GetComponentInChildren<UISprite>();
		}
		if (knobSprite) {
			knobSprite.color = new Color32(255,255,255,255); 
		}
	}
	public void Deactivate() {
		doNothing = true;
		if (!knobButton) {
			knobButton = transform.GetComponent<UIButton>();
		}
		if (knobButton) {
			knobButton.enabled = false;
		}
		if (!knobSprite) {
			knobSprite = transform.GetComponentInChildren<UISprite>();
		}
		if (knobSprite) {
			knobSprite.color = new Color32(124,124,124,101); 
		}
		if (knob) {
			knob.transform.localRotation = Quaternion.Euler(0,0,30);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (doNothing) {
			return;
		}
		if (trackMouse && knob) {
			if (lastMousePosY != Input.mousePosition.y) {
				currentMousePosY = Input.mousePosition.y;
				lastMousePosY = currentMousePosY;
				// Height relative to screen centre, from -1 to 1; with an 800-pixel screen and
				// mouse y 250 this is (250 - 400) / 400 = -0.375, about 16.6 degrees.
				currentMousePosYRel = ((currentMousePosY - (currentScreenHeight / 2)) / (currentScreenHeight/2) );
				if (currentMousePosYRel <= maxY && currentMousePosYRel >= minY) {

					knobRotation = new Quaternion(0,0,0,knob.transform.rotation.w);
					knobRotation.eulerAngles = new Vector3 (knob.transform.rotation.eulerAngles.x, knob.transform.rotation.eulerAngles.y, (maxY - currentMousePosYRel) / faktorY);
					knob.transform.rotation = knobRotation;
					
				}
			}
		} else if (knob) {
			// Without a drag the knob only snaps when speed is exactly zero or exactly the
			// maximum; other speeds leave its angle alone.
			if (FirstVars.trainSpeed == 0) {
				knob.transform.localRotation = Quaternion.Euler(0, 0, 30);
			} else if (FirstVars.trainSpeed == speedIncrease * FirstVars.maxTrainSpeed) {
				knob.transform.localRotation = Quaternion.Euler(0, 0, 0);
			}
		}
	}
	
	void OnPress(bool isDown) {
		if (doNothing) {
			return;
		}
		trackMouse = isDown;
		currentScreenHeight = Screen.height;
		// Resetting to 0 makes the next Update recompute the position even if the mouse has not
		// moved.
		lastMousePosY = 0;

		if (!isDown) {
			// The bottom and top 5% of the band snap to stop or full speed. With -0.375 the middle
			// case gives pos about 0.44, a speed of about 0.44 * 3 * 120 = 160 and a knob angle
			// near 16.7.
			float minMax = 0.95f * minY + 0.05f * maxY;
			float maxMin = 0.05f * minY + 0.95f * maxY;
			if (currentMousePosYRel <= minMax) {
				knob.transform.localRotation = Quaternion.Euler(0, 0, 30);
				FirstVars.trainSpeed = 0;
				cameraController.Rolling = false;
			} else if (currentMousePosYRel >= maxMin) {
				knob.transform.localRotation = Quaternion.Euler(0, 0, 0);
				FirstVars.trainSpeed = speedIncrease * FirstVars.maxTrainSpeed;
				cameraController.Rolling = true;
			} else {
				float pos = Mathf.InverseLerp(minMax, maxMin, currentMousePosYRel);
				knob.transform.localRotation = Quaternion.Euler(0, 0, 30 * (1-pos));
				FirstVars.trainSpeed = pos * speedIncrease * FirstVars.maxTrainSpeed;
				cameraController.Rolling = true;
			}
		}
	}
	
}
