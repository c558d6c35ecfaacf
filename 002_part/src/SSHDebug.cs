using UnityEngine;

/// <summary>
/// This class adds debugging output and is useful to toggle debugging easily
/// Simple call the static methodes instead of Unitys Debug
/// </summary>
public  class SSHDebug
{
	public SSHDebug ()
	{
		
	}
	
	/// <summary>
	/// Put in front of every message so screenshot helper output can be picked out of the Unity
	/// log.
	/// </summary>
	private static string tag= "[Screenshot Helper] ";
	
	public static void Log(string message)
	{
		Debug.Log(tag+ message);
	}
	
	public static void LogWarning( string message) 
	{
		Debug.LogWarning( tag+ message);
	}
	
	public static void LogError(string message)
	{
		Debug.LogError( tag+ message);
	}
}
