/*
 * Stores an inspector-set data size and exposes it read-only through data_size; Start and Update
 * do nothing.
 */
using System;
using UnityEngine;

public class GameObjectDataSizeSettings : INSMonoBehaviour
{
    [SerializeField]
    public int m_data_size = 0;

    public int data_size
    {
        get
        {
            return m_data_size;
        }
    }

    /// <summary>
    /// Lines up by index with AssetExtension: entry i is the Unity type for the extension at entry
    /// i, so edits must keep both ten-entry arrays in the same order.
    /// </summary>
    public static readonly Type[] OBJECT_TYPE = new Type[]
    {
        typeof(Texture2D),//.png
        typeof(Texture2D),//.pvr
        typeof(AnimationClip),//.anim
        typeof(Material),//.mat
        typeof(Shader),//.shader
        typeof(TextAsset),//.txt
        typeof(TextAsset),//.bytes
        typeof(TextAsset),//.csv
        typeof(GameObject),//.fbx
        typeof(GameObject),//.prefab
    };

    private string[] AssetExtension = new string[]
    {
        ".png",
        ".pvr",
        ".anim",
        ".mat",
        ".shader",
        ".txt",
        ".bytes",
        ".csv",
        ".fbx",
        ".prefab",
    };


    void Start()
    {
    }

    void Update()
    {
    }
}
