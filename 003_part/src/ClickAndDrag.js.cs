/*
 * Camera-side input handler for a top-down track editor. Dragging the pointer pans the camera, and
 * the pan keeps some momentum after release. Pressing and holding a track picks it up. While held,
 * the track follows the pointer, snapped to an 8-unit grid and tinted by an overlap test. On
 * release it is placed, moved, returned or deleted, and GridManager, TrackRecorder and the
 * FirstVars track budget are updated to match. Update does all of this each frame using the shared
 * fields activeTarget, pendingTarget, proxyTarget and lastPosition. FixedUpdate applies the scroll
 * momentum, and LateUpdate prunes stray bumpers once after Start.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ClickAndDrag : MonoBehaviour
{
    /// <summary>
    /// When this is set and its trackMouse is true, Update returns at once and all pointer input
    /// here is ignored.
    /// </summary>
    public ChangeSpeed shifter;
    public UICamera cameraUI;
    public GameObject trackButtonPanel;
    public UIButton deleteTrackButton;
    /// <summary>
    /// Receives a "test" message after every drop, return or delete of a track.
    /// </summary>
    public GameObject demo;
    public BoxCollider train;
    /// <summary>
    /// The track being dragged. It is non-null from the moment the hold completes until the next
    /// Fire1 release.
    /// </summary>
    public Transform activeTarget;
    /// <summary>
    /// A track that has been pressed but not held long enough to pick up. It is cleared on release,
    /// or when the pointer moves more than 20 pixels from the press point.
    /// </summary>
    public Transform pendingTarget;
    /// <summary>
    /// Instance of proxyPrefab created by activateProxy. It carries the grid-snapped position and
    /// terrain-aligned rotation that the dragged track copies, and it is destroyed on every
    /// release.
    /// </summary>
    public Transform proxyTarget;
    public GameObject proxyPrefab;
    public GameObject MyCamera;
    /// <summary>
    /// World units of camera travel per pixel of drag. With 0.03, a 100-pixel drag moves the camera
    /// 3 units from where it stood at the press.
    /// </summary>
    public float walkingdistance;
    /// <summary>
    /// Screen position of the last press. Vector3.zero means no pan is in progress, and a drop
    /// resets it to that value.
    /// </summary>
    public Vector3 startingLocation;
    public Vector3 startingCameraLocation;
    public LayerMask terrainLayerMask;
    public LayerMask noGoLayerMask;
    public LayerMask trackLayerMask;
    public LayerMask UILayerMask;
    /// <summary>
    /// Tinted red at alpha 0.25 while the dragged track overlaps noGoLayerMask, and green while it
    /// is free.
    /// </summary>
    public Material noGoMaterial;
    /// <summary>
    /// Pointer-following image instantiated from the pressed track's Bumper cursor prefab. It is
    /// destroyed on release or when a track is deleted.
    /// </summary>
    public GUITexture cursor;
    public bool disableRoaming;
    /// <summary>
    /// Set by Deactivate and cleared by Activate. While true, Update only cancels scrolling, but
    /// FixedUpdate still applies whatever velocity remains.
    /// </summary>
    public bool doNothing;
    public GameObject progression;
    public ProgressCircle progressCircle;
    public float progressSeconds;
    /// <summary>
    /// Time.time at the last press. The hold progress is measured from this value.
    /// </summary>
    public float progress;
    public GameObject switchSFX;
    public GameObject trackPlacingSFX;
    public GameObject trackRemovingSFX;
    public GameObject messageBox;
    public GameObject questPanel;
    /// <summary>
    /// On release after a pan, the world-space distance the pointer moved since the last held frame
    /// is scaled by this factor to give the per-step momentum.
    /// </summary>
    public float scrollMomentumIntensity;
    /// <summary>
    /// FixedUpdate multiplies the velocity by this each step. With 0.9, the speed falls to about
    /// 35% after 10 steps (0.9^10 ≈ 0.349).
    /// </summary>
    public float scrollMomentumDamping;
    public createBlock[] trackButtons;
    /// <summary>
    /// One-shot flag, set in Start and consumed by LateUpdate, so that testAllBumpers runs once
    /// after the scene's tracks exist.
    /// </summary>
    private bool willtestbumpers;
    /// <summary>
    /// Where the dragged track was picked up. A y of -50 marks a track with no previous grid cell,
    /// as set by resetLastPosition, so a drop adds it instead of moving it.
    /// </summary>
    private Vector3 lastPosition;
    private Quaternion lastRotation;
    /// <summary>
    /// World bounds size of the dragged track's collider, captured in activateProxy. Its x and z
    /// choose the shape of the overlap test.
    /// </summary>
    private Vector3 colliderSize;
    private Vector3 colliderCenter;
    /// <summary>
    /// Result of the overlap test on the last held frame, read when Fire1 is released.
    /// </summary>
    private bool canPlaceThere;
    /// <summary>
    /// Latches true as soon as more than one touch is down, and clears only when every touch has
    /// lifted. Fire1 handling is skipped while it is true, so a pinch never picks up a track or
    /// pans.
    /// </summary>
    private bool multiTouching;
    /// <summary>
    /// When false, disableTrackButtons leaves the track button panel visible during a drag.
    /// </summary>
    private bool canRemoveButtons;
    private object activeSwitch;
    /// <summary>
    /// Per-FixedUpdate camera displacement used for momentum. Any held Fire1 frame resets it to
    /// zero.
    /// </summary>
    private Vector3 scrollVelocity;
    /// <summary>
    /// Pointer position on the most recent pan frame. The momentum on release is measured from
    /// here.
    /// </summary>
    private Vector3 scrollPosition;
    private bool scrolled;
    private Camera cameraComponent;
    private bool buildingSwitch;

    /// <summary>
    /// Defaults for fields. Unity applies serialized inspector values after construction, so the
    /// public values here may be overridden.
    /// </summary>
    public ClickAndDrag()
    {
        this.walkingdistance = 0.03f;
        this.progressSeconds = 0.5f;
        this.canRemoveButtons = true;
        this.scrollVelocity = Vector3.zero;
        this.scrollPosition = Vector3.zero;
        this.scrollMomentumIntensity = 0.5f;
        this.scrollMomentumDamping = 0.9f;
    }

    /// <summary>
    /// MyCamera is always this object, so the component must sit on the object that carries the
    /// Camera used for ray casts.
    /// </summary>
    public virtual void Start()
    {
        this.MyCamera = this.gameObject;
        this.cameraComponent = this.GetComponent<Camera>();
        this.colliderSize = new Vector3(0, 0, 0);
        this.willtestbumpers = true;
    }

    public virtual void Activate()
    {
        this.doNothing = false;
    }

    public virtual void Deactivate()
    {
        this.doNothing = true;
        MonoBehaviour.print("TopCamera ClickAndDrag Deactivate");
    }

    public virtual void EnableRemoveButtons(bool enable)
    {
        this.canRemoveButtons = enable;
    }

    /// <summary>
    /// Has every Track and NRTrack object regenerate its bumpers, then destroys any bumper that
    /// sits on a track (track-layer collider within 0.3). It also destroys any bumper with no track
    /// within 1 unit of the point 3 units along its local right axis.
    /// </summary>
    public virtual void testAllBumpers()
    {
        UnityScript.Lang.Array tracks = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("Track"));
        UnityScript.Lang.Array nrTracks = new UnityScript.Lang.Array(GameObject.FindGameObjectsWithTag("NRTrack"));
        // Both tag lists are merged into one builtin GameObject array, so a single loop sends
        // generateBumpers to every track.
        GameObject[] allTracks = (GameObject[])tracks.Concat(nrTracks, new object[0]).ToBuiltin(typeof(GameObject));
        int i;
        for (i = 0; i < allTracks.Length; i++)
        {
            allTracks[i].SendMessage("generateBumpers", SendMessageOptions.DontRequireReceiver);
        }
        // Queried after generation so that bumpers created by the messages above are included.
        GameObject[] bumpers = GameObject.FindGameObjectsWithTag("Bumper");
        for (int j = 0; j < bumpers.Length; j++)
        {
            if (Physics.CheckSphere(bumpers[j].transform.position, 0.3f, this.trackLayerMask))
                UnityEngine.Object.Destroy(bumpers[j]);
            // Object.Destroy takes effect at the end of the frame, so the bumper's transform can
            // still be read here even if the first test destroyed it.
            Vector3 ahead = bumpers[j].transform.position + (bumpers[j].transform.right) * 3;
            if (!Physics.CheckSphere(ahead, 1, this.trackLayerMask))
                UnityEngine.Object.Destroy(bumpers[j]);
        }
    }

    /// <summary>
    /// Local version of testAllBumpers around one or two points. Tracks inside the sphere
    /// regenerate bumpers, and the bumpers then in the sphere are pruned with 0.4 radius tests, on
    /// the bumper and 1 unit along its right axis. A y of -50 on either position skips that side.
    /// </summary>
    public virtual void testBumpers(Vector3 oldPosition, Vector3 newPosition, float radius)
    {
        Collider[] colliders = null;
        UnityScript.Lang.Array bumpers = new UnityScript.Lang.Array();
        int i = 0;
        Vector3 bPos = default(Vector3);
        GameObject bumper = null;
        if (!(oldPosition.y == -50))
        {
            colliders = Physics.OverlapSphere(oldPosition, radius);
            for (i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].tag == "Track")
                    colliders[i].SendMessage("generateBumpers", SendMessageOptions.DontRequireReceiver);
                else
                {
                    if (colliders[i].tag == "NRTrack")
                        colliders[i].SendMessage("generateBumpers", SendMessageOptions.DontRequireReceiver);
                }
            }
            // The sphere is queried again after generateBumpers so that the bumper list includes
            // the freshly generated ones.
            colliders = Physics.OverlapSphere(oldPosition, radius);
            for (i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].tag == "Bumper")
                    bumpers.Add(colliders[i].gameObject);
            }
            for (i = 0; i < bumpers.length; i++)
            {
                // Elements of the UnityScript array come back as object and are coerced to
                // GameObject before the cast.
                object entry = bumpers[i];
                if (!(entry is GameObject))
                    entry = RuntimeServices.Coerce(entry, typeof(GameObject));
                bumper = (GameObject)entry;
                if (Physics.CheckSphere(bumper.transform.position, 0.4f, this.trackLayerMask))
                    UnityEngine.Object.Destroy(bumper);
                bPos = bumper.transform.position + bumper.transform.right;
                if (!Physics.CheckSphere(bPos, 0.4f, this.trackLayerMask))
                    UnityEngine.Object.Destroy(bumper);
            }
        }
        // New position is handled separately with a fresh list, so bumpers from the old sphere are
        // not tested twice.
        if (!(newPosition.y == -50))
        {
            bumpers = new UnityScript.Lang.Array();
            colliders = Physics.OverlapSphere(newPosition, radius);
            for (i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].tag == "Track")
                    colliders[i].SendMessage("generateBumpers", SendMessageOptions.DontRequireReceiver);
                else
                {
                    if (colliders[i].tag == "NRTrack")
                        colliders[i].SendMessage("generateBumpers", SendMessageOptions.DontRequireReceiver);
                }
            }
            colliders = Physics.OverlapSphere(newPosition, radius);
            for (i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].tag == "Bumper")
                    bumpers.Add(colliders[i].gameObject);
            }
            for (i = 0; i < bumpers.length; i++)
            {
                object entry = bumpers[i];
                if (!(entry is GameObject))
                    entry = RuntimeServices.Coerce(entry, typeof(GameObject));
                bumper = (GameObject)entry;
                if (Physics.CheckSphere(bumper.transform.position, 0.4f, this.trackLayerMask))
                    UnityEngine.Object.Destroy(bumper);
                bPos = bumper.transform.position + bumper.transform.right;
                if (!Physics.CheckSphere(bPos, 0.4f, this.trackLayerMask))
                    UnityEngine.Object.Destroy(bumper);
            }
        }
    }

    /// <summary>
    /// Momentum goes through SetPosition, so it is clamped to the camera bounds. For example, a
    /// velocity of (2,0,0) moves the camera 2, then 1.8, then 1.62 units on successive steps.
    /// </summary>
    public virtual void FixedUpdate()
    {
        SetPosition(this.MyCamera.transform.position + this.scrollVelocity);
        this.scrollVelocity *= this.scrollMomentumDamping;
    }

    public virtual void Update()
    {
        if (this.shifter != null && this.shifter.trackMouse == true)
            return;
        // When inactive, any pan in progress is dropped and momentum stops. The rest of the
        // frame's input is skipped.
        if (this.doNothing)
        {
            this.scrolled = false;
            this.scrollVelocity = Vector3.zero;
        }
        else
        {
            // An open quest panel blocks all input handling, including the multi-touch latch
            // update below.
            if (this.questPanel != null
                        && this.questPanel.activeInHierarchy)
                return;
            if (!this.multiTouching && Input.touchCount > 1)
                this.multiTouching = true;
            if (this.multiTouching && Input.touchCount == 0)
                this.multiTouching = false;


            // Release handling runs in this order: delete-button check, cursor cleanup, drop of
            // the dragged track or switch tap, pending cancel, and pan momentum.
            if (Input.GetButtonUp("Fire1") && !this.multiTouching)
            {  
                if (this.activeTarget)
                {
                    RaycastHit hit = default(RaycastHit);
                    // Releasing over the UI object named Button_Delete_Track while dragging
                    // deletes the track instead of dropping it.
                    if (this.cameraUI && UICamera.Raycast(Input.mousePosition, out hit) &&
                        hit.transform.gameObject.name == "Button_Delete_Track") 
                        
                    {
                        // y is set to -50 before the deletion, and activeTarget is nulled after
                        // it, so the drop branch below is skipped for this release.
                        Vector3 deletedPosition = this.activeTarget.position;
                        deletedPosition.y = -50;
                        this.activeTarget.position = deletedPosition;
                        this.deleteDraggedTrack();
                        this.activeTarget = null;
                        // Once the tutorial is over, a deleted track returns one unit of the
                        // placement budget.
                        if (FirstVars.tutorialOver)
						{
							FirstVars.currentTracksPossible = FirstVars.currentTracksPossible + 1;
						}
						// Reaching exactly 1 means the budget was empty, and CheckTrackLimit had
						// deactivated the buttons, so they are switched back on here.
						if (FirstVars.currentTracksPossible == 1)
						{
							foreach (createBlock ua in this.trackButtons)
							{
								ua.Activate();
							}
						}
                        if (this.demo)
                            this.demo.SendMessage("test", SendMessageOptions.DontRequireReceiver);
                    }


                    // Any release while dragging restores the track button panel and hides the
                    // delete button, whether or not the delete button was hit.
                    this.enableTrackButtons();
                }
                if (this.cursor)
                {
                    UnityEngine.Object.Destroy(this.cursor.gameObject);
                    this.cursor = null;
                }
                if (this.activeTarget)
                {
                    // A clear drop position moves the track onto the snapped proxy. Grid
                    // coordinates are the truncated x and z, so (12.0, 0.3, 20.0) is registered as
                    // cell (12, 20).
                    if (this.canPlaceThere)
                    {
                        this.activeTarget.position = this.proxyTarget.position;
                        this.activeTarget.rotation = this.proxyTarget.rotation;
                        this.buildingSwitch = true;
                        // A new track is added to the grid. On success it is recorded, its sound
                        // is played and one unit of budget is spent. On failure the instance is
                        // destroyed.
                        if (this.lastPosition.y == -50)
                        {
                            if (GridManager.AddTrack(this.activeTarget.gameObject.name, (int)this.activeTarget.position.x, (int)this.activeTarget.position.z))
                            {
                                TrackRecorder.AddTrack(this.activeTarget.gameObject.name, (int)this.activeTarget.position.x, (int)this.activeTarget.position.z);
                                if (this.trackPlacingSFX && this.trackPlacingSFX.GetComponent<AudioSource>())
                                    this.trackPlacingSFX.GetComponent<AudioSource>().Play();
								if(FirstVars.tutorialOver)
								{
									FirstVars.currentTracksPossible = FirstVars.currentTracksPossible - 1;
								}
                            }
                            else
                            {
                                UnityEngine.Object.Destroy(this.activeTarget.gameObject);
                                Debug.Log("Error while adding track");
                            }
                            // Runs after every new-track drop, so the buttons are deactivated and
                            // the message box shown as soon as the budget reaches 0.
                            CheckTrackLimit(true);
                        }
                        else
                        {
                            // A move removes the old cell first, then adds the new one. If either
                            // step fails, the track goes back to its old transform and is re-added
                            // at its old cell, so the grid still lists it.
                            if (GridManager.RemoveTrack(this.activeTarget.gameObject.name, (int) this.lastPosition.x, (int) this.lastPosition.z))
                            {
                                if (GridManager.AddTrack(this.activeTarget.gameObject.name, (int)this.activeTarget.position.x, (int)this.activeTarget.position.z))
                                {
                                    TrackRecorder.MoveTrack(this.activeTarget.gameObject.name, (int)this.lastPosition.x, (int)this.lastPosition.z, (int)this.activeTarget.position.x, (int)this.activeTarget.position.z);
                                    if (this.trackPlacingSFX && this.trackPlacingSFX.GetComponent<AudioSource>())
                                        this.trackPlacingSFX.GetComponent<AudioSource>().Play();
                                }
                                else
                                {
                                    this.activeTarget.position = this.lastPosition;
                                    this.activeTarget.rotation = this.lastRotation;
                                    GridManager.AddTrack(this.activeTarget.gameObject.name, (int)this.activeTarget.position.x, (int)this.activeTarget.position.z);
                                    Debug.Log("Error while moving track");
                                }
                            }
                            else
                            {
                                this.activeTarget.position = this.lastPosition;
                                this.activeTarget.rotation = this.lastRotation;
                                GridManager.AddTrack(this.activeTarget.gameObject.name, (int)this.activeTarget.position.x, (int)this.activeTarget.position.z);
                                Debug.Log("Error while moving track");
                            }
                        }
                        if (this.demo)
                            this.demo.SendMessage("test", SendMessageOptions.DontRequireReceiver);
                    }
                    else if (this.lastPosition.y != -50)
                    {
                        // A blocked drop sends an existing track back to where it was picked up
                        // and has GridManager recheck its bumpers. A blocked new track (y of -50)
                        // is destroyed instead.
                        this.activeTarget.position = this.lastPosition;
                        this.activeTarget.rotation = this.lastRotation;
                        GridManager.CheckBumpers(this.activeTarget.gameObject.name, (int) this.activeTarget.position.x, (int) this.activeTarget.position.z);
                        if (this.demo)
                            this.demo.SendMessage("test", SendMessageOptions.DontRequireReceiver);
                    }
                    else
                        UnityEngine.Object.Destroy(this.activeTarget.gameObject);
                    // The proxy is destroyed on every drop outcome. Resetting startingLocation
                    // stops the following held frames from panning until a new press records it.
                    UnityEngine.Object.Destroy(this.proxyTarget.gameObject);
                    this.activeTarget = null;
                    this.startingLocation = Vector3.zero;
                }
                else
                {
                    // A release with nothing being dragged is treated as a tap. Every switch under
                    // the pointer with an enabled renderer toggles once.
                    RaycastHit[] switchHits = Physics.RaycastAll(this.cameraComponent.ScreenPointToRay(Input.mousePosition), 1000, this.trackLayerMask);
                    for (int i = 0; i < switchHits.Length; i++)
                    {
                        RaycastHit switchHit = switchHits[i];
                        if (switchHit.transform.gameObject.tag == "Switch")
                        {
                            this.activeSwitch = switchHit.transform.gameObject;
                            Transform[] children = switchHit.transform.gameObject.GetComponentsInChildren<Transform>();
                            int j = 0;
                            Transform[] childTransforms = children;
                            for (int count = childTransforms.Length; j < count; j++)
                            {
                                // A switch is toggled only if one of its transforms, which
                                // includes the switch object itself, has an enabled renderer. The
                                // break ensures one toggle per switch hit.
                                if (childTransforms[j].GetComponent<Renderer>() && childTransforms[j].GetComponent<Renderer>().enabled)
                                {
                                    if (this.switchSFX && this.switchSFX.GetComponent<AudioSource>())
										this.switchSFX.GetComponent<AudioSource>().Play();
                                    
                                    switchHit.transform.gameObject.SendMessage("ToggleSwitch", SendMessageOptions.DontRequireReceiver);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Releasing before the hold completes abandons the pickup and removes the progress
                // indicator.
                if (this.pendingTarget)
                {
                    this.pendingTarget = null;
                    if (this.progressCircle)
                        UnityEngine.Object.Destroy(this.progressCircle.gameObject);
                }
                if (this.buildingSwitch)
                    this.buildingSwitch = false;
                // Both pointer positions are projected at a depth equal to the camera height.
                // Their difference, scaled and flattened to y of 0, becomes the momentum, pointing
                // the same way as the pan.
                if (this.scrolled)
                {
                    this.scrollVelocity =
 (this.cameraComponent.ScreenToWorldPoint(new Vector3(this.scrollPosition.x, this.scrollPosition.y, this.MyCamera.transform.position.y))
                                                                  - this.cameraComponent.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, this.MyCamera.transform.position.y))) * this.scrollMomentumIntensity;
                    this.scrollVelocity.y = 0;
                    this.scrolled = false;
                }
            }

            // A press starts the hold timer, records where the pointer and camera were, and looks
            // for a Track among everything on trackLayerMask under the pointer. The first
            // removable one becomes pending.
            if (!this.activeTarget && Input.GetButtonDown("Fire1") && !this.multiTouching)
            {
                this.progress = Time.time;
                this.startingLocation = Input.mousePosition;
                this.startingCameraLocation = this.MyCamera.transform.position;
                Ray mouseClick = this.cameraComponent.ScreenPointToRay(Input.mousePosition);
                RaycastHit mouseHit = default(RaycastHit);
                RaycastHit[] trackHits = Physics.RaycastAll(mouseClick, 1000, this.trackLayerMask);
                for (int j = 0; j < trackHits.Length; j++)
                {
                    mouseHit = trackHits[j];
                    if (mouseHit.transform.gameObject.tag == "Track" && !this.pendingTarget)
                    {
                        // The track can be picked up if it has no d component, or if that
                        // component's CanRemoveTrack returns true.
                        d removable = (d)mouseHit.transform.gameObject.GetComponent(typeof(d));
                        if (!removable || removable.CanRemoveTrack())
                            this.pendingTarget = mouseHit.transform;
                        this.activeTarget = null;
                        if (this.cursor == null)
                        {
                            // The cursor prefab is read from the Bumper component on the pressed
                            // track. A non-removable track still gets a cursor.
                            Bumper tscript = (Bumper) mouseHit.transform.gameObject.GetComponent("Bumper");
                            if (!(tscript.cursor == null))
                            {
                                GameObject tempCursor = (GameObject) UnityEngine.Object.Instantiate(tscript.cursor, Vector3.zero, Quaternion.identity);
                                if (tempCursor)
                                {
                                    GUITexture tscript2 = (GUITexture) tempCursor.GetComponent(typeof(GUITexture));
                                    this.cursor = tscript2;
                                }
                            }
                        }
                    }
                }
            }
            if (Input.GetButton("Fire1") && !this.multiTouching)
            {
                // Holding the pointer cancels any remaining momentum, so the camera stops under
                // the finger.
                this.scrollVelocity = Vector3.zero;
                if (this.cursor)
                    this.cursor.pixelInset = new Rect(Input.mousePosition.x - 32, Input.mousePosition.y - 32, 64, 64);
                Ray ray = this.cameraComponent.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit = default(RaycastHit);
                // On the first held frame over a pending track, the progress circle is spawned
                // above it, offset (-2, 2.5, 0) and rotated to face up. Later frames fill it in.
                if (this.pendingTarget && this.progression)
                    if (!this.progressCircle)
                    {
                        GameObject circle = null;
                        circle = (GameObject)UnityEngine.Object.Instantiate(this.progression, this.pendingTarget.position + new Vector3(-2, 2.5f, 0), Quaternion.Euler(90, 0, 0));
                        this.progressCircle = (ProgressCircle)circle.GetComponent("ProgressCircle");
                    }
                    else
                    {
                        // Hold time is scaled to 0–100. With progressSeconds of 0.5, a 0.25 s hold
                        // gives 50, and anything from 0.5 s on is clamped to 100.
                        float dist = Mathf.Clamp(100 * ((Time.time - this.progress) / this.progressSeconds), 0, 100);
                        this.progressCircle.setAmount(dist);
                        // The hold is complete. The track is picked up with its origin saved for a
                        // later return or move, its connecting bumpers are removed, the track
                        // buttons are swapped for the delete button, and the proxy is created with
                        // the collider size measured.
                        if (dist == 100)
                        {
                            this.activeTarget = this.pendingTarget;
                            this.scrolled = false;
                            this.lastPosition = this.activeTarget.position;
                            this.lastRotation = this.activeTarget.rotation;
                            this.pendingTarget = null;
                            UnityEngine.Object.Destroy(this.progressCircle.gameObject);
                            this.progressCircle = null;
                            GridManager.DeleteConnectingBumpers(this.activeTarget.name, this.activeTarget.position.x, this.activeTarget.position.z);
                            this.disableTrackButtons();
                            this.activateProxy();
                        }
                    }
                if (this.activeTarget)
                {
                    // The overlap test is chosen by footprint. More than 5 units in x uses a box
                    // with half-extents (x/2, z, z), so size (8, 1, 2) tests (4, 2, 2). More than
                    // 5 in z uses (x, x, z/2). Otherwise a sphere of radius x/2 is used at the
                    // collider centre. The test runs before this frame's move, so it checks the
                    // position set on the previous held frame.
                    if (this.colliderSize.x > 5) {
                        if (
                            Physics.CheckBox(activeTarget.position, new Vector3(this.colliderSize.x*.5f, this.colliderSize.z, this.colliderSize.z), Quaternion.identity, this.noGoLayerMask)) {
                            this.noGoMaterial.SetColor("_TintColor", new Color(1, 0, 0, 0.25f));
                            this.canPlaceThere = false;
                        }
                        else
                        {
                            this.noGoMaterial.SetColor("_TintColor", new Color(0, 1, 0, 0.25f));
                            this.canPlaceThere = true;
                        }
                    } else if (this.colliderSize.z > 5) {
                        if (
                            Physics.CheckBox(activeTarget.position, new Vector3(this.colliderSize.x, this.colliderSize.x, this.colliderSize.z*.5f), Quaternion.identity, this.noGoLayerMask)) {
                            this.noGoMaterial.SetColor("_TintColor", new Color(1, 0, 0, 0.25f));
                            this.canPlaceThere = false;
                        }
                        else
                        {
                            this.noGoMaterial.SetColor("_TintColor", new Color(0, 1, 0, 0.25f));
                            this.canPlaceThere = true;
                        }
                    }
                    else

                    if (
                    Physics.CheckSphere(this.activeTarget.position + this.colliderCenter, this.colliderSize.x / 2, this.noGoLayerMask))
                    {
                        this.noGoMaterial.SetColor("_TintColor", new Color(1, 0, 0, 0.25f));
                        this.canPlaceThere = false;
                    }
                    else
                    {
                        this.noGoMaterial.SetColor("_TintColor", new Color(0, 1, 0, 0.25f));
                        this.canPlaceThere = true;
                    }
                    if (Physics.Raycast(ray, out hit, 10000, this.terrainLayerMask))
                    {
                        if (this.activeTarget)
                        {
                            if (this.progressCircle)
                                this.progressCircle.gameObject.transform.position = this.activeTarget.position;
                            this.activeTarget.position = hit.point;
                            this.proxyTarget.position = hit.point;
                            float snappedX;
                            // Snaps to the centre of an 8-unit cell. x = 13 gives floor(1.625) × 8
                            // + 4 = 12, and x = -3 gives floor(-0.375) × 8 + 4 = -4.
                            snappedX = 4 + (Mathf.Floor(proxyTarget.position.x/8)*8);
                            Vector3 snappedPositionX = proxyTarget.position;
                            snappedPositionX.x = snappedX;
                            this.proxyTarget.position = snappedPositionX;

                            float snappedZ;
                            snappedZ = 4 + (Mathf.Floor(proxyTarget.position.z/8)*8);
                            Vector3 snappedPositionZ = proxyTarget.position;
                            snappedPositionZ.z = snappedZ;
                            this.proxyTarget.position = snappedPositionZ;

                            // Tilts the proxy so its up axis matches the terrain normal at the hit
                            // point.
                            this.proxyTarget.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
                            this.activeTarget.position = this.proxyTarget.position;
                            this.activeTarget.rotation = this.proxyTarget.rotation;

                        }
                    }
                }
                else
                {
                    // Pixel offset from the press point, used both to cancel a pending pickup and
                    // to pan.
                    Vector3 offset = this.startingLocation - Input.mousePosition;
                    if (this.pendingTarget && !(offset.magnitude <= 20))
                    {
                        this.pendingTarget = null;
                        if (this.progressCircle)
                            UnityEngine.Object.Destroy(this.progressCircle.gameObject);
                    }
                    // Pans only after a press has recorded startingLocation. Screen y maps to
                    // world z, and the camera moves opposite to the drag: dragging 100 pixels
                    // right gives an offset x of -100, which moves the camera 3 units toward -x
                    // from where it started.
                    if (!(this.startingLocation == Vector3.zero) && offset.magnitude >= 0.1f)
                    {
                        offset.z = offset.y;
                        this.scrolled = true;
                        this.scrollPosition = Input.mousePosition;
                        this.SetPosition(this.walkingdistance * offset + this.startingCameraLocation);
                    }

                }
            }
        }
    }

    // using this to limit scrolling of the play area
    public virtual void SetPosition(Vector3 p)
    {
        // Each axis is clamped to the FirstVars bounds independently, and y is never changed. With
        // cameraMaxPosX of 50, a request for x = 60 leaves the camera at 50 while z still moves
        // freely.
        float clampedX;
        clampedX = Mathf.Clamp(p.x, FirstVars.cameraMinPosX, FirstVars.cameraMaxPosX);
        Vector3 xPosition = MyCamera.transform.position;
        xPosition.x = clampedX;
        MyCamera.transform.position = xPosition;

        float clampedZ;
        clampedZ = Mathf.Clamp(p.z, FirstVars.cameraMinPosZ, FirstVars.cameraMaxPosZ);
        Vector3 zPosition = MyCamera.transform.position;
        zPosition.z = clampedZ;
        MyCamera.transform.position = zPosition;
    }


    /// <summary>
    /// Defers the full bumper pass to the end of the first frame, after Start has run.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (this.willtestbumpers)
		{
            this.willtestbumpers = false;
            this.testAllBumpers();
		}
    }

    /// <summary>
    /// Marks the next drop of the dragged track as a new placement rather than a move.
    /// </summary>
    public virtual void resetLastPosition()
    {
        this.lastPosition = new Vector3(0, -50, 0);
    }

    /// <summary>
    /// Hides the track button panel and shows the delete button while a track is dragged. If no
    /// panel is assigned, it is looked up by name and cached.
    /// </summary>
    public virtual void disableTrackButtons()
    {
        if (!this.canRemoveButtons)
            return;
        if (!this.trackButtonPanel)
            this.trackButtonPanel = GameObject.Find("Track_Button_Panel");
        if (this.trackButtonPanel)
            this.trackButtonPanel.SetActive(false);
        if (this.deleteTrackButton) this.deleteTrackButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reverse of disableTrackButtons. It ignores canRemoveButtons, so the panel is always reshown.
    /// </summary>
    public virtual void enableTrackButtons()
    {
        if (!this.trackButtonPanel)
            this.trackButtonPanel = GameObject.Find("Track_Button_Panel");
        if (this.trackButtonPanel)
            this.trackButtonPanel.SetActive(true);
        if (this.deleteTrackButton) this.deleteTrackButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivates and destroys the dragged track, then removes it from the grid cell it was picked
    /// up from. The name can still be read because Destroy is deferred to the end of the frame.
    /// Only a successful grid removal is recorded.
    /// </summary>
    public virtual void deleteDraggedTrack()
    {
        if (this.activeTarget)
        {
            this.activeTarget.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(this.activeTarget.gameObject);
            if (this.trackRemovingSFX && this.trackRemovingSFX.GetComponent<AudioSource>())
                this.trackRemovingSFX.GetComponent<AudioSource>().Play();
            if (GridManager.RemoveTrack(this.activeTarget.gameObject.name, (int) this.lastPosition.x, (int) this.lastPosition.z))
                TrackRecorder.RemoveTrack(this.activeTarget.gameObject.name, (int) this.lastPosition.x, (int) this.lastPosition.z);
            else
                Debug.Log("Error while removing track");
        }
        if (this.cursor)
        {
            UnityEngine.Object.Destroy(this.cursor.gameObject);
            this.cursor = null;
        }
        if (this.proxyTarget)
            UnityEngine.Object.Destroy(this.proxyTarget.gameObject);
        this.buildingSwitch = false;
    }

    /// <summary>
    /// The proxy starts at the origin and is positioned by the next held frame. Collider size and
    /// the centre offset are taken from world bounds. Without a collider, the previous values
    /// remain.
    /// </summary>
    public virtual void activateProxy()
    {
        GameObject tobject = (GameObject) UnityEngine.Object.Instantiate(this.proxyPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        this.proxyTarget = tobject.transform;
        if (this.activeTarget && this.activeTarget.GetComponent<Collider>())
        {
            this.colliderSize = this.activeTarget.GetComponent<Collider>().bounds.size;
            this.colliderCenter = (this.activeTarget.GetComponent<Collider>().bounds.center - this.activeTarget.position);
        }
    }

    /// <summary>
    /// At a budget of 0 or below, every track button is deactivated, and the message box is shown
    /// only when the caller asks for it.
    /// </summary>
    public virtual void CheckTrackLimit(bool showMessageBox)
    {
            if (FirstVars.currentTracksPossible <= 0)
            {
                int i = 0;
                createBlock[] buttons = this.trackButtons;
                for (int count = buttons.Length; i < count; i++)
                {
                    buttons[i].Deactivate();
                }
                if (this.messageBox){
                    if (showMessageBox) {
                        this.messageBox.SetActive(true);
                    }
                }
            }
    }

    public virtual void Main()
    {
    }
}
