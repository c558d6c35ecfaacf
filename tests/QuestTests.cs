/*
 * Exercises the quest flow on a built quest scene: quest start and panels, star and station
 * rewards counted as experience in PlayerPrefs, saving and reloading quest progress, generic quest
 * selection, passenger boarding, special stars across map loads, and the minimap and radar icons.
 * Each test builds a QuestScene, either directly or through LoadMap, and advances the engine with
 * Frame, Run or RunUntil before asserting on scene objects, PlayerPrefs keys and the static Quest,
 * QuestManager, FirstVars and PassengerManager state. That static state outlives a scene, so the
 * constructor resets it before every test and Load clears it again before rebuilding a scene. Most
 * tests end by requiring Engine.Errors to be empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class QuestTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this resets the static quest, passenger,
    /// tutorial and track state before every test; without it, active stations and recorded tracks
    /// from an earlier test would carry over.
    /// </summary>
    public QuestTests()
    {
        Quest.activeStations.Clear();
        PassengerManager.canJump = true;
        FirstVars.tutorialOver = true;
        FirstVars.trainOnStation = false;
        TrackRecorder.ResetAllTracks();
    }

    /// <summary>
    /// Collects every GameObject with exactly this name by way of its Transform, so clones must be
    /// matched by their full name, such as "Passenger(Clone)".
    /// </summary>
    static GameObject[] Named(string name) { return Object.FindObjectsOfType(typeof(Transform)).Select(t => ((Transform)t).gameObject).Where(g => g.name == name).ToArray(); }

    [Fact]
    public void FirstQuestCompletesRewardsAndLoadsTheNext()
    {
        QuestScene scene = new QuestScene();
        Engine.Frame();
        // One frame after the scene is built, the first quest is expected to be current with its
        // panel open, both of its stations marked and exactly two active stations.
        Assert.Equal("Quest 1", QuestManager.currentQuest.name);
        Assert.True(scene.questPanel.activeSelf);
        Assert.Equal("Die erste Fahrt", scene.questPanel.GetComponent<QuestPanel>().QuestTitle.text);
        Assert.True(scene.Marked("Frankfurt") && scene.Marked("Koeln"));
        Assert.Equal(Color.black, GameObject.Find("UI_Root_Track_Editor/UICamera/Anchor_Quest/MinimapLabels/Koeln").GetComponent<UILabel>().color);
        Assert.Equal(2, Quest.activeStations.Count);
        scene.questPanel.SetActive(false);

        // The quest is expected to have placed two star clones; reaching both must bring
        // experience to 40.
        GameObject[] stars = Named("QuestStar(Clone)");
        Assert.Equal(2, stars.Length);
        foreach (GameObject star in stars) scene.Reach(star.transform.position);
        Assert.Equal(40, PlayerPrefs.GetInt("Experience"));

        // Entering Frankfurt unmarks it, and entering Koeln stops the train; the end panel must
        // then open and the next quest load.
        scene.Enter("Frankfurt");
        Assert.False(scene.Marked("Frankfurt"));
        scene.Enter("Koeln");
        Assert.True(FirstVars.trainStopped);
        Assert.True(Engine.RunUntil(() => scene.endQuestPanel.activeSelf, 200));
        Assert.True(Engine.RunUntil(() => QuestManager.currentQuest.name == "Quest 2", 500));
        // Finishing Quest 1 raises experience from 40 to 60, stores Quest 2 as the current quest
        // and releases the train.
        Assert.Equal(60, PlayerPrefs.GetInt("Experience"));
        Assert.Equal("Quest 2", PlayerPrefs.GetString("CurrentQuest"));
        Assert.False(FirstVars.trainStopped);
        // Quest 2 is expected to start with 8 passenger clones and 2 special stars; reaching the
        // one at (60, 0, 12) raises experience from 60 to 120.
        Assert.Equal(8, Named("Passenger(Clone)").Length);
        Assert.Equal(2, Named("SpecialStar(Clone)").Length);
        scene.Reach(new Vector3(60, 0, 12));
        Assert.Equal(120, PlayerPrefs.GetInt("Experience"));
        Assert.True(scene.Marked("Duesseldorf"));
        Assert.False(scene.Marked("Koeln"));
        // Only the two cities entered so far are in ConnectedCities, in the order they were
        // entered.
        Assert.Equal("Frankfurt, Koeln", PlayerPrefs.GetString("ConnectedCities"));

        // Two bridges where the quest asks for one still earn the bridge reward with the quest's.
        foreach (float x in new[] { 40f, 44f })
        {
            // Each bridge is a bare object with a collider and an ItemTrigger, placed 4 apart at z
            // 80 and reached in turn.
            GameObject bridge = new GameObject("Bridge");
            bridge.transform.position = new Vector3(x, 0, 80);
            bridge.AddComponent<BoxCollider>();
            bridge.AddComponent<ItemTrigger>();
            scene.Reach(bridge.transform.position);
        }
        scene.Enter("Duesseldorf");
        Assert.True(Engine.RunUntil(() => !PassengerManager.IsJumping(), 1000));
        // Experience and level are read just before the final station, so the next check measures
        // only what finishing the quest adds.
        int experience = PlayerPrefs.GetInt("Experience"), level = Globals.currentLevel;
        scene.Enter("Koeln");
        // The gain must exceed twice ten per level; at level 3, for instance, more than 60 points
        // above the value read before entering Koeln.
        Assert.True(PlayerPrefs.GetInt("Experience") > experience + level * 10 * 2);
        // Errors are turned into strings so a failure shows their text.
        Assert.Empty(Engine.Errors.Select(e => e.ToString()));
    }

    [Fact]
    public void SavedQuestProgressComesBack()
    {
        QuestScene scene = new QuestScene();
        Engine.Frame();
        // Frankfurt is served before saving, so the reloaded scene must mark only Koeln and no
        // longer hold the QuestState key once it has been read.
        scene.Enter("Frankfurt");
        scene.globalScripts.SendMessage("SaveQuestState");
        Assert.True(PlayerPrefs.HasKey("QuestState"));
        scene = Load();
        Assert.False(scene.Marked("Frankfurt"));
        Assert.True(scene.Marked("Koeln"));
        Assert.False(PlayerPrefs.HasKey("QuestState"));

        // Three stations: the start is marked for the return only once both others are served.
        PlayerPrefs.SetString("ConnectedCities", "Frankfurt, Bonn, Berlin");
        // Transport() is read again after each Load because Load clears QuestManager.currentQuest
        // before a new scene is built.
        PlayerPrefs.SetString("CurrentQuest", "Generic0");
        scene = Load();
        QuestObjectiveTransportPassengers transport = Transport();
        // Stations A and C are served first; after the reload, A must stay unmarked and B still be
        // marked.
        scene.Enter(transport.stationA);
        scene.Enter(transport.stationC);
        // The on-station flag is cleared before each save, as the constructor does.
        FirstVars.trainOnStation = false;
        scene.globalScripts.SendMessage("SaveQuestState");
        scene = Load();
        Assert.False(scene.Marked(Transport().stationA));
        Assert.True(scene.Marked(Transport().stationB));
        scene.Enter(Transport().stationB);
        FirstVars.trainOnStation = false;
        scene.globalScripts.SendMessage("SaveQuestState");
        scene = Load();
        // After B is served and the state is saved and reloaded once more, stationA must be marked
        // again.
        Assert.True(scene.Marked(Transport().stationA));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Casts the first main objective of the current quest; the cast throws for any other objective
    /// type, so this only suits transport quests such as Generic0 here.
    /// </summary>
    static QuestObjectiveTransportPassengers Transport() { return (QuestObjectiveTransportPassengers)QuestManager.currentQuest.questObjectives.allMainObjectives[0]; }

    /// <summary>The game starts again on the map with what was saved.</summary>
    static QuestScene Load()
    {
        // PlayerPrefs are flushed before Engine.Reset; the static active stations, current quest
        // and texts are then cleared by hand, since the new scene would otherwise see the old
        // quest's state.
        PlayerPrefs.Save();
        Engine.Reset();
        Quest.activeStations.Clear();
        QuestManager.currentQuest = null;
        ClearTexts();
        QuestScene scene = new QuestScene();
        Engine.Frame();
        return scene;
    }

    [Fact]
    public void ReloadedConnectOneStationQuestMarksItsStationAgain()
    {
        // Starting straight into Quest 3 marks Bonn; after a save and reload, the same quest must
        // come back with Bonn marked and exactly one active station, not a duplicate.
        PlayerPrefs.SetString("CurrentQuest", "Quest 3");
        QuestScene scene = new QuestScene();
        Engine.Frame();
        Assert.True(scene.Marked("Bonn"));
        scene.globalScripts.SendMessage("SaveQuestState");
        scene = Load();
        Assert.Equal("Quest 3", QuestManager.currentQuest.name);
        Assert.True(scene.Marked("Bonn"));
        Assert.Single(Quest.activeStations);
    }

    [Fact]
    public void EachQuestsTextsAndVoicesNameTheStationsOfItsOwnObjectives()
    {
        QuestScene scene = new QuestScene();
        Engine.Frame();
        PlayerPrefs.SetString("ConnectedCities", "Frankfurt, Koeln, Bonn");
        // Reads the private quests dictionary of the scene's QuestManager through reflection; if
        // the field name does not match, GetField returns null and the call on it fails the test.
        var quests = (System.Collections.Generic.Dictionary<string, Quest>)typeof(QuestManager)
            .GetField("quests", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(scene.quests);
        foreach (Quest quest in quests.Values)
        {
            // Each quest is made current and must start successfully before its objectives are
            // checked.
            QuestManager.currentQuest = quest;
            Assert.True(quest.OnStart());
            foreach (QuestMainObjective objective in quest.questObjectives.allMainObjectives)
            {
                // The station list depends on the objective type; an objective that is neither of
                // the first two is cast to a transport objective, which throws for any other type.
                string[] stations = objective is QuestObjectiveConnectOneStation ? new[] { ((QuestObjectiveConnectOneStation)objective).station }
                    : objective is QuestObjectiveConnectStations ? new[] { ((QuestObjectiveConnectStations)objective).stationA, ((QuestObjectiveConnectStations)objective).stationB }
                    : new[] { ((QuestObjectiveTransportPassengers)objective).stationA, ((QuestObjectiveTransportPassengers)objective).stationB, ((QuestObjectiveTransportPassengers)objective).stationC };
                // VoiceOvers maps an objective SID to a delegate that is called with false to
                // yield the clips; only their names are compared.
                string[] voices = CSVFile.VoiceOvers[objective.objectiveSID](false).Select(v => v.name).ToArray();
                // Empty station slots are skipped; each other station must appear in the objective
                // text and have a clip named VoiceOver_ followed by the name passed through
                // ReplaceUmlauts.
                foreach (string station in stations.Where(st => st != ""))
                {
                    Assert.Contains(station, objective.GetObjectiveText(quest));
                    Assert.Contains("VoiceOver_" + Quest.ReplaceUmlauts(station, false), voices);
                }
            }
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GenericChainSpawnsRandomStarsAndPassesOverAQuestThatCannotStart()
    {
        // Every ECitiesFlags name except None and Max is stored as connected, and twelve TracksH2
        // pieces are recorded at x 4, 12, ..., 92 along z -28.
        PlayerPrefs.SetString("ConnectedCities", string.Join(", ", System.Enum.GetNames(typeof(ECitiesFlags)).Where(n => n != "None" && n != "Max")));
        PlayerPrefs.SetString("CurrentQuest", "Generic1");
        for (int x = 4; x < 100; x += 8) TrackRecorder.AddTrack("TracksH2", x, -28);
        QuestScene scene = new QuestScene();
        Engine.Frame();
        // The saved Generic1 is expected to give way to Generic0, which spawns six RandomStar
        // objects.
        Assert.Equal("Generic0", QuestManager.currentQuest.name);
        Assert.Equal(6, GameObject.FindGameObjectsWithTag("RandomStar").Length);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StationVisitsAreConnectedAndStoredWithThePackageStar()
    {
        QuestScene scene = new QuestScene();
        Engine.Frame();
        // A particle effect is hooked onto the Berlin station trigger and the train is turned to
        // 90 degrees, so the first visit can be checked for its effect and the stored heading.
        ParticleSystem effect = new GameObject("Effect").AddComponent<ParticleSystem>();
        scene.stationColliders.transform.Find("Berlin").GetComponent<StationTrigger>().effectObjects = new[] { effect };
        scene.train.transform.rotation = Quaternion.Euler(0, 90, 0);
        scene.Enter("Berlin");
        // The first visit connects Berlin, plays the effect, gives 10 experience and stores the
        // station name, x 200 and a heading of 90, compared to three decimals.
        Assert.Equal("Berlin", PlayerPrefs.GetString("ConnectedCities"));
        Assert.True(effect.isPlaying);
        Assert.Equal(10, PlayerPrefs.GetInt("Experience"));
        Assert.Equal("Berlin", PlayerPrefs.GetString("LastStation"));
        Assert.Equal(200, PlayerPrefs.GetFloat("LastStationX"));
        Assert.Equal(90, PlayerPrefs.GetFloat("LastStationEuler"), 3);
        effect.Stop();
        // A second visit with the effect stopped must neither restart it nor add experience.
        scene.Enter("Berlin");
        Assert.False(effect.isPlaying);
        Assert.Equal(10, PlayerPrefs.GetInt("Experience"));
    }

    [Fact]
    public void PassengersFromOneStationJumpOutAtTheNextAndBoardThereAgain()
    {
        QuestScene scene = new QuestScene();
        Engine.Frame();
        scene.questPanel.SetActive(false);
        // The drop-off point is 6 units east of Duesseldorf; PassengerManager is called with
        // umlaut spellings while the Stations keys use transliterated ones.
        Vector3 dropoff2 = QuestScene.Stations["Duesseldorf"] + new Vector3(6, 0, 0);
        PassengerManager.SpawnPassengers("Köln");
        // Only clones within 10 units of Koeln count as waiting there, and four are expected.
        GameObject[] waiting = Named("Passenger(Clone)").Where(p => Vector3.Distance(p.transform.position, QuestScene.Stations["Koeln"]) < 10).ToArray();
        Assert.Equal(4, waiting.Length);
        scene.train.transform.position = QuestScene.Stations["Koeln"];
        PassengerManager.JumpIn("Köln");
        // Boarding is judged first by the passengers going inactive, then by PassengerManager no
        // longer jumping.
        Assert.True(Engine.RunUntil(() => waiting.Any(p => !p.activeSelf), 1000));
        Assert.True(Engine.RunUntil(() => !PassengerManager.IsJumping(), 1000));
        Assert.True(waiting.All(p => !p.activeSelf));
        scene.train.transform.position = QuestScene.Stations["Duesseldorf"];
        PassengerManager.JumpOut("Düsseldorf");
        bool reached = false;
        // reached is OR-ed across iterations because a passenger passes the drop-off point before
        // it is destroyed; the p && check skips destroyed clones, and waiting.All(p => !p) turns
        // true once every clone is destroyed, since Unity treats a destroyed object as false.
        Assert.True(Engine.RunUntil(() => (reached |= waiting.Any(p => p && p.activeSelf && Vector3.Distance(p.transform.position, dropoff2) < 0.2f)) && waiting.All(p => !p), 1500));
        Assert.True(reached);
        Assert.True(Engine.RunUntil(() => !PassengerManager.IsJumping(), 500));
        Assert.False(FirstVars.trainStopped);

        scene.train.transform.position = QuestScene.Stations["Koeln"];
        PassengerManager.SpawnPassengers("Köln");
        // waiting now holds the newly spawned clones, because the earlier ones were all destroyed;
        // they too must board completely.
        waiting = Named("Passenger(Clone)").Where(p => p.activeSelf).ToArray();
        PassengerManager.JumpIn("Köln");
        Assert.True(Engine.RunUntil(() => waiting.All(p => !p.activeSelf) && !PassengerManager.IsJumping(), 1000));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Returns special star positions as (x, z) tuples sorted by x and then z, so they can be
    /// compared with fixed arrays.
    /// </summary>
    static (float, float)[] SpecialStars() { return GameObject.FindGameObjectsWithTag("SpecialStar").Select(s => (s.transform.position.x, s.transform.position.z)).OrderBy(p => p).ToArray(); }

    /// <summary>
    /// Stores the quest to start, then loads the StationTestFinal level; the SceneLoaded hook
    /// builds the QuestScene during the load, and two frames pass before it is returned. Each call
    /// assigns a new hook, replacing the one from the call before.
    /// </summary>
    static QuestScene LoadMap(string quest)
    {
        PlayerPrefs.SetString("CurrentQuest", quest);
        QuestScene scene = null;
        Engine.SceneLoaded = level => scene = new QuestScene();
        Application.LoadLevel("StationTestFinal");
        Engine.Frame();
        Engine.Frame();
        return scene;
    }

    [Fact]
    public void CollectedSpecialStarStaysCollectedAndOpenOnesStayWhenTheMapLoadsAgain()
    {
        QuestScene scene = LoadMap("Quest 2");
        // Quest 2 places two special stars; collecting the one at (60, 12) saves
        // CollectedSpecialStars, and after Engine.Run(3.5f) only (-20, 44) remains.
        Assert.Equal(new[] { (-20f, 44f), (60f, 12f) }, SpecialStars());
        scene.Reach(new Vector3(60, 0, 12));
        Assert.True(PlayerPrefs.HasKey("CollectedSpecialStars"));
        Engine.Run(3.5f);
        Assert.Equal(new[] { (-20f, 44f) }, SpecialStars());

        // Reloading Quest 2 must neither respawn the collected star nor lose the open one, and the
        // collector count is then 2.
        LoadMap("Quest 2");
        Assert.Equal(new[] { (-20f, 44f) }, SpecialStars());
        Assert.Equal(2, SpecialStarCollector.GetStarCount());

        // Quest 3 shows 19 stars, including the still open (-20, 44) but not the collected one,
        // and the count reaches 20.
        LoadMap("Quest 3");
        Assert.Equal(19, SpecialStars().Length);
        Assert.Contains((-20f, 44f), SpecialStars());
        Assert.DoesNotContain((60f, 12f), SpecialStars());
        Assert.Equal(20, SpecialStarCollector.GetStarCount());

        // A star added at (-0.5, 4) is expected at (-1, 4) after reloading, raising the count to
        // 21.
        SpecialStarCollector.AddStar(-0.5f, 4);
        LoadMap("Quest 3");
        Assert.Contains((-1f, 4f), SpecialStars());
        Assert.Equal(21, SpecialStarCollector.GetStarCount());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StoryEndsWithOneFreePlayHintAndTheGenericQuestsPlaceNoStarAgain()
    {
        PlayerPrefs.SetString("ConnectedCities", "Frankfurt, Koeln");
        QuestScene scene = LoadMap("Quest 2");
        // hints counts the moments the hint text turns active, so a hint that stays visible over
        // many steps counts only once.
        int hints = 0;
        System.Func<string, bool> next = quest =>
        {
            bool shown = false;
            return Engine.RunUntil(() =>
            {
                if (scene.hint.textItself.activeInHierarchy && !shown) hints++;
                shown = scene.hint.textItself.activeInHierarchy;
                // next waits, within a limit of 2000, until the named quest is current and the end
                // panel has closed.
                return QuestManager.currentQuest.name == quest && !scene.endQuestPanel.activeSelf;
            }, 2000);
        };
        // Collecting the special star and ending Quest 2, then reaching (100, 60) and entering
        // Bonn in Quest 3, must lead to Generic0 with exactly one hint shown.
        scene.Reach(new Vector3(60, 0, 12));
        scene.quests.EndQuest();
        Assert.True(next("Quest 3"));
        scene.Reach(new Vector3(100, 0, 60));
        scene.Enter("Bonn");
        Assert.True(next("Generic0"));
        Assert.Equal(1, hints);
        // Ending quests in turn must go Generic1, Generic2, Generic1 without another hint.
        foreach (string quest in new[] { "Generic1", "Generic2", "Generic1" })
        {
            scene.quests.EndQuest();
            Assert.True(next(quest));
        }
        Assert.Equal(1, hints);
        // After the generic quests, 18 distinct special stars remain, none of them at the reached
        // point (100, 60), and the collector count stays at 20.
        Assert.Equal(18, SpecialStars().Length);
        Assert.Equal(18, SpecialStars().Distinct().Count());
        Assert.DoesNotContain((100f, 60f), SpecialStars());
        Assert.Equal(20, SpecialStarCollector.GetStarCount());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GenericObjectivesDrawFromEveryCity()
    {
        QuestScene scene = new QuestScene();
        Engine.Frame();
        // With this list connected, 60 generic one-station objectives must between them pick
        // exactly Nürnberg and Passau, in their umlaut spelling.
        PlayerPrefs.SetString("ConnectedCities", "Berlin, Wolfsburg, Hannover, Dortmund, Hamburg, Dresden, Leipzig, Duisburg, Duesseldorf, Frankfurt, Koeln, Aachen, Bonn, Koblenz, Mainz, Mannheim, Darmstadt, Heidelberg, Kaiserslautern, Saarbruecken, Karlsruhe, Freiburg, Stuttgart, Ulm, Augsburg, Muenchen");
        var picked = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 60; i++)
        {
            QuestObjectiveConnectOneStation one = new QuestObjectiveConnectOneStation { generic = true };
            Assert.True(one.OnStart());
            picked.Add(one.station);
        }
        Assert.Equal(new[] { "Nürnberg", "Passau" }, picked.OrderBy(s => s).ToArray());

        PlayerPrefs.SetString("ConnectedCities", "Berlin, Frankfurt, Koeln");
        var a = new System.Collections.Generic.HashSet<string>();
        var c = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 60; i++)
        {
            // stationC is preset to "C", yet each generic transport objective must end with three
            // distinct stations, and over 60 runs A and C must each take exactly three distinct
            // values.
            QuestObjectiveTransportPassengers t = new QuestObjectiveTransportPassengers { generic = true, stationC = "C" };
            Assert.True(t.OnStart());
            Assert.Equal(3, new[] { t.stationA, t.stationB, t.stationC }.Distinct().Count());
            a.Add(t.stationA);
            c.Add(t.stationC);
        }
        Assert.Equal(3, a.Count);
        Assert.Equal(3, c.Count);
    }

    [Fact]
    public void RadarAndMinimapShowTheActiveStations()
    {
        QuestScene scene = new QuestScene();
        Engine.Frame();
        // Two icons start inactive and are parented under the minimap, and the train is placed at
        // (100, 0, 20).
        GameObject[] icons = { new GameObject("Icon1"), new GameObject("Icon2") };
        foreach (GameObject icon in icons) { icon.AddComponent<MoveTopCamera>(); icon.SetActive(false); }
        GameObject trainIcon = new GameObject("TrainIcon");
        trainIcon.AddComponent<MoveTopCamera>();
        scene.train.transform.position = new Vector3(100, 0, 20);
        MiniMap minimap = Make<MiniMap>("MiniMap", m => { m.targets = icons; m.trainIcon = trainIcon; m.train = scene.train.transform; });
        foreach (GameObject icon in icons) icon.transform.parent = minimap.transform;
        Engine.Frame();
        Assert.True(icons[0].activeSelf && icons[1].activeSelf);
        // The first icon must follow the first active station.
        Assert.Equal(Quest.activeStations[0].gameObject, icons[0].GetComponent<MoveTopCamera>().Target);
        Vector3 frankfurt = QuestScene.Stations["Frankfurt"];
        // Icons sit at the station's offset from the train scaled by 0.6, with world z on local y;
        // a station at x 110, z 30 would give (6, 6, 0). The train icon stays at the origin.
        Assert.Equal(new Vector3((frankfurt.x - 100) * 0.6f, (frankfurt.z - 20) * 0.6f, 0), icons[0].transform.localPosition);
        Assert.Equal(Vector3.zero, trainIcon.transform.localPosition);

        GameObject[] radarIcons = { new GameObject("Radar1"), new GameObject("Radar2") };
        Make<Radar>("Radar", r =>
        {
            r.targets = radarIcons; r.trainIcon = new GameObject("RadarTrain"); r.train = scene.train.transform;
            r.cameraPos = scene.cameras.TopCam.transform; r.trainCam1 = scene.cameras.TrainCam; r.trainCam2 = scene.cameras.TrainCam2;
            foreach (GameObject icon in radarIcons) icon.transform.parent = r.transform;
        });
        // Entering Frankfurt leaves one active station, so only the first radar icon is shown.
        scene.Enter("Frankfurt");
        Engine.Frame();
        Assert.Single(Quest.activeStations);
        Assert.True(radarIcons[0].activeSelf);
        Assert.False(radarIcons[1].activeSelf);

        Quest quest = QuestManager.currentQuest;
        // With no current quest, every icon is hidden; restoring the quest shows them again on the
        // next frame.
        QuestManager.currentQuest = null;
        Engine.Frame();
        Assert.False(icons[0].activeInHierarchy || radarIcons[0].activeInHierarchy);
        QuestManager.currentQuest = quest;
        Engine.Frame();
        Assert.True(icons[0].activeInHierarchy && radarIcons[0].activeInHierarchy);
        Assert.Empty(Engine.Errors);
    }
}
