/*
 * Splits text at curly braces into blocks, marks each piece that equals '%' plus an ESpecialType
 * name, and joins the blocks back into one string.
 */
using System.Collections.Generic;
using UnityEngine;

public class CBaseText
{
	public int ID;
	public List<CTextBlock> Blocks = new List<CTextBlock>();

	public CBaseText(int _id, string _text)
	{
		ID = _id;
		// Both brace kinds are dropped as separators, so "a{%Name}b" gives "a", "%Name" and "b".
		string[] str = _text.Split(new char[] { '{', '}' });
		for (int i = 0; i < str.Length; i++)
		{
			char[] split = str[i].ToCharArray();
			
			ESpecialType spec = ESpecialType.PlainText;
			if ((split.Length > 0)&&(split[0] == '%'))
			{
				// Each index is cast to the enum, so this matches only values that run from 0 up
				// to the name count minus one.
				for (int j = 0; j < System.Enum.GetNames(typeof(ESpecialType)).Length; j++)
				{
					string check = "%" + ((ESpecialType)j).ToString();
					if (str[i] == check)
					{
						spec = (ESpecialType)j;
					}
				}		
			}
			Blocks.Add(new CTextBlock(spec, str[i]));
		}
	}

	public virtual string Text
	{
		get
		{
			string text = string.Empty;

			for (int i = 0; i < Blocks.Count; i++)
			{
				text += Blocks [i].Text;
			}

			return text;
		}
	}

	/// <summary>
	/// The base version ignores its argument and returns the joined text.
	/// </summary>
	public virtual string ChangeText(IBase _base)
	{
		return Text;
	}
}
