/*
 * Waits for the player to lay a new piece with the given tag and then release the mouse button.
 * The constructor snapshots the tagged objects. Each frame, a fresh search finds any piece not in
 * that snapshot. On release, the step moves to NextIndex if that piece lies within 1 unit of the
 * target position, or to LooseIndex if it lies elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;

public class CDragTutorial : CTutorial
{
    private Vector3 m_vDragPosition;
    private string m_sFindObject;

    private GameObject m_gNewTrack;

    private List<GameObject> m_lgTracks;

    public CDragTutorial(CTutorialStandards TutStandards, Vector3 dragPosition, string objectTag)
        : base(TutStandards)
    {
        m_vDragPosition = dragPosition;
        m_sFindObject = objectTag;
        // Taken once per construction, so only pieces laid after this step was built can count.
        m_lgTracks = new List<GameObject>(GameObject.FindGameObjectsWithTag(m_sFindObject));
    }

    public override void Update(ref CTutorial activeTut)
    {
        List<GameObject> tracks = new List<GameObject>(GameObject.FindGameObjectsWithTag(m_sFindObject));

        // Any piece not in the snapshot is new, also one laid after another was removed; if
        // several are new, the last one found wins.
        for (int i = 0; i < tracks.Count; i++)
        {
            if (!m_lgTracks.Exists(x => x == tracks[i]))
            {
                m_gNewTrack = tracks[i];
            }
        }

        // A release before any new piece exists leaves the step as it is.
        if (Input.GetMouseButtonUp(0) && !Ready() && m_gNewTrack != null)
        {
            if (LooseIndex == -1)
            {
                activeTut = null;
            }
            else
            {
                activeTut = m_lTutorials[LooseIndex]();
            }
        }
        else if (Input.GetMouseButtonUp(0) && Ready())
        {
            if (NextIndex == -1)
            {
                activeTut = null;
            }
            else
            {
                activeTut = m_lTutorials[NextIndex]();
            }
        }
    }

    protected override bool Ready()
    {
        if (m_gNewTrack != null)
        {
            // Measured in all three axes: a piece at (4.5, 0, -28) against a target of (4, 0, -28)
            // is 0.5 away and passes.
            float dist = Vector3.Distance(m_gNewTrack.transform.position, m_vDragPosition);

            Debug.Log("Distance: " + dist);
            if (dist < 1f)
            {
                return true;
            }
        }

        return false;
    }

}
