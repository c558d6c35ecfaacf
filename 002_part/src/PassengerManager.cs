/*
 * Moves passengers and the player's avatar between stations and the train. It spawns randomly
 * chosen passenger prefabs at a station's named spawn points and plays animated jump coroutines
 * that carry them into or out of the train. One scene instance, found on the GlobalScripts object
 * through Instance, owns two collections: passengersInStation maps each waiting passenger to its
 * station name, and passengersInTrain holds the hidden passengers riding along. JumpInCR fills
 * passengersInTrain from a station, and JumpOutCR sends those passengers off at a station and then
 * clears the list. While a sequence runs, the train is halted through FirstVars and the speed knob
 * is deactivated, and the jumpingIn, jumpingOut and avatarJumped flags keep the three sequences
 * from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PassengerManager : MonoBehaviour {

	/// <summary>
	/// Filled on the first access to Instance and reused afterwards.
	/// </summary>
	private static PassengerManager instance;
	/// <summary>
	/// Global gate read by the passenger and avatar jump coroutines; while it is false they wait
	/// before starting.
	/// </summary>
	public static bool canJump = true;

	/// <summary>环境。
	/// 需要的所有乘客类型预制件
	/// </summary>
	public GameObject[] passengerPrefabs;
	/// <summary>
	/// 需要的所有玩家角色类型预制件
	/// </summary>
	public GameObject[] avatarPrefabs;
	/// <summary>车站碰撞体
	/// 预制实例集
	/// </summary>
	public Transform stationColliders;
	/// <summary>
	/// 火车的根目录下的坐标系
	/// </summary>
	public Transform train;
	/// <summary>
	/// 改变速度的旋钮
	/// </summary>
	public ChangeSpeed speedKnob;

    /// <summary>
    /// 定义火车上的乘客
    /// </summary>
    private List<GameObject> passengersInTrain = new List<GameObject>();
    /// <summary>
    /// 定义哪个乘客住在哪个站
    /// </summary>
    private Dictionary<GameObject, string> passengersInStation = new Dictionary<GameObject, string>();	

    /// <summary>
    /// 定义是否正在上车
    /// </summary>
    private bool jumpingIn, jumpingOut, avatarJumped;
	
	/// <summary>
	/// 起跳动作时间
	/// </summary>
	public float jumpStartTime = 0.667f;
	/// <summary>
	/// 乘客转动速度
	/// </summary>
	public float jumpStartTurnSpeed = 2.0f;
	/// <summary>
	/// 乘客完成全部动作时间
	/// </summary>
	public float jumpEndTime = 1.1f;
	/// <summary>
	/// 乘客之间跳跃的间隔时间
	/// </summary>
	public float jumpPassengerTime = 1.7f;
	/// <summary>
	/// 跳入时的向上速度
	/// </summary>
	public float jumpInVerticalForce = 2.0f;
	/// <summary>
	/// 加速度，乘客跳入速度
	/// </summary>
	public float jumpInSpeed = 1.15f;
	/// <summary>
	/// 跳出时的向上速度
	/// </summary>
	public float jumpOutVerticalForce = 3.5f;
	/// <summary>
	/// 加速度，乘客跳出速度
	/// </summary>
	public float jumpOutSpeed = 1.7f;

	/// <summary>
	/// On first access, looks up the component on the object named GlobalScripts and caches it.
	/// </summary>
	public static PassengerManager Instance{
		get{
			if(instance == null){
				instance = GameObject.Find("GlobalScripts").GetComponent<PassengerManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// 判断是否正在上车
	/// </summary>
	public static bool IsJumping(){
		// True while passengers board or alight, and also while the avatar has not yet finished
		// its start-up jump. EndQuestCR in QuestManager polls this before showing its end panel.
		return Instance.jumpingIn || Instance.jumpingOut || !Instance.avatarJumped;
	}

	// Use this for initialization
	void Start () {
		// When no knob is assigned in the inspector, it is looked up by object name. If none is
		// found, every later knob call is skipped by its null check.
		if(!speedKnob){
            GameObject obj = GameObject.Find("Button_Gaspedal");
			if(obj)	//当GameObject对应的值存在时，Boolean（布尔值）为 true
				speedKnob = obj.transform.GetComponent<ChangeSpeed>();
			else
				Debug.Log("No speed knob");
		}

		// Starting at a station plays the avatar's jump into the train at the profile's last
		// stored station, or at Frankfurt when none is stored. Otherwise the avatar counts as
		// aboard so that passenger jumps are not held back.
		if(FirstVars.trainOnStation){
			AvatarJumpIn(PlayerPrefs.GetString(FirstVars.currentProfile +"LastStation", "Frankfurt"));
        }
		else{
			avatarJumped = true;
		}
		
	}

	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// 创建并加载乘客预制
    /// </summary>
	public static void SpawnPassengers(string station){
		
		Instance.SpawnPassengersInst(station);
	}

    /// <summary>
    /// 生成乘客
    /// </summary>
    public void SpawnPassengersInst(string station){
		// Every entry point normalises the station name the same way, so the collider child names
		// and the passengersInStation values must use the normalised form.
		station = Quest.ReplaceUmlauts(station, false);
		
		Transform stationBox = stationColliders.Find(station);
		// An unknown station spawns nothing. Otherwise up to four passengers are placed, one for
		// each of the four named spawn points that exists under the station.
		if(stationBox != null){
			SpawnPassenger(station, stationBox, "Passenger1");
			SpawnPassenger(station, stationBox, "Passenger2");
			SpawnPassenger(station, stationBox, "Passenger3");
			SpawnPassenger(station, stationBox, "Passenger4");
		}
	}

    /// <summary>
    /// 生成乘客
    /// </summary>
    private void SpawnPassenger(string station, Transform stationCollider, string spawnPointName){
		Transform dropPoint = stationCollider.Find("Passengers/"+spawnPointName);
		if(dropPoint != null) {
			// Random.Range with integer arguments excludes the upper bound, so the index runs from
			// 0 to Length-1.
			GameObject passengerPrefab = passengerPrefabs[Random.Range(0, passengerPrefabs.Length )];
			GameObject passenger = (GameObject)Instantiate(passengerPrefab, dropPoint.position, Quaternion.identity);
			passengersInStation.Add(passenger, station);
		}
	}

    /// <summary>
    /// 生成火车上的乘客
    /// </summary>
    public static void SpawnToTrain(){
		Instance.SpawnToTrainInst();
	}

    /// <summary>
    /// 实例化火车上的乘客
    /// </summary>
    public void SpawnToTrainInst(){
		// Four passengers are put aboard directly, without animation. They stay inactive until
		// JumpOutPassenger places and reactivates them.
		for(int i=0; i<4; i++) {
			GameObject passengerPrefab = passengerPrefabs[Random.Range(0, passengerPrefabs.Length)];
			GameObject passenger = (GameObject)Instantiate(passengerPrefab, Vector3.zero, Quaternion.identity);
			passenger.SetActive(false);
			passengersInTrain.Add(passenger);
		}
	}

    /// <summary>
    /// 跳入火车
    /// </summary>
    public static void JumpIn(string station){
		Instance.JumpInInst(station);
	}

    /// <summary>
    /// 配合协程跳入火车
    /// </summary>
    public void JumpInInst(string station){
		StartCoroutine(JumpInCR(station));
    }

    /// <summary>
    /// 采用协程方法跳入火车
    /// </summary>
    /// <param name="station"></param>
    public IEnumerator JumpInCR(string station){
		station = Quest.ReplaceUmlauts(station, false);
        
        // Waits until jumps are allowed, no alighting is running and the avatar has finished its
        // own jump, so boarding never overlaps another sequence.
        while(!canJump || jumpingOut || !avatarJumped){
            yield return null;
        }
        
        jumpingIn = true;	// do not allow passenger to jump
        // Halts the train for the whole boarding sequence.
        FirstVars.trainSpeed = 0;
		FirstVars.trainStopped = true;
		
		if(speedKnob){
			speedKnob.Deactivate();
		}
		
		List<GameObject> jumped = new List<GameObject>();
		// Each passenger waiting at this station runs on its own coroutine. Their starts are
		// staggered by jumpPassengerTime, so a passenger's jump can overlap with the next one.
		foreach(KeyValuePair<GameObject, string> passengerPair in passengersInStation){
			if(passengerPair.Value == station){
				GameObject passenger = passengerPair.Key;
				jumped.Add(passenger);
				StartCoroutine(JumpInPassenger(passenger));
				yield return new WaitForSeconds(jumpPassengerTime);
			}
		}
		
		// The station entries of every passenger that jumped are removed here after the
		// enumeration ends; removing inside the loop above would invalidate the dictionary
		// enumerator.
		foreach(GameObject passenger in jumped){
			passengersInStation.Remove(passenger);
		}
		// The last jump outlasts the wait above; boarding ends once every passenger is aboard.
		while(!jumped.TrueForAll(passengersInTrain.Contains)){
			yield return null;
		}
		
		// The flags are cleared and the train released only after the last boarded passenger has
		// been added to passengersInTrain.
		jumpingIn = false;	// allow passenger to jump
		FirstVars.trainStopped = false;
		if(speedKnob){
			speedKnob.Activate();
		}
	}

    /// <summary>
    /// 一个乘客跳入火车
    /// </summary>
    public IEnumerator JumpInPassenger(GameObject passenger){
		Transform animTransform = passenger.transform.Find("Avatar_cloths");
		AvatarIdleHandler idleHandler = animTransform.gameObject.GetComponent<AvatarIdleHandler>();
		Animation anim = animTransform.GetComponent<Animation>();
		
		if(idleHandler && idleHandler.isIdling){
			idleHandler.StopIdle();
		}
		
		// Vector3.Angle gives an unsigned angle from 0 to 180 degrees against world forward. The
		// passenger turns toward the negative of that angle during jumpStartTime.
		float angle = Vector3.Angle(passenger.transform.position - train.transform.position, Vector3.forward);
		anim.Play("Jump_Start");
		float currentTime = Time.time;
		while(Time.time - currentTime < jumpStartTime){
			// LerpAngle with speed times frame time moves the heading a small fraction of the way
			// each frame, about 3 percent at 60 fps with a speed of 2.0. The turn therefore eases
			// in and may not finish within jumpStartTime.
			float lerpAngle = Mathf.LerpAngle(passenger.transform.eulerAngles.y, -angle, jumpStartTurnSpeed * Time.deltaTime);
			passenger.transform.eulerAngles = new Vector3(0, lerpAngle, 0);
			yield return null;
		}
		
		anim.Play("Jump");
		// A temporary Rigidbody gives gravity and an upward velocity change, while MoveTowards
		// steers toward the train. The step is distance times jumpInSpeed times frame time, so
		// with 1.15 the straight-line distance takes about 0.87 seconds, however far away the
		// passenger stands.
		passenger.AddComponent<Rigidbody>();
		float distance = Vector3.Distance(passenger.transform.position, train.transform.position);
		passenger.GetComponent<Rigidbody>().AddForce(new Vector3(0,jumpInVerticalForce,0), ForceMode.VelocityChange);
		do{
			passenger.transform.position = Vector3.MoveTowards(passenger.transform.position,
				train.transform.position, distance * jumpInSpeed * Time.deltaTime);
			yield return null;
		}while(passenger.transform.position.y > 0);
		Destroy(passenger.GetComponent<Rigidbody>());
		
		anim.PlayQueued("Jump_End");
		yield return new WaitForSeconds(jumpEndTime);
		// The passenger is hidden rather than destroyed, so JumpOutPassenger can reuse the same
		// object later.
		passenger.SetActive(false);
		idleHandler.StopIdle();
		
		// Adding the passenger to the list last is what JumpInCR waits for before it ends
		// boarding.
		passengersInTrain.Add(passenger);
	}

    /// <summary>
    /// 跳出火车
    /// </summary>
    public static void JumpOut(string station){
		Instance.JumpOutInst(station);
	}

    /// <summary>
    /// 让玩家跳出火车
    /// </summary>
    public void JumpOutInst(string station){
		StartCoroutine(JumpOutCR(station));
	}

    /// <summary>
    /// 实际需要在协程中控制运动方法
    /// </summary>
    /// <param name="station"></param>
    public IEnumerator JumpOutCR(string station){
		station = Quest.ReplaceUmlauts(station, false);
		// Mirrors the boarding wait: it holds until jumps are allowed, no boarding is running and
		// the avatar is aboard.
		while(!canJump || jumpingIn || !avatarJumped){
			yield return null;
		}

		jumpingOut = true; // do not allow passenger to jump
		FirstVars.trainSpeed = 0;
		FirstVars.trainStopped = true;
		
		if(speedKnob){
			speedKnob.Deactivate();
		}
		
		// Alighting passengers land at Dropoff first and then hop on to Dropoff2, both under the
		// station's Passengers child.
		Transform stationCollider = stationColliders.Find(station);
		Transform dropPoint = stationCollider.Find("Passengers/Dropoff");
		Transform dropPoint2 = stationCollider.Find("Passengers/Dropoff2");
		
		// One coroutine starts per riding passenger at jumpPassengerTime intervals, and one more
		// interval passes before the list is cleared. The coroutines already started finish on
		// their own and destroy their passengers.
		foreach(GameObject passenger in passengersInTrain){
			StartCoroutine(JumpOutPassenger(passenger, dropPoint, dropPoint2));
			yield return new WaitForSeconds(jumpPassengerTime);
		}
		yield return new WaitForSeconds(jumpPassengerTime);
		
		passengersInTrain.Clear();
		
		jumpingOut = false; // allow passenger to jump
		FirstVars.trainStopped = false;
		if(speedKnob){
			speedKnob.Activate();
		}
	}

    /// <summary>
    /// 让一个乘客跳出火车
    /// </summary>
    /// <returns>The out passenger.</returns>
    /// <param name="passenger">Passenger.</param>
    /// <param name="dropPoint">Drop point.</param>
    /// <param name="dropPoint2">Drop point2.</param>
    public IEnumerator JumpOutPassenger(GameObject passenger, Transform dropPoint, Transform dropPoint2){
		Transform animTransform = passenger.transform.Find("Avatar_cloths");
		AvatarIdleHandler idleHandler = animTransform.gameObject.GetComponent<AvatarIdleHandler>();
		Animation anim = animTransform.GetComponent<Animation>();
		
		if(idleHandler && idleHandler.isIdling){
			idleHandler.StopIdle();
		}
		
		// The passenger reappears at a fixed offset from the train root, 0.65 below it and 0.75
		// ahead along world z, and is turned using the angle toward the first drop point.
		passenger.transform.position = train.transform.position + new Vector3(0,-0.65f, 0.75f);
		float angle = Vector3.Angle(dropPoint.position - passenger.transform.position, Vector3.forward);
		passenger.transform.eulerAngles = new Vector3(0, 180 - angle, 0);
		passenger.SetActive(true);
		yield return null;
		
		// 1. jump start
		angle = Vector3.Angle(passenger.transform.position - dropPoint.position, Vector3.forward);
		
		anim.Play("Jump_Start");
		yield return new WaitForSeconds(jumpStartTime);
		
		// 2. jump 1
		anim.Play("Jump");
		passenger.AddComponent<Rigidbody>();
		float distance = Vector3.Distance(passenger.transform.position, dropPoint.position);
		passenger.GetComponent<Rigidbody>().AddForce(new Vector3(0,jumpOutVerticalForce,0), ForceMode.VelocityChange);
		// The first hop ends once the passenger falls to the height of the first drop point.
		do{
			passenger.transform.position = Vector3.MoveTowards(passenger.transform.position,
				dropPoint.position, distance * jumpOutSpeed * Time.deltaTime);
			yield return null;
		}while(passenger.transform.position.y > dropPoint.position.y);
		Destroy(passenger.GetComponent<Rigidbody>());
		
		// 3. jump start
		angle = Vector3.Angle(passenger.transform.position - dropPoint2.position, Vector3.forward);
	
		anim.Play("Jump_Start");
		float currentTime = Time.time;
		while(Time.time - currentTime < jumpStartTime){
			float lerpAngle = Mathf.LerpAngle(passenger.transform.eulerAngles.y, -angle, jumpStartTurnSpeed * Time.deltaTime);
			passenger.transform.eulerAngles = new Vector3(0, lerpAngle, 0);
			yield return null;
		}
		
		// 4. jump 2
		anim.Play("Jump");
		passenger.AddComponent<Rigidbody>();
		distance = Vector3.Distance(passenger.transform.position, dropPoint2.position);
		passenger.GetComponent<Rigidbody>().AddForce(new Vector3(0,jumpOutVerticalForce,0), ForceMode.VelocityChange);
		do{
			passenger.transform.position = Vector3.MoveTowards(passenger.transform.position,
				dropPoint2.position, distance * jumpOutSpeed * Time.deltaTime);
			// Near the end of the second hop, once the passenger is below Dropoff2 and within
			// about 0.7 units (squared distance 0.5), the Rigidbody is removed so gravity stops
			// pulling it down. Movement continues until it is within 0.1 units (squared distance
			// 0.01).
			if(passenger.GetComponent<Rigidbody>() != null && passenger.transform.position.y < dropPoint2.position.y && (passenger.transform.position - dropPoint2.position).sqrMagnitude < 0.5f)
				Destroy(passenger.GetComponent<Rigidbody>());
			yield return null;
		}while((passenger.transform.position - dropPoint2.position).sqrMagnitude > 0.01f);
		// Removes the Rigidbody if the loop ended before the near-target check removed it.
		if(passenger.GetComponent<Rigidbody>() != null)
			Destroy(passenger.GetComponent<Rigidbody>());
		
		anim.Play("Jump_End");
		yield return new WaitForSeconds(jumpEndTime);
		passenger.SetActive(false);
		idleHandler.StopIdle();
		
		// Alighted passengers are destroyed, whereas boarded passengers are kept hidden in the
		// list.
		Destroy(passenger);
	}
	
	/// <summary>
	/// Spawns the player's avatar at the stored station's Dropoff point and starts its jump into
	/// the train. If that point is missing, nothing spawns and avatarJumped stays false.
	/// </summary>
	private void AvatarJumpIn(string station){
		station = Quest.ReplaceUmlauts(station, false);
		Transform stationCollider = stationColliders.Find(station);
		Transform dropPoint = stationCollider.Find("Passengers/Dropoff");
		
		if(dropPoint == null){
			return;
		}
		
		int avatarDrawIdx = 1;
		// A stored gender of 2, which is also the default when no value is stored, selects the
		// first avatar prefab; any other value selects the second.
		if(PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender", 2) == 2)
			avatarDrawIdx = 0;
		GameObject avatarPrefab = avatarPrefabs[avatarDrawIdx];
		GameObject avatar = (GameObject)Instantiate(avatarPrefab, dropPoint.position, Quaternion.identity);
		StartCoroutine(AvatarJumpInCR(station, avatar));
	}

    /// <summary>
    /// 玩家跳入火车实现方法
    /// </summary>
    /// <returns>The jump in CR.</returns>
    /// <param name="station">Station.</param>
    /// <param name="avatar">Avatar.</param>
    public IEnumerator AvatarJumpInCR(string station, GameObject avatar){
		// Waits only for passenger sequences, not for avatarJumped, because this coroutine sets
		// that flag itself when it finishes.
		while(!canJump || jumpingIn || jumpingOut){
			yield return null;
		}

		FirstVars.trainSpeed = 0;
		FirstVars.trainStopped = true;
		if(speedKnob){
			speedKnob.Deactivate();
		}
		
		Animation anim = avatar.transform.Find("Avatar_cloths").GetComponent<Animation>();
		anim.Stop();
		// The avatar waves for one second before its jump starts.
		anim.Play("Wave");
		yield return new WaitForSeconds(1);
		
		// 2. jump start
		float angle = Vector3.Angle(avatar.transform.position - train.transform.position, Vector3.forward);
		anim.Play("Jump_Start");
		float currentTime = Time.time;
		while(Time.time - currentTime < jumpStartTime){
			float lerpAngle = Mathf.LerpAngle(avatar.transform.eulerAngles.y, -angle, jumpStartTurnSpeed * Time.deltaTime);
			avatar.transform.eulerAngles = new Vector3(0, lerpAngle, 0);
			yield return null;
		}
		
		// 3. jump 1
		anim.Play("Jump");
		avatar.AddComponent<Rigidbody>();
		float distance = Vector3.Distance(avatar.transform.position, train.transform.position);
		avatar.GetComponent<Rigidbody>().AddForce(new Vector3(0,jumpInVerticalForce,0), ForceMode.VelocityChange);
		do{
			float stepDistance = distance * jumpInSpeed * Time.deltaTime;
			avatar.transform.position = Vector3.MoveTowards(avatar.transform.position, train.transform.position, stepDistance);
			yield return null;
		}while(avatar.transform.position.y > 0);
		Destroy(avatar.GetComponent<Rigidbody>());
		
		anim.PlayQueued("Jump_End");
		yield return new WaitForSeconds(jumpEndTime);
		avatar.SetActive(false);
		
		// Setting this flag releases any boarding or alighting that is waiting on it, and makes
		// IsJumping false once no passenger sequence is running.
		avatarJumped = true;
		FirstVars.trainStopped = false;
		if(speedKnob){
			speedKnob.Activate();
		}
		print("jumped in");
	}
}
