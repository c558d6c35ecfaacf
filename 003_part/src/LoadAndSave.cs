/*
 * Saves and restores a layout of track pieces through a text file named Tracks.txt in Unity's
 * persistent data folder. SaveTracks turns every root object tagged "Track" into a line of a
 * letter code plus its rounded x and z, keeps that text in allTrackList, and then calls SaveToDisk
 * to write it. LoadTracks reads the file back with ReadFile, instantiates the prefab field that
 * matches each letter, and sets the clone's x and z. Letters map to prefabs as a to f for c1, c2,
 * c3, c4, v1 and h1.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class LoadAndSave : MonoBehaviour
{

	public  GameObject c1 ;

	public  GameObject c2 ;

	public  GameObject c3 ;

	public  GameObject c4 ;

	public  GameObject h1 ;

	public  GameObject v1 ;

	/// <summary>
	/// Holds the text last saved or loaded, one "letter,x,z" record per line.
	/// </summary>
	public  string allTrackList ;

	public virtual string ReadFile(string filePath)
	{
		string returnString = string.Empty ;
		FileInfo theSourceFile = new FileInfo(filePath) ;
		Debug.Log("Load File") ;
		if ( (null) != (theSourceFile) && (theSourceFile).Exists )
		{
			StreamReader reader = File.OpenText (filePath) ;
			string fileString = string.Empty ;
			while ( true )
			{
				fileString = reader.ReadLine () ;
				if ( (null) == (fileString) )
				{
					break ;
				}
				// Each line is prefixed with a newline, so a non-empty result starts with "\n"; a
				// missing file returns an empty string.
				returnString = returnString + ("\n" + fileString) ;
			}
			reader.Close () ;
		}
		return returnString ;
	}

	public virtual void SaveTracks()
	{
		string textToSave = string.Empty ;
		GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Track") ;
		for ( int i = 0 ; i < (gameObjects).Length ; i ++ )
		{
			GameObject o = gameObjects[ i ] ;
			// Only root-level objects are written; tagged objects that have a parent are skipped.
			if ( (null) == (o.transform.parent) )
			{
				// A name matching none of the six clone names gets no letter, leaving a two-field
				// line that LoadTracks skips.
				if ( o.name == "TracksC1(Clone)" )
				{
					textToSave += "a," ;
				}
				else
				{
					if ( o.name == "TracksC2(Clone)" )
					{
						textToSave += "b," ;
					}
					else
					{
						if ( o.name == "TracksC3(Clone)" )
						{
							textToSave += "c," ;
						}
						else
						{
							if ( o.name == "TracksC4(Clone)" )
							{
								textToSave += "d," ;
							}
							else
							{
								if ( o.name == "TracksV(Clone)" )
								{
									textToSave += "e," ;
								}
								else
								{
									if ( o.name == "TracksH2(Clone)" )
									{
										textToSave += "f," ;
									}
								}
							}
						}
					}
				}
				// Example: a TracksC2(Clone) at x 3.6, z -1.2 produces "b,4,-1\n".
				textToSave = textToSave + (string.Empty + Mathf.Round ( o.transform.position.x ) + ",") ;
				textToSave = textToSave + ( string.Empty + Mathf.Round( o.transform.position.z) + "\n") ;
			}
		}
		// With no root tracks, allTrackList keeps its previous text, and SaveToDisk writes that
		// text again.
		if ( (textToSave).Length > 0 )
		{
			allTrackList = textToSave ;
		}
		Debug.Log("Save Tracks") ;
		SaveToDisk () ;
	}

	public virtual void SaveToDisk()
	{
		Debug.Log("allTracks is " + (allTrackList).Length) ;
		StreamWriter sr = null ;
		// Replaces any existing file rather than appending.
		sr = new StreamWriter ( Application.persistentDataPath + "/Tracks.txt") ;
		sr.Write ( allTrackList ) ;
		sr.Close () ;
	}

	public virtual void LoadTracks()
	{
		allTrackList = ReadFile (( Application.persistentDataPath + "/Tracks.txt")) ;
		// The leading newline from ReadFile makes the first element an empty string, which yields
		// one field and is skipped below.
		string[] tracksArray = allTrackList.Split ( "\n"[0] ) ;
		for ( int i = 0 ; i < (tracksArray).Length ; i ++ )
		{
			string[] line = tracksArray[ i ].Split ( ","[0] ) ;
			GameObject trackPrefab = null ;
			if ( line[ 0 ] == "a" )
			{
				trackPrefab = (GameObject)(GameObject.Instantiate ( c1 , Vector3.zero , Quaternion.identity )) ;
			}
			else
			{
				if ( line[ 0 ] == "b" )
				{
					trackPrefab = (GameObject)(GameObject.Instantiate ( c2 , Vector3.zero , Quaternion.identity )) ;
				}
				else
				{
					if ( line[ 0 ] == "c" )
					{
						trackPrefab = (GameObject)(GameObject.Instantiate ( c3 , Vector3.zero , Quaternion.identity )) ;
					}
					else
					{
						if ( line[ 0 ] == "d" )
						{
							trackPrefab = (GameObject)(GameObject.Instantiate ( c4 , Vector3.zero , Quaternion.identity )) ;
						}
						else
						{
							if ( line[ 0 ] == "e" )
							{
								trackPrefab = (GameObject)(GameObject.Instantiate ( v1 , Vector3.zero , Quaternion.identity )) ;
							}
							else
							{
								if ( line[ 0 ] == "f" )
								{
									trackPrefab = (GameObject)(GameObject.Instantiate ( h1 , Vector3.zero , Quaternion.identity )) ;
								}
							}
						}
					}
				}
			}
			// Only x and z are set; y stays at the zero used by Instantiate.
			if ( (line).Length == 3 )
			{
				int x = (int.Parse ( line[ 1 ] )) ;
				Vector3 pos = trackPrefab.transform.position ;
				pos.x = x ;
				trackPrefab.transform.position = pos ;
				int z = (int.Parse ( line[ 2 ] )) ;
				Vector3 pos2 = trackPrefab.transform.position ;
				pos2.z = z ;
				trackPrefab.transform.position = pos2 ;
			}
		}
		Debug.Log("Load Tracks") ;
	}

	public virtual void  ZapTracks (){}
	public virtual void Main (){}
}
