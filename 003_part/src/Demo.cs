/*
 * Runs a tutorial scene as a step machine on currentStep, from 0 to 6. Start caches the music and
 * Globals objects, counts the Track pieces already present and shows the first step. After
 * initialDelay it runs test, unless test was already called. test rereads the Track pieces and
 * moves the step on, mainly by checking whether any piece root lies within 1 unit of (4, 0, -28),
 * while turnRed marks the pieces away from that point. updateText sends each step's string and
 * voice IDs to Globals, step 3 gets a timed follow-up in goNextPart, and step 6 loads the next
 * scene through goNext.
 */
using System.Collections;
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Demo : MonoBehaviour
{
    public int currentStep;
    public int whichSide = 5;
    public GameObject mainCamera;
    public GameObject cameraGUI;
    /// <summary>
    /// GetGroup picks group1 to group6 by step, with steps 0 and 1 both using group1. Any other
    /// step yields null, which every caller skips.
    /// </summary>
    public GameObject[] group1;
    public GameObject[] group2;
    public GameObject[] group3;
    public GameObject[] group4;
    public GameObject[] group5;
    public GameObject[] group6;
    public ClickAndDrag clicky;
    public createBlock clacky;
    public float initialDelay = 10;
    public UILabel tutorialLabel;
    public GameObject buttonSkip;
    private GameObject[] pieces;
    /// <summary>
    /// The Track count taken at Start; in step 1, test only looks at pieces past this index.
    /// </summary>
    private int initialPieceCount;
    /// <summary>
    /// c and i are shared counters reused by turnRed and test, with c holding the current piece
    /// count.
    /// </summary>
    private int c;
    private int i;
    private int ii;
    private GameMusic linkToGameMusicScript;
    private GameObject globals;
    private SendMessageSetText setTextStruct;
    /// <summary>
    /// Set by the first call to test, which turns the delayed initialTest into a no-op if test
    /// already ran.
    /// </summary>
    private bool stopInitialDelayTest;

    public virtual void Start()
    {
        GameObject gmTemp = GameObject.Find("GameMusic");
        if (gmTemp)
        {
            linkToGameMusicScript = (GameMusic)GameObject.Find("GameMusic").GetComponent(typeof(GameMusic));
        }

        setTextStruct = new SendMessageSetText();
        globals = GameObject.Find("Globals");
        FirstVars.trainStopped = false;
        stopInitialDelayTest = false;
        UpdatePieces();
        initialPieceCount = pieces.Length;
        clicky.EnableRemoveButtons(false);
        cameraGUI.BroadcastMessage("DemoMode");
        activateGroup();
        updateText();
        // Invoke finds the method by name, so initialTest must keep that name.
        Invoke("initialTest", initialDelay);
    }

    private void initialTest()
    {
        if (!stopInitialDelayTest)
        {
            test();
        }
    }

    private GameObject[] GetGroup(int which)
    {
        GameObject[] toReturn = null;
        if (which == 0 || which == 1)
        {
            toReturn = group1;
        }
        else if (which == 2)
        {
            toReturn = group2;
        }
        else if (which == 3)
        {
            toReturn = group3;
        }
        else if (which == 4)
        {
            toReturn = group4;
        }
        else if (which == 5)
        {
            toReturn = group5;
        }
        else if (which == 6)
        {
            toReturn = group6;
        }

        return toReturn;
    }

    public virtual void activateGroup()
    {
        int thisSt = currentStep;
        MonoBehaviour.print("activate group:" + thisSt);
        GameObject[] aGroup = GetGroup(thisSt);
        if (aGroup != null)
        {
            int i = 0;
            for (; aGroup.Length > i; i++)
            {
                aGroup[i].SendMessage("Activate", 1, SendMessageOptions.DontRequireReceiver);
            }

            // Step 3 also calls Deactivate on both clicky and clacky.
            if (thisSt == 3)
            {
                clicky.Deactivate();
                clacky.Deactivate();
            }
        }
    }

    private void UpdatePieces()
    {
        UnityScript.Lang.Array aTracks = new UnityScript.Lang.Array((IEnumerable)GameObject.FindGameObjectsWithTag("Track"));
		// Only Track-tagged objects count here, and the array is rebuilt on every call.
		pieces = (GameObject[])aTracks.ToBuiltin(typeof(GameObject));
    }

    public virtual void showGroup()
    {
        GameObject[] aGroup = GetGroup(currentStep);
        if (aGroup != null)
        {
            int i = 0;
            for (; aGroup.Length > i; i++)
            {
                aGroup[i].SetActive(true);
            }

        }
    }

    public virtual void turnRed()
    {
        UpdatePieces();
        c = pieces.Length;
        int pieceIndex = 0;
        for (; pieceIndex < c; pieceIndex++)
        {
            // Pieces farther than 1 unit from the target get their child named Empty_Mesh_2 tinted
            // red, and a piece at the target goes back to white. Iterating a Transform visits
            // direct children only.
            if (Vector3.Distance(pieces[pieceIndex].transform.root.position, new Vector3(4, 0, -28)) > 1)
            {
                Transform child;
                IEnumerator redEnumerator = UnityRuntimeServices.GetEnumerator(pieces[pieceIndex].transform.root);
                while (redEnumerator.MoveNext())
                {
                    object current = redEnumerator.Current;
                    if (!(current is Transform))
                    {
                        current = RuntimeServices.Coerce(current, typeof(Transform));
                    }

                    child = (Transform)current;
                    if (child.name == "Empty_Mesh_2")
                    {
                        child.gameObject.GetComponent<UnityEngine.Renderer>().material.color = Color.red;
                        UnityRuntimeServices.Update(redEnumerator, child);
                    }
                }
            }
            else
            {
                Transform child;
                IEnumerator whiteEnumerator = UnityRuntimeServices.GetEnumerator(pieces[pieceIndex].transform.root);
                while (whiteEnumerator.MoveNext())
                {
                    object current = whiteEnumerator.Current;
                    if (!(current is Transform))
                    {
                        current = RuntimeServices.Coerce(current, typeof(Transform));
                    }

                    child = (Transform)current;
                    if (child.name == "Empty_Mesh_2")
                    {
                        child.gameObject.GetComponent<UnityEngine.Renderer>().material.color = Color.white;
                        UnityRuntimeServices.Update(whiteEnumerator, child);
                    }
                }
            }
        }
    }

    public virtual void test()
    {
        stopInitialDelayTest = true;
        UpdatePieces();
        c = pieces.Length;
        // For steps 0 to 2, a piece at the target jumps to step 3 and ends the call. Each piece
        // elsewhere sets step 2 and recolors. For example, at step 0 with two pieces away from the
        // target, turnRed runs twice and the step 2 branch below then runs in the same call. With
        // no pieces, the step stays as it was.
        if (currentStep < 3)
        {
            for (i = 0; i < c; i++)
            {
                if (Vector3.Distance(pieces[i].transform.root.position, new Vector3(4, 0, -28)) < 1)
                {
                    currentStep = 3;
                    clicky.Deactivate();
                    updateText();
                    showGroup();
                    activateGroup();
                    turnRed();
                    return;
                }

                currentStep = 2;
                turnRed();
            }
        }
        else if (currentStep == 5)
        {
            // The scene counts as cleared when no Track pieces remain or the only one left is
            // inactive. Step 6 is then handled by the branch below in the same call.
            if (c == 0 || (c == 1 && !pieces[0].activeInHierarchy))
            {
                currentStep = 6;
            }
            else
            {
                updateText();
            }
        }

        // Step 3 has no branch here; goNextPart handles it on a timer.
        int step = currentStep;
        if (step == 0)
        {
            currentStep = 1;
            updateText();
            showGroup();
            activateGroup();
        }
        else if (step == 1)
        {
            c = pieces.Length;
            clacky.Deactivate();
            // Starts at initialPieceCount, so only pieces beyond those counted at Start are
            // checked; if there are none, the step stays at 1.
            for (i = initialPieceCount; i < c; i++)
            {
                if (Vector3.Distance(pieces[i].transform.root.position, new Vector3(4, 0, -28)) < 1)
                {
                    currentStep = 3;
                    clicky.Deactivate();
                    updateText();
                    return;
                }

                currentStep = 2;
                turnRed();
                updateText();
                showGroup();
            }
        }
        else if (step == 2)
        {
            c = pieces.Length;
            clacky.Deactivate();
            int pieceIndex = 0;
            for (; pieceIndex < c; pieceIndex++)
            {
                if (pieces.Length > 0 && Vector3.Distance(pieces[pieceIndex].transform.root.position, new Vector3(4, 0, -28)) < 1)
                {
                    currentStep = 3;
                    clicky.Deactivate();
                    turnRed();
                    updateText();
                    return;
                }

                updateText();
            }
        }
        else if (step == 4)
        {
            // Shows and activates group4 before setting step 5, so the group lookup still uses
            // step 4.
            clicky.Activate();
            clicky.EnableRemoveButtons(true);
            updateText();
            showGroup();
            activateGroup();
            currentStep = 5;
        }
        else if (step == 6)
        {
            showGroup();
            activateGroup();
            // goNext runs two seconds after group6 is shown.
            Invoke("goNext", 2);
        }

    }

    public virtual void goNext()
    {
        if (linkToGameMusicScript)
        {
            linkToGameMusicScript.SelectMusicByScene(6);
        }

        GameObject sendA = GameObject.Find("Globals");
        if (sendA)
        {
            // The save is requested before LoadLevel, while this scene is still loaded.
            sendA.SendMessage("SaveCurrentLevelInst");
        }

        Application.LoadLevel("StationDemo2");
    }

    public virtual void updateText()
    {
        int StringID = 0;
        int voice = 0;
        int step = currentStep;
        if (step == 0)
        {
            // Each step maps to a string ID and a voice ID one higher. Steps 2 and 5 share
            // 210/211, while step 6 or any other value leaves StringID at 0, so nothing is shown.
            StringID = 204;
            voice = 205;
        }
        else if (step == 1)
        {
            StringID = 206;
            voice = 207;
        }
        else if (step == 2)
        {
            StringID = 210;
            voice = 211;
        }
        else if (step == 3)
        {
            StringID = 208;
            voice = 209;
        }
        else if (step == 4)
        {
            StringID = 246;
            voice = 247;
        }
        else if (step == 5)
        {
            StringID = 210;
            voice = 211;
        }

        if (StringID != 0)
        {
            // Text and voice are sent only when mainCamera is set, but the step 3 follow-up below
            // is scheduled either way.
            if (mainCamera)
            {
                if (globals && setTextStruct != null)
                {
                    setTextStruct.SID = StringID;
                    setTextStruct.textLabel = tutorialLabel;
                    globals.SendMessage("SetText", setTextStruct);
                    globals.SendMessage("SetVoiceOver", voice);
                }

                ((ShowTutorial)mainCamera.GetComponent(typeof(ShowTutorial))).ShowTutMessage(null, whichSide);
            }

            if (currentStep == 3)
            {
                // Every updateText call at step 3 schedules another goNextPart. Each one checks
                // the step again when it fires, so a late one does nothing.
                Invoke("goNextPart", 8);
            }

        }
    }

    public virtual void goNextPart()
    {
        // String 212 and voice 213 follow up on step 3 eight seconds later, and group3 is shown
        // and activated again.
        if (currentStep == 3)
        {
            if (mainCamera)
            {
                if (globals && setTextStruct != null)
                {
                    setTextStruct.SID = 212;
                    setTextStruct.textLabel = tutorialLabel;
                    globals.SendMessage("SetText", setTextStruct);
                    globals.SendMessage("SetVoiceOver", 213);
                }

                ((ShowTutorial)mainCamera.GetComponent(typeof(ShowTutorial))).ShowTutMessage(null, whichSide);
            }

            showGroup();
            activateGroup();
        }
    }

    public virtual void Update()
    {
    }
}
