/*
 * Keeps a daily set of star positions beside the track and syncs it with RandomStar objects in the
 * scene. Two sets, placed and collected, are stored per profile in PlayerPrefs and sent to
 * OnlineManager. Each is saved as Base64 of a packed date followed by x/z pairs read back as ints.
 * UpdateStars loads both sets. When the placed set is missing or from another day, or both sets
 * are empty, it generates new positions from randomly chosen tracks. Placed, uncollected positions
 * with no star in the scene get one instantiated. CollectStar moves a position from placed to
 * collected and saves both sets.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

public class RandomStarCollector : MonoBehaviour 
{
	public int percent = 50;
	public int maxValue = 100;

	private static RandomStarCollector instance;

	private HashSet<StarStructure> addedStars = new HashSet<StarStructure>();
	private HashSet<StarStructure> collectedStars = new HashSet<StarStructure>();

	DateTime starDate = new DateTime();

	public static RandomStarCollector Instance
	{
		get
		{
			if(instance == null) instance = GameObject.Find("GlobalScripts").GetComponent<RandomStarCollector>();
			return instance;
		}
	}

	void SaveStars(string key, HashSet<StarStructure> starSet)
	{
		MemoryStream save = new MemoryStream();
		BinaryWriter bin = new BinaryWriter(save);
		// Packed as year*10000 + month*100 + day, so month 3 and day 7 add 307 to the year part.
		int date = starDate.Year * 10000 + starDate.Month * 100 + starDate.Day;
		bin.Write(date);
		List<StarStructure> starList = new List<StarStructure>(starSet);
		for(int i = 0; i < starList.Count; ++i)
		{
			bin.Write(starList[i].x);
			bin.Write(starList[i].z);
		}
		// -1 ends the list for LoadStars, where only zeros follow it.
		bin.Write(-1);
		try
		{
			// GetBuffer returns the stream's whole internal buffer, which can run past the data
			// with zero bytes; that is why the loader checks what follows the -1.
			string base64 = Convert.ToBase64String(save.GetBuffer());
			PlayerPrefs.SetString(FirstVars.currentProfile+key, base64);
			OnlineManager.SaveStars(key, base64);
		}
		catch(Exception e)
		{
			Debug.Log("Save Error: "+e.Message);
		}
		Debug.Log(starList.Count.ToString()+" "+key+" saved.");
	}

	HashSet<StarStructure> LoadStars(string key)
	{
		
		HashSet<StarStructure> stars = new HashSet<StarStructure>();
		if(PlayerPrefs.HasKey(FirstVars.currentProfile+key))
		{
			string base64 = PlayerPrefs.GetString(FirstVars.currentProfile+key);
			if(base64 != "")
			{
				MemoryStream save = new MemoryStream(Convert.FromBase64String(base64));
				BinaryReader bin = new BinaryReader(save);
				int date = bin.ReadInt32();
				// Unpacks the SaveStars format: date/10000 is the year, date%10000/100 the month
				// and date%100 the day.
				starDate = new DateTime(date/10000,date%10000/100,date%100);
				// Sets stamped with another day are dropped by returning null.
				if(starDate != DateTime.Now.Date) return null;
				List<StarStructure> starList = new List<StarStructure>();
				int length = (int)bin.BaseStream.Length; 
				for(int i = 1; i < length; i=i+4)
				{
					i = i + 4;
					int x = bin.ReadInt32();
					// A -1 followed only by zero bytes ends the list; a -1 with non-zero data
					// after it is taken as a real x.
					if(x == -1 && Array.FindIndex(save.ToArray(), (int)save.Position, b => b != 0) < 0) break;
					StarStructure star = new StarStructure();
					star.x = x;
					star.z = bin.ReadInt32();
					starList.Add(star);
				}
				stars = new HashSet<StarStructure>(starList);
			}
			Debug.Log(stars.Count.ToString()+" "+key+" loaded.");
		}
		else
		{
			Debug.Log("No "+key+" in Playerprefs");
			return null;
		}
		return stars;
	}

	public static void UpdateStars()
	{
		Instance.UpdateStarsInst();
	}

	protected void UpdateStarsInst()
	{
		collectedStars = LoadStars("CollectedRandomStars");
		addedStars = LoadStars("AddedRandomStars");
		if(addedStars == null || (addedStars.Count == 0 && collectedStars.Count == 0))
		{
			GenerateStars();
		}
		// Scene stars are keyed by their x/z position, so a placed star already present is not
		// spawned again.
		GameObject[] activeStars = GameObject.FindGameObjectsWithTag("RandomStar");
		HashSet<StarStructure> stars = BuildStarStructure(activeStars);
		HashSet<StarStructure> starsToAdd = new HashSet<StarStructure>(addedStars);
		starsToAdd.ExceptWith(stars);
		starsToAdd.ExceptWith(collectedStars);
		UnityEngine.Object star = Resources.Load("RandomStar");
		foreach(StarStructure starToAdd in starsToAdd)
		{
			Instantiate(star, new Vector3(starToAdd.x, 0.0f, starToAdd.z), Quaternion.identity);
		}
		HashSet<StarStructure> starsToDelete = new HashSet<StarStructure>(stars);
		starsToDelete.IntersectWith(collectedStars);
		foreach(StarStructure starToDelete in starsToDelete)
		{
			for(int i = 0; i < activeStars.Length; ++i)
			{
				if(starToDelete.Equals(activeStars[i]))
				{
					activeStars[i].SetActive(false);
					Destroy(activeStars[i]);
				}
			}
		}
	}

	HashSet<StarStructure> BuildStarStructure(GameObject[] arr)
	{
		HashSet<StarStructure> stars = new HashSet<StarStructure>();
		for(int i =0; i < arr.Length; ++i)
		{
			StarStructure star = new StarStructure(arr[i].transform.position.x, arr[i].transform.position.z);
			stars.Add(star);
		}
		return stars;
	}

	void GenerateStars()
	{
		collectedStars = new HashSet<StarStructure>();
		addedStars = new HashSet<StarStructure>();
		List<TrackStructure> tracks = TrackRecorder.GetRandomizedList(percent,maxValue);
		foreach(TrackStructure track in tracks)
		{
			int newX = track.x;
			int newZ = track.z;
			// Four track types shift the star one cell diagonally; for example, LeftLeftUp at
			// (5,5) gives (6,4). Other types keep the track's own cell.
			switch(track.trackType)
			{
			case TrackType.LeftRightRight:
				newZ++;
				newX--;
				break;
			case TrackType.LeftLeftUp:
				newZ--;
				newX++;
				break;
			case TrackType.UpUpRight:
				newZ--;
				newX--;
				break;
			case TrackType.DownDownLeft:
				newZ++;
				newX++;
				break;
			}
			addedStars.Add(new StarStructure(newX, newZ));
		}
		// Stamped with today's date so LoadStars accepts both sets until the date changes.
		starDate = DateTime.Now.Date;
		SaveStars("AddedRandomStars", addedStars);
		SaveStars("CollectedRandomStars", collectedStars);
	}
	
	public static void CollectStar(Vector3 position)
	{
		Instance.CollectStarInst(position.x, position.z);
	}
	
	public void CollectStarInst(float x, float z)
	{
		// A position missing from the placed set is still added to the collected one.
		StarStructure removedStar = new StarStructure(x, z);
		addedStars.Remove(removedStar);
		collectedStars.Add(removedStar);
		
		SaveStars("AddedRandomStars", addedStars);
		SaveStars("CollectedRandomStars", collectedStars);
	}
}
