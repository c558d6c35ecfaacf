/*
 * Builds a small track-editing scene for tests and drives simulated mouse input on it. The
 * constructor lays a terrain collider whose top face is at y 0, wires a top-down camera's
 * ClickAndDrag with layer masks, proxy, progression, message box and a UI camera with a delete
 * button, then makes one track prefab and one createBlock button per piece name. ScreenOf and
 * DeleteButtonOnScreen turn world points into screen coordinates. Place, Press, Move and Release
 * set Input.mousePosition and Fire1 and advance frames, so the dragger sees a press, a hold and a
 * release.
 */
using UnityEngine;

/// <summary>
/// The objects a track-building scene holds: terrain, the top camera with ClickAndDrag, piece
/// prefabs and their buttons.
/// </summary>
public class TrackScene
{
    /// <summary>
    /// Layer numbers that the masks below are built from as 1 &lt;&lt; layer, for example
    /// TrackLayer 9 gives 512 and TerrainLayer 8 gives 256.
    /// </summary>
    public const int TerrainLayer = 8, TrackLayer = 9, NoGoLayer = 10, BumperLayer = 11, MarkerLayer = 12;
    public Camera camera;
    public ClickAndDrag dragger;
    public GameObject deleteButton;
    /// <summary>
    /// Keyed by piece name and filled once per name in the constructor. Tests look pieces and
    /// buttons up by these names.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, GameObject> prefabs = new System.Collections.Generic.Dictionary<string, GameObject>();
    public System.Collections.Generic.Dictionary<string, createBlock> buttons = new System.Collections.Generic.Dictionary<string, createBlock>();

    /// <summary>
    /// Turns the given root into a track piece: track tag and layer, an 8 x 1 x 8 collider, a
    /// Bumper, and three child objects with Renderers. Tests find the children by name on placed
    /// clones and check their material colour.
    /// </summary>
    public static GameObject Piece(string name, GameObject root)
    {
        root.tag = "Track";
        root.layer = TrackLayer;
        root.AddComponent<BoxCollider>().size = new Vector3(8, 1, 8);
        root.AddComponent<Bumper>();
        // The children are named after meshes so that transform.Find("Empty_Mesh_2") and similar
        // lookups in the tests resolve.
        foreach (string mesh in new[] { "Empty_Mesh", "Empty_Mesh_2", "Empty_Mesh_6" })
        {
            GameObject child = new GameObject(mesh);
            child.transform.parent = root.transform;
            child.AddComponent<Renderer>();
        }
        return root;
    }

    public TrackScene()
    {
        GameObject terrain = new GameObject("Terrain");
        terrain.layer = TerrainLayer;
        // The collider is 2 high and centred at y -1, so its top face is at -1 + 1 = 0. ScreenOf
        // projects points at y 0, and those points land on this surface.
        terrain.transform.position = new Vector3(0, -1, 0);
        terrain.AddComponent<BoxCollider>().size = new Vector3(1000, 2, 1000);

        GameObject cursor = Engine.Prefab("Cursor");
        cursor.AddComponent<GUITexture>();
        GameObject proxy = Engine.Prefab("Proxy");

        GameObject cam = new GameObject("TopCamera");
        // Places the camera at x 4, height 60, z -28 and pitches it 90 degrees to look straight
        // down. The tests' world points are projected through this camera.
        cam.transform.position = new Vector3(4, 60, -28);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        // The camera stays inactive until the end of the constructor, so its components only start
        // once every field below has been assigned.
        cam.SetActive(false);
        camera = cam.AddComponent<Camera>();
        dragger = cam.AddComponent<ClickAndDrag>();
        dragger.terrainLayerMask = 1 << TerrainLayer;
        dragger.trackLayerMask = 1 << TrackLayer;
        dragger.noGoLayerMask = 1 << NoGoLayer;
        dragger.proxyPrefab = proxy;
        dragger.progression = Engine.Prefab("Progression");
        dragger.progression.AddComponent<Renderer>();
        dragger.progression.AddComponent<ProgressCircle>();
        dragger.noGoMaterial = new Material();
        dragger.messageBox = new GameObject("MessageBox");
        dragger.messageBox.SetActive(false);
        dragger.trackButtonPanel = new GameObject("Track_Button_Panel");

        GameObject ui = new GameObject("UICamera");
        // The UI camera sits far from the track at z -1000. The delete button sits 100 units in
        // front of it, at z -900.
        ui.transform.position = new Vector3(0, 0, -1000);
        ui.AddComponent<Camera>();
        ui.AddComponent<UICamera>();
        dragger.cameraUI = ui.GetComponent<UICamera>();
        deleteButton = new GameObject("Button_Delete_Track");
        deleteButton.transform.position = new Vector3(50, 0, -900);
        deleteButton.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        dragger.deleteTrackButton = deleteButton.AddComponent<UIButton>();
        // The delete button starts hidden. DeleteButtonOnScreen still projects its position.
        deleteButton.SetActive(false);

        string[] names = { "TracksH2", "TracksV", "TracksC1", "TracksC2", "TracksC3", "TracksC4" };
        // trackButtons[i] lines up with names[i], in the same order as the buttons dictionary is
        // filled.
        dragger.trackButtons = new createBlock[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject prefab = Piece(names[i], Engine.Prefab(names[i]));
            prefab.GetComponent<Bumper>().cursor = cursor;
            prefabs[names[i]] = prefab;
            GameObject button = new GameObject("Button_" + names[i]);
            button.transform.parent = dragger.trackButtonPanel.transform;
            // Each button stays inactive while its createBlock fields are set and is activated
            // once they are complete.
            button.SetActive(false);
            button.AddComponent<BoxCollider>();
            button.AddComponent<UIButton>();
            createBlock block = button.AddComponent<createBlock>();
            block.piece = prefab;
            block.cursor = cursor;
            block.cam = camera;
            block.dragger = dragger;
            // Buttons get only the terrain mask, while the dragger also holds track and no-go
            // masks.
            block.layerMask = 1 << TerrainLayer;
            button.SetActive(true);
            buttons[names[i]] = block;
            dragger.trackButtons[i] = block;
        }
        cam.SetActive(true);
        // One frame lets the newly active camera components and buttons run before a test drives
        // input.
        Engine.Frame();
    }

    /// <summary>The train as the map holds it, on the grid at the given heading, with its layer masks.</summary>
    public static GoNextTargetBendy Train(Vector3 position, float yaw)
    {
        GameObject go = new GameObject("Train");
        // The object is inactive while transform and masks are set, then activated with them in
        // place. The masks are marker layer 12 (4096) and bumper layer 11 (2048).
        go.SetActive(false);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        GoNextTargetBendy train = go.AddComponent<GoNextTargetBendy>();
        train.hiddenTrackLayerMask = 1 << MarkerLayer;
        train.bumperLayerMask = 1 << BumperLayer;
        go.SetActive(true);
        return train;
    }

    public Vector3 DeleteButtonOnScreen
    {
        get
        {
            // The viewport point runs from 0 to 1 on each axis and is scaled by the screen size,
            // with z dropped. For example, viewport (0.5, 0.25) on an 800 x 600 screen gives (400,
            // 150, 0). The UI camera is used here, not the top camera.
            Vector3 v = dragger.cameraUI.GetComponent<Camera>().WorldToViewportPoint(deleteButton.transform.position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, 0);
        }
    }

    /// <summary>
    /// Same projection as DeleteButtonOnScreen, through the top camera. Callers pass y 0 points on
    /// the terrain surface.
    /// </summary>
    public Vector3 ScreenOf(Vector3 world)
    {
        Vector3 v = camera.WorldToViewportPoint(world);
        return new Vector3(v.x * Screen.width, v.y * Screen.height, 0);
    }

    /// <summary>Presses a piece button over the world point, drags there and releases.</summary>
    public void Place(string piece, float x, float z)
    {
        Input.mousePosition = ScreenOf(new Vector3(x, 0, z));
        // The button gets OnPress directly, not through a click. Fire1 is then held for exactly
        // one frame at the same point and released.
        buttons[piece].SendMessage("OnPress", true);
        Input.SetButton("Fire1", true);
        Engine.Frame();
        Input.SetButton("Fire1", false);
        Engine.Frame();
    }

    /// <summary>Presses on the world point and releases after the given seconds.</summary>
    public void Press(float x, float z, float seconds)
    {
        Input.mousePosition = ScreenOf(new Vector3(x, 0, z));
        Input.SetButton("Fire1", true);
        Engine.Frame();
        // Fire1 stays held after this returns. Callers must follow with Release.
        Engine.Run(seconds);
    }

    /// <summary>Holds a placed piece until it is picked up, drags it to the target and releases it there.</summary>
    public void Move(float x, float z, Vector3 target)
    {
        Press(x, z, 0.6f);
        // The target is already in screen coordinates, not a world point. Callers pass
        // ScreenOf(...) or DeleteButtonOnScreen.
        Input.mousePosition = target;
        Engine.Frame();
        Release(target);
        Engine.Frame();
    }

    public void Release(Vector3 screen)
    {
        Input.mousePosition = screen;
        Input.SetButton("Fire1", false);
        Engine.Frame();
    }
}
