/*
 * Extension helpers: Add overloads that wrap a game object as a DontDeactiveObject or a
 * SceneObject before adding it, and a widening of Vector2 to Vector3 with an optional z.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GenericTypes
{
	public static void Add(this List<DontDeactiveObject> list, GameObject obj, bool childs)
	{
		list.Add(new DontDeactiveObject(obj, childs));
	}

	public static Vector3 ToVector3(this Vector2 vec, float z = 0)
	{
		return new Vector3(vec.x, vec.y, z);
	}

	public static void Add(this List<CCredits.SceneObject> list, GameObject obj)
	{
		list.Add(new CCredits.SceneObject(obj));
	}
}
