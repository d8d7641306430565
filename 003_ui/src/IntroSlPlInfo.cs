/*
 * Fills the info panel for a chosen ARTHUR_TYPE with three string-table texts and a matching name
 * sprite.
 */
using UnityEngine;

public class IntroSlPlInfo : UI_InOutObject{
    [SerializeField] UILabel m_cv_label = null;
    [SerializeField] UILabel m_illust_label = null;
    [SerializeField] UILabel m_info_label = null;
    [SerializeField] UISprite m_name_sprite = null;

    public void SetArthur(ARTHUR_TYPE arthur_type)
    {
        // The enum value is shifted down by one, so type 1 reads string index 0.
        int index = (int)arthur_type - 1;
        m_info_label.text = StrTable.getString(102, 10, index);

        m_cv_label.text = StrTable.getString(102, 20, index);

        m_illust_label.text = StrTable.getString(102, 30, index);

        // テクスチャ名を切り出し
        string sprite_name = m_name_sprite.spriteName.Substring(0, m_name_sprite.spriteName.Length - 2);
        // The last two characters of the current sprite name are replaced by the type as two
        // digits, so a name ending in 01 ends in 02 for type 2.
        m_name_sprite.spriteName = string.Format("{0}{1:D2}", sprite_name, (int)arthur_type);
    }
}
