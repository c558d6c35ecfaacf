/*
 * Acts as a track-piece button. Pressing it casts a ray from the mouse through cam against
 * layerMask, spawns piece at the hit point along with a cursor, and hands both to dragger for
 * placement. doNothing gates every mouse handler and is switched by Activate and Deactivate, which
 * also enable or disable the UIButton. DemoMode disables the button and makes the edit-mode calls
 * return early. Hover and press scale the button to 110% and 90% of its starting scale.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class createBlock : MonoBehaviour
{
	public createBlock()
	{
		// possiblyDeactivate disables the button once this count falls below 1.
		piecesRemaining = 1000;
	}
	
	public GameObject piece;
	
	public GameObject cursor;
	
	public Camera cam;
	
	public ClickAndDrag dragger;
	
	public bool doNothing;
	
	public int piecesRemaining;
	
	public LayerMask layerMask;
	
	private Vector3 originalScale;
	
	private CameraController cameraController;
	
	private bool demoMode;
	
	
	public virtual void Start()
	{
		// The base scale is captured once, so hover and press feedback always scale from it rather
		// than compounding.
		originalScale = transform.localScale;
		cameraController = cam.GetComponent<CameraController>();
	}
	
	public virtual void Activate()
	{
		// Activation is refused while FirstVars.currentTracksPossible is zero or less, so the
		// button stays disabled and ignores input.
		if (FirstVars.currentTracksPossible <= 0)
		{
			return;
		}
		doNothing = false;
		UIButton myButton = (UIButton)gameObject.GetComponent(typeof(UIButton));
		if (myButton)
		{
			myButton.isEnabled = true;
		}
	}
	
	public virtual void Deactivate()
	{
		doNothing = true;
		UIButton myButton = (UIButton)gameObject.GetComponent(typeof(UIButton));
		if (myButton)
		{
			myButton.isEnabled = false;
		}
	}
	
	public virtual void ActivateEditMode()
	{
		if (demoMode)
		{
			return;
		}
		Activate();
	}
	
	public virtual void DeactivateEditMode()
	{
		if (demoMode)
		{
			return;
		}
		Deactivate();
	}
	
	public virtual void DemoMode()
	{
		Deactivate();
		demoMode = true;
	}
	
	public virtual void xMouseUp()
	{
		if (doNothing)
		{
			return;
		}
		transform.localScale = originalScale;
		possiblyDeactivate();
	}
	
	public virtual void possiblyDeactivate()
	{
		if (piecesRemaining < 1)
		{
			Deactivate();
		}
	}
	
	public virtual void xMouseStillDown()
	{
		if (doNothing)
		{
			return;
		}
		transform.localScale = originalScale * 0.9f;
	}
	
	public virtual void xMouseLeave()
	{
		if (doNothing)
		{
			return;
		}
		transform.localScale = originalScale;
		possiblyDeactivate();
	}
	
	public virtual void xMouseOver()
	{
		if (doNothing)
		{
			return;
		}
		transform.localScale = originalScale * 1.1f;
	}
	
	public virtual void xMouseDown()
	{
		if (doNothing)
		{
			return;
		}
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = default(RaycastHit);
		// Nothing spawns if the ray hits no collider in layerMask within 1000 units.
		if (!Physics.Raycast(ray, out hit, 1000, layerMask))
		{
		}
		else
		{
			GameObject clone;
			clone = (GameObject)Object.Instantiate(piece, hit.point, Quaternion.identity);
			GameObject clone2;
			// The cursor is created at the origin, and only its GUITexture component is handed to
			// dragger.
			clone2 = (GameObject)Object.Instantiate(cursor, Vector3.zero, Quaternion.identity);
			dragger.activeTarget = clone.transform;
			dragger.cursor = (GUITexture)clone2.GetComponent(typeof(GUITexture));
			dragger.resetLastPosition();
			dragger.activateProxy();
			if (GetComponent<AudioSource>())
			{
				GetComponent<AudioSource>().Play();
			}
		}
	}
	
	/// <summary>
	/// Pressing spawns a piece through xMouseDown. Releasing only checks whether the button should
	/// be disabled and does not restore the scale.
	/// </summary>
	public virtual void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			xMouseDown();
		}
		else
		{
			possiblyDeactivate();
		}
	}
	
}
