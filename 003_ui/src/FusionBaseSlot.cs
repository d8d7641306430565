/*
 * Tells a tap from a long hold on the base-card icon of ExpFusion. Awake wires click, press and
 * release messages to this object's handlers. Update then watches a held press; past the hold
 * threshold it asks fusionInstance to open the base card's info. A later click forwards
 * OnBaseSelectButton only when that request failed, or when the press was released sooner.
 */
using UnityEngine;

public class FusionBaseSlot : INSMonoBehaviour
{
	[SerializeField]
	private ExpFusion			fusionInstance;
	
	private bool				isPressed				= false;
	
	private bool				isOpenInventory			= false;
	
	
	void Awake()
	{
		// The function names are matched by string to the private handlers below, so renaming a
		// handler means changing the string too.
		UIButtonMessage message = gameObject.AddComponent<UIButtonMessage>();
		message.target			= gameObject;
		message.trigger			= UIButtonMessage.Trigger.OnClick;
		message.functionName	= "OnClickIcon";
		
		UIButtonMessage onpress = gameObject.AddComponent<UIButtonMessage>();
		onpress.target			= gameObject;
		onpress.trigger			= UIButtonMessage.Trigger.OnPress;
		onpress.functionName	= "OnPressIcon";
		
		UIButtonMessage onrelease	= gameObject.AddComponent<UIButtonMessage>();
		onrelease.target			= gameObject;
		onrelease.trigger			= UIButtonMessage.Trigger.OnRelease;
		onrelease.functionName		= "OnReleaseIcon";
	}
	
	void Update()
	{
		if(isPressed)
		{
			// The 0.3 second hold decides. A long press clears isPressed, so the info request runs
			// once per press, while any shorter press leaves the click free to select.
			if(TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f)
			{
				isPressed				= false;
				isOpenInventory			= !fusionInstance.OpenBaseCardInfo();
				
			}
			else
			{
				isOpenInventory			= true;
			}
		}
	}
	
	private void OnClickIcon(GameObject button)
	{
		if(isOpenInventory)			fusionInstance.SendMessage("OnBaseSelectButton", button, SendMessageOptions.DontRequireReceiver);
	}
	
	
	private void OnPressIcon(GameObject button)
	{
		isPressed = true;
	}
	
	private void OnReleaseIcon(GameObject button)
	{
		isPressed = false;
	}
}
