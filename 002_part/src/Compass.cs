/*
 * Holds a sprite at a fixed depth in front of the top camera and turns it toward the station that
 * the current quest's main objectives target next. Each physics step it picks the first target
 * that differs from the current one, fades the sprite in or out, and eases its angle toward the
 * target's bearing from the camera's look-at point. Input, being within 15 units or Active being
 * false hides it, and Show delays the fade-in by four seconds.
 */
using UnityEngine;

public class Compass : MonoBehaviour
{
	public TopCameraController TopCamera;

	public float Depth = 10.0f;
	public bool Active = true;
	public bool Visible = false;

	string target;
	Transform targetTransform;
	SpriteRenderer renderer;
	float targetAngle;
	float currentAngle;
	float showTimer;

	void Start()
	{
		renderer = GetComponent<SpriteRenderer>();
	}
	
	void FixedUpdate()
	{
		transform.LookAt(TopCamera.transform.position);

		transform.position = TopCamera.transform.position + TopCamera.transform.forward * Depth;

		string newTarget = null;

		if(QuestManager.currentQuest!=null)
		{
			foreach(QuestObjective objective in QuestManager.currentQuest.questObjectives.allMainObjectives)
			{
				QuestMainObjective mainObjective = objective as QuestMainObjective;
				newTarget = mainObjective.NextTarget();

				if(newTarget!=null && newTarget!=target)
				{
					target = newTarget;
					// The name plus "_Station" must find a scene object, since the result is used
					// at once.
					targetTransform = GameObject.Find(target+"_Station").transform;
					break;
				}
			}
		}

		if(newTarget==null)
		{
			target = null;
		}

		showTimer -= Time.fixedDeltaTime;
		Color color = renderer.color;
		// Alpha moves a fifth of the way toward 1 when visible, targeted and past the delay,
		// otherwise toward 0.
		color.a += ((Visible && !(newTarget==null || showTimer>0) ? 1: 0) - color.a) * 0.2f;
		renderer.color = color;

		if(targetTransform!=null)
		{
			Vector3 targetVector = (targetTransform.position - TopCamera.GetLookAt());
			targetAngle = Quaternion.LookRotation(targetVector, new Vector3(0,1,0)).eulerAngles.y;

			if(targetVector.magnitude<15.0f)
			{
				Hide();
			}
		}



		currentAngle += (targetAngle - currentAngle) * 0.1f;

		transform.RotateAround(transform.position, transform.forward, currentAngle);

	}

	void Update() 
	{
		print(Input.GetMouseButtonDown(0));
		if(Input.GetButtonDown("Fire1") || Input.touchCount>0 || Input.GetMouseButton(0) || !Active)
		{
			Hide();
		}
		else
		{
			Show();
		}

	}

	public void Show()
	{
		if(!Visible)
		{
			Visible = true;
			showTimer = 4;
		}
	}

	public void Hide()
	{
		Visible = false;
	}


}
