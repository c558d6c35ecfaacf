/*
 * Tests of train movement on rows of markers, turning at a bumper or by button, the speed lever
 * and camera switching, top-camera zoom limits and several simple movers. Markers and Cameras
 * build the scene pieces the tests share, and TrackScene.Train places the train. Time passes
 * through Engine.Frame and Engine.Run, while Input stands in for the mouse, touches and axes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DrivingAndCameraTests : GameTest
{
    /// <summary>
    /// Lays a marker every 4 units from fromX to toX inclusive, each on the marker layer, facing +x
    /// (yaw 90), with a collider and a renderer. For example, 0 to 200 gives 51 markers.
    /// </summary>
    static void Markers(float fromX, float toX, float z)
    {
        for (float x = fromX; x <= toX; x += 4)
        {
            GameObject m = new GameObject("Marker");
            m.layer = TrackScene.MarkerLayer;
            m.transform.position = new Vector3(x, 0, z);
            m.transform.rotation = Quaternion.Euler(0, 90, 0);
            m.AddComponent<BoxCollider>();
            m.AddComponent<Renderer>();
        }
    }

    [Fact]
    public void TrainKeepsToTheMarkersAndAdvancesBySpeedTimesTime()
    {
        Markers(0, 200, 0);
        GoNextTargetBendy train = TrackScene.Train(Vector3.zero, 90);
        Engine.Frame();
        // At speed 10 for 2 seconds the train should be about 20 units along x, still on z 0 and
        // still facing +x.
        FirstVars.trainSpeed = 10;
        Engine.Run(2);
        Assert.InRange(train.transform.position.x, 19.5f, 20.5f);
        Assert.InRange(train.transform.position.z, -0.1f, 0.1f);
        Assert.InRange(train.transform.eulerAngles.y, 89f, 91f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TrainTurnsRoundAtABumperAndOnTheTurnButton()
    {
        // The bumper sits 1.5 units ahead. At speed 5 the train reaches it well within 1.5 seconds
        // and is expected to face back, at yaw 270.
        GameObject bumper = new GameObject("Bumper(Clone)");
        bumper.tag = "Bumper";
        bumper.layer = TrackScene.BumperLayer;
        bumper.transform.position = new Vector3(1.5f, 0, 0);
        bumper.AddComponent<BoxCollider>();
        GameObject flip = new GameObject("Flipmode");
        flip.transform.parent = bumper.transform;
        flip.AddComponent<Renderer>();
        GoNextTargetBendy train = TrackScene.Train(Vector3.zero, 90);
        Engine.Frame();
        FirstVars.trainSpeed = 5;
        Engine.Run(1.5f);
        Assert.InRange(train.transform.eulerAngles.y, 269f, 271f);

        Markers(-40, 40, 0);
        // Markers with x above 0 face +x and the rest face -x. Each points away from the origin,
        // so the markers match the train's heading whichever way it runs.
        foreach (GameObject m in GameObject.FindObjectsOfType(typeof(Renderer)).Select(r => ((Component)r).gameObject).Where(g => g.name == "Marker"))
            if (m.transform.position.x > 0) m.transform.rotation = Quaternion.Euler(0, 90, 0); else m.transform.rotation = Quaternion.Euler(0, 270, 0);
        Object.Destroy(bumper);
        Engine.Frame();
        // With the bumper gone, the turn button is expected to bring the train back to yaw 90.
        Make<ButtonTurn>("Button_Turn", b => b.Train = train.gameObject).SendMessage("OnClick");
        Engine.Run(1.5f);
        Assert.InRange(train.transform.eulerAngles.y, 89f, 91f);
    }

    /// <summary>
    /// The top camera looks straight down. The GUI root is handed out so tests can hang edit
    /// buttons under it.
    /// </summary>
    CameraController Cameras(out GameObject gui)
    {
        GameObject top = new GameObject("TopCam");
        top.transform.rotation = Quaternion.Euler(90, 0, 0);
        top.AddComponent<TopCameraController>();
        GameObject guiRoot = new GameObject("TopCamGUI");
        gui = guiRoot;
        GameObject trainCam = new GameObject("TrainCam"), trainCam2 = new GameObject("TrainCam2");
        return Make<CameraController>("Main Camera", c => { c.TopCam = top; c.TopCamGUI = guiRoot; c.TrainCam = trainCam; c.TrainCam2 = trainCam2; });
    }

    [Fact]
    public void LeverSetsTheSpeedAndRollingSwitchesToTheTrainCamera()
    {
        GameObject gui;
        CameraController cameras = Cameras(out gui);
        FirstVars.trainSpeed = 5;
        // With the train rolling, and before any frame has run, the controller is expected to
        // report camera 2.
        Assert.Equal(2, cameras.CurrentCamera);
        FirstVars.trainSpeed = 0;
        GameObject knob = new GameObject("Knob");
        ChangeSpeed lever = Make<ChangeSpeed>("Button_Gaspedal", c => { c.knob = knob; c.cameraController = cameras; });
        Engine.Frame();
        lever.SendMessage("OnPress", true);
        // Dragging to y 292 and releasing sets speed 360. Dragging to y 254 gives a speed between
        // 150 and 210.
        Input.mousePosition = new Vector3(100, 292, 0);
        Engine.Frame();
        lever.SendMessage("OnPress", false);
        Assert.Equal(360, FirstVars.trainSpeed);
        Assert.Equal(2, cameras.CurrentCamera);
        Assert.False(FirstVars.trainOnStation);

        lever.SendMessage("OnPress", true);
        Input.mousePosition = new Vector3(100, 254, 0);
        Engine.Frame();
        lever.SendMessage("OnPress", false);
        Assert.InRange(FirstVars.trainSpeed, 150, 210);

        // A StartStopTrain stops the train while it is active. Disabling it brings back the
        // earlier speed.
        StartStopTrain stop = Make<StartStopTrain>("Stop");
        Assert.Equal(0, FirstVars.trainSpeed);
        stop.gameObject.SetActive(false);
        Assert.InRange(FirstVars.trainSpeed, 150, 210);
    }

    [Fact]
    public void NextCameraCyclesAndTellsTheEditButtons()
    {
        GameObject gui;
        CameraController cameras = Cameras(out gui);
        GameObject button = new GameObject("Button_TracksV");
        button.transform.parent = gui.transform;
        button.AddComponent<BoxCollider>();
        UIButton uiButton = button.AddComponent<UIButton>();
        button.AddComponent<createBlock>().cam = new GameObject("Cam").AddComponent<Camera>();
        Engine.Frame();
        // The top camera, index 0, is current, and the edit button under its GUI is enabled.
        Assert.Equal(0, cameras.CurrentCamera);
        Assert.True(uiButton.isEnabled);

        GameObject station = new GameObject("Berlin");
        station.transform.position = new Vector3(100, 0, 50);
        // The minimap click moves the top camera above the station's x and z, at height 14.
        Make<MoveTopCamera>("MinimapIcon", m => m.Target = station).SendMessage("OnClick");
        Assert.Equal(new Vector3(100, 14, 50), cameras.TopCam.transform.position);
        ButtonToggleCamera toggle = Make<ButtonToggleCamera>("Button_Camera", b => b.MainCamera = cameras.gameObject.AddComponent<Camera>());
        Engine.Frame();
        toggle.SendMessage("OnClick");
        Assert.Equal(1, cameras.CurrentCamera);
        Assert.False(uiButton.isEnabled);
        // The cameras cycle 1, 2, 0, and back at camera 0 the edit button is enabled again.
        cameras.NextCamera();
        cameras.NextCamera();
        Assert.Equal(0, cameras.CurrentCamera);
        Assert.True(uiButton.isEnabled);
    }

    [Fact]
    public void TopCameraZoomStaysWithinItsLimits()
    {
        TopCameraController top = Make<TopCameraController>("TopCam", t =>
        {
            t.transform.position = new Vector3(0, 30, 0);
            t.transform.rotation = Quaternion.Euler(90, 0, 0);
            t.scrollSpeed = 1;
        });
        Engine.Frame();
        // Starting at height 30, a scroll of -5 is expected to stop at 44 and one of +5 at 14, the
        // two limits.
        Input.SetAxis("Mouse ScrollWheel", -5);
        Engine.Frame();
        Assert.Equal(44, top.transform.position.y, 3);
        Input.SetAxis("Mouse ScrollWheel", 5);
        Engine.Frame();
        Assert.Equal(14, top.transform.position.y, 3);
        Input.SetAxis("Mouse ScrollWheel", 0);
        // Fingers 100 apart, then 1100 apart, push the zoom in but not below 14. Closing back to
        // 100 apart lifts the camera again.
        Input.SetTouches(new Vector2(600, 400), new Vector2(700, 400));
        Engine.Frame();
        Input.SetTouches(new Vector2(100, 400), new Vector2(1200, 400));
        Engine.Frame();
        Assert.Equal(14, top.transform.position.y, 3);
        Input.SetTouches(new Vector2(600, 400), new Vector2(700, 400));
        Engine.Frame();
        Assert.InRange(top.transform.position.y, 14.5f, 44f);
    }

    [Fact]
    public void OlderMoversHeadForTheirTargets()
    {
        // A piece tagged "Track" 100 units ahead is the target for the movers that seek one.
        GameObject piece = new GameObject("Track");
        piece.tag = "Track";
        piece.transform.position = new Vector3(0, 0, 100);
        GoNextTarget a = Make<GoNextTarget>("A", m => m.speed = 0.5f);
        LoadNextLevel b = Make<LoadNextLevel>("B", m => { m.speed = 0.5f; m.transform.position = new Vector3(2, 0, 0); });
        GoToThere c = Make<GoToThere>("C", m => { m.speed = 0.5f; m.myTarget = new[] { piece }; m.transform.position = new Vector3(-2, 0, 0); });
        Gostraight d = Make<Gostraight>("D", m => m.speed = 10);
        WatchTrain e = Make<WatchTrain>("E", m => { m.elTarget = piece; m.rotationSpeed = 50; m.transform.position = new Vector3(0, 0, 200); });
        Spinner f = Make<Spinner>("F");
        Rotato g = Make<Rotato>("G", m => m.rotationAxis = 1);
        TrainCamera h = Make<TrainCamera>("H", m => { m.Target = piece.transform; m.Distance = 10; });
        // After one second, A, B and C are expected between 20 and 30 along z despite speed 0.5,
        // and D about 10 at speed 10. E should have turned to face the piece behind it, and H
        // should sit 10 units short of the piece.
        Engine.Run(1);
        Assert.InRange(a.transform.position.z, 20, 30);
        Assert.InRange(b.transform.position.z, 20, 30);
        Assert.InRange(c.transform.position.z, 20, 30);
        Assert.InRange(d.transform.position.z, 9.5f, 10.5f);
        Assert.InRange(e.transform.eulerAngles.y, 179, 181);
        Assert.True(Vector3.Distance(h.transform.position, new Vector3(0, 0, 90)) < 0.1f);
        // Holding the horizontal axis for one second turns F by about 30 degrees and G to about
        // 100.
        Input.SetAxis("Horizontal", 1);
        Engine.Run(1);
        Assert.InRange(f.transform.eulerAngles.y, 29, 31);
        Assert.InRange(g.transform.eulerAngles.y, 99, 101);
    }
}
