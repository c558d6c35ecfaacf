/*
 * Marks the tutorial as over in FirstVars as soon as this starts.
 */
using System;
using UnityEngine;

[Serializable]
public class EndTutorial : MonoBehaviour
{
    public virtual void Start()
    {
        FirstVars.tutorialOver = true;
    }

    public virtual void Update()
    {
    }
}
