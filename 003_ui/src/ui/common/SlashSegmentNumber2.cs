/*
 * Writes two values into a pair of labels, integers through ToString or strings unchanged; no
 * other part of the display is touched.
 */
using UnityEngine;

/// <summary>
/// バトルとかで使われている隙間なし数字二つ、スラッシュ、というUIに対応するスクリプト
/// </summary>

namespace ui.common
{
    public class SlashSegmentNumber2 : INSMonoBehaviour
    {
        [SerializeField] private UILabel leftNumber;
        [SerializeField] private UILabel rightNumber;
        

        public void SetNumbers(int left_num, int right_num)
        {
            leftNumber.text = left_num.ToString();
            rightNumber.text = right_num.ToString();
        }

        /// <summary>
        /// Strings are assigned as given, so callers can show text that is not a number.
        /// </summary>
        public void SetNumbersString(string left_str, string right_str)
        {
            leftNumber.text = left_str;
            rightNumber.text = right_str;
        }
    }

}
