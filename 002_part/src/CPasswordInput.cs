/*
 * Shows the entered text as asterisks while leaving a trailing cursor unmasked, rebuilding the
 * display string every frame after the base input update.
 */
using UnityEngine;

public class CPasswordInput : CTextInput {

	string m_sShownString;
	int m_iOldStringLength;


    public override void Start()
    {
        Debug.Log("Start Function");
        // Has to be called FIRST!
        base.Start();
    }

	public override void Update()
	{
        // Has to be called FIRST!
		base.Update();
		if(CursorString(m_sShownString, false) != m_sEnteredString ) {
			m_sShownString = CursorString(m_sEnteredString);
		}		
		if(m_bWorkMode) {
			m_sShownString = Cursor(m_sShownString);
		}
		if(m_sShownString != null) {
			if(m_bCursor) {
				m_sShownString = m_sShownString.Substring(0, m_sShownString.Length - m_sCursor.Length);
			}

			// Each pass replaces every occurrence of one character with '*', so after the loop the
			// whole string is asterisks; "ab" becomes "*b", then "**".
			for (int i=0; i < m_sShownString.Length; i++) {
				m_sShownString = m_sShownString.Replace(m_sShownString[i], '*');
			}

			if(m_bCursor) {
				m_sShownString += m_sCursor;
			}
		}
		Text.text = m_sShownString;
	}
}
