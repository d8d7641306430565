/*
 * Filters Present's transition requests per panel. Each object plays or hides only for the types
 * listed in inout_list, and returns true only then, which lets Present count exactly the objects
 * it must wait for.
 */
using UnityEngine;
using System;

/** プレゼントシーンInOut.	*/
public class Present_InOut : UI_InOut
{
	public enum INOUT_TYPE
	{
		start,
		box,
		log
	}
	// 特別な演出を持つものはリストに登録します
	[SerializeField] private INOUT_TYPE[]		inout_list;

	public Present_InOut()
	{
	}

	/**  切替.
	* @param anim In | Out.
	*/
	public bool ChangeInOut( INOUT_TYPE type, ANIMATION anim, Action callback = null )
	{
		// このクラスには情報がありません.
		if (inout_list == null) {
			// An unassigned list matches no type.
			return false;
		}
		// 引数の切替指示が自分のリストにあった場合切り替える
		foreach (INOUT_TYPE i in inout_list) 
		{
			if( type == i )
			{	// InOutを実行.
				return ChangeInOut (anim, callback);
			}
		}

		// 指定の切替がない.
		return false;
	}
	
	/** 指定演出は非表示に.	 */
	public bool ChangeHide( INOUT_TYPE type )
	{
		// このクラスには情報がありません.
		if (inout_list == null) {
			return false;
		}
		// 引数の切替指示が自分のリストにあった場合切り替える
		foreach (INOUT_TYPE i in inout_list) 
		{
			if( type == i )
			{	// 非表示にする.
				HideObject();
				return true;
			}
		}
		
		return false;
	}
}
