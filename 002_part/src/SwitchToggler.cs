using UnityEngine;
using System;

public class SwitchToggler : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	}

	public void ToggleSwitch() {
		// Only exact right-angle rotations map to a switch type. Any other angle does nothing. For
		// example, 89.6° rounds to 90 and gives SwitchLD, 359.8° rounds to 360 and counts as 0.
		switch ((int)Math.Round(transform.rotation.eulerAngles.y) % 360)
		{
			case 0:
				GridManager.ToggleSwitch(SwitchTypeEnum.SwitchLU, GridManager.getGridPosX(transform.position.x), GridManager.getGridPosY(transform.position.z), 0);
				break;
			case 90:
				GridManager.ToggleSwitch(SwitchTypeEnum.SwitchLD, GridManager.getGridPosX(transform.position.x), GridManager.getGridPosY(transform.position.z), 0);
				break;
			case 180:
				GridManager.ToggleSwitch(SwitchTypeEnum.SwitchRD, GridManager.getGridPosX(transform.position.x), GridManager.getGridPosY(transform.position.z), 0);
				break;
			case 270:
				GridManager.ToggleSwitch(SwitchTypeEnum.SwitchRU, GridManager.getGridPosX(transform.position.x), GridManager.getGridPosY(transform.position.z), 0);
				break;
		}
	}
}
