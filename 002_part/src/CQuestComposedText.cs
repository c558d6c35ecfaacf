/*
 * Text whose non-plain blocks can be replaced, built from the blocks that CBaseText produces for
 * the given flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class CQuestComposedText : CBaseText
{
    List<CTextBlock> m_lcChangableBlocks = new List<CTextBlock>();
    public CQuestComposedText(int _id, string flags, List<int> changableAttr)
        : base(_id, flags)
    {
        ID = _id;
        // Only these blocks are replaced by either ChangeText overload, and they are handled in
        // block order.
        m_lcChangableBlocks = Blocks.FindAll(x => x.ID != ESpecialType.PlainText);
        if (changableAttr != null)
        {
            ChangeText(changableAttr);
        }
    }
    public void ChangeText(List<int> id)
    {
        for (int i = 0; i < m_lcChangableBlocks.Count; ++i)
        {
            // Blocks get values by position, and the last value is reused when there are fewer
            // values than blocks: three blocks with [5, 7] get 5, 7, 7.
            int value = i;
            if (value >= id.Count)
                value = id.Count - 1;
            m_lcChangableBlocks[i].SetText(id[value]);
        }

    }
    /// <summary>
    /// Swaps each replaceable block's text for what _base.GetSpecialName returns for it, then
    /// returns the Text property.
    /// </summary>
    public override string ChangeText(IBase _base)
    {
        for (int i = 0; i < m_lcChangableBlocks.Count; ++i)
        {
            m_lcChangableBlocks[i].Text = _base.GetSpecialName(m_lcChangableBlocks[i].Text);
        }
        return Text;
    }
}
