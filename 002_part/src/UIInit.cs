using UnityEngine;

public class UIInit : MonoBehaviour
{
	public UIButton[] disabledUIButtons;
	
	void Start () {
		// Listed buttons are disabled once at start; null entries are skipped.
		foreach(UIButton element in disabledUIButtons) {
			if(element != null) {
				element.isEnabled = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
}
