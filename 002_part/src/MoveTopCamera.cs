using UnityEngine;

public class MoveTopCamera : MonoBehaviour
{
	public GameObject Target;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnSelect() {
	}
	
	/// <summary>
	/// Target is set by MiniMap when the icon is placed.
	/// </summary>
	void OnClick() {
		FirstVars.cameraController.FlyTo(Target.transform);
	}
}
