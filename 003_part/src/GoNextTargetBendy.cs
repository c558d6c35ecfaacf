/*
 * Drives a train along hidden track pieces, with its heading stored in targetRotation and its
 * transform following that heading. Each FixedUpdate either advances a 180° or realignment spin,
 * or eases the transform toward the heading and then checks for a bumper ahead. It then
 * sphere-casts for the next suitable track piece, turns the heading toward it and moves along the
 * heading at FirstVars.trainSpeed. Turn, the two Load methods and SetRotation change the same spin
 * and target state, so a call made during a spin is redirected to the spin's end rotation.
 * FixedUpdate clears myTarget again when a spin ends.
 */
using System;
using UnityEngine;

[Serializable]
public class GoNextTargetBendy : MonoBehaviour {
	public GameObject myTarget;
	public int currentTarget = 0;
	public float switchDistance = 10;
	public float minDistance;
	public float rotationSpeed = 1f;
	public LayerMask bumperLayerMask;
	float newTime;
	float jumpTime = 60f;
	float upOrDown = -.5f;
	float hangTime = 60f;
	public float actualDistanceToTarget;
	public int hitPoints = 10;
	bool walking = true;
	float radarDistance = 200f;
	Vector3 baseLocation;
	bool randomize;
	float newRandomTime;
	Transform bone1;
	Transform bone2;
	bool donothing;
	bool debugit;
	GameObject sprinter;
	public int lastTilt;
	public int[] lastPoints;
	int lastItemCounter;
	public int nextItemCounter;
	public GameObject lastTarget;
	bool spinning;
	/// <summary>
	/// The heading that movement follows. The transform only eases toward it, so the visible
	/// rotation can lag behind.
	/// </summary>
	Quaternion targetRotation = Quaternion.Euler(90f, 0f, 0f);
	Vector3 forward;
	bool resetRotation;
	/// <summary>
	/// Set to 1 when a spin starts and counted down to 0. Any non-zero value means a spin is
	/// running.
	/// </summary>
	public double spinAmount;
	Quaternion spinFromRotation;
	Quaternion spinTargetRotation;
	public LayerMask hiddenTrackLayerMask;
	public float testradius = 3;

	public virtual void Deactivate() {
		// Stops track following and forward movement in FixedUpdate, but bumper reversal and spins
		// still run.
		this.donothing = true;
	}

	public virtual void Start() {
		// Starts the train stationary. Nothing moves until another script sets a non-zero speed.
		FirstVars.trainSpeed = 0f;
		baseLocation = gameObject.transform.position;
		lastPoints = new int[5];
		Application.targetFrameRate = 160;
		// Seeds the heading from the placed rotation so the first FixedUpdate doesn't slerp toward
		// the field initializer's 90° pitch.
		targetRotation = transform.rotation;
	}

	public virtual float angleToTarget(Transform theObject) {
		Quaternion q = Quaternion.LookRotation(theObject.position + new Vector3(0, 0, 0) - this.transform.position);
		return Quaternion.Angle(targetRotation, q);
	}

	public virtual Quaternion GetRotation() {
		// During a spin this reports where the spin will end, so a saved yaw doesn't capture a
		// half-turned pose.
		return spinAmount <= 0f ? this.transform.rotation : spinTargetRotation;
	}

	/// <summary>
	/// Outside a spin this snaps both the transform and the heading. During a spin it only
	/// retargets the spin's end.
	/// </summary>
	public virtual void SetRotation(Quaternion value) {
		if (spinAmount <= 0f) {
			this.transform.rotation = targetRotation = value;
		} else spinTargetRotation = value;
		// Dropping the current piece makes the next search start from the new heading instead of
		// from the old piece's orientation.
		myTarget = null;
	}

	public virtual void LoadProfile() {
		float x;
		Vector3 position;
		// Only x and z are restored, so the train keeps its scene height. A missing key reads as
		// 0.
		x = PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastTrainPosX");
		{
			position = transform.position;
			{
				position.x = x;
				transform.position = position;
			}
		}
		x = PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastTrainPosZ");
		{
			position = transform.position;
			{
				position.z = x;
				transform.position = position;
			}
		}
		SetRotation(Quaternion.Euler(0f, PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastTrainPosRot"), 0f));
	}

	public virtual void LoadStationTransform() {
		float x;
		Vector3 position;
		x = PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastStationX");
		{
			position = transform.position;
			{
				position.x = x;
				transform.position = position;
			}
		}
		x = PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastStationZ");
		{
			position = transform.position;
			{
				position.z = x;
				transform.position = position;
			}
		}
		// Prefers the newer euler key. The older rotation key is used once and then deleted. With
		// neither key, the rotation is left unchanged.
		if (PlayerPrefs.HasKey(FirstVars.currentProfile + "LastStationEuler")) {
			SetRotation(Quaternion.Euler(0f, PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastStationEuler"), 0f));
		} else {
			if (PlayerPrefs.HasKey(FirstVars.currentProfile + "LastStationRot")) {
				SetRotation(Quaternion.Euler(0f, PlayerPrefs.GetFloat(FirstVars.currentProfile + "LastStationRot"), 0f));
				PlayerPrefs.DeleteKey(FirstVars.currentProfile + "LastStationRot");
			}
		}
	}

	public virtual void Turn() {
		// A spin already in progress is never interrupted.
		if (spinAmount != 0) {
			return;
		}
		// Looks 2 units behind, with the heading flipped, for a piece to turn onto. A piece that
		// is already the target does not restart the spin.
		GameObject target = targetPointedAtBy(transform.position, targetRotation * Quaternion.Euler(0f, -180f, 0f), -forward, 2f);
		if (target != null) {
			if (target != myTarget) {
				spinAmount = 1f;
				spinFromRotation = targetRotation;
				spinTargetRotation = target.transform.rotation;
				myTarget = target;
			}
		}
	}

	public virtual void FixedUpdate() {
		if (spinAmount > 0f) {
			print("spinning");
			// Each fixed step removes 0.03, so a spin lasts 34 steps. Max clamps it to exactly 0,
			// which the equality test below relies on.
			spinAmount = Mathf.Max(0f, System.Convert.ToSingle(spinAmount - 0.03f));
			// The slerp fraction is 1 - spinAmount: 0.03, 0.06 … 1.0, ending exactly on
			// spinTargetRotation.
			targetRotation = Quaternion.Slerp(spinFromRotation, spinTargetRotation, 1f - System.Convert.ToSingle(spinAmount));
			transform.rotation = targetRotation;
			if (spinAmount == 0) {
				myTarget = null;
			}
		} else {
			// Covers 10% of the remaining gap to the heading each fixed step.
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRotation, 0.1f);
			if (resetRotation) {
				resetRotation = false;
				targetRotation = Quaternion.Euler(0f, 90f, 0f);
			}
			// This is recomputed even when stopped, so Turn's backward search uses the current
			// heading.
			forward = targetRotation * Vector3.forward;
			if (FirstVars.trainSpeed == 0) {
				return;
			}
			//check if there are bumpers in front of train - if it hits a bumper, reverse
			int index;
			// The offset is multiplied by 0, so the 1-unit sphere is centred on the train itself.
			Collider[] hitColliders = Physics.OverlapSphere(transform.position + transform.forward * 0f, 1f, bumperLayerMask.value);
			for (index = 0; index < hitColliders.Length; index++) {
				if (hitColliders[index].transform.tag == "Bumper") {
					GameObject go = hitColliders[index].transform.root.gameObject;
					Vector3 position1 = hitColliders[index].transform.position - this.transform.position;
					// A positive dot product means the bumper lies in front of the heading. A
					// bumper behind the train is ignored.
					float angle = Vector3.Dot(forward, position1);
					if (angle > 0f) {
						spinAmount = 1f;
						spinFromRotation = targetRotation;
						spinTargetRotation = targetRotation * Quaternion.Euler(0f, -180f, 0f);
						lastTarget = go.transform.Find("Flipmode").gameObject;
						// The search for the track to reverse onto starts from the bumper's
						// Flipmode child, not from the train. If no piece is found, the loop
						// continues and the rest of this step still runs.
						myTarget = this.targetPointedAtBy(lastTarget.transform.position, lastTarget.transform.rotation, lastTarget.transform.forward, 3);
						if (myTarget != null) {
							myTarget.GetComponent<Renderer>().material.color = Color.blue;
							return;
						}
					}
				}
			}
			if (donothing) {
				return;
			}
			// Searches 10 units ahead, using the current piece's orientation when there is one and
			// the train's own heading otherwise. The result replaces myTarget and may be null.
			myTarget = targetPointedAtBy(transform.position, myTarget == null ? targetRotation : myTarget.transform.rotation, myTarget == null ? forward : myTarget.transform.forward, 10);
			if (myTarget) {
				myTarget.GetComponent<Renderer>().material.color = Color.red;
				if (lastTarget) {
					lastTarget.GetComponent<Renderer>().material.color = Color.yellow;
				} else {
					lastTarget = myTarget;
				}
				// Steering and tilt tracking happen only when moving forward. At negative speed
				// the train moves backward on a fixed heading.
				if (FirstVars.trainSpeed > 0f) {
					if (myTarget != lastTarget) {
						float angle;
						// Signed yaw difference between the new piece and the last one. lastTilt
						// keeps only its sign: 1, -1 or 0.
						angle = trueAngle(myTarget.transform.forward, lastTarget.transform.forward);
						if (angle == 0f) {
							if (lastTilt != 0) {
								//stable
								lastTilt = 0;
							}
						} else {
							if (angle > 0f) {
								if (lastTilt != 1) {
									//left to right
									lastTilt = 1;
								}
							} else {
								if (lastTilt != -1) {
									//right to left
									lastTilt = -1;
								}
							}
						}
					}
					// Passing 0 has no effect, because lookAt ignores rangeOfMistake.
					lookAt(myTarget, 0f);
				}
			}
			// forward is already a world-space heading, so the step is taken in world space.
			this.transform.Translate(forward * FirstVars.trainSpeed * Time.deltaTime, Space.World);
		}
	}

	public virtual  GameObject targetPointedAtBy(Vector3 currentPosition, Quaternion currentRotation, Vector3 currentForward, float baseDistance) {
		GameObject returner = null;
		int i;
		Vector3 forward = currentForward;
		RaycastHit[] hits = null;
		// The sweep starts 3.25 units ahead with a radius of 4, so pieces right beside the train
		// can still be found.
		Vector3 origin = currentPosition + forward * 3.25f;
		float radius = 4;
		hits = Physics.SphereCastAll(origin, radius, forward, baseDistance, hiddenTrackLayerMask.value);
		// A hit more than 20 units from the position is never chosen.
		float closestDistance = 20f;
		GameObject closestObject = null;
		for (i = 0; i < hits.Length; i++) {
			float targetBearingToBend = Vector3.Angle(hits[i].transform.forward, forward);
			float targetBearingToTrain = Vector3.Angle(hits[i].transform.position - currentPosition, hits[i].transform.forward);
			// A piece qualifies when it faces within 60° of the search direction and lies within
			// 10° of straight ahead along its own forward axis. Of the qualifying pieces, the
			// nearest one wins.
			if (targetBearingToBend < 60 && targetBearingToTrain < 10) {
				float hitFound = Vector3.Distance(hits[i].transform.position, currentPosition);
				if (hitFound < closestDistance) {
					closestDistance = hitFound;
					closestObject = hits[i].collider.gameObject;
				}
			}
		}
		if (closestObject != null) {
			returner = closestObject;
		}
		return returner;
	}

	public virtual float trueAngle(Vector3 vectorA, Vector3 vectorB) {
		float returner = Vector3.Angle(vectorA, vectorB);
		// The sign follows the y of the cross product. For example, A = (0,0,1) and B = (1,0,0)
		// give a cross of (0,1,0), so the result is +90.
		if (Vector3.Cross(vectorA, vectorB).y < 0f) {
			returner = -returner;
		}
		return returner;
	}

	public virtual void lookAt(GameObject targetObject, float rangeOfMistake) {
		Quaternion q = Quaternion.LookRotation(targetObject.transform.position + new Vector3(0, 0, 0) - this.transform.position);
		// Inside FixedUpdate, Time.deltaTime is the fixed step. With 0.02 and rotationSpeed 1, the
		// heading closes 2% of the gap each step.
		this.targetRotation = Quaternion.Slerp(this.targetRotation, q, Time.deltaTime * this.rotationSpeed);
	}

	public virtual float yRotationBetween(Vector3 position1, Vector3 position2) {
		Vector3 position = position1 - position2;
		// Equal positions return 0 instead of building a look rotation from a zero vector.
		if (position != Vector3.zero) {
			float eulerToReturn = Quaternion.LookRotation(position).eulerAngles.y;
			return eulerToReturn;
		} else {
			return 0f;
		}
	}

	public virtual void Main() {
	}
}
