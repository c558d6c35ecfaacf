using System.Collections.Generic;
using UnityEngine;

public class CCredits : MonoBehaviour
{
	public GameObject Label;
	public List<DontDeactiveObject> DontDeactiveObjects;
	public float MovementSpeed = 0.3f;

	private List<SceneObject> m_lsSceneObjects;
	private string m_sCreditText;
	private Vector3 m_vLabelStartPosition;
	private Vector3 m_vOriginalPosition;
	private float m_fDistance;

	void Start()
	{
		m_vOriginalPosition = Label.transform.position;
	}

	/// <summary>
	/// Nothing in the shown code calls OnStart; it is expected to run when the credits open.
	/// </summary>
	void OnStart()
	{
		//Deactivate all the Scene Objects, but keep the needed ones
		DontDeactiveObjects.Add (gameObject, true);
		// Count is read on every pass, so children added here are themselves checked; their own
		// children are kept too.
		for (int i = 0; i < DontDeactiveObjects.Count; i++)
		{
			if(DontDeactiveObjects[i].DeactivateChildren)
			{
				foreach (Transform item in DontDeactiveObjects[i].Object.transform)
				{
					if(item.gameObject != DontDeactiveObjects[i].Object)
						DontDeactiveObjects.Add(item.gameObject, true);
				}
			}
		}

		DontDeactiveObjects.Add (transform.parent.gameObject, false);

		Debug.Log ("Deactivate Count: " + DontDeactiveObjects.Count);

		//Find all GameOBjects in the Scene
		m_lsSceneObjects = new List<SceneObject>();
		// Every found object's current active state is recorded before hiding it, so it can be
		// restored later.
		object[] sceneObjects = FindSceneObjectsOfType(typeof(GameObject));

		for(int i = 0; i < sceneObjects.Length; i++)
		{
			GameObject go = (GameObject)sceneObjects[i];
			m_lsSceneObjects.Add(go);
			if(!DontDeactiveObjects.Exists(x => x.Object == go))
				go.SetActive(false);
		}

		//Label Start Position
		m_vLabelStartPosition = Label.transform.position;

		//Calculate Distance where to stop the Credits
		Bounds rect = NGUIMath.CalculateAbsoluteWidgetBounds(Label.transform);
		// The scroll length is the label's vertical extent, from the min to the max y of its bounds.
		m_fDistance = rect.max.y - rect.min.y;

		Debug.Log ("Start");
	}

	void Update()
	{
		//Set Movement of the Label
		float x = 	m_vLabelStartPosition.x;
		float y = 	Label.transform.position.y + (MovementSpeed * Time.deltaTime);
		float z =	m_vLabelStartPosition.z;
		Label.transform.position = new Vector3(x, y, z);

		//Check if the Distance is reached or any Touch is happened
		bool distanceReached = Vector3.Distance(Label.transform.position, m_vLabelStartPosition) > m_fDistance;
		
		bool touch = false;
		// Any touch ends the credits early.
		if(Input.touchCount >= 1)
			touch = true;
		
		if(distanceReached || touch)
		{
			for (int i = 0; i < m_lsSceneObjects.Count; i++)
			{
				// Objects destroyed in the meantime are dropped; i-- keeps the index on the next
				// entry.
				if(m_lsSceneObjects[i].Object == null)
				{
					m_lsSceneObjects.Remove(m_lsSceneObjects[i]);
					i--;
					continue;
				}

				m_lsSceneObjects[i].Object.SetActive(m_lsSceneObjects[i].Active);
				// This runs inside the loop, so it repeats for every entry; the loop itself still
				// restores all entries.
				gameObject.SetActive(false); 
				Label.transform.position = m_vOriginalPosition;
			}
		}
	}

	public struct SceneObject
	{
		public GameObject Object;
		public bool Active;

		public SceneObject(GameObject obj)
		{
			Object = obj;
			Active = Object.activeSelf;
		}
	}
}
