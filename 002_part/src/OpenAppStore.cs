/*
 * Opens a fixed store URL, then hides the assigned panel.
 */
using UnityEngine;

public class OpenAppStore : MonoBehaviour
{
	public GameObject panel;
	
	void OnClick () {
		Application.OpenURL("market://details?q=pname:com.example.trainapp/");
		panel.SetActive(false);
    }
}
