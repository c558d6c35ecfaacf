/*
 * Runs a tutorial step in which two curve pieces, TracksC1 and TracksC3, must both sit at the
 * point (4, 0, -12). Start shows the minimap panel and hides the tutorial panel. Update watches
 * for the minimap to close and then calls OnMinimapClosed once, which creates setTextStruct and
 * shows the first instruction; until then every text and step change guarded by that struct is
 * skipped. test checks both curves, then turnRed1 and turnRed2 recolor each curve and may replace
 * its message. LevelUpMessage ends the step and goNext loads a fixed scene.
 */
using System;
using UnityEngine;

[Serializable]
public class Demo3 : MonoBehaviour
{
    public GameObject controls;
    public int whichSide = 4;
    public UILabel tutorialLabel;
    public GameObject minimapPanel;
    public GameObject tutorialPanel;
    /// <summary>
    /// Step reached: 1 after the minimap closes, 2 while curves are missing, 3 or 4 when a C1 or C3
    /// curve is misplaced, 5 with both placed, 6 after LevelUpMessage; steps 2 to 5 change only
    /// when Globals exists and setTextStruct has been created.
    /// </summary>
    public int currentStep;
    public createBlock curveButton1;
    public createBlock curveButton2;
    public GameObject cameraGUI;
    public GameObject[] hideObjects;
    public ButtonSkip buttonSkip;
    public GameObject stopTheTrain;

    private GameObject[] pieces;
    private int c;
    private int i;
    private GameObject globals;
    private SendMessageSetText setTextStruct;
    /// <summary>
    /// Starts true so Update does nothing until Start clears it, and is set true again before
    /// OnMinimapClosed runs so the handler fires once.
    /// </summary>
    private bool panelDismissed = true;

    public virtual void Start()
    {
        TrackRecorder.ResetAllTracks();
        currentStep = 0;

        globals = GameObject.Find("Globals");

        minimapPanel.SetActive(true);
        tutorialPanel.SetActive(false);

        panelDismissed = false;

        if (globals)
            globals.SendMessage("SetVoiceOver", 215);

        cameraGUI.BroadcastMessage("DemoMode");

        curveButton1.Activate();
        curveButton2.Activate();

        foreach (GameObject tempobj in hideObjects)
            tempobj.SetActive(false);
    }

    public virtual void Update()
    {
        // activeInHierarchy also turns false when a parent of the panel is disabled, which counts
        // as closing it here.
        if (!panelDismissed && !minimapPanel.activeInHierarchy)
        {
            panelDismissed = true;
            OnMinimapClosed();
        }
    }

    public virtual void OnMinimapClosed()
    {
        // Any voice-over still playing from Start is stopped before the next instruction is
        // voiced.
        GameObject voiceObj = GameObject.Find("VoiceOverHandler");
        if (voiceObj)
            voiceObj.SendMessage("Stop");

        tutorialPanel.SetActive(true);

        // The text struct is created only here, so messages from test, turnRed1, turnRed2 and
        // LevelUpMessage appear only after the minimap has closed.
        setTextStruct = new SendMessageSetText();
        currentStep = 1;

        if (globals && setTextStruct != null)
        {
            setTextStruct.SID = 224;
            setTextStruct.textLabel = tutorialLabel;
            globals.SendMessage("SetText", setTextStruct);
            globals.SendMessage("SetVoiceOver", 225);
        }

        ((ShowTutorial)gameObject.GetComponent(typeof(ShowTutorial))).ShowTutMessage(null, whichSide);
    }

    private void UpdatePieces()
    {
        UnityScript.Lang.Array tracks = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("Track"));
        UnityScript.Lang.Array nrTracks = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("NRTrack"));
        // Unlike Demo2, only Track and NRTrack objects are gathered; arrow pointers play no part
        // in the checks.
        pieces = (GameObject[])tracks.Concat(nrTracks).ToBuiltin(typeof(GameObject));
    }

    public virtual void test()
    {
        UpdatePieces();

        c = ((Array)pieces).Length;
        int count = 0;

        bool flagCurveC1 = false;
        bool flagCurveC3 = false;
        bool flagCurveC2 = false;
        // Every gathered piece is checked; names are normalized as in Demo2, so
        // "NRTracksC1(Clone)" counts as TracksC1.
        for (i = 0; i < c; i++)
        {
            if (Vector3.Distance(pieces[i].transform.root.position, new Vector3(4f, 0, -12)) < 1)
            {
                string name = pieces[i].transform.root.gameObject.name;
                name = name.Replace("(Clone)", string.Empty).Replace("NR", string.Empty);
                if (name == "TracksC1")
                    flagCurveC1 = true;
                else if (name == "TracksC3")
                    flagCurveC3 = true;
            }
        }

        // Both curves must be within 1 unit of the target; one alone falls through to the else
        // branch, which repeats the first instruction without a voice-over.
        if (flagCurveC3 && flagCurveC1 != false)
        {
            if (globals && setTextStruct != null)
            {
                setTextStruct.SID = 230;
                setTextStruct.textLabel = tutorialLabel;
                globals.SendMessage("SetText", setTextStruct);
                globals.SendMessage("SetVoiceOver", 231);
                currentStep = 5;
            }
            ((ShowTutorial)gameObject.GetComponent(typeof(ShowTutorial))).ShowTutMessage(null, whichSide);
            controls.SetActive(true);
        }
        else
        {
            if (globals && setTextStruct != null)
            {
                setTextStruct.SID = 224;
                setTextStruct.textLabel = tutorialLabel;
                globals.SendMessage("SetText", setTextStruct);
                currentStep = 2;
            }
            ((ShowTutorial)gameObject.GetComponent(typeof(ShowTutorial))).ShowTutMessage(null, whichSide);
        }

        // Runs after the messages above, so a misplaced curve replaces them; turnRed2 runs last,
        // so with both curves misplaced the step ends at 4.
        turnRed1();
        turnRed2();
    }

    public virtual void turnRed1()
    {
        UpdatePieces();

        c = ((Array)pieces).Length;
        for (int i = 0; i < c; i++)
        {
            Transform archObject = null;
            string name = pieces[i].transform.root.gameObject.name;
            name = name.Replace("(Clone)", string.Empty).Replace("NR", string.Empty);
            // Each C1 curve is either tinted red with a warning or set white, and curveButton1 is
            // deactivated in both cases, so any placed C1 curve turns its button off.
            if (name == "TracksC1")
            {
                if (Vector3.Distance(pieces[i].transform.root.position, new Vector3(4f, 0, -12)) > 1)  // show red
                {
                    foreach (Transform child in pieces[i].transform.root)
                    {
                        // C1 curves color their Empty_Mesh child, while C3 curves in turnRed2 use
                        // Empty_Mesh_6.
                        if (child.name == "Empty_Mesh")
                        {
                            child.gameObject.GetComponent<Renderer>().material.color = Color.red;
                            if (globals && setTextStruct != null)
                            {
                                setTextStruct.SID = 228;
                                setTextStruct.textLabel = tutorialLabel;
                                globals.SendMessage("SetText", setTextStruct);
                                globals.SendMessage("SetVoiceOver", 229);
                                currentStep = 3;
                            }
                            ((ShowTutorial)gameObject.GetComponent(typeof(ShowTutorial))).ShowTutMessage(null, whichSide);
                            curveButton1.Deactivate();
                            // Controls stay hidden while a curve is misplaced; test turns them
                            // back on only when both curves are at the target.
                            controls.SetActive(false);
                        }
                    }
                }
                else
                {
                    foreach (Transform child in pieces[i].transform.root)
                    {
                        if (child.name == "Empty_Mesh")
                        {
                            child.gameObject.GetComponent<Renderer>().material.color = Color.white;
                            curveButton1.Deactivate();
                        }
                    }
                }
            }
        }
    }

    public virtual void turnRed2()
    {
        UpdatePieces();

        c = ((Array)pieces).Length;
        for (int i = 0; i < c; i++)
        {
            Transform archObject = null;
            string name = pieces[i].transform.root.gameObject.name;
            name = name.Replace("(Clone)", string.Empty).Replace("NR", string.Empty);
            // Mirrors turnRed1 for TracksC3 pieces, setting step 4 and using curveButton2.
            if (name == "TracksC3")
            {
                if (Vector3.Distance(pieces[i].transform.root.position, new Vector3(4f, 0, -12)) > 1)  // show red
                {
                    foreach (Transform child in pieces[i].transform.root)
                    {
                        if (child.name == "Empty_Mesh_6")
                        {
                            child.gameObject.GetComponent<Renderer>().material.color = Color.red;
                            if (globals && setTextStruct != null)
                            {
                                setTextStruct.SID = 228;
                                setTextStruct.textLabel = tutorialLabel;
                                globals.SendMessage("SetText", setTextStruct);
                                globals.SendMessage("SetVoiceOver", 229);
                                currentStep = 4;
                            }
                            ((ShowTutorial)gameObject.GetComponent(typeof(ShowTutorial))).ShowTutMessage(null, whichSide);
                            curveButton2.Deactivate();
                            controls.SetActive(false);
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
                            curveButton2.Deactivate();
                        }
                    }
                }
            }
        }
    }

    public virtual void LevelUpMessage()
    {
        // Step 6 ends the sequence: controls are hidden, the last message is shown and the skip
        // button is activated.
        currentStep = 6;
        controls.SetActive(false);
        if (globals && setTextStruct != null)
        {
            setTextStruct.SID = 232;
            setTextStruct.textLabel = tutorialLabel;
            globals.SendMessage("SetText", setTextStruct);
            globals.SendMessage("SetVoiceOver", 233);
        }
        ((ShowTutorial)gameObject.GetComponent(typeof(ShowTutorial))).ShowTutMessage(null, whichSide);
        buttonSkip.gameObject.SetActive(true);
    }

    public virtual void goNext()
    {
        // Saves the current level through Globals when it exists, then loads the TrainEditor2
        // scene either way.
        GameObject tempGlobals = GameObject.Find("Globals");
        if (tempGlobals)
            tempGlobals.SendMessage("SaveCurrentLevelInst");
        Application.LoadLevel("TrainEditor2");
    }
}
