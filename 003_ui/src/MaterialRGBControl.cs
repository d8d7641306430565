/*
 * Tints chosen materials by multiplying their original colours by base_color every frame. Each
 * MaterialInfo names an object and a material-name prefix; GetMaterial resolves it to one
 * material, and the materials property builds, once, the list of distinct materials with the
 * colour each had at that moment, which SetColor then scales.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaterialRGBControl : INSMonoBehaviour
{
    [Serializable]
    public class MaterialInfo
    {
        public GameObject obj = null;
        public string name = null;
    }
    
    [SerializeField]
    public MaterialInfo[] material_infos;

    private MatCtrlInfo[] m_materials;

    private MatCtrlInfo[] materials
    {
        get
        {
            if (m_materials == null)
            {
                if (material_infos != null)
                {
                    // Keyed by material so entries naming the same material collapse into one,
                    // keeping the first captured colour.
                    Dictionary<Material, Color> mat = new Dictionary<Material, Color>();
                    foreach (MaterialInfo info in material_infos)
                    {
                        Material material = GetMaterial(info);
                        if (material != null && !mat.ContainsKey(material))
                        {
                            mat.Add(material, material.color);
                        }
                    }
                    // When nothing resolves, m_materials stays null and the lookup is repeated on
                    // every access.
                    if (mat.Count > 0)
                    {
                        m_materials = new MatCtrlInfo[mat.Count];
                        int i = 0;
                        foreach (Material material in mat.Keys)
                        {
                            m_materials[i].mat = material;
                            m_materials[i].col = mat[material];
                            i++;
                        }
                    }
                }
            }
            return m_materials;
        }
    }
    private struct MatCtrlInfo
    {
        public Material mat;
        public Color col;
    }

    [SerializeField]
    private Color base_color = Color.white;

    private void Update()
    {
        SetColor(base_color);
    }

    private void SetColor(Color value)
    {
        // Reading the property builds m_materials if needed; the loop then uses the field it
        // filled.
        if (materials != null)
        {
            foreach (MatCtrlInfo info in m_materials)
            {
                // Scales from the stored original, so the tint never compounds: original (0.8,
                // 0.6, 0.4, 1) times (0.5, 0.5, 0.5, 1) gives (0.4, 0.3, 0.2, 1) every frame.
                Color col = new Color(
                        info.col.r * value.r,
                        info.col.g * value.g,
                        info.col.b * value.b,
                        info.col.a * value.a
                    );
                info.mat.color = col;
            }
        }
    }

    private Material GetMaterial(MaterialInfo info)
    {
        if (info == null || info.obj == null || string.IsNullOrEmpty(info.name))
        {
            return null;
        }

        // Searches the SkinnedMeshRenderer first and the MeshRenderer only if no match is found
        // there; within each, the first material whose name begins with info.name wins, so "body"
        // matches "body_01".
        SkinnedMeshRenderer skinned_renderer = info.obj.GetComponent<SkinnedMeshRenderer>();
        if (skinned_renderer != null && skinned_renderer.materials != null)
        {
            foreach (Material mat in skinned_renderer.materials)
            {
                if (mat != null && mat.name.Length >= info.name.Length)
                {
                    string name = mat.name.Substring(0, info.name.Length);
                    if (name.CompareTo(info.name) == 0)
                    {
                        return mat;
                    }
                }
            }
        }

        MeshRenderer mesh_renderer = info.obj.GetComponent<MeshRenderer>();
        if (mesh_renderer != null && mesh_renderer.materials != null)
        {
            foreach (Material mat in mesh_renderer.materials)
            {
                if (mat != null && mat.name.Length >= info.name.Length)
                {
                    string name = mat.name.Substring(0, info.name.Length);
                    if (name.CompareTo(info.name) == 0)
                    {
                        return mat;
                    }
                }
            }
        }

        return null;
    }
    
}
