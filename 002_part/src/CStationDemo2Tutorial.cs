/*
 * Sets up a five-step tutorial in the same way, starting at step 0, the only one whose previous
 * index is -1.
 */
using System.Collections.Generic;
using UnityEngine;

public class CStationDemo2Tutorial : CTutorialHandler
{
    public GameObject Bumper;
    public GameObject Train;

    public override void Initialize()
    {
        CTutorialStandards TutStandards = new CTutorialStandards(216, new int[3] { -1, 2, 3 }, m_lTutorials);
        // A piece placed at (4,0,-12) leads to timer step 2, then the train must reach the bumper
        // in step 1, then timer step 4 ends the run. A drop elsewhere leads to step 3, which names
        // itself as loose and so is rebuilt until the piece lands right.
        m_lTutorials.Add(() => { return new CDragTutorial(TutStandards, new Vector3(4f, 0f, -12f), "Track"); });

        CTutorialStandards TutStandards1 = new CTutorialStandards(222, new int[3] { 2, 4, -1 }, m_lTutorials);
        m_lTutorials.Add(() => { return new CWaitForObjTutorial(TutStandards1, new List<GameObject>() { Bumper }, Train, 3f); });

        CTutorialStandards TutStandards2 = new CTutorialStandards(218, new int[3] { 0, 1, -1 }, m_lTutorials);
        m_lTutorials.Add(() => { return new CTutorialTimer(TutStandards2, 3f); });

        CTutorialStandards TutStandards3 = new CTutorialStandards(220, new int[3] { 0, 2, 3 }, m_lTutorials);
        m_lTutorials.Add(() => { return new CDragTutorial(TutStandards3, new Vector3(4f, 0f, -12f), "Track"); });

        CTutorialStandards TutStandards4 = new CTutorialStandards(222, new int[3] { 1, -1, -1 }, m_lTutorials);
        m_lTutorials.Add(() => { return new CTutorialTimer(TutStandards4, 1f); });

        base.Initialize();
    }
}
