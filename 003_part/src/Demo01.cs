/*
 * Runs a short three-step tutorial on currentStep. Start shows the step 0 text, puts the camera
 * GUI into demo mode and, after initialDelay, calls test unless it already ran. test moves step 0
 * to 1 and shows and activates group. At step 2 it shows the last text, and after endDelay goNext
 * saves through Globals and loads StationDemo1. Step 1 has no branch in test, so calls made there
 * do nothing.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Demo01 : MonoBehaviour
{
    public int currentStep;
    public int whichSide = 5;
    public GameObject mainCamera;
    public GameObject cameraGUI;
    public GameObject[] group;
    public ClickAndDrag clicky;
    public float initialDelay = 10;
    public float endDelay = 15;
    public UILabel tutorialLabel;
    private int c;
    private int i;
    private int ii;
    private GameMusic linkToGameMusicScript;
    private GameObject globals;
    private SendMessageSetText setTextStruct;
    /// <summary>
    /// Set by the first call to test, so the delayed initialTest does not repeat it.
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
        updateText();
        // Invoke finds initialTest by name, so renaming that method stops the delayed check.
        Invoke("initialTest", initialDelay);
        cameraGUI.BroadcastMessage("DemoMode");
    }

    private void initialTest()
    {
        if (!stopInitialDelayTest)
        {
            test();
        }
    }

    public virtual void activateGroup()
    {
        if (group != null)
        {
            int i = 0;
            for (; group.Length > i; i++)
            {
                // With DontRequireReceiver, group members that have no Activate method are skipped
                // silently; the argument is always 1.
                group[i].SendMessage("Activate", 1, SendMessageOptions.DontRequireReceiver);
            }

        }
    }

    public virtual void showGroup()
    {
        if (group != null)
        {
            int i = 0;
            for (; group.Length > i; i++)
            {
                group[i].SetActive(true);
            }

        }
    }

    public virtual void test()
    {
        stopInitialDelayTest = true;
        int step = currentStep;
        if (step == 0)
        {
            currentStep = 1;
            updateText();
            showGroup();
            activateGroup();
        }
        else if (step == 2)
        {
            updateText();
            // Every call at step 2 schedules another goNext.
            Invoke("goNext", endDelay);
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
            sendA.SendMessage("SaveCurrentLevelInst");
        }

        Application.LoadLevel("StationDemo1");
    }

    public virtual void updateText()
    {
        int StringID = 0;
        int voice = 0;
        int step = currentStep;
        if (step == 0)
        {
            // String IDs 240, 242 and 244 pair with voice IDs one higher; any step past 2 shows
            // nothing.
            StringID = 240;
            voice = 241;
        }
        else if (step == 1)
        {
            StringID = 242;
            voice = 243;
        }
        else if (step == 2)
        {
            StringID = 244;
            voice = 245;
        }

        // Requires mainCamera. Without Globals, the text and voice are skipped, but ShowTutorial
        // is still asked to show its message.
        if (StringID != 0 && mainCamera)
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
    }
}
