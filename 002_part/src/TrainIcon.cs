using UnityEngine;

public class TrainIcon : MonoBehaviour 
{
	public GameObject glowObject;

	public int initialGlowScale;
	private bool rewind = false;

	private float increaseScale = 4.0f;
	// Use this for initialization
	void Start () 
	{
		// The icon is kept at a fixed 180° yaw every frame, whatever its parent does.
		transform.eulerAngles = new Vector3(0,180,0);

		if(glowObject)
			glowObject.transform.localScale = new Vector3(initialGlowScale, 0, initialGlowScale);

		rewind = false;
		// The pulse speed scales with the base size. For example, a base of 4 gives 4 × 2 = 8
		// units per second, and a base of 1 gives 2.
		increaseScale *= initialGlowScale / 2f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(transform.eulerAngles.y != 180)
			transform.eulerAngles = new Vector3(0,180,0);

		if(glowObject)
		{
			//scale up and take smaller step when reaching bigger scale
			if(rewind == false)
			{
				// The glow grows to twice the base scale, then shrinks back to the base, and
				// repeats.
				glowObject.transform.localScale += new Vector3(increaseScale * Time.deltaTime, 0,increaseScale * Time.deltaTime);

				if(glowObject.transform.localScale.x >= initialGlowScale*2)
					rewind = true;
			}
			//scale down
			else
			{
				glowObject.transform.localScale -= new Vector3(increaseScale * Time.deltaTime, 0,increaseScale * Time.deltaTime);
				
				if(glowObject.transform.localScale.x <= initialGlowScale)
					rewind = false;
			}
		}
	}
}
