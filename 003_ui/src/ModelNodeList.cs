/*
 * Maps the names of all transforms under this object to the transforms for bone lookup. The map is
 * cleared in Awake and filled in Start, and nodeList refills it whenever it is empty, so lookups
 * made before Start still find nodes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelNodeList : MonoBehaviour
{
    private Dictionary<string, Transform> m_nodeList = new Dictionary<string, Transform>();
    public Dictionary<string, Transform> nodeList {
        get {
            if (m_nodeList.Count <= 0) {
                SetNodeList();
            }
            return m_nodeList;
        }
    }

    public void SetNodeList()
    {
        // Never removes entries, so a second call only adds names not seen before; with duplicate
        // names the first transform in hierarchy order is kept.
        var transform_objs = transform.GetComponentsInChildren<Transform>();
        foreach (Transform transform_obj in transform_objs) {
            if (false == m_nodeList.ContainsKey(transform_obj.name)) {
                m_nodeList.Add(transform_obj.name, transform_obj);
            }
        }
    }

    private void Awake()
    {
        m_nodeList.Clear();
    }

    private void Start()
    {
        SetNodeList();
    }

    // 名前でnode_transformを拾う
    public Transform GetNodeTransform(string node_name)
    {
        if (false == string.IsNullOrEmpty(node_name)) {
            if (nodeList.ContainsKey(node_name)) {
                return m_nodeList[node_name];
            }
        }
        return null;
    }

    // 名前の文字列を含んでいるnode_transformを拾う
    public Transform GetNodeTransformContains(string node_string)
    {
        if (false == string.IsNullOrEmpty(node_string)) {
            // With several keys containing the substring, which one is returned depends on
            // Dictionary enumeration order.
            foreach (var name in nodeList.Keys) {
                if (true == name.Contains(node_string)) {
                    return m_nodeList[name];
                }
            }
        }
        return null;
    }
}
