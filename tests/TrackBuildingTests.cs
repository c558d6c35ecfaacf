/*
 * Tests track building on a TrackScene: placing pieces onto the grid, the track budget, bumpers at
 * open ends, moving and deleting held pieces, tapping switches, saving and reloading layouts,
 * train routing, and the older builder, save and bumper code. The constructor resets the static
 * track and switch recorders before each test. The helpers count objects by name and find the WEST
 * switch on the tile at a world position, which the switch tests read before and after a tap.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackBuildingTests : GameTest
{
    static int Count(string name) { return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name); }
    /// <summary>
    /// Converts world x and z to grid indices and returns that tile's first WEST switch; First
    /// throws if the tile has none.
    /// </summary>
    static SwitchStructure SwitchAt(float x, float z)
    {
        return GridManager.tiles[GridManager.getGridPosX(x), GridManager.getGridPosY(z)].switches.First(s => s.switchType == SwitchTypeEnum.WEST);
    }

    public TrackBuildingTests()
    {
        TrackRecorder.ResetAllTracks();
        SwitchRecorder.ResetAllSwitches();
        FirstVars.tutorialOver = true;
    }

    [Fact]
    public void DraggedPieceLandsOnTheGridAndATakenTileRefuses()
    {
        TrackScene scene = new TrackScene();
        // A drop at (5.5, -26.7) snaps to (4, 0, -28), registers the tile type and uses one of the
        // 700 pieces.
        scene.Place("TracksH2", 5.5f, -26.7f);
        GameObject piece = GameObject.Find("TracksH2(Clone)");
        Assert.Equal(new Vector3(4, 0, -28), piece.transform.position);
        Assert.True(GridManager.isTrackTypeOnTile(TrackType.TracksH2, GridManager.getGridPosX(4), GridManager.getGridPosY(-28)));
        Assert.Single(TrackRecorder.tracks);
        Assert.Equal(699, FirstVars.currentTracksPossible);

        // A drop at (3, -29) is expected to hit the same taken tile, so the clone count, the
        // record and the budget stay unchanged.
        scene.Place("TracksH2", 3, -29);
        Assert.Equal(1, Count("TracksH2(Clone)"));
        Assert.Single(TrackRecorder.tracks);
        Assert.Equal(699, FirstVars.currentTracksPossible);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LastPieceOfTheBudgetSwitchesTheButtonsOff()
    {
        // With one piece left the label reads 1/700; placing that piece empties the budget,
        // disables every track button and opens the message box, and the label shows 0/700 after a
        // frame.
        FirstVars.currentTracksPossible = 1;
        TrackScene scene = new TrackScene();
        UILabel info = Make<UILabel>("TileInfo", l => l.gameObject.AddComponent<UpdateTrackTileInfo>());
        Engine.Frame();
        Assert.Equal("1/700", info.text);
        scene.Place("TracksV", 4, -28);
        Assert.Equal(0, FirstVars.currentTracksPossible);
        Assert.All(scene.dragger.trackButtons, b => Assert.False(b.GetComponent<UIButton>().isEnabled));
        Assert.True(scene.dragger.messageBox.activeSelf);
        Engine.Frame();
        Assert.Equal("0/700", info.text);
    }

    [Fact]
    public void NeighboursShareTheirEndAndLoseTheBumpers()
    {
        TrackScene scene = new TrackScene();
        // A single piece has two bumpers; adding a neighbour 8 units east still leaves two, at x
        // -1 and 17, which are 5 from the outer piece centres, with none at the shared end.
        scene.Place("TracksH2", 4, -28);
        Assert.Equal(2, Count("Bumper(Clone)"));
        scene.Place("TracksH2", 12, -28);
        Assert.Equal(2, Count("Bumper(Clone)"));
        Vector3[] bumpers = GameObject.FindGameObjectsWithTag("Bumper").Select(b => b.transform.position).OrderBy(p => p.x).ToArray();
        Assert.Equal(new Vector3(-1, 0, -28), bumpers[0]);
        Assert.Equal(new Vector3(17, 0, -28), bumpers[1]);
    }

    [Fact]
    public void HeldPieceMovesAndIsRemovedOverTheDeleteButton()
    {
        TrackScene scene = new TrackScene();
        scene.Place("TracksV", 4, -28);
        // A 0.6 press holds the piece; moving the mouse over (20, -20) shows the delete button,
        // and releasing there moves both the piece and its record.
        scene.Press(4, -28, 0.6f);
        Input.mousePosition = scene.ScreenOf(new Vector3(20, 0, -20));
        Engine.Frame();
        Assert.True(scene.deleteButton.activeSelf);
        scene.Release(scene.ScreenOf(new Vector3(20, 0, -20)));
        Assert.Equal(new Vector3(20, 0, -20), GameObject.Find("TracksV(Clone)").transform.position);
        Assert.Equal(20, TrackRecorder.tracks[0].x);

        // Dragging over the delete button removes the clone and its record, returns the budget to
        // 700 and frees the tile.
        scene.Move(20, -20, scene.DeleteButtonOnScreen);
        Assert.Equal(0, Count("TracksV(Clone)"));
        Assert.Empty(TrackRecorder.tracks);
        Assert.Equal(700, FirstVars.currentTracksPossible);
        Assert.False(GridManager.isTrackOnTile(GridManager.getGridPosX(20), GridManager.getGridPosY(-20)));
    }

    [Fact]
    public void TappedSwitchChangesItsRouteAndTheLayoutIsSavedWithIt()
    {
        TrackScene scene = new TrackScene();
        // Two curves on one tile give three switch clones.
        scene.Place("TracksC1", 4, -28);
        scene.Place("TracksC3", 4, -28);
        Assert.Equal(3, Count("Switch(Clone)"));
        SwitchDirectionEnum before = SwitchAt(4, -28).switchDirection;
        // A short 0.1 press 2.2 left of the tile centre counts as a tap and must flip the WEST
        // switch.
        scene.Press(4 - 2.2f, -28, 0.1f);
        scene.Release(scene.ScreenOf(new Vector3(4 - 2.2f, 0, -28)));
        SwitchDirectionEnum after = SwitchAt(4, -28).switchDirection;
        Assert.NotEqual(before, after);

        // Saving, resetting both recorders and loading must bring back both tracks and the flipped
        // direction; toggling every switch afterwards leaves none at NONE.
        SaveLoadManager.SaveTracks();
        TrackRecorder.ResetAllTracks();
        SwitchRecorder.ResetAllSwitches();
        Assert.False(GridManager.isTrackOnTile(GridManager.getGridPosX(4), GridManager.getGridPosY(-28)));
        SaveLoadManager.LoadTracks();
        Assert.Equal(2, TrackRecorder.tracks.Count);
        Assert.Equal(after, SwitchAt(4, -28).switchDirection);
        foreach (GameObject s in GameObject.FindGameObjectsWithTag("Switch")) s.SendMessage("ToggleSwitch");
        Assert.DoesNotContain(GridManager.tiles[GridManager.getGridPosX(4), GridManager.getGridPosY(-28)].switches, s => s.switchDirection == SwitchDirectionEnum.NONE);

        // The track objects are destroyed, and CreateTracks, given the six prefabs in this order,
        // must rebuild both curves at (4, 0, -28) from the records.
        foreach (GameObject t in GameObject.FindGameObjectsWithTag("Track")) Object.Destroy(t);
        Engine.Frame();
        Make<CreateTracks>("CreateTracks", c => c.tracksObjects = new[] { "TracksH2", "TracksV", "TracksC1", "TracksC2", "TracksC3", "TracksC4" }.Select(n => scene.prefabs[n]).ToArray());
        Engine.Frame();
        Assert.Equal(new Vector3(4, 0, -28), GameObject.Find("TracksC1(Clone)").transform.position);
        Assert.Equal(new Vector3(4, 0, -28), GameObject.Find("TracksC3(Clone)").transform.position);

        // The older builder clears the switches and puts one beside each curve end again; a
        // switch there shows its variants once a second neighbour joins the first.
        GameObject oldSwitch = Engine.Prefab("OldSwitch");
        oldSwitch.tag = "Switch";
        Make<CreateSwitches>("CreateSwitches", c => c.theSwitch = oldSwitch).buildSwitch();
        Engine.Frame();
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Switch").Length);
        @switch variants = Make<@switch>("Variants", v =>
        {
            v.transform.position = new Vector3(200, 0, 200);
            v.i1 = Child(v.gameObject, "i1"); v.i2 = Child(v.gameObject, "i2"); v.i3 = Child(v.gameObject, "i3");
        });
        foreach (GameObject part in new[] { variants.i1, variants.i2, variants.i3 }) part.AddComponent<Renderer>();
        // The two neighbours are added one at a time at (201, 0, 200), with switchit run after
        // each.
        foreach (string neighbour in new[] { "TracksC2", "TracksH2" })
        {
            GameObject piece = new GameObject(neighbour + "(Clone)");
            piece.tag = "Track";
            piece.transform.position = new Vector3(201, 0, 200);
            variants.switchit();
        }
        Assert.True(variants.i1.GetComponent<Renderer>().enabled && variants.i3.GetComponent<Renderer>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TrainTurnsBackAtTheBumperPlacedAtTheTrackEnd()
    {
        TrackScene scene = new TrackScene();
        scene.Place("TracksH2", 4, -28);
        // Facing 90 degrees on a single piece at speed 5, the train must be heading back at about
        // 270 after Engine.Run(2), while still between x 3 and 8.
        GoNextTargetBendy train = TrackScene.Train(new Vector3(4, 0, -28), 90);
        Engine.Frame();
        FirstVars.trainSpeed = 5;
        Engine.Run(2);
        Assert.InRange(train.transform.eulerAngles.y, 269f, 271f);
        Assert.InRange(train.transform.position.x, 3f, 8f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TrainTakesTheRouteTheTappedSwitchSets()
    {
        TrackScene scene = new TrackScene();
        scene.Place("TracksH2", -4, -28);
        scene.Place("TracksH2", 4, -28);
        scene.Place("TracksC1", 4, -28);
        // Starting at x -4 and heading east, the first target lies under Empty_Mesh and points
        // towards +z; after the tap sets STRAIGHT and the train is put back, the target must lie
        // under Empty_Mesh_2.
        GoNextTargetBendy train = TrackScene.Train(new Vector3(-4, 0, -28), 90);
        Engine.Frame();
        FirstVars.trainSpeed = 10;
        Assert.True(Engine.RunUntil(() => train.myTarget != null, 100));
        Assert.Equal("Empty_Mesh", train.myTarget.transform.parent.name);
        Assert.True(train.myTarget.transform.forward.z > 0.2f);

        scene.Press(4 - 2.2f, -28, 0.1f);
        scene.Release(scene.ScreenOf(new Vector3(4 - 2.2f, 0, -28)));
        Assert.Equal(SwitchDirectionEnum.STRAIGHT, SwitchAt(4, -28).switchDirection);
        train.transform.position = new Vector3(-4, 0, -28);
        train.SetRotation(Quaternion.Euler(0, 90, 0));
        Assert.True(Engine.RunUntil(() => train.myTarget != null, 100));
        Assert.Equal("Empty_Mesh_2", train.myTarget.transform.parent.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PrePlacedPiecesAreRegistered()
    {
        // A hand-placed NRTracksV tagged NRTrack at (12, 0, 4) must be registered by
        // GridManager.Initialize as a TracksV tile.
        TrackScene.Piece("NRTracksV", new GameObject("NRTracksV")).tag = "NRTrack";
        GameObject.Find("NRTracksV").transform.position = new Vector3(12, 0, 4);
        GridManager.Initialize();
        Assert.True(GridManager.isTrackTypeOnTile(TrackType.TracksV, GridManager.getGridPosX(12), GridManager.getGridPosY(4)));
    }

    [Fact]
    public void OlderLayoutCodeRoundTripsTracksTxt()
    {
        TrackScene scene = new TrackScene();
        // LoadAndSave is given the scene's six prefabs.
        LoadAndSave store = Make<LoadAndSave>("LoadAndSave", l =>
        {
            l.c1 = scene.prefabs["TracksC1"]; l.c2 = scene.prefabs["TracksC2"]; l.c3 = scene.prefabs["TracksC3"];
            l.c4 = scene.prefabs["TracksC4"]; l.h1 = scene.prefabs["TracksH2"]; l.v1 = scene.prefabs["TracksV"];
        });
        Object.Instantiate(scene.prefabs["TracksC2"], new Vector3(12, 0, 20), Quaternion.identity);
        Object.Instantiate(scene.prefabs["TracksV"], new Vector3(-4, 0, 4), Quaternion.identity);
        // Saving writes one line per piece as a letter, x and z; the test expects b for the
        // TracksC2 piece and e for the TracksV piece, in this order.
        store.SaveTracks();
        Assert.Equal(new[] { "b,12,20", "e,-4,4" }, File.ReadAllLines(Path.Combine(dataPath, "Tracks.txt")));
        foreach (GameObject t in GameObject.FindGameObjectsWithTag("Track")) Object.Destroy(t);
        Engine.Frame();
        // Loading after the tracks are destroyed must recreate both pieces at their saved
        // positions.
        store.LoadTracks();
        Assert.Equal(new Vector3(12, 0, 20), GameObject.Find("TracksC2(Clone)").transform.position);
        Assert.Equal(new Vector3(-4, 0, 4), GameObject.Find("TracksV(Clone)").transform.position);
    }
}

/// <summary>
/// Exercises the older Bumper and BumperBrain components on a hand-built piece rather than on a
/// placed track.
/// </summary>
public class OlderBumperTests : GameTest
{
    [Fact]
    public void GeneratedBumpersCloseOpenEndsAndStrayOnesGo()
    {
        GameObject bumperPrefab = Engine.Prefab("OldBumper");
        bumperPrefab.tag = "Bumper";
        bumperPrefab.AddComponent<BumperBrain>().trackMask = 1 << TrackScene.TrackLayer;
        GameObject piece = new GameObject("TracksH2(Clone)");
        piece.layer = TrackScene.TrackLayer;
        piece.AddComponent<BoxCollider>().size = new Vector3(7, 1, 7);
        Bumper bumper = piece.AddComponent<Bumper>();
        bumper.bumper = bumperPrefab;
        bumper.trackMask = 1 << TrackScene.TrackLayer;
        bumper.bumperMask = 1 << 11;
        // generateBumpers on a piece with a 7 by 7 collider at the origin must place bumpers at x
        // -5 and 5.
        piece.SendMessage("generateBumpers");
        GameObject[] made = GameObject.FindGameObjectsWithTag("Bumper");
        Assert.Equal(new[] { -5f, 5f }, made.Select(b => b.transform.position.x).OrderBy(x => x).ToArray());

        // A bumper at x 40 has no track under it; after every bumper runs testBumper and a frame
        // passes, only the two generated ones remain and the stray is destroyed.
        GameObject stray = (GameObject)Object.Instantiate(bumperPrefab, new Vector3(40, 0, 0), Quaternion.identity);
        foreach (GameObject b in GameObject.FindGameObjectsWithTag("Bumper")) b.SendMessage("testBumper");
        Engine.Frame();
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Bumper").Length);
        Assert.False(stray);

        // A level starts by clearing the bumpers that lead to no track.
        stray = (GameObject)Object.Instantiate(Resources.Load("Bumper"), new Vector3(80, 0, 80), Quaternion.identity);
        new TrackScene();
        Engine.Frame();
        Assert.False(stray);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Bumper").Length);
        Assert.Empty(Engine.Errors);
    }
}
