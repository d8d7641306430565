/*
 * Holds at most one callback per EVENT value, sized by the sizeof_EVENT sentinel; set replaces any
 * earlier callback, and the DESTROY callback runs from OnDestroy before the base cleanup.
 */
using UnityEngine;

public class EventCall : INSMonoBehaviour
{
	public enum EVENT
	{
		DESTROY,
		sizeof_EVENT,
	}

	System.Action[] callbacks = new System.Action[(int)EVENT.sizeof_EVENT];

	void Awake()
	{
		for( int i = 0; i < callbacks.Length; i++ )callbacks[i] = null;
	}
	protected override void OnDestroy()
	{
		call( EVENT.DESTROY );
		base.OnDestroy();
	}
	
	public void set( EVENT evt, System.Action cb )
	{
		int idx = (int)evt;
		if( idx < 0 )	return;
		if( idx >= callbacks.Length ) return;
		callbacks[idx] = cb;
	}

	void call( EVENT evt )
	{
		int idx = (int)evt;
		if( idx < 0 )	return;
		if( idx >= callbacks.Length ) return;
		System.Action cb = callbacks[idx];
		if( cb == null ) return;
		cb();
	}
}
