/*
 * Holds an inspector-serialized list of per-animation entries and returns one by name or by index;
 * both lookups give null when the list is missing, the index is out of range or no name matches,
 * and with duplicate names the first entry wins.
 */
using UnityEngine;

public class ModelEvAnimData : MonoBehaviour
{
    [SerializeField]
    private EvAnimInfo[] m_info_list;

    public EvAnimInfo GetInfo(string name)
    {
        if (null == m_info_list) {
            return null;
        }
        foreach (var info in m_info_list) {
            if (info.name == name) {
                return info;
            }
        }
        return null;
    }
    public EvAnimInfo GetInfo(int idx)
    {
        if (null == m_info_list) {
            return null;
        }
        if (idx < 0 || m_info_list.Length <= idx) {
            return null;
        }
        return m_info_list[idx];
    }

    [System.Serializable]
    public class EvAnimInfo
    {
        public string name = string.Empty;
        public float skip_start_frame = 0;
    }
}
