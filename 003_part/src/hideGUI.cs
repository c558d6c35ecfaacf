/*
 * Each press of H flips hidden and sets every button's active state to match, so a hidden value of
 * true means the buttons are shown.
 */
using UnityEngine;

[System.Serializable]
public class hideGUI : MonoBehaviour {
	public bool hidden = false;
	public GameObject[] buttons;

	public void Update(){
		if (Input.GetKeyDown(KeyCode.H)){
			hidden = !hidden;
			for (int i = 0; i < buttons.Length; i++)
				buttons[i].SetActive(hidden);
		}
	}
}
