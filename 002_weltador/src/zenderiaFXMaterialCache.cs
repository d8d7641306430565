/*
 * Keeps a list of materials keyed by name with a reference count per entry, searched linearly by
 * name or by material. Add on an existing name swaps the material but keeps the count, while a new
 * entry starts at 1. Release lowers the count and destroys the material and its entry at zero, and
 * destroys untracked materials at once; Clear forgets entries without destroying anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace weltador
{
public class zenderiaFXMaterialCache {
    public class CacheData {
        public String name;
        public Material material;
        public int ref_count = 1;
    }
    List<CacheData> m_list = new List<CacheData>();

    public zenderiaFXMaterialCache() {
    }

    public void Add(ref String name,Material material) {
        CacheData data = Find(ref name);
        if (data != null) {
            data.material = material;
            return;
        }

        data = new CacheData();
        data.name = name;
        data.material = material;

        m_list.Add(data);
    }

    public CacheData Find(ref String name) {
        foreach(CacheData data in m_list)
        {
            if (data.name == name) {
                return data;
            }
        }

        return null;
    }

    public CacheData Find(Material material) {
        foreach(CacheData data in m_list)
        {
            if (data.material == material) {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// add_ref counts the caller as one more holder; a miss changes nothing.
    /// </summary>
    public bool TryGetValue(ref String name, out Material material, bool add_ref = false) {
        CacheData data = Find(ref name);
        if (data == null) {
            material = null;
            return false;
        }
        if (add_ref) {
            data.ref_count ++;
        }
        material = data.material;

        return true;
    }

    public void Release(Material material) {
        if (material == null) {
            return;
        }

        CacheData data = Find(material);
        if (data == null) {
            UnityEngine.Object.Destroy(material);
            return;
        }

        data.ref_count--;
        if (data.ref_count <= 0) {
            UnityEngine.Object.Destroy(material);
            m_list.Remove(data);
        }
    }

    public void Clear() {
        m_list.Clear();
    }
}

} // namespace
