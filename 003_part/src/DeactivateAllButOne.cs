/*
 * Gives a button object press and hover feedback and, on release or click, changes which buttons,
 * UI panels and tutorial text are shown. The xMouse methods scale the object relative to the scale
 * saved in Start, 0.9 while pressed and 1.1 while hovered. They do nothing while whichOne is -1 or
 * doNothing is set. xMouseUp turns on goNext, re-enables the objects in activate, leaves only
 * buttons[whichOne] active and plays any AudioSource. OnClick is the UI path: it enables the
 * listed UIButtons, hides each child under parentOfUIPanels except listed panels, and passes
 * replacementText and whichSide to ShowTutorial.
 */
using System.Collections;
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class DeactivateAllButOne : MonoBehaviour
{
    public GameObject[] buttons;
    public GameObject[] activate;
    public UIButton[] enableUIButtons;
    public GameObject[] activateUIPanel;
    public GameObject parentOfUIPanels;
    /// <summary>
    /// Index into buttons of the one entry left active on release; a value of -1 turns off all of
    /// this object's mouse handling.
    /// </summary>
    public int whichOne;
    public int whichSide;
    public bool doNothing;
    public GUIText textItself;
    public GameObject textBackdrop;
    public string replacementText;
    public GameObject goNext;
    public GameObject mainCamera;
    /// <summary>
    /// Saved once in Start, and every scale change multiplies this value, so repeated hover and
    /// press never compound. With a saved scale of 2, pressing gives 1.8 and hovering gives 2.2.
    /// </summary>
    private Vector3 originalScale;

    public virtual void Start()
    {
        this.originalScale = transform.localScale;
    }

    public virtual void xMouseDown()
    {
        if (whichOne != -1 && !doNothing)
        {
            if (textBackdrop)
            {
                if (FirstVars.tutorialOver)
                {
                    textBackdrop.SetActive(false);
                    textItself.gameObject.SetActive(false);
                }
                else
                {
                    // An empty replacement keeps whatever text the label already shows.
                    if (!string.IsNullOrEmpty(replacementText))
                    {
                        textItself.text = replacementText;
                    }

                    if (whichSide == 0)
                    {
                        textBackdrop.SetActive(true);
                        // Places the backdrop on the right, in normalized screen units. With an
                        // inset width of 300, an inset x of 10 and a 1000-pixel screen, x is 1 -
                        // 320/1000 = 0.68. The backdrop then spans pixels 690 to 990, leaving the
                        // same 10-pixel margin on the right as the inset gives on the left.
                        float backdropX = 1 - ((textBackdrop.GetComponent<UnityEngine.GUITexture>().pixelInset.width) + (2 * textBackdrop.GetComponent<UnityEngine.GUITexture>().pixelInset.x)) / UnityEngine.Screen.width;
                        Vector3 backdropPosition = textBackdrop.transform.position;
                        backdropPosition.x = backdropX;
                        textBackdrop.transform.position = backdropPosition;
                    }
                    else if (whichSide == 1)
                    {
                        textBackdrop.SetActive(true);
                        Vector3 backdropPosition = textBackdrop.transform.position;
                        // Side 1 pins the backdrop to the left edge; any side other than 0 or 1
                        // hides it.
                        backdropPosition.x = 0;
                        textBackdrop.transform.position = backdropPosition;
                    }
                    else
                    {
                        textBackdrop.SetActive(false);
                    }

                }
            }

            transform.localScale = originalScale * 0.9f;
        }
    }

    public virtual void xMouseStillDown()
    {
        if (whichOne != -1 && !doNothing)
        {
            transform.localScale = originalScale * 0.9f;
        }
    }

    public virtual void xMouseLeave()
    {
        if (whichOne != -1 && !doNothing)
        {
            transform.localScale = originalScale;
        }
    }

    public virtual void xMouseOver()
    {
        if (whichOne != -1 && !doNothing)
        {
            transform.localScale = originalScale * 1.1f;
        }
    }

    public virtual void xMouseUp()
    {
        if (whichOne != -1 && !doNothing)
        {
            if (goNext)
            {
                goNext.SetActive(true);
            }

            GameObject ua;
            int activateIndex = 0;
            GameObject[] toActivate = activate;
            int activateCount = toActivate.Length;
            for (; activateIndex < activateCount; activateIndex++)
            {
                ua = toActivate[activateIndex];
                // Each non-null entry must carry a DeactivateAllButOne and a Renderer. Clearing
                // doNothing lets that object react to the mouse again, and alpha 1 makes it fully
                // opaque.
                if (ua)
                {
                    ((DeactivateAllButOne)ua.GetComponent(typeof(DeactivateAllButOne))).doNothing = false;
                    Color uaColor = ua.GetComponent<UnityEngine.Renderer>().material.color;
                    uaColor.a = 1.0f;
                    ua.GetComponent<UnityEngine.Renderer>().material.color = uaColor;
                }
            }

            int buttonIndex = 0;
            for (; buttonIndex < buttons.Length; buttonIndex++)
            {
                // If whichOne lies beyond the array, every entry is deactivated.
                if (buttonIndex == whichOne)
                {
                    buttons[buttonIndex].SetActive(true);
                }
                else
                {
                    buttons[buttonIndex].SetActive(false);
                }

            }

            if (GetComponent<UnityEngine.AudioSource>())
            {
                GetComponent<UnityEngine.AudioSource>().Play();
            }

        }
    }

    public virtual void OnClick()
    {
        ChangeButtonState ChangeButN = null;
        Transform myChildsTransform = null;
        GameObject myChild = null;
        if (goNext)
        {
            goNext.SetActive(true);
        }

        if (enableUIButtons != null)
        {
            UIButton ub;
            int buttonIndex = 0;
            UIButton[] toEnable = enableUIButtons;
            int buttonCount = toEnable.Length;
            for (; buttonIndex < buttonCount; buttonIndex++)
            {
                ub = toEnable[buttonIndex];
                if (ub)
                {
                    ub.isEnabled = true;
                    // The state component is read from each button that was just enabled, and
                    // MakeInactive resets it.
                    ChangeButN = (ChangeButtonState)ub.GetComponent(typeof(ChangeButtonState));
                    if (ChangeButN)
                    {
                        ChangeButN.MakeInactive();
                    }

                }
            }
        }

        if (parentOfUIPanels)
        {
            IEnumerator panelEnumerator = UnityRuntimeServices.GetEnumerator(parentOfUIPanels.transform);
            while (panelEnumerator.MoveNext())
            {
                object current = panelEnumerator.Current;
                if (!(current is Transform))
                {
                    current = RuntimeServices.Coerce(current, typeof(Transform));
                }

                myChildsTransform = (Transform)current;
                myChild = myChildsTransform.gameObject;
                UnityRuntimeServices.Update(panelEnumerator, myChildsTransform);
                // Every child is hidden first, so after the loop only panels listed in
                // activateUIPanel can be visible.
                myChild.SetActive(false);
                if (myChild && activateUIPanel != null)
                {
                    int i = 0;
                    for (; activateUIPanel.Length > i; i++)
                    {
                        if (myChild == activateUIPanel[i])
                        {
                            // This reads the ChangeButtonState on this object, not on the panel.
                            // Without one, or once its buttonActivated is set, the listed panels
                            // stay hidden.
                            ChangeButN = (ChangeButtonState)GetComponent(typeof(ChangeButtonState));
                            if (ChangeButN && !ChangeButN.buttonActivated)
                            {
                                myChild.SetActive(true);
                            }

                        }
                    }
                }

            }
        }

        // mainCamera must carry a ShowTutorial, which receives replacementText and whichSide
        // unchanged.
        if (mainCamera)
        {
            ((ShowTutorial)mainCamera.GetComponent(typeof(ShowTutorial))).ShowTutMessage(replacementText, whichSide);
        }
    }
}
