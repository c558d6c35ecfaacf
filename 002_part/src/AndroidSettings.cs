/*
 * On Awake, limits the in-game light to the Android layer mask, sets the ambient light color and
 * turns the minimap light object on.
 */
using UnityEngine;

public class AndroidSettings : MonoBehaviour {

	public Light inGameDirectionalLight;
	public GameObject minimapDirectionalLight;
	public LayerMask androidLightMask;

	public Color newAmbientLight;

	void Awake () 
	{
		inGameDirectionalLight.cullingMask = androidLightMask;
		RenderSettings.ambientLight = newAmbientLight;
		minimapDirectionalLight.SetActive (true);
	}
}
