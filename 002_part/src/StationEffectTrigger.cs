/*
 * When the train's middle collider enters this trigger, moves each effect to the trigger's x and
 * z, plays it and any AudioSource on it, and deactivates the listed objects. It fires once per
 * pass, because leaving the trigger arms it again.
 */
using UnityEngine;

public class StationEffectTrigger : MonoBehaviour 
{
	/// <summary>
	/// Stays false until Start, so nothing fires before then.
	/// </summary>
	bool bTriggerAgain = false;
	
	public ParticleSystem[] effectObjects;
	public GameObject[] deactivateObjects;
	void Start () 
	{	
		bTriggerAgain = true;
	}
	
	void Update ()
	{
	}

	void OnTriggerEnter (Collider other) 
	{
		//we enter a train station portal

		//got to the middle of the train
		if(other.gameObject.name == "TrainMiddleCollider")
		{			
			if(bTriggerAgain)
			{
				bTriggerAgain = false;
			
				//spawn effects
				foreach(ParticleSystem effect in effectObjects)
				{
					if(effect)
					{
						Vector3 position = effect.gameObject.transform.position;
						position.x = transform.position.x;
						position.z = transform.position.z;
						effect.gameObject.transform.position = position;
						effect.Play();

						if(effect.GetComponent<AudioSource>())
							effect.GetComponent<AudioSource>().Play();
					}
				}

				foreach(GameObject g in deactivateObjects)
				{
					g.SetActive(false);
				}
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.name == "TrainMiddleCollider")
		{
			if(!bTriggerAgain)
				bTriggerAgain = true;
		}
	}
}
