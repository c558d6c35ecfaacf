/*
 * Lets the player turn this object about its y axis by dragging horizontally across
 * RaycastBackdrop, and eases it back to its starting rotation after release. A press records the
 * screen point and the collider that was hit. While the button is held, the pointer's horizontal
 * offset becomes an angle, and once the pointer has moved more than one pixel the Buttons, the
 * visible ActiveButtons and QuestBackdrop are hidden. Release restores them, with QuestBackdrop
 * only while the tutorial is not over. Press, drag and release handling each need at most one
 * touch.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectRotation : MonoBehaviour
{
    public List<GameObject> Buttons;
    public List<GameObject> ActiveButtons;
    public Camera Camera;
    public GameObject RaycastBackdrop;
    public GameObject QuestBackdrop;

    private List<GameObject> m_lgButtonsSetActive = new List<GameObject>();
    private float m_fDegree;
    private Quaternion m_qStartRotation;
    private Vector3 m_vStartEulerAngle;
    private Vector3 m_vClickedPoint;
    private GameObject m_gActiveButton;
    private GameObject m_gHittedObject;

    private bool m_bHitBackdrop;

    /// <summary>
    /// Clamped to the range -180 to 180, so a drag turns the object at most half a turn either way
    /// from its start.
    /// </summary>
    private float degree
    {
        get { return m_fDegree; }
        set
        {
            m_fDegree = value;
            if (m_fDegree < -180.0f)
                m_fDegree = -180.0f;
            if (m_fDegree > 180.0f)
                m_fDegree = 180.0f;
        }
    }

    void Awake()
    {
        // The start rotation is captured once here; the drag angle is always added to this yaw,
        // not to the current one.
        m_qStartRotation = this.transform.rotation;
        m_vStartEulerAngle = this.transform.eulerAngles;
        m_bHitBackdrop = false;

        if (QuestBackdrop == null)
        {
            QuestBackdrop = GameObject.Find("QuestBackdrop");
        }
    }

    private void SetActiveFalse(GameObject obj)
    {
        if(obj != null)
        {
            obj.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update() 
    {
        //1st rendered frame while holding the object
        if (Input.GetButtonDown("Fire1") && Input.touchCount <= 1)
        {
            RaycastHit hit;
            if (Raycast(out hit))
            {
                m_vClickedPoint = Input.mousePosition;
            }

            // The held branch needs the current hit to be RaycastBackdrop and to equal this
            // object, so dragging rotates only when the press also landed on the backdrop.
            if(hit.collider != null && hit.collider.gameObject != null)
            {
                m_gHittedObject = hit.collider.gameObject;
            }
        }

        //rendered for the rest of the time holding the mouse/finger on RaycastBackdrop
        if (Input.GetButton("Fire1") && Input.touchCount <= 1)
        {
            RaycastHit hit;
            if (Raycast(out hit))
            {
                if (hit.collider.gameObject == m_gHittedObject)
                {
                    // Example: on a 1920-wide screen, dragging 480 px to the left gives 480 / 960
                    // * 180 = 90 degrees, and a drag of half the screen width or more reaches the
                    // 180 clamp.
                    degree = (m_vClickedPoint.x - Input.mousePosition.x) / (Screen.width / 2.0f) * 180.0f;//360 full turn
                    Quaternion targetRotation = Quaternion.Euler(0, m_vStartEulerAngle.y + degree, 0);
                    // A Slerp factor of deltaTime * 6 covers roughly that fraction of the
                    // remaining gap each frame, so the object trails the pointer and settles
                    // smoothly.
                    this.transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRotation, Time.deltaTime * 6);//maximum turn

                    if (Vector3.Distance(Input.mousePosition, m_vClickedPoint) > 1f)
                    {
                        Buttons.ForEach(x => x.SetActive(false));

                        // Records which ActiveButtons were visible so that release restores only
                        // those. After the first frame past the threshold they are already hidden,
                        // so later frames add nothing.
                        for (int count = 0; count < ActiveButtons.Count; count++)
                        {
                            if (ActiveButtons[count].activeSelf)
                            {
                                m_lgButtonsSetActive.Add(ActiveButtons[count]);
                            }
                        }
                        ActiveButtons.ForEach(x => x.SetActive(false));

                        QuestBackdrop.SetActive(false);

                        m_bHitBackdrop = true;
                    }
                }
            }
        }
        //keeps rotating to the start position while mouse is released
        else
        { 
            // Runs on every frame the button is not held, so the object keeps easing back to
            // m_qStartRotation.
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, m_qStartRotation, Time.deltaTime * 6);//maximum turn
        }

        //1st rendered frame when leaving the mouse/finger from the raycastBackdrop
        if (Input.GetButtonUp("Fire1") && Input.touchCount <= 1)
        {
            // Only a drag that passed the one-pixel threshold restores the UI; after a plain tap
            // m_gHittedObject stays set until the next press overwrites it.
            if (m_bHitBackdrop)
            {
                Buttons.ForEach(x => x.SetActive(true));
                if (!FirstVars.tutorialOver)
                {
                    QuestBackdrop.SetActive(true);
                }
                
                if (m_lgButtonsSetActive != null)
                {
                    m_lgButtonsSetActive.ForEach(x => x.SetActive(true));
                    m_lgButtonsSetActive.Clear();
                }

                m_gHittedObject = null;
                m_bHitBackdrop = false;
            }
        }
    }

    bool Raycast()
    {
        Ray ray = Camera.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        bool returnBool = Physics.Raycast(ray, out hit) && hit.collider.gameObject == RaycastBackdrop;
        if (hit.collider != null)
        {
            Debug.Log(hit.collider.gameObject.name);
        }

        return returnBool;
    }

    /// <summary>
    /// Returns true only when the ray's first hit is RaycastBackdrop; hit is filled with whatever
    /// was hit, or left empty when nothing was.
    /// </summary>
    bool Raycast(out RaycastHit hit)
    {
        Ray ray = Camera.ScreenPointToRay(Input.mousePosition);
        bool returnBool = Physics.Raycast(ray, out hit) && hit.collider.gameObject == RaycastBackdrop;

        return returnBool;
    }
}
