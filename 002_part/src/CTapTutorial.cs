/*
 * Completes when the mouse button goes down this frame and a ray from the given camera through the
 * pointer first hits the target object's collider. Moving to the next step is left to the base
 * Update.
 */
using UnityEngine;

public class CTapTutorial : CTutorial
{
    private GameObject m_gTapObject;
    private Camera m_gCamera;

    public CTapTutorial(CTutorialStandards TutStandards, GameObject TapObject, Camera camera)
        : base(TutStandards)
    {
        m_gTapObject = TapObject;
        m_gCamera = camera;
    }

    public override void Update(ref CTutorial activeTut)
    {
        base.Update(ref activeTut);
    }

    protected override bool Ready()
    {
        return Input.GetMouseButtonDown(0) && Raycast();
    }

    private bool Raycast()
    {
        Debug.Log("Create Ray");

        Ray ray = m_gCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        // Physics.Raycast reports the nearest hit, so another collider in front of the target
        // blocks the tap.
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider.gameObject == m_gTapObject)
            {
                return true;
            }
        }

        return false;
    }
}
