/*
 * Steers the object around the waypoints in myTarget in order: each frame it turns gradually
 * toward the current one and moves forward, and once within switchDistance it advances to the
 * next, wrapping to the first. While walking is false, Update does nothing until Time.time reaches
 * newTime. With randomize set, the target also advances every 30 seconds. Start records the start
 * position and collects objects tagged Track, NRTrack or ArrowPointer into pieces.
 */
using UnityEngine;

[System.Serializable]
public class GoToThere : MonoBehaviour {
	public float speed;
	public GameObject[] myTarget;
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

        var t1 = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("Track"));
         var t2 = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("NRTrack"));
        var t3 = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("ArrowPointer"));
        pieces = (GameObject[])t1.Concat(t2, t3).ToBuiltin(typeof(GameObject));

    }
	
	// Update is called once per frame
	public  void Update () {
	
		if (!walking) {
			// A pause ends once Time.time reaches newTime, the same field the up/down timer below
			// sets.
			if (newTime <= Time.time) walking = true;
			else return;
		}
    

        if (randomize && (newRandomTime < Time.time))
        {
            currentTarget++;
            if (currentTarget > myTarget.Length - 1) currentTarget = 0;

            newRandomTime = Time.time + 30;
        }

        if ((myTarget.Length>0) && (myTarget[currentTarget])) {
    		actualDistanceToTarget = distanceTo(myTarget[currentTarget]);
    		if (actualDistanceToTarget > switchDistance) {
    			lookAt(myTarget[currentTarget],0);
                // Translate is local and not scaled by deltaTime, so the object moves speed units
                // along its facing each frame.
                transform.Translate(Vector3.forward * speed);

                if (newTime < Time.time)
                {
                     // upOrDown alternates: a negative value becomes 1 for hangTime seconds,
                     // otherwise -10 for jumpTime seconds; between switches it falls by 0.02 per
                     // frame.
                     if (upOrDown < 0)
                    {
                        newTime = Time.time + hangTime;
                        upOrDown = 1;
                    }
                    else
                    {
                        newTime = Time.time + jumpTime;
                        upOrDown = -10;

                    }
                }
    			else upOrDown -= 0.02f;
    		} else {
    			currentTarget++;
    			// With three targets, leaving index 2 moves to 3, which wraps to 0.
    			if (currentTarget > (myTarget.Length-1)) currentTarget =0;
    		}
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
