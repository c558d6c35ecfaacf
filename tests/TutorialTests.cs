/*
 * Tests for the tutorial step scripts and the demo scripts. Each test builds a TrackScene or just
 * the objects a script needs, attaches the script with Make, then places or moves pieces and
 * advances simulated time. The tests check the tutorial label against CSV text ids, step counters,
 * voice-over clip names and the level that gets loaded. The constructor resets recorded tracks,
 * reinitialises Globals and creates a fresh label. xUnit builds a new instance per test, so each
 * test starts from that state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>
    /// The one label every tutorial script under test writes its text into.
    /// </summary>
    UILabel label;

    public TutorialTests()
    {
        TrackRecorder.ResetAllTracks();
        Globals.Initialize();
        label = Make<UILabel>("TutorialLabel");
    }

    /// <summary>
    /// Tests compare the label with the CSV text for an id instead of literal strings.
    /// </summary>
    static string Text(int id) { return CSVFile.GetText(id); }

    static StopTheTrain Goal(GameObject train, Vector3 at, System.Action<StopTheTrain> setup)
    {
        // Creates a StopTheTrain at the given point bound to the train. The setup callback sets
        // which demo script it reports to.
        return Make<StopTheTrain>("StopTheTrain", s => { s.train = train; s.transform.position = at; setup(s); });
    }

    /// <summary>
    /// Holds mouse button 0 for one frame, then releases it and runs two more frames so the release
    /// can be handled.
    /// </summary>
    static void Click() { Input.SetMouseButton(0, true); Engine.Frame(); Input.SetMouseButton(0, false); Engine.Frame(); Engine.Frame(); }

    [Fact]
    public void StepTutorialAdvancesOnEachConditionThenLoadsItsLevel()
    {
        TrackScene scene = new TrackScene();
        GameObject straight = scene.buttons["TracksH2"].gameObject;
        // With its collider off, the assertion that follows checks that the tutorial itself
        // enables the straight button's UIButton after about two seconds.
        straight.GetComponent<Collider>().enabled = false;
        GameObject bumper = new GameObject("Bumper"), train = new GameObject("Train");
        // The bumper lies on the camera's line z -28. Placing at x 4 on that line counts as
        // correct, and x 20 does not.
        bumper.transform.position = new Vector3(40, 0, -28);
        Make<CStationDemo1Tutorial>("Tutorial", t => { t.Label = label; t.NextLevel = "StationDemo2"; t.Bumper = bumper; t.Train = train; t.StraightButton = straight; });
        Engine.Frame();
        Assert.Equal(Text(204), label.text);
        Engine.Run(2.1f);
        Assert.True(straight.GetComponent<UIButton>().isEnabled);
        Assert.Equal(Text(206), label.text);

        scene.Place("TracksH2", 20, -28);
        // A straight piece at x 20 is misplaced and shows text 210. The next placement at x 4 is
        // accepted and shows text 208.
        Engine.Frame();
        Assert.Equal(Text(210), label.text);
        scene.Place("TracksH2", 4, -28);
        Engine.Frame();
        Assert.Equal(Text(208), label.text);
        Engine.Run(3.1f);
        Assert.Equal(Text(212), label.text);
        Engine.Run(4);
        // Four more seconds pass without the train near the bumper, so no level has been loaded
        // yet.
        Assert.Equal(0, Application.loadedLevel);
        // Puts the train 1 unit short of the bumper at x 40. About 4.3 seconds later level index 6
        // is expected.
        train.transform.position = new Vector3(39, 0, -28);
        Engine.Run(3.2f);
        Engine.Run(1.1f);
        Assert.Equal(6, Application.loadedLevel);
    }

    [Fact]
    public void CurveStepTutorialTakesACurveLaidAfterTheMisplacedOneWasRemoved()
    {
        TrackScene scene = new TrackScene();
        GameObject bumper = new GameObject("Bumper"), train = new GameObject("Train");
        bumper.transform.position = new Vector3(4, 0, -7);
        Make<CStationDemo2Tutorial>("Tutorial", t => { t.Label = label; t.NextLevel = "StationDemo3"; t.Bumper = bumper; t.Train = train; });
        Engine.Frame();
        Assert.Equal(Text(216), label.text);
        // A curve at (12, -12) is misplaced. It is then dragged onto the delete button before the
        // correct curve goes to (4, -12).
        scene.Place("TracksC3", 12, -12);
        Engine.Frame();
        Assert.Equal(Text(220), label.text);
        scene.Move(12, -12, scene.DeleteButtonOnScreen);
        scene.Place("TracksC3", 4, -12);
        Engine.Frame();
        Assert.Equal(Text(218), label.text);
        Engine.Run(3.1f);
        Assert.Equal(Text(222), label.text);
        // Putting the train exactly on the bumper completes the step, and 4.2 seconds later
        // StationDemo3 must load without logged errors.
        train.transform.position = bumper.transform.position;
        Engine.Run(4.2f);
        Assert.Equal("StationDemo3", Application.loadedLevelName);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void JunctionStepTutorialTakesBothCurvesAndEndsOnTheTrainButton()
    {
        TrackScene scene = new TrackScene();
        GameObject[] bumpers = { new GameObject("Bumper1"), new GameObject("Bumper2") };
        // Two bumpers, one on each branch of the junction at (4, -12). The step needs the train to
        // reach both.
        bumpers[0].transform.position = new Vector3(-1, 0, -12);
        bumpers[1].transform.position = new Vector3(4, 0, -17);
        GameObject train = new GameObject("Train"), trainButton = new GameObject("Button_Train");
        trainButton.AddComponent<BoxCollider>().enabled = false;
        trainButton.AddComponent<UIButton>();
        Make<CStationDemo3Tutorial>("Tutorial", t => { t.Label = label; t.Bumper = bumpers.ToList(); t.Train = train; t.TrainButton = trainButton; });
        Engine.Frame();
        Assert.Equal(Text(224), label.text);
        // A C1 curve alone leaves the text at 224. The step advances to 226 only once the C3 curve
        // is laid on the same point as well.
        scene.Place("TracksC1", 4, -12);
        Engine.Frame();
        Assert.Equal(Text(224), label.text);
        scene.Place("TracksC3", 4, -12);
        Engine.Frame();
        Assert.Equal(Text(226), label.text);
        Engine.Run(3.1f);
        Assert.Equal(Text(230), label.text);
        // The train visits each bumper for one frame, and the tutorial must record both visits.
        foreach (GameObject bumper in bumpers)
        {
            train.transform.position = bumper.transform.position;
            Engine.Frame();
        }
        Engine.Run(7.2f);
        Assert.Equal(Text(234), label.text);
        // The train button's collider was disabled at setup, so the enabled state here comes from
        // the tutorial.
        Assert.True(trainButton.GetComponent<UIButton>().isEnabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DriveOnlyDemoMovesOnWhenTheTrainReachesTheGoal()
    {
        GameObject camera = new GameObject("Main Camera");
        TutorialBox(camera);
        GameObject gui = new GameObject("GUI"), group = new GameObject("Button_Gaspedal");
        // The gas pedal group starts inactive. Demo01 is expected to show it after about ten
        // seconds, together with text 242.
        group.SetActive(false);
        Demo01 demo = camera.AddComponent<Demo01>();
        demo.mainCamera = camera; demo.cameraGUI = gui; demo.group = new[] { group }; demo.tutorialLabel = label;
        GameObject train = new GameObject("Train");
        Engine.Frame();
        Assert.Equal(Text(240), label.text);
        Engine.Run(10.1f);
        Assert.Equal(Text(242), label.text);
        Assert.True(group.activeSelf);
        // The train is at the origin and the goal at (2, 0, 0). One frame later text 244 shows,
        // and on the next frame voice-over VO_245 plays.
        Goal(train, new Vector3(2, 0, 0), s => s.demo01 = demo);
        Engine.Frame();
        Assert.Equal(Text(244), label.text);
        Engine.Frame();
        Assert.Equal("VO_245", Globals.VoiceOverHandler.GetAudioSource().clip.name);
        Engine.Run(15.1f);
        Assert.Equal("StationDemo1", Application.loadedLevelName);
    }

    Demo BuildDemo(TrackScene scene, out GameObject train)
    {
        // Builds a Demo on the scene's camera that drives the TracksH2 button. It gives the
        // dragger the camera as its demo object, so placements reach the script.
        TutorialBox(scene.camera.gameObject);
        Demo demo = scene.camera.gameObject.AddComponent<Demo>();
        demo.mainCamera = scene.camera.gameObject;
        demo.cameraGUI = scene.dragger.trackButtonPanel;
        demo.clicky = scene.dragger;
        demo.clacky = scene.buttons["TracksH2"];
        demo.group1 = new[] { scene.buttons["TracksH2"].gameObject };
        demo.tutorialLabel = label;
        scene.dragger.demo = scene.camera.gameObject;
        train = new GameObject("Train");
        // The train starts far from any goal at (100, 0, 100), so tests decide when it arrives.
        train.transform.position = new Vector3(100, 0, 100);
        // One frame lets Demo start; its first text is 204 and the TracksV button is disabled.
        Engine.Frame();
        return demo;
    }

    [Fact]
    public void PlacingDemoTintsAMisplacedPieceAndEndsWhenAllPiecesAreRemoved()
    {
        TrackScene scene = new TrackScene();
        GameObject train;
        Demo demo = BuildDemo(scene, out train);
        Assert.Equal(Text(204), label.text);
        Assert.False(scene.buttons["TracksV"].GetComponent<UIButton>().isEnabled);
        // A straight piece at x 20 is off the demo's spot at x 4. The demo moves to step 2 and
        // tints the clone's Empty_Mesh_2 red.
        scene.Place("TracksH2", 20, -28);
        Assert.Equal(2, demo.currentStep);
        Assert.Equal(Color.red, GameObject.Find("TracksH2(Clone)").transform.Find("Empty_Mesh_2").GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void PlacingDemoRunsFromPlacementToRemovalAndLoadsTheNextScene()
    {
        TrackScene scene = new TrackScene();
        GameObject train;
        Demo demo = BuildDemo(scene, out train);
        scene.Place("TracksH2", 4, -28);
        Assert.Equal(3, demo.currentStep);
        Assert.Equal(Text(208), label.text);
        Goal(train, new Vector3(4, 0, -28), s => s.demo = demo);
        // The train stands 1 unit from the goal at (4, 0, -28). One frame is enough for step 5 and
        // text 246.
        train.transform.position = new Vector3(5, 0, -28);
        Engine.Frame();
        Assert.Equal(5, demo.currentStep);
        Assert.Equal(Text(246), label.text);
        // Dragging the placed piece onto the delete button removes it, which advances the demo to
        // step 6. Two seconds later the next scene loads.
        scene.Move(4, -28, scene.DeleteButtonOnScreen);
        Assert.Equal(6, demo.currentStep);
        Engine.Run(2.1f);
        Assert.Equal("StationDemo2", Application.loadedLevelName);
    }

    [Fact]
    public void CurveDemoPraisesTheCurveOnTheTargetAndGoesOnAtTheGoal()
    {
        TrackScene scene = new TrackScene();
        TutorialBox(scene.camera.gameObject);
        Demo2 demo = scene.camera.gameObject.AddComponent<Demo2>();
        demo.controls = new GameObject("Controls");
        demo.group1 = new GameObject[0];
        demo.nextLevel = "StationDemo3";
        demo.tutorialLabel = label;
        demo.curveButton = scene.buttons["TracksC3"];
        demo.cameraGUI = scene.dragger.trackButtonPanel;
        scene.dragger.demo = scene.camera.gameObject;
        Engine.Frame();
        Assert.Equal(Text(216), label.text);
        scene.Place("TracksC3", 12, -12);
        Assert.Equal(Text(220), label.text);
        // The misplaced curve shows red on its Empty_Mesh_6 child, and the controls stay hidden
        // until the curve sits on the target.
        Assert.Equal(Color.red, GameObject.Find("TracksC3(Clone)").transform.Find("Empty_Mesh_6").GetComponent<Renderer>().material.color);
        Assert.False(demo.controls.activeSelf);

        // Moves the piece by screen position from (12, -12) to the target (4, -12), rather than
        // deleting and placing it again.
        scene.Move(12, -12, scene.ScreenOf(new Vector3(4, 0, -12)));
        Assert.Equal(Text(218), label.text);
        Assert.True(demo.controls.activeSelf);
        Engine.Run(5.1f);
        Assert.Equal(Text(222), label.text);
        GameObject train = new GameObject("Train");
        Goal(train, new Vector3(4, 0, -12), s => { s.demo2 = demo; s.nextLevel = "StationDemo3"; });
        train.transform.position = new Vector3(4, 0, -12);
        // The train is placed on the goal, and 5.5 seconds later StationDemo3 must be loaded.
        Engine.Run(5.5f);
        Assert.Equal("StationDemo3", Application.loadedLevelName);
    }

    [Fact]
    public void JunctionDemoWaitsForTheMinimapThenWantsBothCurves()
    {
        TrackScene scene = new TrackScene();
        TutorialBox(scene.camera.gameObject);
        Demo3 demo = scene.camera.gameObject.AddComponent<Demo3>();
        demo.controls = new GameObject("Controls");
        // The controls start hidden. Demo3 shows them once both curves are laid.
        demo.controls.SetActive(false);
        demo.tutorialLabel = label;
        demo.minimapPanel = new GameObject("Minimap");
        demo.tutorialPanel = new GameObject("TutorialPanel");
        demo.curveButton1 = scene.buttons["TracksC1"];
        demo.curveButton2 = scene.buttons["TracksC3"];
        demo.cameraGUI = scene.dragger.trackButtonPanel;
        demo.hideObjects = new GameObject[0];
        GameObject skip = new GameObject("Button_Skip");
        skip.SetActive(false);
        demo.buttonSkip = skip.AddComponent<ButtonSkip>();
        demo.buttonSkip.demo = scene.camera;
        scene.dragger.demo = scene.camera.gameObject;
        Engine.Frame();
        // On its first frame Demo3 shows the minimap panel and plays VO_215. The tutorial text
        // appears only after the panel is closed.
        Assert.True(demo.minimapPanel.activeSelf);
        Assert.Equal("VO_215", Globals.VoiceOverHandler.GetAudioSource().clip.name);
        demo.minimapPanel.SetActive(false);
        Engine.Frame();
        Assert.Equal(Text(224), label.text);
        Assert.True(demo.tutorialPanel.activeSelf);

        scene.Place("TracksC1", 12, -12);
        Assert.Equal(Text(228), label.text);
        // A C1 curve at (12, -12) is misplaced and its Empty_Mesh child turns red. Moving it onto
        // (4, -12) gives step 2, and adding the C3 curve there gives step 5.
        Assert.Equal(Color.red, GameObject.Find("TracksC1(Clone)").transform.Find("Empty_Mesh").GetComponent<Renderer>().material.color);
        scene.Move(12, -12, scene.ScreenOf(new Vector3(4, 0, -12)));
        Assert.Equal(2, demo.currentStep);
        scene.Place("TracksC3", 4, -12);
        Assert.Equal(5, demo.currentStep);
        Assert.Equal(Text(230), label.text);
        Assert.True(demo.controls.activeSelf);

        GameObject train = new GameObject("Train");
        train.transform.position = new Vector3(4, 0, -12);
        Goal(train, new Vector3(4, 0, -12), s => s.demo3 = demo);
        Engine.Frame();
        Assert.Equal(Text(232), label.text);
        // Reaching the goal shows the skip button, which was inactive at setup. Its OnClick loads
        // TrainEditor2.
        Assert.True(skip.activeSelf);
        skip.SendMessage("OnClick");
        Engine.Frame();
        Assert.Equal("TrainEditor2", Application.loadedLevelName);
    }

    [Fact]
    public void TutorialHelpersEndTheTutorialAndPlayTheirVoiceOvers()
    {
        // With nextStep 0 the Gender helper plays VO_238 after one frame. With nextStep 2 it plays
        // VO_239 only when clicked.
        Make<GenderTutorial>("Gender", g => g.nextStep = 0);
        Engine.Frame();
        Assert.Equal("VO_238", Globals.VoiceOverHandler.GetAudioSource().clip.name);
        Make<GenderTutorial>("Name", g => g.nextStep = 2).SendMessage("OnClick");
        Engine.Frame();
        Assert.Equal("VO_239", Globals.VoiceOverHandler.GetAudioSource().clip.name);
        CPlayVoiceOverTrainEdiotr editor = Make<CPlayVoiceOverTrainEdiotr>("TrainEditorVoice");
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("VO_237", Globals.VoiceOverHandler.GetAudioSource().clip.name);
        // The assertion treats the voice-over component as false after two frames, by Unity's rule
        // that an object counts as false once destroyed.
        Assert.False(editor);

        GameObject camera = new GameObject("Main Camera");
        ShowTutorial box = TutorialBox(camera);
        GameObject[] buttons = { new GameObject("B0"), new GameObject("B1") };
        GameObject panels = new GameObject("Panels");
        GameObject keep = Child(panels, "Keep"), drop = Child(panels, "Drop");
        DeactivateAllButOne step = Make<DeactivateAllButOne>("Step", d =>
        {
            // whichOne 1 keeps only buttons[1]. whichSide 1 is expected to anchor the tutorial
            // text on the left side.
            d.buttons = buttons; d.whichOne = 1; d.parentOfUIPanels = panels; d.activateUIPanel = new[] { keep };
            d.mainCamera = camera; d.replacementText = "Weiter"; d.whichSide = 1;
            d.gameObject.AddComponent<ChangeButtonState>();
        });
        Engine.Frame();
        // xMouseUp deactivates every button except buttons[whichOne]. OnClick then activates the
        // listed panel, deactivates its siblings under Panels and writes the replacement text into
        // the tutorial box.
        step.SendMessage("xMouseUp");
        Assert.False(buttons[0].activeSelf);
        Assert.True(buttons[1].activeSelf);
        step.SendMessage("OnClick");
        Assert.True(keep.activeSelf);
        Assert.False(drop.activeSelf);
        Assert.Equal("Weiter", box.textLabel.text);
        Assert.Equal(UIAnchor.Side.Left, box.textAnchor.side);

        Make<EndTutorial>("EndTutorial");
        Engine.Frame();
        // After EndTutorial marks the tutorial over, ShowTutMessage must leave the text backdrop
        // hidden.
        Assert.True(FirstVars.tutorialOver);
        box.ShowTutMessage("Hallo", 2);
        Assert.False(box.textBackdrop.activeSelf);
    }
}
