/*
 * Shows a story character as a body texture plus an optional face texture, with an emotion sprite
 * and window sprites tinted along with them. setChr caches the last size, topic, kind1, kind2 and
 * face id and loads textures asynchronously through TextureMgr. The callbacks check isCurrentChr
 * so that a load finishing after a newer setChr call does not overwrite the newer character.
 * is_chr_loading is true from the start of setChr until the chosen branch has applied its
 * textures. setEm and setColor act on the sprites directly and need no loading.
 */
using UnityEngine;

namespace ui.story
{
public class CharacterImage : INSMonoBehaviour
{
    [SerializeField] UITexture m_chr_img;
    [SerializeField] UITexture m_face_img;
    [SerializeField] UISprite m_winbase_img;
    [SerializeField] UISprite m_winframe_img;
    [SerializeField] UISprite m_em_icon;   

    public UITexture chr_img
    {
        get { return m_chr_img; }
    }

    public UITexture face_img
    {
        get { return m_face_img; }
    }

    public UISprite em_icon
    {
        get { return m_em_icon; }
    }

    public Color color
    {
        // Falls back to white when no body texture is assigned, so the colour can be read before
        // setup.
        get { return (m_chr_img != null) ? m_chr_img.color : Color.white; }
    }

    bool m_is_chr_loading;
    public bool is_chr_loading
    {
        get { return m_is_chr_loading ? true : false; }
    }

    int m_size = -1;
    int m_topic = -1;
    int m_kind1 = -1;
    int m_kind2 = -1;
    /// <summary>
    /// The emotion id starts at -2 rather than -1, so a first setEm(-1) still differs from the
    /// cache (-1 != -2) and hides the icon instead of returning early.
    /// </summary>
    int m_face_id = -2;
    int m_em_id = -2;

    public void setChr(int size, int topic, int kind1, int kind2, int face_id)
    {
        // A call with the same arguments as the last one returns at once and leaves the textures
        // and the loading flag untouched.
        if( size == m_size && topic == m_topic && kind1 == m_kind1 && kind2 == m_kind2 && face_id == m_face_id )
        {
            return;
        }
        
        // Same character with a different face: only the face texture needs reloading.
        bool is_same_chr = false;
        if( size == m_size && topic == m_topic && kind1 == m_kind1 && kind2 == m_kind2 )
        {
            is_same_chr = true;
        }

        m_is_chr_loading = true;
        
        m_size = size;
        m_topic = topic;
        m_kind1 = kind1;
        m_kind2 = kind2;
        m_face_id = face_id;

        // Size selects the loader. 70 and 71 use loadCharIconAsync with a face layer, and 60 uses
        // loadEnemyIconAsync with no face. Any other value clears and hides both textures.
        switch( size )
        {
        case 70:
        case 71:
            if( !is_same_chr )
            {
                // Face id 0 requests the base body texture. When a face is wanted, it is requested
                // only after the body arrives, so both textures are applied in the same callback.
                TextureMgr.loadCharIconAsync(m_size, m_topic, m_kind1, m_kind2, 0, (chr_texture) =>
                {
                    if( !isCurrentChr(size, topic, kind1, kind2) )
                    {
                        return;
                    }
                    // Reads the field rather than the captured face_id, so a later setChr that
                    // changed only the face is honoured here.
                    if( m_face_id > 0 )
                    {
						TextureMgr.loadCharIconAsync(m_size, m_topic, m_kind1, m_kind2, m_face_id, (face_texture) =>
						{
                            if( !isCurrentChr(size, topic, kind1, kind2) )
                            {
                                return;
                            }
                            m_chr_img.mainTexture = chr_texture;
                            m_face_img.mainTexture = face_texture;
                            m_chr_img.enabled = true;
                            m_face_img.enabled = true;
                            m_is_chr_loading = false;
						}, this);
                    }
                    else
                    {
                        m_chr_img.mainTexture = chr_texture;
                        m_chr_img.enabled = true;
                        m_face_img.enabled = false;
                        m_is_chr_loading = false;
                    }
                }, this);
            }
            else
            {
                if( m_face_id > 0 )
                {
					TextureMgr.loadCharIconAsync(m_size, m_topic, m_kind1, m_kind2, m_face_id, (face_texture) =>
					{
						m_face_img.mainTexture = face_texture;
						m_face_img.enabled = true;
                        m_is_chr_loading = false;
					}, this);
                }
                else
                {
                    m_face_img.enabled = false;
                    m_is_chr_loading = false;
                }
            }
            break;
        case 60:
            if (!is_same_chr)
            {
                TextureMgr.loadEnemyIconAsync(m_size, m_topic, m_kind1, m_kind2, (texture) =>
                {
                    if( !isCurrentChr(size, topic, kind1, kind2) )
                    {
                        return;
                    }
                    m_chr_img.mainTexture = texture;
                    m_chr_img.enabled = true;

                    m_face_img.enabled = false;

                    m_is_chr_loading = false;
                }, this);
            }
            else
            {
                // The same enemy is already shown, so nothing is loaded and the flag is cleared at
                // once.
                m_is_chr_loading = false;
            }
            break;
        default:
            m_chr_img.mainTexture = null;
            m_face_img.mainTexture = null;
            m_chr_img.enabled = false;
            m_face_img.enabled = false;
            m_is_chr_loading = false;
            break;
        }
    }

    private bool isCurrentChr(int size, int topic, int kind1, int kind2)
    {
        return size == m_size && topic == m_topic && kind1 == m_kind1 && kind2 == m_kind2;
    }

    public void setEm(int em_id)
    {
        if( em_id == m_em_id ) {
            return;
        }
        m_em_id = em_id;
        if( em_id >= 0 ){
            m_em_icon.gameObject.SetActive(true);
            // Replaces the last two characters of the current sprite name with em_id as two
            // digits. For example, a name ending in 00 with em_id 7 ends in 07. Ids above 99
            // produce three digits.
            m_em_icon.spriteName = string.Format("{0}{1:d2}", m_em_icon.spriteName.Substring(0, m_em_icon.spriteName.Length - 2), em_id);
        }else{
            m_em_icon.gameObject.SetActive(false);
        }
    }

    public void setColor(Color color)
    {
        // Body, face and emotion icon are used without a null check; only the two window sprites
        // are optional.
        m_chr_img.color = color;
        m_face_img.color = color;
        if (m_winbase_img != null)
        {
            m_winbase_img.color = color;
        }
        if (m_winframe_img != null)
        {
            m_winframe_img.color = color;
        }
        m_em_icon.color = color;
    }

}

}
