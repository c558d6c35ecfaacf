/*
 * Plays the object's idle animations in a loop that schedules itself. Start collects every
 * animation state whose name contains "Idle". Each round then stops the animation, picks one of
 * those clips, plays it and uses Invoke to run the next pick after the clip's length. StopIdle
 * cancels the pending pick, and StartIdle begins a new chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarIdleHandler : MonoBehaviour
{
    public bool isIdling = false;

    private int numberOfIdles = 0;
    private int currentIdle = 0;
    private List<AnimationClip> animList;

    void Start()
    {
        animList = new List<AnimationClip>();
        if (gameObject.GetComponent<Animation>())
        {
            foreach (AnimationState state in gameObject.GetComponent<Animation>())
            {
                if (state.name.IndexOf("Idle") >= 0)
                {
                    numberOfIdles++;
                    animList.Add(state.clip);
                }
            }
        }
        StartIdle();
    }

    public void StartIdle()
    {
        isIdling = true;
        ChangeIdle();
    }

    private void ChangeIdle()
    {
        // Without any collected idle clip there is nothing to play, so no further round is
        // scheduled.
        if (numberOfIdles <= 0)
        {
            return;
        }
        if(!isIdling) {
            return;
        }
        if (gameObject.GetComponent<Animation>())
        {
            gameObject.GetComponent<Animation>().Stop();
            int chance = Random.Range(1, 101);
            // Random.Range on ints excludes the upper bound, so chance runs from 1 to 100 and 60
            // of those values replay the first collected idle. For example, with 4 idles the else
            // branch picks 2, 3 or 4.
            if (chance <= 60 || numberOfIdles < 2)
            {
                currentIdle = 1;
            }
            else
            {
                currentIdle = Random.Range(2, numberOfIdles + 1);
            }
            // currentIdle counts from 1, so the list index is one less.
            gameObject.GetComponent<Animation>().clip = animList[currentIdle-1];
            gameObject.GetComponent<Animation>().Play();
            Invoke("ChangeIdle", gameObject.GetComponent<Animation>().clip.length);
        }
    }

    public void StopIdle()
    {
        if (gameObject.GetComponent<Animation>())
        {
            gameObject.GetComponent<Animation>().Stop();
        }
        // A pending change would start a second chain on the next StartIdle.
        CancelInvoke("ChangeIdle");
        isIdling = false;
    }
}
