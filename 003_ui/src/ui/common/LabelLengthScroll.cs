/*
 * Sets the vertical scroll length to the label's line count times the first item's height, minus
 * the visible height and never below 0: 12 lines of 30 in a view 200 high give 160.
 */
using System;
using UnityEngine;

namespace ui.common
{
    public class LabelLengthScroll : CtrlClip
    {
        public GameObject Label_Text;
        
        void Start()
        {
        	UILabel label = Label_Text.GetComponent<UILabel>();

			string value = label.text;
	        string[] lines = value.Split('\n');
	        float lineCount = lines.Length;

			float item_h = m_items[0].size.y;
            float total_h = lineCount * item_h;

            m_length.y = total_h - size.y;
            if (m_length.y < 0f)
                m_length.y = 0f;

            if (m_scrollbar != null && m_scrollbar.isDirV())
            {
                m_scrollbar.setRange(0f, total_h);
                m_scrollbar.setPage(size.y);
            }
        }
    }
}
