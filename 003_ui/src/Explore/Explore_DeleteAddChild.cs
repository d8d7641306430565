/*
 * Records the children present at Awake and, on request or when this component is disabled,
 * destroys every child added since. Destroy is deferred to the end of the frame, so destroying
 * while looping over the transform is allowed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Explore
{
	/// <summary>
	/// 探索中などに、このスクリプトのあるゲームオブジェクトに子で追加されてくるゲームオブジェクトを削除する
	/// </summary>
	public class Explore_DeleteAddChild : INSMonoBehaviour
	{
		//削除を回避するオブジェクトのリスト
		private List<GameObject> avoidDeleteList = new List<GameObject>();

		/// <summary>
		/// このオブジェクトの配下にいるゲームオブジェクトを削除する
		/// </summary>
		public void DeleteAddChild()
		{
			foreach(Transform ch in gameObject.transform){
				// Children that existed at Awake are kept; any child added afterwards is
				// destroyed.
				if(!avoidDeleteList.Contains(ch.gameObject)){
					GameObject.Destroy(ch.gameObject);
				}
			}
			return;
		}

		//初期化
		private void Awake()
		{
			//現時点での子供ゲームオブジェクトを削除しないリストに入れる
			foreach(Transform ch in gameObject.transform){
				// Stores references, so a recorded child that is destroyed elsewhere no longer
				// matches anything in the list.
				avoidDeleteList.Add(ch.gameObject);
			}
			return;
		}
		
		//消滅直前
		private void OnDisable()
		{
			DeleteAddChild();
		}
	}
}
