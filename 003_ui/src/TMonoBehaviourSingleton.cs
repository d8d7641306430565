/*
 * Scene-placed singleton. Awake registers each new component as the instance. createInstance
 * builds a persistent GameObject when no instance exists and flags it so that destroying the
 * component also destroys that GameObject. delete removes only the component; deleteGameObject
 * removes the whole object.
 */
using UnityEngine;

/// <summary>
/// シーン上から呼び出す事が可能なシングルトン.
/// </summary>
public class TMonoBehaviourSingleton<T> : INSMonoBehaviour where T : INSMonoBehaviour
{
    protected static T m_instance;
    public static T Instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Set only when createInstance built the GameObject itself, not when the component was placed
    /// in a scene.
    /// </summary>
    private static bool m_independence = false;
    public static T createInstance
    {
        get
        {
            if( m_instance == null )
            {
                var go = new GameObject( typeof( T ).Name );
                // AddComponent runs Awake immediately, which already stores the new component in
                // m_instance before this assignment.
                m_instance = go.AddComponent<T>();
                GameObject.DontDestroyOnLoad( go );

                m_independence = true;
            }
            return m_instance;
        }
    }

    protected virtual void Awake()
    {
        m_instance = this as T;
    }

    protected override void OnDestroy()
    {
        // For a created instance, destroying just the component, for example through delete, also
        // takes down its GameObject.
        if( m_independence == true ) 
        {
            m_independence = false;
            if( m_instance != null ) 
            {
                GameObject.Destroy( m_instance.gameObject );
            }
        }

        // Only the current instance clears the static; an older one destroyed after a newer woke leaves it.
        if( m_instance == this as T )
        {
            m_instance = null;
        }
        base.OnDestroy();
    }

    public static void delete()
    {
        // Removes the component only. For an instance made by createInstance, OnDestroy then
        // destroys its GameObject too.
        GameObject.Destroy( m_instance );
    }

    public static void deleteGameObject()
    {
        if( m_instance != null ) 
        {
            GameObject.Destroy( m_instance.gameObject );
        }
    }
}
