/*
 * Switches panels on click, showing openPanel and hiding closePanel when assigned, and gives press
 * and hover feedback by scaling.
 */
using UnityEngine;

public class OpenCloseButton : MonoBehaviour
{
	public GameObject openPanel;
	public GameObject closePanel;
	private Vector3 originalScale;
	
	// Use this for initialization
	void Start ()
	{
		originalScale = this.transform.localScale;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Pressing or holding shrinks the button to 90% of its Start scale and hovering grows it to
	/// 110%; release restores it before calling OnClick.
	/// </summary>
	void xMouseDown() {
		this.transform.localScale = originalScale * 0.9f;
	}
	void xMouseStillDown() {
		this.transform.localScale = originalScale*0.9f;
	}
	void xMouseLeave() {
		this.transform.localScale = originalScale;
	}
	void xMouseOver() {
		this.transform.localScale = originalScale * 1.1f;
	}
	void xMouseUp() {
		this.transform.localScale = originalScale;
		OnClick();
	}
	
	void OnClick() {
		if(openPanel) {
			openPanel.SetActive(true);
		}
		if(closePanel) {
			closePanel.SetActive(false);
		}
	}
}
