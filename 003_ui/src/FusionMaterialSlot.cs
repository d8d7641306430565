/*
 * Tells a tap from a long hold on one material icon of ExpFusion. Holding for 0.3 seconds asks
 * fusionInstance to open info for the material at materialIndex. A later click sends
 * OnMaterialSelectButton only if that request failed or the press was shorter.
 */
using UnityEngine;

public class FusionMaterialSlot : INSMonoBehaviour
{
	[SerializeField]
	private ExpFusion			fusionInstance;
	
	[SerializeField]
	private int					materialIndex;
	
	private bool				isPressed				= false;
	
	private bool				isOpenInventory			= false;
	
	
	void Update()
	{
		if(isPressed)
		{
			if(TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f)
			{
				isPressed				= false;
				isOpenInventory			= !fusionInstance.OpenMaterialCardInfo(materialIndex);
				
			}
			else
			{
				isOpenInventory			= true;
			}
		}
	}
	
	private void OnClickIcon(GameObject button)
	{
		if(isOpenInventory)			fusionInstance.SendMessage("OnMaterialSelectButton", button, SendMessageOptions.DontRequireReceiver);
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
