/*
 * Builds the map scene in code for the quest facts and lets a fact move the train and fire station
 * triggers by hand. The constructor makes each station from Stations with its collider, quest
 * mark, icon, passenger points and minimap label, then the train, cameras, speed knob, quest
 * panels and GlobalScripts. Several objects are built inactive, wired, and only then activated,
 * because Unity runs Awake and OnEnable on activation, after the fields are set. Enter and Leave
 * send the trigger messages directly; Reach finds its targets with an overlap query. Marked reads
 * a station's quest mark.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main map's objects as scene 8 holds them: station colliders with their quest marks and
/// passenger points, minimap labels, the editor buttons, the train, cameras, the speed knob and "GlobalScripts" with
/// the quest manager first, then the passenger and star managers and the passenger prefabs, and the
/// tutorial box that shows the free-play hint.
/// </summary>
public class QuestScene
{
    /// <summary>
    /// World positions keyed by station name. Enter moves the train to these centres, and each
    /// station also gets a plain "&lt;name&gt;_Station" object at the same spot.
    /// </summary>
    public static readonly Dictionary<string, Vector3> Stations = new Dictionary<string, Vector3>
    {
        { "Frankfurt", new Vector3(-16, 0, -28) }, { "Koeln", new Vector3(4, 0, 60) }, { "Duesseldorf", new Vector3(20, 0, 100) },
        { "Bonn", new Vector3(-30, 0, 40) }, { "Berlin", new Vector3(200, 0, 100) }, { "Passau", new Vector3(300, 0, -200) },
        { "Nuernberg", new Vector3(240, 0, -100) }
    };
    public GameObject stationColliders, train, globalScripts, questPanel, endQuestPanel;
    public Collider middle, sprinter;
    public QuestManager quests;
    public PassengerManager passengers;
    public ShowTutorial hint;
    public CameraController cameras;

    /// <summary>
    /// Adds an Animation with five clips of 0.5 s each and an AvatarIdleHandler to the prefab's
    /// Avatar_cloths child.
    /// </summary>
    public static GameObject PassengerPrefab(string name)
    {
        GameObject prefab = Engine.Prefab(name);
        GameObject cloths = GameTest.Child(prefab, "Avatar_cloths");
        Animation anim = cloths.AddComponent<Animation>();
        foreach (string clip in new[] { "Idle", "Jump_Start", "Jump", "Jump_End", "Wave" })
            anim.AddClip(new AnimationClip { length = 0.5f }, clip);
        cloths.AddComponent<AvatarIdleHandler>();
        return prefab;
    }

    public QuestScene()
    {
        stationColliders = new GameObject("Station Colliders");
        GameObject ui = new GameObject("UI_Root_Track_Editor");
        GameObject uiCamera = GameTest.Child(ui, "UICamera");
        GameObject labels = GameTest.Child(GameTest.Child(uiCamera, "Anchor_Quest"), "MinimapLabels");
        GameObject menu = GameTest.Child(GameTest.Child(uiCamera, "Anchor_Left"), "Menu_UI_Panel");
        GameTest.Child(menu, "Button_Avatar_Editor").AddComponent<TweenAlpha>();
        GameTest.Child(menu, "Button_Train_Editor").AddComponent<TweenAlpha>();
        foreach (KeyValuePair<string, Vector3> s in Stations)
        {
            GameObject station = GameTest.Child(stationColliders, s.Key);
            station.transform.position = s.Value;
            // An 8 × 2 × 8 box centred on the station, reaching 4 units either side in x and z.
            station.AddComponent<BoxCollider>().size = new Vector3(8, 2, 8);
            station.AddComponent<StationTrigger>();
            // The quest mark and minimap icon start hidden; Marked reads the quest mark.
            GameTest.Child(station, "QuestMark", false);
            GameTest.Child(station, "MinimapIcon", false);
            GameObject points = GameTest.Child(station, "Passengers");
            for (int i = 1; i <= 4; i++) GameTest.Child(points, "Passenger" + i).transform.localPosition = new Vector3(6, 0, i);
            GameTest.Child(points, "Dropoff").transform.localPosition = new Vector3(4, 0, 0);
            GameTest.Child(points, "Dropoff2").transform.localPosition = new Vector3(6, 0, 0);
            GameTest.Child(labels, s.Key).AddComponent<UILabel>();
            new GameObject(s.Key + "_Station").transform.position = s.Value;
        }

        train = new GameObject("Train");
        // The train has two colliders: Enter and Leave report the middle one, and Reach reports
        // the Sprinter_addons one.
        middle = GameTest.Child(train, "TrainMiddleCollider").AddComponent<BoxCollider>();
        sprinter = GameTest.Child(train, "Sprinter_addons").AddComponent<BoxCollider>();

        GameObject top = new GameObject("TopCam");
        top.transform.rotation = Quaternion.Euler(90, 0, 0);
        top.AddComponent<TopCameraController>();
        GameObject main = new GameObject("Main Camera");
        // Kept inactive while its fields are filled. Activating it afterwards lets
        // CameraController's Awake and OnEnable run with those fields already set.
        main.SetActive(false);
        cameras = main.AddComponent<CameraController>();
        cameras.TopCam = top;
        cameras.TopCamGUI = new GameObject("TopCamGUI");
        cameras.TrainCam = new GameObject("TrainCam");
        cameras.TrainCam2 = new GameObject("TrainCam2");
        main.SetActive(true);
        GameObject knob = new GameObject("Button_Gaspedal");
        // Kept inactive like the camera, so ChangeSpeed wakes up with its camera controller and
        // knob already set.
        knob.SetActive(false);
        ChangeSpeed speed = knob.AddComponent<ChangeSpeed>();
        speed.cameraController = cameras;
        speed.knob = new GameObject("Knob");
        knob.SetActive(true);

        questPanel = new GameObject("QuestPanel");
        questPanel.SetActive(false);
        QuestPanel panel = questPanel.AddComponent<QuestPanel>();
        panel.QuestTitle = GameTest.Child(questPanel, "Title").AddComponent<UILabel>();
        panel.QuestDescription = GameTest.Child(questPanel, "Description").AddComponent<UILabel>();
        endQuestPanel = new GameObject("EndQuestPanel");
        endQuestPanel.SetActive(false);
        endQuestPanel.AddComponent<EndQuestPanel>();
        new GameObject("QuestButton");

        globalScripts = new GameObject("GlobalScripts");
        // Kept inactive until every manager is added and wired. The quest manager is added before
        // the passenger and star managers.
        globalScripts.SetActive(false);
        quests = globalScripts.AddComponent<QuestManager>();
        globalScripts.AddComponent<QuestStarCollector>();
        globalScripts.AddComponent<SpecialStarCollector>();
        globalScripts.AddComponent<RandomStarCollector>();
        passengers = globalScripts.AddComponent<PassengerManager>();
        passengers.passengerPrefabs = new[] { PassengerPrefab("Passenger") };
        passengers.avatarPrefabs = new[] { PassengerPrefab("AvatarBoy"), PassengerPrefab("AvatarGirl") };
        passengers.stationColliders = stationColliders.transform;
        passengers.train = train.transform;
        quests.questPanel = questPanel;
        quests.questHideButtons = new GameObject[0];
        quests.endQuestPanel = endQuestPanel;
        quests.disabledButtons = new UIButton[0];
        quests.speedKnob = speed;
        quests.tutorialAnchor = new GameObject("TutorialAnchor");
        quests.tutorialAnchor.SetActive(false);
        // The tutorial box sits under the inactive anchor, and its label becomes the quest
        // manager's tutorial label.
        hint = GameTest.TutorialBox(quests.tutorialAnchor);
        hint.initialSide = 0;
        quests.tutorialLabel = hint.textLabel;
        quests.cameraController = cameras;
        globalScripts.SetActive(true);
    }

    /// <summary>The train's middle passes into the station, as the physics engine reports it.</summary>
    public void Enter(string station)
    {
        // The train is moved first so anything reading its position sees it at the station. Only
        // the named station gets the message.
        train.transform.position = Stations[station];
        stationColliders.transform.Find(station).gameObject.SendMessage("OnTriggerEnter", middle);
    }

    /// <summary>The train reaches the point; the physics engine reports the triggers its Sprinter_addons overlaps.</summary>
    public void Reach(Vector3 point)
    {
        train.transform.position = point;
        // Collects colliders within 0.5 of the point and skips those under the train's own root.
        // DontRequireReceiver keeps colliders with no OnTriggerEnter handler from raising an
        // error.
        foreach (Collider c in Physics.OverlapSphere(point, 0.5f))
            if (c.transform.root != train.transform) c.SendMessage("OnTriggerEnter", sprinter, SendMessageOptions.DontRequireReceiver);
    }

    public void Leave(string station)
    {
        // Sends the exit message without moving the train.
        stationColliders.transform.Find(station).gameObject.SendMessage("OnTriggerExit", middle);
    }

    /// <summary>
    /// Looks up "&lt;station&gt;/QuestMark" and returns true while that mark is active.
    /// </summary>
    public bool Marked(string station) { return stationColliders.transform.Find(station + "/QuestMark").gameObject.activeSelf; }
}
