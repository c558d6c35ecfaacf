/*
 * Keeps the set of quest stars collected by the current profile, keyed by their x and z
 * coordinates, and saves it after every change. Awake loads the set from PlayerPrefs, and each
 * collect or reset writes it back to PlayerPrefs and hands it to OnlineManager. Static wrappers
 * pass calls to the component found on the GlobalScripts object.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class QuestStarCollector : MonoBehaviour
{
    private static QuestStarCollector instance;
    private HashSet<StarStructure> collectedStars = new HashSet<StarStructure>();

    public static QuestStarCollector Instance
    {
        get
        {
            if (instance == null)
            {//dirty but works
                instance = GameObject.Find("GlobalScripts").GetComponent<QuestStarCollector>();
            }
            return instance;
        }
    }

    void Awake()
    {
        // The set is loaded only here, using the profile that is current at Awake.
        collectedStars = LoadStars("CollectedQuestStars");
    }

    /// <summary>
    /// For each star, x and then z are written, followed by an int -1 end marker; the buffer is
    /// Base64-encoded, stored under the profile-prefixed key and also handed to OnlineManager.
    /// </summary>
    void SaveStars(string key, HashSet<StarStructure> starSet)
    {
        MemoryStream ms = new MemoryStream();      // just a memory buffer for serializing data
        BinaryWriter serializer = new BinaryWriter(ms); // a serializer we can plug to send data to the above buffer;

        List<StarStructure> starList = new List<StarStructure>(starSet);
        for (int i = 0; i < starList.Count; i++)
        {
            serializer.Write(starList[i].x);
            serializer.Write(starList[i].z);
        }
        // Use -1 as a termination value
        serializer.Write(-1);

        try
        {
            // GetBuffer returns the whole internal array, which can be longer than the data
            // written, so zero bytes may follow the -1 marker; the loader's end check allows for
            // them.
            String s = Convert.ToBase64String(ms.GetBuffer());
            PlayerPrefs.SetString(FirstVars.currentProfile + key, s);
            OnlineManager.SaveStars(key, s);
        }
        catch (Exception e)
        {
            Debug.Log("Save Error: " + e.Message);
        }

        Debug.Log(starList.Count.ToString() + " " + key + " saved.");
    }

    HashSet<StarStructure> LoadStars(string key)
    {
        HashSet<StarStructure> starSet = new HashSet<StarStructure>();

        if (PlayerPrefs.HasKey(FirstVars.currentProfile + key))
        {
            string s = PlayerPrefs.GetString(FirstVars.currentProfile + key);
            if (s.Length > 0)
            {
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(s));
                BinaryReader deserializer = new BinaryReader(ms);   // a deserializer that converts the raw data to real c# data
                int streamLength = (int)deserializer.BaseStream.Length;
                List<StarStructure> starList = new List<StarStructure>();
                // Each pass reads one x and one z, so i advances by two ints. With one star (3,
                // 5), the data is 3, 5, -1: the first pass reads 3 and 5, and the second reads -1
                // with only zeros after it and stops.
                for (int i = 0; i < streamLength; i += sizeof(int), i += sizeof(int))
                {
                    int val = deserializer.ReadInt32();
                    // An x of -1 followed by zeros alone ends the list; a star at x = -1 is followed
                    // by its z and the end marker.
                    if (val == -1 && Array.FindIndex(ms.ToArray(), (int)ms.Position, b => b != 0) < 0) break;
                    StarStructure star = new StarStructure();
                    star.x = val;
                    star.z = deserializer.ReadInt32();
                    starList.Add(star);
                }

                starSet = new HashSet<StarStructure>(starList);
            }
            Debug.Log(starSet.Count.ToString() + " " + key + " loaded.");
        }
        else
        {
            Debug.Log("No " + key + " in Playerprefs");
        }

        return starSet;
    }

    public static bool IsStarCollected(float x, float z)
    {
        return Instance.IsStarCollectedInst(x, z);
    }

    public bool IsStarCollectedInst(float x, float z)
    {
        // Matching depends on StarStructure's equality and hashing, so the floats given here must
        // produce the same values that were used when the star was collected.
        StarStructure star = new StarStructure(x, z);
        return collectedStars.Contains(star);
    }

    public static void CollectStar(Vector3 position)
    {
        Instance.CollectStarInst(position.x, position.z);
    }

    public void CollectStarInst(float x, float z)
    {
        StarStructure star = new StarStructure(x, z);
        // Adding a star that is already collected leaves the set unchanged but still rewrites the
        // saved data.
        collectedStars.Add(star);
        SaveStars("CollectedQuestStars", collectedStars);
    }

    public static void ResetStars()
    {
        Instance.ResetStarsInst();
    }

    public void ResetStarsInst()
    {
        // Clearing and then saving leaves the stored data holding only the end marker.
        collectedStars.Clear();
        SaveStars("CollectedQuestStars", collectedStars);
    }
}
