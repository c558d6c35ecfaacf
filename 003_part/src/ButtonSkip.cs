/*
 * A click sends a goNext message to the demo camera's object.
 */
using UnityEngine;

[System.Serializable]
public class ButtonSkip : MonoBehaviour {
	public Camera demo;

	public virtual void Start() {
	}
	
	public virtual void Update() {
	}
	
	public virtual void OnClick() {
		demo.SendMessage("goNext");
	}
}
