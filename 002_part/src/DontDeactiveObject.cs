/*
 * Pairs a game object with a child flag and is serializable, so lists of it can be edited in the
 * Inspector.
 */
using UnityEngine;

[System.Serializable]
public class DontDeactiveObject
{
	public GameObject Object;
	public bool DeactivateChildren;

	public DontDeactiveObject(GameObject obj, bool childs)
	{
		Object = obj;
		DeactivateChildren = childs;
	}
}
