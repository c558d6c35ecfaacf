using UnityEngine;
using System.Collections.Generic;

public class CYearInput : CTextInput {
	
	string m_sShownNumber;
	public int DigitCount = 4;

	public override void Update()
	{
		// Call base function
		base.Update();
		
		// Init number string
		m_sShownNumber = CursorString(m_sEnteredString);

        // Update string if necessary
        if (m_sShownNumber != null)
        {
            // Create list of ints
            List<int> numbers = new List<int>();

            // Loop string and check for ints
            for (int i = 0; i < m_sShownNumber.Length; i++)
            {
                try
                {
                    // Each character is parsed on its own; a non-digit throws FormatException and
                    // is dropped.
                    numbers.Add(System.Convert.ToInt32(m_sShownNumber[i].ToString()));
                }
                catch (System.FormatException)
                {
                    Debug.Log("Wrong Input");
                }
            }
            // Reset output string
            m_sShownNumber = string.Empty;

            // Create new string with digit count int
            for (int i = 0; i < DigitCount; i++)
            {
                // Only the first DigitCount digits are kept; with 4, "20245" becomes "2024".
                if (numbers.Count > i)
                {
                    m_sShownNumber += numbers[i].ToString();
                }
                // Set m_s theNumber to current content
                m_sEnteredString = m_sShownNumber;
            }
        }
		// Set GUI Text
	    Text.text = m_sShownNumber;
	}
}
