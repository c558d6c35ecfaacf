/*
 * Tracks special stars by their floored x and z position in two sets kept per profile: stars added
 * but not yet collected, and stars collected. Each set is saved as Base64 Int32 pairs to
 * PlayerPrefs and passed to OnlineManager. UpdateStarsInst matches the scene to the saved sets,
 * spawning missing stars from the SpecialStar resource and destroying collected ones, then updates
 * the counter label. The static wrappers reach the single instance on the GlobalScripts object.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;
using UnityEngine;


public class StarStructure
{
	public int x;
	public int z;

	public StarStructure(){}

	/// <summary>
	/// Positions are floored, so 3.9 and 3.1 both give 3 and -0.5 gives -1, and nearby positions
	/// collapse to one star.
	/// </summary>
	public StarStructure(float x, float z)
	{
		this.x = Mathf.FloorToInt(x);
		this.z = Mathf.FloorToInt(z);
	}
	
	public override bool Equals(object obj)
	{
		var other = obj as StarStructure;
		
		if (other == null)
			return false;

		return (x == other.x && z == other.z);
	}

	public override int GetHashCode()
	{
		// Hashes the text "x|z", so the hash agrees with Equals, which compares the same two
		// values.
		return(x.ToString() + "|" + z.ToString()).GetHashCode();
	}

	/// <summary>
	/// Floors the object's current position the same way, so a scene star matches the entry for its
	/// cell.
	/// </summary>
	public bool Equals(GameObject obj)
	{
		return (Mathf.FloorToInt(obj.transform.position.x) == x && Mathf.FloorToInt(obj.transform.position.z) == z);
	}
}

public class SpecialStarCollector : MonoBehaviour
{
	private static SpecialStarCollector instance;
	/// <summary>
	/// Found on the GlobalScripts object on first use, then cached.
	/// </summary>
	public static SpecialStarCollector Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.Find("GlobalScripts").GetComponent<SpecialStarCollector>();
			}
			return instance;
		}
	}

	HashSet<StarStructure> addedStars = new HashSet<StarStructure>();
	HashSet<StarStructure> collectedStars = new HashSet<StarStructure>();
	public UpdateStarInfo starInfoScript;

	void Awake()
	{
		addedStars = LoadStars ("AddedSpecialStars");
		collectedStars = LoadStars ("CollectedSpecialStars");
	}

	void Start()	
	{
		// Loads both sets again, then makes the scene and the label match them.
		UpdateStarsInst();
	}

	void Update () 
	{

	}

	void UpdateStarInfo()
	{
		if(starInfoScript)
		{
			// The label object is shown during a quest whose name contains Generic and is never
			// hidden here.
			if(QuestManager.currentQuest != null && QuestManager.currentQuest.name.IndexOf("Generic") >= 0)
				starInfoScript.gameObject.SetActive(true);

			starInfoScript.UpdateLabel(collectedStars.Count + " / " + addedStars.Count);
		}
	}

	/// <summary>
	/// Format: pairs of Int32 x and z, then a -1 terminator. GetBuffer can return more bytes than
	/// were written, all zero, and the reader stops at the terminator, a -1 with only zeros after it.
	/// </summary>
	void SaveStars(string key, HashSet<StarStructure> starSet) 
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binWriter = new BinaryWriter(memoryStream);
		List<StarStructure> list = new List<StarStructure> (starSet);
		
		for(int i = 0; i < list.Count; i++) 
		{
			binWriter.Write(list[i].x);
			binWriter.Write(list[i].z);
		}
		
		binWriter.Write(-1);
		
		try
		{
			string s = Convert.ToBase64String(memoryStream.GetBuffer());

			PlayerPrefs.SetString(FirstVars.currentProfile + key, s);
		
			// The local and the online copies get the same string; the count below is logged even
			// if this throws.
			OnlineManager.SaveStars(key, s);
		}
		catch (Exception e){Debug.Log("Save Error: " + e.Message);}

		Debug.Log (list.Count.ToString() + " " + key + " saved.");
	}

	HashSet<StarStructure> LoadStars(string key) 
	{
		HashSet<StarStructure> hash = new HashSet<StarStructure> ();

		if (PlayerPrefs.HasKey (FirstVars.currentProfile + key)) 
		{
			string s = PlayerPrefs.GetString(FirstVars.currentProfile + key);
			
			if(s.Length > 0)
			{
				MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(s));
				BinaryReader binReader = new BinaryReader(memoryStream);
				List<StarStructure> list = new List<StarStructure>();
				
				// Each pass reads one x and one z, eight bytes. For stars {(1,2)} the bytes hold
				// 1, 2, -1 and then zeros, so the second pass reads -1 followed by zeros and
				// stops. An empty set stops on the first read.
				for(int length = (int)binReader.BaseStream.Length, i=0; i < length; i+=sizeof(System.Int32), i+=sizeof(System.Int32)) 
				{
					int x = binReader.ReadInt32();
					// An x of -1 followed by zeros alone is the end; a star at x -1 is followed by
					// its z and the terminator.
					if(x == -1 && Array.FindIndex(memoryStream.ToArray(), (int)memoryStream.Position, b => b != 0) < 0)
						break;

					StarStructure p = new StarStructure();
					p.x = x;
					p.z = binReader.ReadInt32();
					list.Add(p);
				}
				
				// Duplicate pairs in the stored data collapse into one star here.
				hash = new HashSet<StarStructure>(list);
			}
			
			Debug.Log (hash.Count.ToString() + " " + key + " loaded.");
		} 
		else 
		{
			Debug.Log ("No " + key + " in Playerprefs");
		}
		

		return hash;
	}
	 
	public static void UpdateStars()
	{
		Instance.UpdateStarsInst ();
	}

	protected void UpdateStarsInst() 
	{
		// Reloading picks up whatever the current profile's keys hold now.
		addedStars = LoadStars ("AddedSpecialStars");
		collectedStars = LoadStars ("CollectedSpecialStars");
	
		GameObject[] starArray = GameObject.FindGameObjectsWithTag ("SpecialStar");
		HashSet<StarStructure> gameStars = BuildStarStructure (starArray);


		// Missing stars are the added ones minus those already in the scene minus the collected
		// ones. With added {A,B,C}, scene {A} and collected {C}, only B spawns.
		HashSet<StarStructure> missingStars = new HashSet<StarStructure> (addedStars);
		
		missingStars.ExceptWith (gameStars);
		missingStars.ExceptWith (collectedStars);
		
		
		
		UnityEngine.Object go = Resources.Load("SpecialStar");
		
		foreach (var star in missingStars) 
		{
			// Each star spawns at height 0 on its floored cell coordinates.
			Instantiate(go, new Vector3(star.x,0.0f,star.z), Quaternion.identity);
		}
		
		// Scene stars whose cell is in the collected set are destroyed, including every object
		// that shares a matching cell.
		HashSet<StarStructure> collectedStarObjects = new HashSet<StarStructure> (gameStars);
		collectedStarObjects.IntersectWith(collectedStars);
		
		foreach (var star in collectedStarObjects) 
		{
			for (int i = 0; i < starArray.Length; i++) 
			{
				if (star.Equals(starArray[i])) 
				{
					starArray[i].SetActive(false);
					Destroy(starArray[i]);
				}
			}
		}

		//Set Label
		UpdateStarInfo ();
	}

	/// <summary>
	/// With dontSave set, nothing is written until SaveAddedStars is called.
	/// </summary>
	public static void AddStar(float x, float z, bool dontSave = false)
	{
		Instance.AddStarInst (x, z, dontSave);
	}

	public static void SaveAddedStars()
	{
		Instance.SaveStars("AddedSpecialStars", Instance.addedStars);
	}

	public void AddStarInst(float x, float z, bool dontSave)
	{
		StarStructure newStar = new StarStructure (x, z);
		// A star that is already collected is not added again, but the set is still saved and the
		// label updated.
		if(!collectedStars.Contains (newStar))
			addedStars.Add (newStar);

		if(!dontSave)
			SaveStars ("AddedSpecialStars", addedStars);

		UpdateStarInfo ();
	}

	public static void CollectStar(Vector3 position)
	{
		Instance.CollectStarInst (position.x, position.z);
	}

	public void CollectStarInst(float x, float z)
	{
		StarStructure collectedStar = new StarStructure (x, z);
		// Collecting a star that is not in addedStars still counts it as collected, and both sets
		// are saved.
		addedStars.Remove (collectedStar);
		collectedStars.Add (collectedStar);

		SaveStars ("AddedSpecialStars", addedStars);
		SaveStars ("CollectedSpecialStars", collectedStars);
		
		UpdateStarInfo ();
	}
	
	HashSet<StarStructure> BuildStarStructure(GameObject[] arr)
	{
		HashSet<StarStructure> set = new HashSet<StarStructure> ();
		
		for (int i = 0; i < arr.Length; i++) 
		{	
			StarStructure star = new StarStructure(arr[i].transform.position.x, arr[i].transform.position.z);
			
			set.Add(star);
		}
		
		return set;
	}


	public static int GetStarCount()
	{
		// Sum of the uncollected and collected stars for the loaded profile.
		return Instance.addedStars.Count + Instance.collectedStars.Count;
	}
}
