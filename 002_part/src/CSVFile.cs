/*
 * Loads a semicolon-separated table into static dictionaries and builds lookups from it. LoadCSV
 * fills Table column by column, then turns each row into a text factory in Texts keyed by its UID.
 * Station and passenger names also go into Indexes, mapping the text back to its id. Rows with
 * voice file names get a VoiceOvers entry that builds AudioSource objects through
 * CreateVoiceOverFile. GetText runs a Texts factory with the best context it can find. All of this
 * state is static, so LoadCSV expects Table to be empty: Dictionary.Add throws on a column key
 * that already exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public static class CSVFile
{
    private const char separator = ';';
    public static Dictionary<CSVColumnTypes, List<string>> Table = new Dictionary<CSVColumnTypes, List<string>>();
    public static Dictionary<int, Func<IBase, string>> Texts = new Dictionary<int, Func<IBase, string>>();
    static Dictionary<string, int> Indexes = new Dictionary<string, int>();
    private const string VoicePath = "Voice Overs/";
    public static string GetText(int SID, IBase _base = null)
    {
        // A given _base comes first, then the current quest, then null. An unknown SID throws
        // KeyNotFoundException.
        if (_base != null)
            return Texts[SID](_base);
        if (QuestManager.currentQuest != null)
            return Texts[SID](QuestManager.currentQuest);
        return Texts[SID](null);
    }
    public static Dictionary<int, Func<bool, GameObject[]>> VoiceOvers = new Dictionary<int, Func<bool, GameObject[]>>();
    #region LoadChange Data
    public static void LoadCSVFromFile(string path)
    {
        if (File.Exists(path))
        {
            using (StreamReader reader = new StreamReader(path))
                LoadCSV(reader);
        }
        else
        {
            Debug.Log("File doesn't exist");
        }
    }
    public static void LoadCSVFromTextAsset(string fileName)
    {
        // The name is a path inside a Resources folder, given without its extension.
        TextAsset data = Resources.Load(fileName) as TextAsset;

        if (data)
        {
            StringReader reader = new StringReader(data.text);
            LoadCSV(reader);
        }
        else
        {
            Debug.Log("File doesn't exist");
        }
    }
    public static void LoadCSV(TextReader reader)
    {
        string line = reader.ReadLine();
        // The header only sets the number of columns: column i is stored under the CSVColumnTypes
        // value i, and the header's field names are ignored.
        string[] split = line.Split(separator);

        string[] morePartsSplit;
        for (int i = 0; i < split.Length; i++)
        {
            Table.Add((CSVColumnTypes)i, new List<string>());
        }
        int Counter = 0;
        while (reader.Peek() != -1)
        {
            line = reader.ReadLine();
            morePartsSplit = line.Split(new char[] { separator });
            // Fields beyond the header's count are dropped, and a row with fewer fields adds
            // nothing to the columns it lacks.
            for (int i = 0; i < split.Length; i++)
            {
                if (i < morePartsSplit.Length)
                {
                    Table[(CSVColumnTypes)i].Add(morePartsSplit[i]);
                }
            }
            // The 401st data line is still stored before the loop breaks, so the log below fires
            // only when more than 400 data lines were present.
            if (++Counter > 400)
                break;
        }
        if (Counter > 400)
            Debug.Log("CANCELD");
        reader.Close();

        // Rows are counted by the UID column. A failing row is logged and skipped, and any later
        // steps for that row do not run.
        for (int i = 0; i < Table[CSVColumnTypes.UID].Count; i++)
        {
            try
            {
                int id = Convert.ToInt32(Table[CSVColumnTypes.UID][i]);
                string text = Table[CSVColumnTypes.German][i];
                // id and text are declared inside the loop body, so each lambda keeps its own
                // row's values. Every call builds a new CQuestComposedText. A duplicate UID makes
                // Add throw.
                Texts.Add(id, x => new CQuestComposedText(id, text, null).ChangeText(x));

                string category = Table[CSVColumnTypes.Category][i];
                if (category == "Stations" || category == "Passengers")
                    Indexes.Add(text, id);

                string[] name = Table[CSVColumnTypes.VoiceFiles][i].Split('|');
                // An empty voice column splits into one empty name, and such a row gets no entry.
                if (name[0].Length > 0)
                    VoiceOvers.Add(id, play => CreateVoiceOverFile(new GameObject[name.Length], name, play));

            }
            catch (Exception e)
            {
                Debug.Log("ERROR on line " + i + ": " + e.Message + " from: " + e.TargetSite);
            }
        }
    }
    #endregion
    #region VoiceOver Handling
    /// <summary>
    /// Fills obj from index 0 with one new GameObject per path, so obj must be at least as long as
    /// path.
    /// </summary>
    public static GameObject[] CreateVoiceOverFile(this GameObject[] obj, string[] path, bool play = true)
    {
        Quest quest = QuestManager.currentQuest;

        for (int i = 0; i < path.Length; i++)
        {
            obj[i] = new GameObject();
            string pathName = path[i];
            // A leading '%' marks a placeholder. The quest resolves it to a name, Indexes gives
            // that name's id, and the id's text becomes the clip name with umlauts spelled out, so
            // "Köln" gives "Koeln". If any step fails, for example with no current quest, pathName
            // stays the raw entry, which is then logged.
            if (path[i][0] == '%')
            {
                string text = null;

                try
                {
                    text = quest.GetSpecialName(path[i]);
                    pathName = Texts[Indexes[text]](null);
                    pathName = pathName.Replace("ü", "ue");
                    pathName = pathName.Replace("ä", "ae");
                    pathName = pathName.Replace("ö", "oe");
                }
                catch (Exception e)
                {
                    Debug.Log("ERROR: " + e.Message + ": " + text + ", pathName was " + pathName);
                }
                if (pathName == path[i])
                    Debug.Log("Wrong Object: " + pathName);
            }
            AudioClip clip = Resources.Load(VoicePath + pathName) as AudioClip;
            if (clip != null)
            {
                AudioSource sound = obj[i].AddComponent<AudioSource>();
                sound.clip = clip;
                obj[i].name = "VoiceOver_" + pathName;
                obj[i].transform.position = Vector3.zero;
                // The volume comes from a per-profile key, and PlayerPrefs.GetFloat returns 0 when
                // the key is missing.
                sound.volume = PlayerPrefs.GetFloat(FirstVars.currentProfile + "VoiceVolume");
                sound.playOnAwake = false;
            }
            else
            {
                Debug.Log("No Clip loaded");
            }

        }
        // Only a first clip that loaded has an AudioSource to play.
        if (play && obj[0].GetComponent<AudioSource>() != null)
        {
            // Only the first object is destroyed when its clip ends. The rest are left to the
            // caller.
            GameObject.Destroy(obj[0], obj[0].GetComponent<AudioSource>().clip.length);
            obj[0].GetComponent<AudioSource>().Play();
        }

        return obj;
    }
    #endregion
}
