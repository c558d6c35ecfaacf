/*
 * Ties mouse clicks or single taps to the object under the pointer: a ray from this object's
 * Camera finds the hit object, and the matching message is sent to it by name. xMouseDown goes on
 * press, xMouseStillDown while held over it, xMouseUp on release over it, xMouseOver while
 * hovering and xMouseLeave on moving off. tapTarget carries the pressed or hovered object from
 * frame to frame. Receivers are optional, so objects without these methods are ignored.
 */
using UnityEngine;

[System.Serializable]
public class OnTouchDown : MonoBehaviour
{

    public GameObject tapTarget;
    public AudioSource tapSound;

    // Use this for initialization
    public void Start()
    {
        // Replaces any inspector value with this object's own AudioSource; when there is none,
        // taps are silent.
        tapSound = gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    public void Update()
    {
        RaycastHit hit = new RaycastHit();
        Ray ray = new Ray();

        //click or tap
        if (Input.GetButtonDown("Fire1") && (Input.touchCount <= 1))
        {
            //start the mouse down sequence
            ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            // A press on nothing clears tapTarget, so the held and release branches then send
            // nothing.
            if (Physics.Raycast(ray, out hit))
            {
                tapTarget = hit.transform.gameObject;

                if (tapSound) tapSound.Play();

                tapTarget.transform.gameObject.SendMessage("xMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            else tapTarget = null;

        }
        else if (Input.GetButton("Fire1") && Input.touchCount <= 1)
        {
            ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            // Held over another object, the press is cancelled like held over nothing.
            if (Physics.Raycast(ray, out hit) && hit.transform.gameObject == tapTarget)
            {
                tapTarget = hit.transform.gameObject;
                tapTarget.transform.gameObject.SendMessage("xMouseStillDown", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                // Moving off while held sends Leave once; tapTarget is then null, so later held
                // frames land here without sending again.
                if (tapTarget) tapTarget.transform.gameObject.SendMessage("xMouseLeave", SendMessageOptions.DontRequireReceiver);
                tapTarget = null;
            }

        }
        else if (Input.GetButtonUp("Fire1") && Input.touchCount <= 1)
        {
            // Releases that began on nothing, or were cancelled by moving off, end here without a
            // message.
            if (!tapTarget) return;


            ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                // Up is sent only when released over the pressed object; released over another
                // object, the pressed one gets Leave; released over nothing, no message is sent.
                // tapTarget is kept for the hover branch.
                if (tapTarget == hit.transform.gameObject) tapTarget.transform.gameObject.SendMessage("xMouseUp", SendMessageOptions.DontRequireReceiver);
                else tapTarget.transform.gameObject.SendMessage("xMouseLeave", SendMessageOptions.DontRequireReceiver);

            }

        } 
        else
        {
            // Hover tracking, also reached by any press while two or more touches are down; a
            // tapTarget kept from a release gets Over next frame if still under the pointer.
            ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                if (tapTarget)
                {
                    if (tapTarget == hit.transform.gameObject) tapTarget.transform.gameObject.SendMessage("xMouseOver", SendMessageOptions.DontRequireReceiver);
                    else
                    {
                        tapTarget.transform.gameObject.SendMessage("xMouseLeave", SendMessageOptions.DontRequireReceiver);
                        // Switching objects sends Leave to the old one before Over to the new one.
                        tapTarget = hit.transform.gameObject;
                        tapTarget.transform.gameObject.SendMessage("xMouseOver", SendMessageOptions.DontRequireReceiver);
                    }

                }
                else
                {
                    tapTarget = hit.transform.gameObject;
                    tapTarget.transform.gameObject.SendMessage("xMouseOver", SendMessageOptions.DontRequireReceiver);
                }

            }
            else
            {
                if (tapTarget) tapTarget.transform.gameObject.SendMessage("xMouseLeave", SendMessageOptions.DontRequireReceiver);
                tapTarget = null;

            }

        }

    }

    public  void fakeOnMouseUp()
    {
        // Sends Up to the current target with no raycast or button check, whether it is pressed or
        // only hovered.
        if (tapTarget) tapTarget.transform.gameObject.SendMessage("xMouseUp", SendMessageOptions.DontRequireReceiver);
    }

    
}
