/*
 * Negative sentinel codes for scene and page navigation; NO_NEXT_SCENE and NO_PAGE share -1.
 */
using UnityEngine;
namespace scene
{
    public enum SCENE_DATA
    {
        NO_NEXT_SCENE = -1,
        NO_PAGE = -1,
        NO_NEXT_PAGE = -2,
        NEXT_PAGE = -3,
        NOW_PAGE = -4,
    }
}
