/*
 * Steers an object each frame toward the nearest tagged track piece ahead of it. Update rebuilds
 * the piece list and keeps the closest piece beyond switchDistance that lies in front and within
 * 45 degrees of the facing. It then turns toward that piece with lookAt and moves forward. Once
 * any collider on bumperLayerMask comes within 20 units, the object starts spinning in place, and
 * nothing in this class turns spinning off.
 */
using System;
using UnityEngine;

[Serializable]
public class GoNextTarget : MonoBehaviour
{
    public float speed;
    public GameObject myTarget;
    public int currentTarget;
    public GameObject target;
    public float switchDistance = 10;
    public float rotationSpeed = 1f;
    public float newTime;
    public float jumpTime = 60;
    public float upOrDown = -0.5f;
    public float hangTime = 60;
    public float actualDistanceToTarget;
    public int hitPoints = 10;
    public Component astronaut;
    private ParticleEmitter blood;
    public bool walking = true;
    public string searchTag = "Infected";
    public float radarDistance = 200;
    public Vector3 baseLocation;
    public bool randomize;
    public float newRandomTime;
    public GameObject[] pieces;
    public LayerMask bumperLayerMask;

    private bool spinning = false;

    public virtual void Start()
    {
        baseLocation = transform.position;
    }

    /// <summary>
    /// Returns the angle, from 0 to 180 degrees, between the current facing and the direction to
    /// theObject.
    /// </summary>
    public virtual float angleToTarget(Transform theObject)
    {
        Quaternion targetRotation = Quaternion.LookRotation(theObject.position + new Vector3(0, 0, 0) - this.transform.position);
        return Quaternion.Angle(this.transform.rotation, targetRotation);
    }

    public virtual void Update()
    {
        if (spinning)
        {
            transform.Rotate(0, 5, 0);
        }
        else if (Physics.CheckSphere(transform.position, 20, bumperLayerMask))
        {
            spinning = true;
        }
        else
        {
            int i = 0;
            // Pieces 1000 units or more away are never chosen.
            float bestDistance = 1000f;
            UnityScript.Lang.Array tracks = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("Track"));
            UnityScript.Lang.Array nrTracks = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("NRTrack"));
            UnityScript.Lang.Array arrowPointers = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("ArrowPointer"));
            pieces = (GameObject[])tracks.Concat(nrTracks, new object[] { arrowPointers }).ToBuiltin(typeof(GameObject));

            for (i = 0; i < pieces.Length; i++)
            {
                GameObject thisPiece = pieces[i];
                float distance = Vector3.Distance(transform.position, thisPiece.transform.position);
                // Pieces within switchDistance are skipped so the object moves on past a piece it
                // has reached; with switchDistance 10, pieces at 8, 15 and 30 units ahead yield
                // the one at 15.
                if (distance <= switchDistance)
                    continue;
                if (distance >= bestDistance)
                    continue;

                // Positive local z means the piece is in front; with the 45 degree check, pieces
                // behind or off to the side are ignored.
                if (transform.InverseTransformPoint(thisPiece.transform.position).z > 0)
                {
                    if (angleToTarget(thisPiece.transform) < 45)
                    {
                        bestDistance = distance;
                        myTarget = thisPiece;
                    }
                }
            }
            // myTarget is not cleared when no piece qualifies, so the object keeps heading for its
            // previous target; speed is applied per frame, not scaled by Time.deltaTime.
            if (myTarget && speed > 0)
            {
                Vector3 testLineStart = transform.position;
                testLineStart.y = 2;

                Vector3 testLineEnd = myTarget.transform.position;
                testLineEnd.y = 2;

                Debug.DrawLine(testLineStart, testLineEnd, Color.red);
                lookAt(myTarget, 0);
                this.transform.Translate(Vector3.forward * speed);
            }
        }
    }

    public virtual void lookAt(GameObject targetObject, float rangeOfMistake)
    {
        Quaternion targetRotation = Quaternion.LookRotation(targetObject.transform.position + new Vector3(0, 0, 0) - transform.position);
        // Turns only part of the way each frame, by Time.deltaTime times rotationSpeed, so large
        // turns take several frames.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
    }

    public virtual float distanceTo(GameObject myTarget)
    {
        return Vector3.Distance(this.transform.position, myTarget.transform.position);
    }
}
