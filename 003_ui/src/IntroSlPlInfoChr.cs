/*
 * Character image for the info panel; it is set up once in Start and its type is changed through
 * SetArthur.
 */
using UnityEngine;
using ui.common;

public class IntroSlPlInfoChr : UI_InOutObject{
    [SerializeField] private ArthurImage m_arthur_image = null;

    protected void Start()
    {
        m_arthur_image.initialize(80, 30, -1);
    }

    public void SetArthur(ARTHUR_TYPE arthur_type)
    {
        m_arthur_image.setType((int)arthur_type);
    }
}
