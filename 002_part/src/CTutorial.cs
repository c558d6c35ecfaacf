/*
 * Base step of the tutorial chain. Each step takes its text, the shared factory list and three
 * indices from a CTutorialStandards. When Ready reports true, Update replaces the handler's active
 * step through the ref parameter with a new step built from NextIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CTutorial : IBase
{
    public string Text;
    protected List<Func<CTutorial>> m_lTutorials;

    public GameObject VoiceOverFile;

    public CTutorial(CTutorialStandards TutStandard)
    {
        Text = CSVFile.Texts[TutStandard.CSVIndex](this);
        m_lTutorials = TutStandard.TutList;

        PreviousIndex = TutStandard.TutIndex[0];
        NextIndex = TutStandard.TutIndex[1];
        LooseIndex = TutStandard.TutIndex[2];
    }

    public int PreviousIndex { get; private set; }
    public int NextIndex { get; private set; }
    public int LooseIndex { get; private set; }

    public virtual void SetConnections(CTutorial P, CTutorial N, CTutorial L)
    {
    }

    public virtual void Update(ref CTutorial activeTut)
    {
        if (Ready())
        {
            // Any negative next index ends the chain, and the handler then loads the next level.
            if (NextIndex < 0)
            {
                activeTut = null;
            }
            else
            {

                activeTut = m_lTutorials[NextIndex]();
            }
        }
    }

    /// <summary>
    /// Returns true at once, so a plain CTutorial advances on its first Update.
    /// </summary>
    protected virtual bool Ready()
    {
        Debug.Log("Wrong Ready");
        return true;
    }

    public string GetSpecialName(string nameType)
    {
        return string.Empty;
    }

}

public class CTutorialStandards
{
    public int CSVIndex;
    /// <summary>
    /// Read as previous, next and loose, so it needs at least three entries.
    /// </summary>
    public int[] TutIndex;
    public List<Func<CTutorial>> TutList;

    public CTutorialStandards(int CSV, int[] TutIndex, List<Func<CTutorial>> TutList)
    {
        this.CSVIndex = CSV;
        this.TutIndex = TutIndex;
        this.TutList = TutList;
    }
}
