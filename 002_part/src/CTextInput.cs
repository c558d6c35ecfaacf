/*
 * Turns a clickable label into a text field. A left click on an object with this object's name
 * starts work mode. While it lasts, each frame's typed characters edit the entered string and a
 * cursor blinks every half second; Enter or Return ends it. The flag m_bCursor is shared by
 * ProcessWorkMode, Cursor and CursorString, which add or strip m_sCursor to match it, so the label
 * carries the cursor while m_sEnteredString does not. Start loads a filter with one word per line,
 * which ValidText and PressOKButton check the name against.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTextInput : MonoBehaviour
{
	public Camera Camera;
	public UILabel Text;
	public GameObject OKButton;

    public TextAsset BadWordFilter;

    /// <summary>
    /// Stays set until the first work-mode frame, which drops the label's initial text so typing
    /// starts from an empty string.
    /// </summary>
    protected bool m_bInsertWordMode = true;
    protected bool m_bWorkMode;
    public bool WorkMode
    {
        get { return m_bWorkMode; }
        set { m_bWorkMode = value; }
    }
    protected bool m_bCursor;
    /// <summary>
    /// Cursor-free length from the last ProcessWorkMode; it is used to cut the cursor off when work
    /// mode ends.
    /// </summary>
    protected int m_iEnteredStringLength;
    protected int m_iNextLevel;
    protected float m_fCursorTimer;
    protected string m_sCursor = "|";

    protected string m_sEnteredString;
    private TouchScreenKeyboard touchScreenKeyboard;

    private List<string> m_lsBadWordFilter = new List<string>();


    public virtual void Start()
    {
        Globals.Initialize();
        
        // The saved gender value is used directly as the scene index that PressOKButton loads.
        m_iNextLevel = PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender");
        m_sEnteredString = Text.text;
        // The filter asset lists one word a line.
        if (BadWordFilter) m_lsBadWordFilter.AddRange(BadWordFilter.text.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
    }

	public virtual void Update()
	{
        Ray ray = Camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        // EnterWorkMode clears m_bWorkMode on every left press, so a click elsewhere ends editing
        // and a click on this object starts it.
        if (EnterWorkMode(ray, out hit))
        {
            m_bWorkMode = true;
        }

        if (touchScreenKeyboard != null && touchScreenKeyboard.active)
        {
            Text.text = touchScreenKeyboard.text;
        }

        if (m_bWorkMode)
        {
            m_sEnteredString = ProcessWorkMode();
            // A plain field's label shows the entered text with the blinking cursor; the
            // subclasses show their own form and blink their own cursor.
            if (GetType() == typeof(CTextInput)) Text.text = Cursor(CursorString(m_sEnteredString));
        }
        else
        {
            // Remove the cursor.
            if (m_bCursor)
            {
                // When work mode has ended while the cursor was showing, this cuts back to the
                // recorded cursor-free length and writes that back to the label.
                m_sEnteredString = m_sEnteredString.Substring(0, m_iEnteredStringLength);
                Text.text = m_sEnteredString;
            }

            m_bCursor = false;
        }

        if (OKButton)
        {
            OKButton.SetActive(true);
        }
	}

    protected virtual string ProcessWorkMode()
    {
        if (m_bInsertWordMode)
        {
            m_bInsertWordMode = false;
            m_sEnteredString = string.Empty;
        }

        string entered_string = CursorString(m_sEnteredString);
        string inputString = Input.inputString;
        char charac;
        for (int i = 0; i < inputString.Length; i++)
        {
            charac = inputString[i];
            if (charac == "\b"[0])
            {
                // The check is on the working string without the cursor, so backspace on an
                // empty field is a no-op.
                if (CursorString(entered_string, false).Length != 0)
                {
                    // While the cursor shows, the working string ends in it, so the cursor and one
                    // character are cut and the cursor is put back: "Tom|" becomes "To" and then
                    // "To|".
                    int length = (m_bCursor ? 1 + m_sCursor.Length : 1);
                    entered_string = entered_string.Substring(0, entered_string.Length - length);

                    if (m_bCursor)
                    {
                        entered_string += m_sCursor;
                    }
                }
            }
            else if (charac == "\n"[0] || charac == "\r"[0])
            {
                // The rest of this frame still writes the label. The next Update takes the branch
                // that removes the cursor.
                m_bWorkMode = false;
            }
            else
            {
                // Stripping the cursor before appending keeps typed characters in front of it,
                // e.g. "Tom|" plus 'y' gives "Tomy|".
                entered_string = CursorString(entered_string, false);

                entered_string += charac;

                if (m_bCursor)
                {
                    entered_string += m_sCursor;
                }
            }
        }

        m_iEnteredStringLength = CursorString(entered_string, false).Length;

        // The result never ends in the cursor, whatever the flag.
        return (m_bCursor) ? entered_string.Substring(0, m_iEnteredStringLength) : entered_string;
    }

    protected virtual string Cursor(string input)
    {
        // The timer counts down by frame time. Each time it reaches zero it restarts at 0.5 s and
        // the flag flips. The input already matches the old flag, so turning on appends m_sCursor
        // and turning off strips it.
        if ((m_fCursorTimer -= Time.deltaTime) <= 0.0f)
        {
            m_fCursorTimer = 0.5f;
            m_bCursor = !m_bCursor;

            if (m_bCursor)
            {
                input += m_sCursor;
            }
            else
            {
                input = input.Substring(0, input.Length - m_sCursor.Length);
            }
        }
        return input;
    }

    protected virtual bool EnterWorkMode(Ray ray, out RaycastHit hit)
    {
        hit = new RaycastHit();

        {

            if (Input.GetMouseButtonDown(0))
            {
                m_bWorkMode = false;

                bool bRayCast = Physics.Raycast(ray, out hit);

                // Only objects are compared, by name, so any object with the same name as this one
                // also starts work mode.
                if (bRayCast && hit.collider.gameObject.name == this.gameObject.name)
                {

                    if (Input.GetMouseButtonDown(0))
                    {
                        return true;
                    }

                    Debug.Log("In Work Mode");
                }
            }
        }
        return false;
    }

    protected virtual void PressOKButton(Ray ray, RaycastHit hit)
    {
        // Acts on the mouse release over an object named like the OK button.
        if (Input.GetMouseButtonUp(0) && Physics.Raycast(ray, out hit))
        {
            if (hit.collider.gameObject.name == OKButton.name)
            {
                string textToCheck = Text.text;
                if(m_bCursor) {
                    textToCheck = Text.text.Substring(0, Text.text.Length - m_sCursor.Length);
                }
                // The match is exact and case-sensitive against whole filter lines. A filtered
                // name stores nothing and loads no level.
                if (!m_lsBadWordFilter.Exists(x => x == textToCheck))
                {
                    Globals.AvatarName = textToCheck;
                    Application.LoadLevel(m_iNextLevel);
                }
                else
                {
                    Debug.Log("Bad Word Filtered");
                }
            }
        }       
    }

    /// <summary>
    /// The input must already match the flag. Removing strips as many trailing characters as the
    /// cursor has, so a cursor-free string with the flag set would lose a real character.
    /// </summary>
    protected string CursorString(string input, bool plus = true)
    {
        if (!plus)
        {
            return (m_bCursor) ? input.Substring(0, input.Length - m_sCursor.Length) : input;
        }

        return (m_bCursor) ? input + m_sCursor : input;
    }

    /// <summary>
    /// While the cursor shows, the label minus the cursor is checked instead of the stored string.
    /// </summary>
    public virtual bool ValidText()
    {
        string textToCheck = m_sEnteredString;
        if (m_bCursor)
        {
            textToCheck = Text.text.Substring(0, Text.text.Length - m_sCursor.Length);
        }
        return !m_lsBadWordFilter.Exists(x => x == textToCheck);
    }

    public string GetText()
    {
        string text = m_sEnteredString;
        if(m_bCursor) {
            text = Text.text.Substring(0, Text.text.Length - m_sCursor.Length);
        }
        return text;
    }
}
