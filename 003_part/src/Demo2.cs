/*
 * Drives a tutorial step in which the player must place a curved track piece at the point (4, 0,
 * -12). Start resets the recorded tracks, remembers how many remain, shows the opening message and
 * activates the curve button. Each call to test rescans the tagged pieces and recolors them
 * through turnRed. It moves currentstep to 1 when a TracksC3 piece sits at the point and schedules
 * finalStep, which sets it to 2 and activates the group1 objects. finalTest waits five seconds
 * before goNext switches music, saves the level and loads nextLevel.
 */
using System;
using UnityEngine;

[Serializable]
public class Demo2 : MonoBehaviour
{
    public GameObject controls;
    public int whichSide = 4;
    public GameObject[] group1;
    public string nextLevel;
    public UILabel tutorialLabel;
    public createBlock curveButton;
    public GameObject cameraGUI;

    private GameObject[] pieces;
    private int initialPieceCount;
    private int c;
    private int i;
    private int ii;
    private GameMusic linkToGameMusicScript;

    private GameObject globals;
    private SendMessageSetText setTextStruct;

    /// <summary>
    /// Tutorial stage: 0 while no curve is at the target, 1 after the curve is placed, 2 once
    /// finalStep has run; test shows its messages only below 2.
    /// </summary>
    private int currentstep;

    public virtual void Start()
    {
        GameObject gametemp = GameObject.Find("GameMusic");
        if (gametemp)
            linkToGameMusicScript = (GameMusic)GameObject.Find("GameMusic").GetComponent(typeof(GameMusic));
        UpdatePieces();
        TrackRecorder.ResetAllTracks();
        setTextStruct = new SendMessageSetText();
        globals = GameObject.Find("Globals");
        // Taken after ResetAllTracks, so it counts the tracks left at start; test compares the
        // current count with it to tell whether the player has added anything.
        initialPieceCount = TrackRecorder.tracks.Count;
        if (globals && setTextStruct != null)
        {
            setTextStruct.SID = 216;
            setTextStruct.textLabel = tutorialLabel;
            globals.SendMessage("SetText", setTextStruct);
            globals.SendMessage("SetVoiceOver", 217);
        }
        ((ShowTutorial)gameObject.GetComponent(typeof(ShowTutorial))).ShowTutMessage(null, whichSide);
        cameraGUI.BroadcastMessage("DemoMode");
        curveButton.Activate();
    }

    public virtual void finalTest()
    {
        Invoke("goNext", 5);
    }

    public virtual void goNext()
    {
        // Scene number 7 makes GameMusic switch to track 2, the in-game clip, before the next
        // level loads.
        if (linkToGameMusicScript) linkToGameMusicScript.SelectMusicByScene(7);
        GameObject tempGlobals = GameObject.Find("Globals");
        if (tempGlobals)
            tempGlobals.SendMessage("SaveCurrentLevelInst");
        Application.LoadLevel(nextLevel);
    }

    private void UpdatePieces()
    {
        // Gathers Track, NRTrack and ArrowPointer objects into one array in that order; it is
        // rebuilt on every call because pieces come and go while playing.
        UnityScript.Lang.Array tracks = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("Track"));
        UnityScript.Lang.Array nrTracks = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("NRTrack"));
        UnityScript.Lang.Array arrowPointers = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("ArrowPointer"));
        pieces = (GameObject[])tracks.Concat(nrTracks, new object[] { arrowPointers }).ToBuiltin(typeof(GameObject));
    }

    public virtual void test()
    {
        UpdatePieces();

        c = TrackRecorder.tracks.Count;
        int count = 0;
        bool flagCurveC3 = false;
        bool flagCurveC1 = false;
        bool flagCurveC2 = false;
        // Starts at initialPieceCount, so that many leading entries of pieces are never checked
        // here.
        for (i = initialPieceCount; i < ((Array)pieces).Length; i++)
        {
            // A piece counts as placed when its root lies closer than 1 unit to (4, 0, -12); a
            // root at exactly 1 unit does not count.
            if (Vector3.Distance(pieces[i].transform.root.position, new Vector3(4f, 0, -12)) < 1)
            {
                string name = pieces[i].transform.root.gameObject.name;
                // Strips the instantiation suffix and the NR marker so both variants match, e.g.
                // "NRTracksC3(Clone)" becomes "TracksC3".
                name = name.Replace("(Clone)", string.Empty).Replace("NR", string.Empty);
                if (name == "TracksC3")
                    flagCurveC3 = true;
            }
        }
        turnRed();

        if (flagCurveC3)
        {
            // Keeps step 2 once reached, so a later test while the curve stays in place does not
            // restart the sequence.
            if (currentstep < 2)
                currentstep = 1;
        }

        else
        {
            // Removing the curve drops back to step 0 even after step 2 and hides the controls
            // again.
            currentstep = 0;
            controls.SetActive(false);
            // A finalStep still pending from the curve is called off.
            CancelInvoke("finalStep");
        }

        if (currentstep < 2)
        {
            if (flagCurveC3)
            {
                if (globals && setTextStruct != null)
                {
                    setTextStruct.SID = 218;
                    setTextStruct.textLabel = tutorialLabel;
                    globals.SendMessage("SetText", setTextStruct);
                    globals.SendMessage("SetVoiceOver", 219);
                }
                controls.SetActive(true);
                controls.SendMessage("Activate", 1, SendMessageOptions.DontRequireReceiver);
                curveButton.Deactivate();
                ((ShowTutorial)gameObject.GetComponent(typeof(ShowTutorial))).ShowTutMessage(null, whichSide);

                // finalStep follows five seconds later unless the curve is removed first; a repeat
                // test at step 1 schedules another call.
                Invoke("finalStep", 5);
            }
            else if (c > initialPieceCount)
            {
                if (globals && setTextStruct != null)
                {
                    setTextStruct.SID = 220;
                    setTextStruct.textLabel = tutorialLabel;
                    globals.SendMessage("SetText", setTextStruct);
                    globals.SendMessage("SetVoiceOver", 221);
                }
                curveButton.Deactivate();
                ((ShowTutorial)gameObject.GetComponent(typeof(ShowTutorial))).ShowTutMessage(null, whichSide);
            }
        }
    }

    public virtual void finalStep()
    {
        if (globals && setTextStruct != null)
        {
            setTextStruct.SID = 222;
            setTextStruct.textLabel = tutorialLabel;
            globals.SendMessage("SetText", setTextStruct);
            globals.SendMessage("SetVoiceOver", 223);
        }
        ((ShowTutorial)gameObject.GetComponent(typeof(ShowTutorial))).ShowTutMessage(null, whichSide);
        currentstep = 2;
        controls.SetActive(true);
        controls.SendMessage("Activate", 1, SendMessageOptions.DontRequireReceiver);
        for (ii = 0; ii < ((Array)group1).Length; ii++)
        {
            group1[ii].SetActive(true);
        }
    }

    public virtual void turnRed()
    {
        UpdatePieces();

        c = TrackRecorder.tracks.Count;

        for (int i = 0; i < ((Array)pieces).Length; i++)
        {
            Transform archObject = null;
            // A piece farther than 1 unit from the target turns its Empty_Mesh_6 child red and any
            // other turns it white, so at exactly 1 unit the piece shows white.
            if (Vector3.Distance(pieces[i].transform.root.position, new Vector3(4f, 0, -12)) > 1)  // show red
            {
                foreach (Transform child in pieces[i].transform.root)
                {
                    if (child.name == "Empty_Mesh_6")
                    {
                        child.gameObject.GetComponent<Renderer>().material.color = Color.red;
                    }
                }
            }
            else
            {
                foreach (Transform child in pieces[i].transform.root)
                {
                    if (child.name == "Empty_Mesh_6")
                    {
                        child.gameObject.GetComponent<Renderer>().material.color = Color.white;
                    }
                }
            }
        }
    }
}
