/*
 * Drives one tutorial chain. Start runs Initialize only when the text table is loaded, and
 * Initialize picks the starting step. Update then shows the active step's text each frame and lets
 * the step replace itself, loading NextLevel once no step is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CTutorialHandler : MonoBehaviour
{
    public Camera GUICamera;
    public Camera MainCamera;

    public UILabel Label;
    public string NextLevel;

    protected CTutorial m_cActiveTutorial;
    protected List<Func<CTutorial>> m_lTutorials = new List<Func<CTutorial>>();

    void Start()
    {
        if (CSVFile.Texts != null)
        {
            Initialize();
        }
    }

    public virtual void Initialize()
    {
        // Builds steps in order until one has previous index -1. If none has, the last one built
        // stays active; an empty list leaves none active, so the next level loads at once.
        for (int i = 0; i < m_lTutorials.Count; i++)
        {
            m_cActiveTutorial = m_lTutorials[i]();

            if (m_cActiveTutorial.PreviousIndex == -1)
            {
                break;
            }
        }
    }

    public virtual void Update()
    {
        if (m_cActiveTutorial != null)
        {
            Label.text = m_cActiveTutorial.Text;
            m_cActiveTutorial.Update(ref m_cActiveTutorial);
        }
        else
        {
            Application.LoadLevel(NextLevel);
        }
    }
}
