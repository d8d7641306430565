/*
 * Disables every MonoBehaviour that FindObjectsOfType returns, then re-enables each
 * ServiceLocatorRoot, so only the roots keep running.
 */
using UnityEngine;

public class ServiceLocatorRoot : MonoBehaviour
{
    public void pause()
    {
        MonoBehaviour[] monos = FindObjectsOfType( typeof( MonoBehaviour ) ) as MonoBehaviour[];
        foreach( MonoBehaviour item in monos )
        {
            item.enabled = false;
        }

        ServiceLocatorRoot[] roots = FindObjectsOfType( typeof( ServiceLocatorRoot ) ) as ServiceLocatorRoot[];
        foreach( ServiceLocatorRoot item in roots ) 
        {
            item.enabled = true;
        }
    }
}
