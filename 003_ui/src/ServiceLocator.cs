/*
 * Keeps one MonoBehaviour of type T per type argument. The first Instance access creates it as a
 * persistent GameObject parented under the ServiceLocatorRoot object. getInstance only reads it
 * and never creates it. delete destroys it, so the next Instance access builds a fresh one.
 */
using UnityEngine;


public static class ServiceLocator<T> where T : MonoBehaviour
{
    /// <summary>
    /// This strong reference keeps the weakly referenced target alive until delete clears both.
    /// </summary>
    static T implementation;

    // 弱参照でセット
    static System.WeakReference refTarget;

    static bool isInisitallized = false;

    public static T Instance { get { if( isInisitallized == false ) @set( null ); return getInstance; } }

    public static T getInstance
    {
        get {
            // Before the first Instance access, or after delete, this returns null.
            if( refTarget == null ) 
                return null;
            
            return (T)refTarget.Target;
        }
    }

    public static void delete()
    { 
        if( implementation != null ) 
        {
            isInisitallized = false;
            refTarget = null;
            GameObject.Destroy( implementation.gameObject );
            implementation = null;
        } 
    }

    static void @set( T instance )
    {
        if( implementation != null )
            Dbg.LogWarning( "is need instance " );

        if( instance != null ) 
        {
            implementation = instance;
        }
        else
        {
            var go = new GameObject( typeof( T ).Name );
            implementation = go.AddComponent<T>();
        }
        refTarget = new System.WeakReference( implementation );
        // 破棄しないオブジェクトに積む
        GameObject.DontDestroyOnLoad( implementation );

        if( typeof( T ) != typeof( ServiceLocatorRoot ) ) 
        {
            // For any other service type, this nested Instance call creates the root first if it
            // does not exist yet.
            implementation.transform.parent = ServiceLocator<ServiceLocatorRoot>.Instance.transform;
        }

        isInisitallized = true;
    }
}
