using UnityEngine;
 
[System.Serializable]
public class LifeBar : MonoBehaviour {
	
	// Update is called once per frame
	public void Update () {
// Cutoff follows the mouse x position as a 0 to 1 fraction of screen width.
GetComponent<Renderer>().material.SetFloat ("_Cutoff",Mathf.InverseLerp(0, Screen.width, Input.mousePosition.x));
	}
}
