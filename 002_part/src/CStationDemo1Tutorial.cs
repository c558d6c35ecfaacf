/*
 * Builds a six-step tutorial as factories in m_lTutorials. Each factory has a text row and
 * {previous, next, loose} indices. The base then picks the step whose previous index is -1 as the
 * start.
 */
using System.Collections.Generic;
using UnityEngine;

public class CStationDemo1Tutorial : CTutorialHandler
{
    public GameObject SpeedButton;
    public GameObject Bumper;
    public GameObject Train;
    public GameObject StraightButton;

    public override void Initialize()
    {
        if (CSVFile.Texts != null)
        {
            // The list is passed while still being filled, but it is read only when a factory
            // runs, which happens after all six are added.
            CTutorialStandards TutStandards = new CTutorialStandards(206, new int[3] { 3, 2, 4 }, m_lTutorials);
            m_lTutorials.Add(() => { return new CDragTutorial(TutStandards, new Vector3(4f, 0f, -28f), "Track"); });

            CTutorialStandards TutStandards1 = new CTutorialStandards(212, new int[3] { 2, 5, -1 }, m_lTutorials);
            m_lTutorials.Add(() => { return new CWaitForObjTutorial(TutStandards1, new List<GameObject>() { Bumper }, Train, 3f); });

            CTutorialStandards TutStandards2 = new CTutorialStandards(208, new int[3] { 0, 1, -1 }, m_lTutorials);
            m_lTutorials.Add(() => { return new CTutorialTimer(TutStandards2, 3f); });

            // This is the start step, index 3: the straight button must be enabled and 2 seconds
            // must pass, then drag step 0 follows. Success there goes to 2, then 1, then 5, and
            // then the run ends; a drop elsewhere goes to step 4.
            CTutorialStandards TutStandards3 = new CTutorialStandards(204, new int[3] { -1, 0, -1 }, m_lTutorials);
            m_lTutorials.Add(() => { return new CWaitForObjTutorial(TutStandards3, new List<GameObject>() { StraightButton }, null, 2f); });

            CTutorialStandards TutStandards4 = new CTutorialStandards(210, new int[3] { 0, 2, 4 }, m_lTutorials);
            m_lTutorials.Add(() => { return new CDragTutorial(TutStandards4, new Vector3(4f, 0f, -28f), "Track"); });

            CTutorialStandards TutStandards5 = new CTutorialStandards(212, new int[3] { 1, -1, -1 }, m_lTutorials);
            m_lTutorials.Add(() => { return new CTutorialTimer(TutStandards5, 1f); });

            base.Initialize();
        }
    }
}
