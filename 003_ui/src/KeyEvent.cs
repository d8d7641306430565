/*
 * One animation-timed event: its type picks the action and param_list carries that type's integer
 * arguments.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyEvent
{
    //イベントタイプ
    public enum TYPE
    {
        SE_PLAY,//SE再生
        SE_STOP,//SE停止
    }

	public float			time;	//アニメーション上での時間
    public TYPE             type;   //イベントのタイプ
    //イベントタイプごとの引数
    public List<int>        param_list = new List<int>();

}
