using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, a fresh persistent-data folder and the game's static state
/// as a new run has it.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath;

    protected GameTest()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Engine.Reset();
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        FirstVars.currentProfile = "";
        FirstVars.onlineId = 0;
        FirstVars.loginId = 0;
        FirstVars.tutorialOver = false;
        FirstVars.trainStopped = false;
        FirstVars.trainOnStation = true;
        FirstVars.cameraController = null;
        FirstVars.currentTracksPossible = 700;
        ClearTexts();
        QuestManager.currentQuest = null;
        OnlineManager.website = "http://127.0.0.1:1";
        OnlineManager.saveSemaphore = OnlineManager.timeStampSemaphore = OnlineManager.mailSemaphore = 0;
        Time.timeScale = 1;
        SetStatic(typeof(Globals), "m_currentXP", 0);
        SetStatic(typeof(Globals), "m_currentLevel", 0);
        SetStatic(typeof(SaveLoadManager), "tracksProfile", null);
    }

    static FieldInfo Static(Type type, string name)
    {
        return type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
    }
    protected static void SetStatic(Type type, string name, object value) { Static(type, name).SetValue(null, value); }
    protected static void Clear(Type type, string name) { ((System.Collections.IDictionary)Static(type, name).GetValue(null)).Clear(); }

    /// <summary>The texts and voice-overs are loaded again by the next Globals, as in a new run.</summary>
    protected static void ClearTexts()
    {
        CSVFile.Table.Clear();
        CSVFile.Texts.Clear();
        CSVFile.VoiceOvers.Clear();
        Clear(typeof(CSVFile), "Indexes");
    }

    /// <summary>An object as a scene would hold it: built inactive, fields set, then enabled.</summary>
    protected static T Make<T>(string name, Action<T> setup = null, GameObject parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(false);
        T c = go.AddComponent<T>();
        if (setup != null) setup(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>A child at its parent's origin, as the editor places a new child.</summary>
    internal static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(active);
        return go;
    }

    /// <summary>A tutorial box on the holder, with its backdrop, text and frame as children.</summary>
    internal static ShowTutorial TutorialBox(GameObject holder)
    {
        ShowTutorial box = holder.AddComponent<ShowTutorial>();
        box.textBackdrop = Child(holder, "Backdrop");
        box.textItself = Child(holder, "Text");
        box.textLabel = box.textItself.AddComponent<UILabel>();
        box.textAnchor = box.textBackdrop.AddComponent<UIAnchor>();
        box.boxFrame = Child(holder, "Frame").AddComponent<UISprite>();
        box.boxWidth = 600;
        box.boxHeigth = 200;
        return box;
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
