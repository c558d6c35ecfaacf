using UnityEngine;

public class UH_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static object _lock = new object();
	private static T _instance;
	static bool isDestroyed = false;
	public static T Instance 
	{
		get 
		{	
			// After any instance is destroyed, Instance returns null until Awake runs again, so
			// callers must handle null.
			if (isDestroyed)
			{
				Debug.Log("was destroyed");
				return null;
			}
			lock (_lock)
			{
				if (_instance == null)
				{
					// An instance already in the scene takes priority over creating a new
					// persistent object.
					_instance = FindObjectOfType(typeof(T)) as T;
					
					if (_instance == null)
					{
						var singleton = new GameObject();
						DontDestroyOnLoad(singleton.gameObject);	// to make it work proberly you have to move the Singleton to DontDestroyOnLoad, so the GameObject stay for persistent in the first Scene
						singleton.name = typeof(T).ToString();
						_instance = singleton.AddComponent<T>();
					}
				} 
				// Keeps the instance's root object, the instance itself when it has no parent.
				if (_instance != null) DontDestroyOnLoad (_instance.transform.root);
				
				return _instance;
			}
		}
	}
	
	virtual public void Awake()
	{
		isDestroyed = false;
	}
	
	
	virtual public void OnDestroy()
	{
		isDestroyed = true;
	}
}
