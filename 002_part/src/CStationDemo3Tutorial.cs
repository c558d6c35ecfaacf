/*
 * Sets up an eight-step tutorial from factories, started at step 0 by the base. Two pieces must be
 * laid at the same point, then the train must reach every bumper. A final step waits on the train
 * button.
 */
using System.Collections.Generic;
using UnityEngine;

public class CStationDemo3Tutorial : CTutorialHandler
{
    public List<GameObject> Bumper;
    public GameObject Train;
    public GameObject TrainButton;

    public override void Initialize()
    {
        Debug.Log("#############################################################################");
        Debug.Log("#############################################################################");
        Debug.Log("#############################################################################");

        // Step 0 is the start; a piece at (4,0,-12) leads to step 1, a drop elsewhere to step 4.
        CTutorialStandards TutStandards = new CTutorialStandards(224, new int[3] { -1, 1, 4 }, m_lTutorials);
        m_lTutorials.Add(() => { return new CDragTutorial(TutStandards, new Vector3(4f, 0f, -12f), "Track"); });

        CTutorialStandards TutStandards1 = new CTutorialStandards(224, new int[3] { 0, 3, 4 }, m_lTutorials);
        // The second piece joins the first on (4,0,-12); success goes to step 3, the timer, which
        // then returns to step 2.
        m_lTutorials.Add(() => { return new CDragTutorial(TutStandards1, new Vector3(4f, 0f, -12f), "Track"); });

        CTutorialStandards TutStandards2 = new CTutorialStandards(230, new int[3] { 0, 5, -1 }, m_lTutorials);
        // The Bumper field itself is handed over, and the wait step removes from it each bumper
        // the train reaches. A rebuilt step 2 therefore starts with only the bumpers not yet
        // reached.
        m_lTutorials.Add(() => { return new CWaitForObjTutorial(TutStandards2, Bumper, Train, 3f); });

        CTutorialStandards TutStandards3 = new CTutorialStandards(226, new int[3] { 0, 2, -1 }, m_lTutorials);
        m_lTutorials.Add(() => { return new CTutorialTimer(TutStandards3, 3f); });

        CTutorialStandards TutStandards4 = new CTutorialStandards(228, new int[3] { 0, 3, 3 }, m_lTutorials);
        // This retry step is reached from a misplaced drop in step 0 or 1. Success or another
        // misplaced drop both lead to timer step 3 and then to step 2.
        m_lTutorials.Add(() => { return new CDragTutorial(TutStandards4, new Vector3(4f, 0f, -12f), "Track"); });

        CTutorialStandards TutStandards5 = new CTutorialStandards(230, new int[3] { 2, 6, -1 }, m_lTutorials);
        m_lTutorials.Add(() => { return new CTutorialTimer(TutStandards5, 1f); });

        CTutorialStandards TutStandards6 = new CTutorialStandards(232, new int[3] { 5, 7, -1 }, m_lTutorials);
        m_lTutorials.Add(() => { return new CTutorialTimer(TutStandards6, 3f); });

        CTutorialStandards TutStandards7 = new CTutorialStandards(234, new int[3] { 6, 7, -1 }, m_lTutorials);
        // Step 7 names itself as next, so once met it is rebuilt with a new 1-second timer; no
        // step in this chain has next set to -1.
        m_lTutorials.Add(() => { return new CWaitForObjTutorial(TutStandards7, new List<GameObject>() { TrainButton }, null, 1f); });

        base.Initialize();
    }
}
