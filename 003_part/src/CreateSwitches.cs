/*
 * Places switch objects beside curved track pieces and checks one fixed layout. Deleting every
 * Switch-tagged object raises shouldBuild, and the next LateUpdate clears it and runs
 * buildSwitches. buildSwitches scans Track and NRTrack objects, normalizes their names and, for
 * five curve names, asks buildSwitchHere for two switches 2.2 units out along x or z and 0.5 up.
 * buildSwitchHere refuses a spot that already has a Switch within 1 unit. testAgain looks for a
 * TracksC1 and a TracksC3 root at (4, 0, -12) and, when both are there, untags every piece root
 * and sets builtAValidSwitch.
 */
using System.Collections;
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class CreateSwitches : MonoBehaviour
{
    public GameObject theSwitch;
    public bool builtAValidSwitch;
    /// <summary>
    /// Set only by deleteUnnecessarySwitches and cleared by LateUpdate before building, so any
    /// number of deletions in one frame leads to a single rebuild.
    /// </summary>
    private bool shouldBuild;

    /// <summary>
    /// Destroys every object tagged "Switch" and raises shouldBuild, on which LateUpdate builds them
    /// again.
    /// </summary>
    public virtual void deleteUnnecessarySwitches()
    {
        GameObject[] AllSwitches = GameObject.FindGameObjectsWithTag("Switch");
        int index = 0;
        for (; index < AllSwitches.Length; index++)
        {
            // Hidden at once, so the rebuild this frame does not take them for existing switches.
            AllSwitches[index].SetActive(false);
            UnityEngine.Object.Destroy(AllSwitches[index]);
        }

        shouldBuild = true;
    }

    public virtual void buildSwitchHere(Vector3 where, Quaternion spin)
    {
        GameObject[] AllSwitches = GameObject.FindGameObjectsWithTag("Switch");
        int index = 0;
        bool switchNearby = false;
        for (; index < AllSwitches.Length; index++)
        {
            Vector3 theirPosition = AllSwitches[index].transform.position;
            // Anything strictly under 1 unit away counts as occupied. This keeps two curves whose
            // offsets land on the same point from stacking switches there, as long as the created
            // switch carries the Switch tag and is active.
            if (Vector3.Distance(theirPosition, where) < 1)
            {
                switchNearby = true;
            }
        }

        if (!switchNearby)
        {
            GameObject createdSwitch = (GameObject)UnityEngine.Object.Instantiate(theSwitch, where, spin);
            // With DontRequireReceiver, a prefab that has no switchit method is still placed
            // without an error.
            createdSwitch.SendMessage("switchit", SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void buildSwitch()
    {
        deleteUnnecessarySwitches();
    }

    public virtual void LateUpdate()
    {
        if (shouldBuild)
        {
            shouldBuild = false;
            buildSwitches();
        }
    }

    public virtual void buildSwitches()
    {
        // Joins both track tags into one GameObject array so a single loop covers every piece.
        System.Array theObjects = new UnityScript.Lang.Array((IEnumerable)GameObject.FindGameObjectsWithTag("Track")).Concat(new UnityScript.Lang.Array((IEnumerable)GameObject.FindGameObjectsWithTag("NRTrack")), new object[]{}).ToBuiltin(typeof(GameObject));
        int index = 0;
        for (; index < theObjects.Length; index++)
        {
            object item = ((IList)theObjects)[index];
            if (!(item is GameObject))
            {
                item = RuntimeServices.Coerce(item, typeof(GameObject));
            }

            GameObject nextTrack = (GameObject)item;
            string str1 = nextTrack.name;
            // Strips the clone, demo and NR markers so copies match the base name; for example
            // NRTracksC4(Clone) becomes TracksC4. Replace removes every occurrence of NR, not only
            // a prefix.
            str1 = str1.Replace("(Clone)", string.Empty).Replace("(demo)", string.Empty).Replace("NR", string.Empty);
            Vector3 myPos;
            if (str1 == "TracksC4")
            {
                myPos = nextTrack.transform.position;
                // For a TracksC4 at (10, 0, 5), this asks for switches at (12.2, 0.5, 5) with no
                // rotation and at (10, 0.5, 7.2) turned 270 degrees about y. The other curve names
                // follow the same pattern on their own two sides.
                buildSwitchHere(myPos + new Vector3(2.2f, 0.5f, 0), Quaternion.identity);
                buildSwitchHere(myPos + new Vector3(0, 0.5f, 2.2f), Quaternion.Euler(0, 270, 0));
            }
            else if (str1 == "TracksC3D")
            {
                myPos = nextTrack.transform.position;
                // TracksC3D and TracksC3 get the same two positions and rotations.
                buildSwitchHere(myPos + new Vector3(0, 0.5f, -2.2f), Quaternion.Euler(0, 90, 0));
                buildSwitchHere(myPos + new Vector3(-2.2f, 0.5f, 0), Quaternion.Euler(0, 180, 0));
            }
            else if (str1 == "TracksC3")
            {
                myPos = nextTrack.transform.position;
                buildSwitchHere(myPos + new Vector3(0, 0.5f, -2.2f), Quaternion.Euler(0, 90, 0));
                buildSwitchHere(myPos + new Vector3(-2.2f, 0.5f, 0), Quaternion.Euler(0, 180, 0));
            }
            else if (str1 == "TracksC2")
            {
                myPos = nextTrack.transform.position;
                buildSwitchHere(myPos + new Vector3(2.2f, 0.5f, 0), Quaternion.identity);
                buildSwitchHere(myPos + new Vector3(0, 0.5f, -2.2f), Quaternion.Euler(0, 90, 0));
            }
            else if (str1 == "TracksC1")
            {
                myPos = nextTrack.transform.position;
                buildSwitchHere(myPos + new Vector3(-2.2f, 0.5f, 0), Quaternion.Euler(0, 180, 0));
                buildSwitchHere(myPos + new Vector3(0, 0.5f, 2.2f), Quaternion.Euler(0, 270, 0));
            }
        }
    }

    public virtual void testAgain()
    {
        UnityScript.Lang.Array aTracks = new UnityScript.Lang.Array((IEnumerable)GameObject.FindGameObjectsWithTag("Track"));
        UnityScript.Lang.Array nrTracks = new UnityScript.Lang.Array((IEnumerable)GameObject.FindGameObjectsWithTag("NRTrack"));
        UnityScript.Lang.Array otherTracks = new UnityScript.Lang.Array((IEnumerable)GameObject.FindGameObjectsWithTag("ArrowPointer"));
		// ArrowPointer objects are gathered along with both track tags, so their roots are checked
		// and untagged below as well.
		GameObject[] pieces = (GameObject[])aTracks.Concat(nrTracks, new object[]{otherTracks}).ToBuiltin(typeof(GameObject));
        int numPieces = pieces.Length;
        bool goodC1 = false;
        bool goodC3D = false;

        int count = 0;
        for (; count < numPieces; count++)
        {
            // The root's position is used, so a tagged child is judged by the placement of the
            // whole piece.
            if (Vector3.Distance(pieces[count].transform.root.position, new Vector3(4, 0, -12)) < 1)
            {
                string pieceName = pieces[count].transform.root.gameObject.name;
                // Unlike buildSwitches, this does not strip (demo), so a name still carrying it
                // never matches.
                pieceName = pieceName.Replace("(Clone)", string.Empty).Replace("NR", string.Empty);
                if (pieceName == "TracksC1")
                {
                    goodC1 = true;
                }
                else if (pieceName == "TracksC3")
                {
                    goodC3D = true;
                }
            }
        }

        if (goodC1 && goodC3D)
        {
            count = 0;
            for (; count < numPieces; count++)
            {
                // Only the root is retagged, so pieces whose root carried Track or NRTrack drop
                // out of later tag searches such as buildSwitches.
                pieces[count].transform.root.tag = "Untagged";
            }

            builtAValidSwitch = true;
        }
    }
}
