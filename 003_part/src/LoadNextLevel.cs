/*
 * Steers along tagged pieces: each frame it gathers every object tagged Track, NRTrack or
 * ArrowPointer and picks the nearest one that is farther than switchDistance, in front of the
 * object and under 45 degrees off its facing. It then turns toward that piece and moves forward
 * speed units. If no piece qualifies, the previous myTarget is kept.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class LoadNextLevel : MonoBehaviour {
	public float speed;
	public GameObject myTarget;
	public int currentTarget;
	public GameObject target;
	public float switchDistance = 10;
	public float rotationSpeed = 1.0f;
	public float newTime;
	public  float jumpTime = 60;
	public float upOrDown = -0.5f;
	public  float hangTime = 60;
	public float actualDistanceToTarget;
	public int hitPoints = 10;
	public Component astronaut; 
	private ParticleEmitter blood;
	public bool walking = true;
	public string searchTag = "Infected";
	public float radarDistance = 200.0f;
	public Vector3 baseLocation;
	public bool randomize;
	public float newRandomTime;
    public GameObject[] pieces;

	// Use this for initialization
	public  void Start () {
		baseLocation = transform.position;
	
	}


    public float angleToTarget(Transform theObject)
    {
        Quaternion rotation = Quaternion.LookRotation(theObject.position +
                                     new Vector3(0, 0, 0) - transform.position);
        // Degrees between the current facing and the direction to the object; 0 means facing it
        // straight on.
        return Quaternion.Angle(transform.rotation, rotation);

    }

    // Update is called once per frame
    public  void Update () {
	
        int firstChoice = 0;
        int choiceCount = 0;
        // Pieces 1000 units or more away are never chosen.
        var closestDistance = 1000.0f;

        var t1 = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("Track"));
        var t2 = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("NRTrack"));
        var t3 = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("ArrowPointer"));
        // Rebuilt every frame, so pieces added or removed at runtime are seen.
        pieces = (GameObject[])t1.Concat(t2, t3).ToBuiltin(typeof(GameObject));

        choiceCount = pieces.Length;

        for (firstChoice = 0; firstChoice < choiceCount; firstChoice++){
            GameObject pieceGirl = pieces[firstChoice];
            var distanceBetween = Vector3.Distance(transform.position, pieceGirl.transform.position);
            // Pieces within switchDistance are skipped, so it aims past what it is already on or
            // next to.
            if (distanceBetween <= switchDistance) continue;
            if (distanceBetween >= closestDistance) continue;
            // A local z of zero or less means the piece is level with or behind the object.
            if (transform.InverseTransformPoint(pieceGirl.transform.position).z <= 0) continue;
            // E.g. a piece 20 units ahead but 50 degrees off is skipped even if it is the nearest.
            if (angleToTarget(pieceGirl.transform) >= 45) continue;
         
            
                closestDistance = distanceBetween;
                myTarget = pieceGirl;
            

        }


        // A speed of zero or less leaves it neither turning nor moving.
        if (myTarget && (speed>0))
        {
            var from = transform.position;
            // Both ends are set to y 2 to keep the debug line flat.
            from.y = 2.0f;
            var to = myTarget.transform.position;
            to.y = 2.0f;
            Debug.DrawLine(from, to, Color.red);
            lookAt(myTarget, 0);
            transform.Translate(Vector3.forward * speed);
          }

    }
    public void lookAt(GameObject targetObject, float rangeOfMistake) {
		Quaternion rotation = Quaternion.LookRotation(targetObject.transform.position + 
			new Vector3(0,0,0) - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime*rotationSpeed);
	}
	
	public float distanceTo(GameObject myTarget) {
		return Vector3.Distance(transform.position, myTarget.transform.position);
	}

}
