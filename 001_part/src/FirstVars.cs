using UnityEngine;

/// <summary>
/// Public Variables
/// in this class, variables are set which are used overall in the whole game
/// </summary>
public class FirstVars : MonoBehaviour
{
		/// <summary>
		/// Variables
		/// </summary>
		public static bool
				debug = false,
				debugSkipTutorial = false,
				tutorialOver = false;
		public static int
				onlineId = 0,
				loginId = 0;
		private static float _trainSpeed = 0.0f;
		public static float trainSpeed {
				get {
						// While trainStopped is set the speed reads as 0 and writes are ignored,
						// but the camera update below still runs.
						return trainStopped ? 0.0f : _trainSpeed;
				}
				set {
						if (!trainStopped) {
								_trainSpeed = value;
						}
						// The setter is safe before a CameraController's Awake has registered it,
						// and then only the value is stored.
						if (cameraController == null) {
								return;
						}
						if (_trainSpeed > 0) {
								// Any positive speed counts as leaving the station.
								trainOnStation = false;
								cameraController.Rolling = true;
						} else {
								cameraController.Rolling = false;
						}
				}
		}
		public static bool trainStopped = false;
		public static float
				maxTrainSpeed = 120;
		public static CameraController cameraController;
		public static int
				cameraMinPosX = -151,
				cameraMinPosZ = -281,
				cameraMaxPosX = 328,
				cameraMaxPosZ = 220;
		public static int
				currentTracksPossible = 700,
				maxTracksPossible = 700;
		public static string
				currentProfile = System.String.Empty,
				profile1Prefix = System.String.Empty,
				profile2Prefix = "P2_",
				profile3Prefix = "P3_";
		public static bool trainOnStation = true;
}
public class SendMessageSetText
{
		public int SID;
		public UILabel textLabel;
}
public class BumperStructure
{
		public BumperTypeEnum bumperType;
		public GameObject bumperObject;
}
public class SwitchStructure
{
		public SwitchTypeEnum switchType;
		public SwitchDirectionEnum switchDirection;
		public GameObject switchObject;
}
public class TileStructure
{
		public System.Collections.Generic.List<TrackType> tracks;
		public System.Collections.Generic.List<BumperStructure> bumpers;
		public System.Collections.Generic.List<SwitchStructure> switches;
}
/// <summary>
/// Track pieces, named as the track objects (GridManager and TrackRecorder parse the names) and
/// numbered as CreateTracks' prefab array. RandomStarCollector names the curves by their ends.
/// </summary>
public enum TrackType
{
		TracksH2 = 0,
		TracksV = 1,
		TracksC1 = 2,
		TracksC2 = 3,
		TracksC3 = 4,
		TracksC4 = 5,
		LeftRightRight = TracksC1,
		LeftLeftUp = TracksC2,
		UpUpRight = TracksC3,
		DownDownLeft = TracksC4
}
public enum BumperTypeEnum
{
		NORTH,
		EAST,
		SOUTH,
		WEST
}
/// <summary>
/// Switch sides by the yaw GridManager.AddSwitch gives them; SwitchToggler names the same four by yaw.
/// </summary>
public enum SwitchTypeEnum
{
		EAST = 0,
		SOUTH = 1,
		WEST = 2,
		NORTH = 3,
		SwitchLU = EAST,
		SwitchLD = SOUTH,
		SwitchRD = WEST,
		SwitchRU = NORTH
}
/// <summary>
/// NONE (0) asks GridManager.ToggleSwitch to cycle to the next route.
/// </summary>
public enum SwitchDirectionEnum
{
		NONE = 0,
		LEFT,
		RIGHT,
		STRAIGHT
}
