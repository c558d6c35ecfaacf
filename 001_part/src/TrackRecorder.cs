/*
 * Keeps an in-memory list of placed tracks, each a track type and grid cell, and stores it as a
 * Base64 string under the current profile's Tracks key. Add, remove and move calls take the placed
 * object's name and map it to the enum. LoadTracks rebuilds both the grid and the list from the
 * stored string. GetRandomizedList draws a random subset of the current tracks.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;

public class TrackStructure
{
    public TrackType trackType;
    public int x;
    public int z;

    public override bool Equals(object obj)
    {
        var that = obj as TrackStructure;

        if (that == null)
            return false;

        // Equality by type and cell is what lets RemoveTrack and MoveTrack find a stored record
        // using a freshly built probe.
        return (this.trackType == that.trackType && this.x == that.x && this.z == that.z);
    }

    public override int GetHashCode()
    {
        string stringcode = trackType.ToString() + "|" + x.ToString() + "|" + z.ToString();
        return stringcode.GetHashCode();
    }
}

public static class TrackRecorder
{
    public static List<TrackStructure> tracks = new List<TrackStructure>();

    public static void AddTrack(string trackName, int x, int z)
    {
        TrackStructure trs = new TrackStructure();
        trs.trackType = GetTrackType(trackName);
        trs.x = x;
        trs.z = z;

        tracks.Add(trs);

        Debug.Log("Added track - track count is " + tracks.Count);
    }

    public static void RemoveTrack(string trackName, int x, int z)
    {
        TrackStructure trs = new TrackStructure();
        trs.trackType = GetTrackType(trackName);
        trs.x = x;
        trs.z = z;

        // Only the first matching record is removed, and nothing happens when none matches.
        tracks.Remove(trs);

        Debug.Log("Removed track - track count is " + tracks.Count);
    }

    public static void MoveTrack(string trackName, int oldX, int oldZ, int newX, int newZ)
    {
        TrackStructure trs = new TrackStructure();
        trs.trackType = GetTrackType(trackName);
        trs.x = oldX;
        trs.z = oldZ;

        // The new cell is added even when no record matched the old one.
        tracks.Remove(trs);

        trs.x = newX;
        trs.z = newZ;

        tracks.Add(trs);

        Debug.Log("Moved track - track count is " + tracks.Count);
    }

    static TrackType GetTrackType(string trackName)
    {
        // Unity appends "(Clone)" to the names of instantiated objects; once it is stripped, the
        // name must match a TrackType member exactly or Enum.Parse throws.
        return (TrackType)Enum.Parse(typeof(TrackType), trackName.Replace("(Clone)", string.Empty));
    }

    public static void SaveTracks()
    {
        MemoryStream writer = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(writer);

        for (int index = 0; index < tracks.Count; index++)
        {
            // Each record is 9 bytes, a type byte and two 4-byte ints, so five tracks give 45
            // bytes followed by the 255 end marker, which stops the loader before any zero padding
            // GetBuffer includes.
            bw.Write((byte)tracks[index].trackType);
            bw.Write(tracks[index].x);
            bw.Write(tracks[index].z);
        }

        bw.Write((byte)255);

        try
        {
            PlayerPrefs.SetString(FirstVars.currentProfile + "Tracks", Convert.ToBase64String(writer.GetBuffer()));
        }
        catch (Exception err)
        {
            Debug.Log("Save Error: " + err.Message);
        }

        Debug.Log(tracks.Count + " tracks saved.");
    }

	public static void LoadTracks ()
	{
        if (PlayerPrefs.HasKey(FirstVars.currentProfile + "Tracks"))
        {
            string savestr = PlayerPrefs.GetString(FirstVars.currentProfile + "Tracks");

            if (savestr.Length != 0)
            {
                MemoryStream mem = new MemoryStream(Convert.FromBase64String(savestr));

                BinaryReader br = new BinaryReader(mem);

                // The list is cleared only when a non-empty string is stored; otherwise the
                // existing list is kept.
                tracks.Clear();

                for (int count = 0; count < br.BaseStream.Length; count += 9)
                {
                    byte typeTrack = br.ReadByte();
                    if (typeTrack == 255)
                        break;

                    TrackStructure trs = new TrackStructure();

                    trs.trackType = (TrackType)typeTrack;
                    trs.x = br.ReadInt32();
                    trs.z = br.ReadInt32();

                    // Only tracks the grid accepts are recorded, so the list can end up shorter
                    // than the stored data.
                    if (GridManager.AddTrack(trs.trackType.ToString(), trs.x, trs.z))
                    {
                        tracks.Add(trs);
                    }
                    else
                    {
                        Debug.Log("Error while adding track");
                    }
                }
            }

            Debug.Log(tracks.Count + " tracks loaded.");
        }
        else
        {
            Debug.Log("No tracks in Playerprefs");
        }
    }

    public static void ResetAllTracks()
    {
        tracks = new List<TrackStructure>();
        // This clears the placed tracks on the grid as well; the stored key changes only when
        // SaveTracks runs later.
        GridManager.ResetAllTracks();

        Debug.Log("Reset all track");
    }

    public static List<TrackStructure> GetRandomizedList(int percent, int maxValue)
    {
        List<TrackStructure> availableTracks = new List<TrackStructure>(tracks);
        List<TrackStructure> randomTracks = new List<TrackStructure>();
        // Integer division rounds down: 7 tracks at 50 percent give 3, capped by maxValue; a count
        // below 1 returns an empty list.
        int numberToCollect = Math.Min((availableTracks.Count * percent) / 100, maxValue);

        for (int countMove = 0; countMove < numberToCollect; countMove++)
        {
            // Drawing from a shrinking copy picks each track at most once and leaves the tracks
            // list unchanged, though the returned items are the same objects.
            int numberToMove = UnityEngine.Random.Range(0, availableTracks.Count);
            randomTracks.Add(availableTracks[numberToMove]);
            availableTracks.RemoveAt(numberToMove);
        }

        return randomTracks;
    }
}
