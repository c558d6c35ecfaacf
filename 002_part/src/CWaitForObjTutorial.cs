/*
 * Completes only when its timer has run out and its own check holds. base.Ready is evaluated
 * first, so the timer counts down on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public class CWaitForObjTutorial : CTutorialTimer
{
    List<GameObject> m_lObject;
    GameObject m_gTrain;

    public CWaitForObjTutorial(CTutorialStandards TutStandards, List<GameObject> _object, GameObject _train, float timer)
        : base(TutStandards, timer)
    {
        m_lObject = _object;
        m_gTrain = _train;
    }

    protected override bool Ready()
    {
        bool checkOwn = false;

        if (m_gTrain != null)
        {
            for (int i = 0; i < m_lObject.Count; i++)
            {
                if (Vector3.Distance(m_lObject[i].transform.position, m_gTrain.transform.position) < 3f)
                {
                    // Objects the train comes within 3 units of are removed from the stored list,
                    // which is the caller's own list; the check holds once that list is empty.
                    m_lObject.Remove(m_lObject[i]);
                }
            }

            checkOwn = m_lObject.Count == 0;
        }
        else
        {
            if (m_lObject[0].GetComponent<UIButton>() != null)
            {
                m_lObject[0].GetComponent<UIButton>().isEnabled = true;
            }

            // With no train, object 0 must carry a Collider, or GetComponent returns null and this
            // line throws.
            checkOwn = m_lObject[0].GetComponent<Collider>().enabled;
        }

        return base.Ready() && checkOwn;
    }
}
