/*
 * Controls the chat window singleton: Open and Close play its in and out animations directly,
 * while onSwitch calls the window's own Open or Close depending on is_open.
 */
using UnityEngine;

public class ChatButton : TMonoBehaviourSingleton<ChatButton>
{
	private static readonly string IN_ANIM_NAME = "Cmn_Std_In02_00";
	private static readonly string OUT_ANIM_NAME = "Cmn_Std_Out02_00";

	public void Open ()
	{
		TMonoBehaviourSingleton<ChatWindow>.Instance.animation.Play (IN_ANIM_NAME);
	}
	
	public void Close ()
	{
		TMonoBehaviourSingleton<ChatWindow>.Instance.animation.Play (OUT_ANIM_NAME);
	}

	private void onSwitch()
	{
		if(TMonoBehaviourSingleton<ChatWindow>.Instance != null){
			if(TMonoBehaviourSingleton<ChatWindow>.Instance.is_open){
				TMonoBehaviourSingleton<ChatWindow>.Instance.Close();
			} else{
				TMonoBehaviourSingleton<ChatWindow>.Instance.Open();
			}
		}
	}
}
