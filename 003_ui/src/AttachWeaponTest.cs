/*
 * Test component that, on Start, adds an AttachControl to this object and registers a new instance
 * of each listed object under its name with its active flag. Nothing happens when the list is
 * null.
 */
using UnityEngine;

public class AttachWeaponTest : INSMonoBehaviour {

	[System.Serializable]
	public class AttachInfo
	{
		public string attach_name;
		public GameObject attach_object;
		public bool is_active;
		
		public AttachInfo()
		{
			attach_name = null;
			attach_object = null;
			is_active = true;
		}
	}

	public AttachInfo[] attachList;
	
	// Use this for initialization
	void Start ()
	{
		if(attachList != null)
		{
			AttachControl ctrl = gameObject.AddComponent<AttachControl>();
			
			foreach(AttachInfo info in attachList)
			{
				ctrl.AddAttach(info.attach_name, Instantiate(info.attach_object) as GameObject, info.is_active);
			}
		}
		
	}

}
