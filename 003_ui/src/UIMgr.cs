/*
 * Static front for creating UI prefabs asynchronously. Each create2DAsync overload forwards its
 * arguments to GameObjectMgr unchanged, adding only the GameObject resource type and a bundle path
 * built by getAssetPath. The overloads differ only in placement: either an anchor and layer or a
 * parent transform, optionally with position and rotation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIMgr {
		
	static readonly string UI_ASSETS_PATH = "03_UI_Assets/";
	
	public static void create2DAsync( string asset_name, Global.ANCHOR base_anchor, Global.LAYER layer, Action<GameObject> on_create_func, object obj = null ){		
		GameObjectMgr.create2DAsync( asset_name, getAssetPath( asset_name ), base_anchor, layer, on_create_func, obj, AssetBundleDef.RESOURCE_TYPE.GameObject );
	}
	
	public static void create2DAsync( string asset_name, Vector3 pos, Quaternion rot, Global.ANCHOR base_anchor, Global.LAYER layer, Action<GameObject> on_create_func, object obj ){		
		GameObjectMgr.create2DAsync( asset_name, getAssetPath( asset_name ), pos, rot, base_anchor, layer, on_create_func, obj, AssetBundleDef.RESOURCE_TYPE.GameObject );
	}
	
	public static void create2DAsync( string asset_name, Transform parent, Action<GameObject> on_create_func, object obj = null ){		
		GameObjectMgr.create2DAsync( asset_name, getAssetPath( asset_name ), parent, on_create_func, obj, AssetBundleDef.RESOURCE_TYPE.GameObject );
	}

	public static void create2DAsync( string asset_name, Vector3 pos, Quaternion rot, Transform parent, Action<GameObject> on_create_func, object obj ){		
		GameObjectMgr.create2DAsync( asset_name, getAssetPath( asset_name ), pos, rot, parent, on_create_func, obj, AssetBundleDef.RESOURCE_TYPE.GameObject );
	}
	
	/// <summary>
	/// Builds the folder path from the underscore-separated segments of the name. Each segment
	/// before the last becomes a folder, except that when the last segment is an integer the
	/// segment before it is dropped. For example, Cmn_WindowWebView gives
	/// 03_UI_Assets/Cmn/Cmn_WindowWebView, Cmn_Icon_01 gives 03_UI_Assets/Cmn/Cmn_Icon_01, and a
	/// name without an underscore sits directly under 03_UI_Assets/.
	/// </summary>
	static private string getAssetPath( string asset_name ){
		string ret = UI_ASSETS_PATH;
		
		List<string> path_tbl = new List<string>();
		for( int i = 0; i < asset_name.Length; ++i ){
			int last = i;
			i = asset_name.IndexOf('_',i);
			if( i < 0 ){
				int value;
				if( path_tbl.Count > 0 && int.TryParse( asset_name.Substring(last), out value ) ){
					//最後が数字なら最後の要素は不要
					path_tbl.RemoveAt( path_tbl.Count - 1 );
				}
				break;
			}
			
			path_tbl.Add( asset_name.Substring(last,i - last) );
		}
		
		for( int i = 0; i < path_tbl.Count; ++i ){
			ret += (path_tbl[i] + "/");
		}
			
		ret += asset_name;
		
		return ret;
	}
}
