/*
 * Completes once its seconds have run out, counting down by each frame's time on every Ready call.
 */
using UnityEngine;

public class CTutorialTimer : CTutorial
{
    float m_fTimer;

    public CTutorialTimer(CTutorialStandards TutStandards, float time)
        : base(TutStandards)
    {
        m_fTimer = time;
    }

    protected override bool Ready()
    {
        return (m_fTimer -= Time.deltaTime) < 0f;
    }
}
