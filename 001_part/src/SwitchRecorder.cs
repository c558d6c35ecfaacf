/*
 * Keeps an in-memory list of placed switches, each with a type, grid cell and direction, and packs
 * it into a Base64 string under the current profile's Switches key. Add, remove and move calls
 * keep the list in step with the grid. LoadSwitches reads the string back, replays each switch
 * onto the grid through GridManager.ToggleSwitch and rebuilds the list. ResetAllSwitches only
 * drops the list.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;

public class SwitchRecorderStructure
{
    public SwitchTypeEnum switchType;
    public SwitchDirectionEnum switchDirection;
    public int gridPosX;
    public int gridPosY;

    public override bool Equals(object obj)
    {
        var that = obj as SwitchRecorderStructure;

        if (that == null)
            return false;

        // Direction is left out, so a probe built from type and cell alone matches a stored switch
        // in List Remove and IndexOf, which compare with Equals.
        return (this.switchType == that.switchType && this.gridPosX == that.gridPosX && this.gridPosY == that.gridPosY);
    }

    public override int GetHashCode()
    {
        string stringcode = switchType.ToString() + "|" + gridPosX.ToString() + "|" + gridPosY.ToString() + "|" + switchDirection.ToString();
        return stringcode.GetHashCode();
    }
}

public static class SwitchRecorder
{
    public static List<SwitchRecorderStructure> switches = new List<SwitchRecorderStructure>();

    public static void AddSwitch(SwitchTypeEnum switchType, int gridPosX, int gridPosY, SwitchDirectionEnum direction)
    {
        SwitchRecorderStructure trs = new SwitchRecorderStructure();
        trs.switchType = switchType;
        trs.gridPosX = gridPosX;
        trs.gridPosY = gridPosY;
        trs.switchDirection = direction;

        // There is no duplicate check: adding the same type and cell twice stores two records, and
        // RemoveSwitch later drops only the first of them.
        switches.Add(trs);
    }

    public static void RemoveSwitch(SwitchTypeEnum switchType, int gridPosX, int gridPosY)
    {
        SwitchRecorderStructure trs = new SwitchRecorderStructure();
        trs.switchType = switchType;
        trs.gridPosX = gridPosX;
        trs.gridPosY = gridPosY;

        switches.Remove(trs);
    }

    public static void MoveSwitch(SwitchTypeEnum switchType, int oldX, int oldY, int newX, int newY)
    {
        SwitchRecorderStructure trs = new SwitchRecorderStructure();
        trs.switchType = switchType;
        trs.gridPosX = oldX;
        trs.gridPosY = oldY;

        // The probe object itself is re-added with the new coordinates and the removed record's
        // direction, so the moved switch ends up last in the list.
        int found = switches.IndexOf(trs);
        // When no record matches, the probe keeps the enum's default direction and is still added
        // at the new cell.
        if (found >= 0) trs.switchDirection = switches[found].switchDirection;
        switches.Remove(trs);

        trs.gridPosX = newX;
        trs.gridPosY = newY;

        switches.Add(trs);
    }

    public static void SaveSwitches()
    {
        MemoryStream writer = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(writer);

        for (int index = 0; index < switches.Count; index++)
        {
            // Each record is 10 bytes: a type byte, two 4-byte ints for X and Y, and a direction
            // byte; three switches give 30 bytes before the end marker.
            bw.Write((byte)switches[index].switchType);
            bw.Write(switches[index].gridPosX);
            bw.Write(switches[index].gridPosY);
            bw.Write((byte)switches[index].switchDirection);
        }

        // The 255 end marker lets the loader stop, because GetBuffer returns the whole backing
        // array, which can be longer than the bytes written and padded with zeros; switch type
        // values must stay below 255 so they never read as this marker.
        bw.Write((byte)255);

        try
        {
            PlayerPrefs.SetString(FirstVars.currentProfile + "Switches", Convert.ToBase64String(writer.GetBuffer()));
        }
        catch (Exception err)
        {
            Debug.Log("Save Error: " + err.Message);
        }
    }

    public static void LoadSwitches()
    {
        if (PlayerPrefs.HasKey(FirstVars.currentProfile + "Switches"))
        {
            string savestr = PlayerPrefs.GetString(FirstVars.currentProfile + "Switches");

            if (savestr.Length != 0)
            {
                MemoryStream mem = new MemoryStream(Convert.FromBase64String(savestr));

                BinaryReader br = new BinaryReader(mem);

                switches.Clear();

                // The counter steps by the 10-byte record size and only bounds the loop; the reads
                // themselves advance the stream.
                for (int count = 0; count < br.BaseStream.Length; count += 10)
                {
                    byte typeSwitch = br.ReadByte();
                    if (typeSwitch == 255)
                        break;

                    SwitchRecorderStructure trs = new SwitchRecorderStructure();

                    trs.switchType = (SwitchTypeEnum)typeSwitch;
                    trs.gridPosX = br.ReadInt32();
                    trs.gridPosY = br.ReadInt32();
                    trs.switchDirection = (SwitchDirectionEnum)br.ReadByte();

                    // Each switch is applied to the grid before it is recorded, in the order it
                    // was stored.
                    GridManager.ToggleSwitch(trs.switchType, trs.gridPosX, trs.gridPosY, trs.switchDirection);

                    switches.Add(trs);
                }
            }

            Debug.Log(switches.Count.ToString() + " switches loaded.");
        }
        else
        {
            Debug.Log("No switch in Playerprefs");
        }
    }

    public static void ResetAllSwitches()
    {
        // The list is replaced rather than cleared, and the stored Switches key is left as it is.
        switches = new List<SwitchRecorderStructure>();

        Debug.Log("Reset all switches");
    }
}
