/*
 * A text piece tagged with a special type. SetText replaces the text with an ECities name for the
 * three station types, and passenger blocks and other types keep their text.
 */
using UnityEngine;

public class CTextBlock
{
    public ESpecialType ID;
    private string m_fText;

    public CTextBlock(ESpecialType _id, string _text)
    {
        ID = _id;
        Text = _text;
    }


    public string Text
    {
        get { return m_fText; }
        set { m_fText = value; }
    }


    public void SetText(int i)
    {
        switch (ID)
        {
            case ESpecialType.StationA:
            case ESpecialType.StationB:
            case ESpecialType.StationC:
                // An int with no ECities member turns into its digits.
                Text = ((ECities)i).ToString();
                break;
            case ESpecialType.Passenger:
                break;
        }
    }
}
