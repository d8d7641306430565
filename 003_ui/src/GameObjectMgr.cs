/*
 * Static helpers that load a prefab or effect asset through the Loader service, clone it with
 * Object.Instantiate and place the clone under an anchor object or a given Transform. The
 * synchronous create functions read the clone from the load callback right after the load call, so
 * they return null (and log an error) unless the callback has already run by then. The async
 * functions wrap the caller's callback so the clone is first parented, then has its atlas settings
 * run, and only then is handed over. Every placement path keeps the object's local scale across
 * the reparenting.
 */
using UnityEngine;

public class GameObjectMgr
{
	//--------------------------------------------------
	// オブジェクトの位置/回転を設定する

	/**
	 * オブジェクトの位置/回転を設定する(基準のTransformを指定する場合)
	 * base_anchor : 基準位置
	 * */
	public static void setTransform( ref GameObject obj, Global.ANCHOR base_anchor, Global.LAYER layer=Global.LAYER.N, bool is_offset=true )
	{
		// A null object is a silent no-op, so a failed _create flows through the
		// create2D/create_ef_2D callers and they simply return null.
		if( null == obj) return;

		GameObject anchor = Global.getAnchor( base_anchor );
		// If the anchor can't be found the object is left where it was, unparented, with no error
		// logged.
		if( null == anchor ) return;

		if( is_offset )
		{
			// オフセット値を残して位置を設定
			Vector3		org_pos = obj.transform.localPosition;
			// Assigning Transform.parent keeps the world pose by default, which rewrites the local
			// values; capturing them first lets the prefab's authored local offset survive the
			// move under the anchor.
			Quaternion	org_rot = obj.transform.localRotation;
			Vector3		org_scale = obj.transform.localScale;
			// Only depth is overridden: a prefab authored at local (10, -5, 3) ends up at (10, -5,
			// getLayerZ(layer)) under the anchor.
			org_pos.z = Global.getLayerZ( layer );
			obj.transform.parent = anchor.transform;
			obj.transform.localPosition = org_pos;
			obj.transform.localRotation = org_rot;
			obj.transform.localScale = org_scale;
		}
		else
		{
			// 元の位置を無視してセット
			Vector3 org_scale = obj.transform.localScale;
			// Here the local values are not captured, so after reparenting x and y are whatever
			// keeps the old world position relative to the anchor, and rotation keeps Unity's
			// recomputed value; only z is forced to the layer depth.
			obj.transform.parent = anchor.transform;
			obj.transform.localPosition = new Vector3( obj.transform.localPosition.x, obj.transform.localPosition.y, Global.getLayerZ( layer ) );
			// Scale is still restored so the anchor's own scale doesn't shrink or grow the object.
			obj.transform.localScale = org_scale;
		}
	}
	/**
	 * オブジェクトの位置/回転を設定する(指定した位置/回転で配置したい場合)
	 * pos,rot : 指定位置、回転
	 * base_anchor : 基準位置
	 * */
	public static void setTransform( ref GameObject obj, Vector3 pos, Quaternion rot, Global.ANCHOR base_anchor, Global.LAYER layer=Global.LAYER.N )
	{
		if( null == obj) return;
		
		GameObject anchor = Global.getAnchor( base_anchor );
		if( null == anchor ) return;

		Vector3 org_scale = obj.transform.localScale;
		// pos is a by-value struct copy, so the caller's vector is not changed by forcing the
		// layer depth into z.
		pos.z = Global.getLayerZ( layer );
		obj.transform.parent = anchor.transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = rot;
		obj.transform.localScale = org_scale;
	}
	/**
	 * オブジェクトの位置/回転を設定する(親を指定する場合)
	 * parent : 親
	 * */
	public static void setTransform( ref GameObject obj, Transform parent, bool is_offset=true, bool is_scale=true )
	{
		// With a null parent the object is moved to the scene root, since Transform.parent accepts
		// null.
		if( null == obj) return;

		Vector3		org_pos = obj.transform.localPosition;
		Quaternion	org_rot = obj.transform.localRotation;
		Vector3		org_scale = obj.transform.localScale;
		// Scale and pose are captured before this assignment because it recomputes them to
		// preserve the world pose.
		obj.transform.parent = parent;
		// With is_offset false the world-preserving local position and rotation from the reparent
		// are kept as they are.
		if( is_offset )
		{
			// オフセット値を残して位置を設定
			obj.transform.localPosition = org_pos;
			obj.transform.localRotation = org_rot;
		}
		if( is_scale ){
			// With is_scale false the scale recomputed by the reparent is kept, so the world size
			// stays the same.
			obj.transform.localScale = org_scale;
		}
	}
	/**
	 * オブジェクトの位置/回転を設定する(位置/回転を指定し、親を指定する場合)
	 * pos,rot : 指定位置、回転
	 * parent : 親
	 * */
	public static void setTransform( ref GameObject obj, Vector3 pos, Quaternion rot, Transform parent )
	{
		if( null == obj) return;

		// Unlike the anchor overloads, pos is applied as given here and no layer depth is forced
		// into z.
		Vector3 org_scale = obj.transform.localScale;
		obj.transform.parent = parent;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = rot;
		obj.transform.localScale = org_scale;
	}

	//--------------------------------------------------
	// ゲームオブジェクトを生成する

	public static GameObject create( string asset_name, string asset_path )
	{
		// The clone is returned without a parent, at the transform it was instantiated with.
		return _create( asset_name, asset_path );
	}

	public static GameObject create2D( string asset_name, string asset_path, Global.ANCHOR base_anchor, Global.LAYER layer= Global.LAYER.N )
	{
		GameObject obj = _create( asset_name, asset_path );
		// is_offset defaults to true here, so the prefab's own local x/y offset and rotation are
		// kept under the anchor.
		setTransform( ref obj, base_anchor, layer );
		return obj;
	}
	
	public static GameObject create2D( string asset_name, string asset_path, Vector3 pos, Quaternion rot, Global.ANCHOR base_anchor, Global.LAYER layer= Global.LAYER.N )
	{
		GameObject obj = _create( asset_name, asset_path );
		setTransform( ref obj, pos, rot, base_anchor, layer );
		return obj;
	}
	
	public static GameObject create2D( string asset_name, string asset_path, Transform parent )
	{
		GameObject obj = _create( asset_name, asset_path );
		setTransform( ref obj, parent );
		return obj;
	}
	
	public static GameObject create2D( string asset_name, string asset_path, Vector3 pos, Quaternion rot, Transform parent )
	{
		GameObject obj = _create( asset_name, asset_path );
		setTransform( ref obj, pos, rot, parent );
		return obj;
	}

	/// <summary>
	/// Same steps as the create2D overload with a parent; the 2D/3D split only changes the name.
	/// </summary>
	public static GameObject create3D( string asset_name, string asset_path, Transform parent )
	{
		GameObject obj = _create( asset_name, asset_path );
		setTransform( ref obj, parent );
		return obj;
	}
	
	public static GameObject create3D( string asset_name, string asset_path, Vector3 pos, Quaternion rot, Transform parent )
	{
		GameObject obj = _create( asset_name, asset_path );
		setTransform( ref obj, pos, rot, parent );
		return obj;
	}

	//---------------------------------------------------
	// エフェクトオブジェクトを生成する

	public static GameObject create_ef( string asset_name, string asset_path )
	{
		// Same as create but loads through the effect path of the Loader.
		return _create_ef( asset_name, asset_path );
	}
	
	public static GameObject create_ef_2D( string asset_name, string asset_path, Global.ANCHOR base_anchor, Global.LAYER layer= Global.LAYER.N )
	{
		GameObject obj = _create_ef( asset_name, asset_path );
		setTransform( ref obj, base_anchor, layer );
		return obj;
	}
	
	public static GameObject create_ef_2D( string asset_name, string asset_path, Vector3 pos, Quaternion rot, Global.ANCHOR base_anchor, Global.LAYER layer= Global.LAYER.N )
	{
		GameObject obj = _create_ef( asset_name, asset_path );
		setTransform( ref obj, pos, rot, base_anchor, layer );
		return obj;
	}
	
	public static GameObject create_ef_2D( string asset_name, string asset_path, Transform parent )
	{
		GameObject obj = _create_ef( asset_name, asset_path );
		setTransform( ref obj, parent );
		return obj;
	}
	
	public static GameObject create_ef_2D( string asset_name, string asset_path, Vector3 pos, Quaternion rot, Transform parent )
	{
		GameObject obj = _create_ef( asset_name, asset_path );
		setTransform( ref obj, pos, rot, parent );
		return obj;
	}
	
	public static GameObject create_ef_3D( string asset_name, string asset_path, Transform parent )
	{
		GameObject obj = _create_ef( asset_name, asset_path );
		setTransform( ref obj, parent );
		return obj;
	}
	
	public static GameObject create_ef_3D( string asset_name, string asset_path, Vector3 pos, Quaternion rot, Transform parent )
	{
		GameObject obj = _create_ef( asset_name, asset_path );
		setTransform( ref obj, pos, rot, parent );
		return obj;
	}

	//---------------------------------------------------
	// ゲームオブジェクトを非同期生成する

	public static System.WeakReference create2DAsync( string asset_name, string asset_path, Global.ANCHOR base_anchor, Global.LAYER layer, System.Action<GameObject> on_create_func, object obj, AssetBundleDef.RESOURCE_TYPE type = AssetBundleDef.RESOURCE_TYPE.GameObject )
	{
		// The wrapper runs placement, then the atlas setup, then the caller's callback, so the
		// callback always sees a parented object whose atlas has been applied.
		return _createAsync( asset_name, asset_path,
		//                 ----------------------------
		                     delegate(GameObject game_obj)
		//                 ----------------------------
							{
								// When the load failed game_obj is null; setTransform and
								// runAtlasSetting both return early and the caller's callback
								// still receives null.
								setTransform( ref game_obj, base_anchor, layer );
								runAtlasSetting( game_obj );
								if( on_create_func != null ){
									on_create_func( game_obj );
								}
							},
		//                 ----------------------------
							obj,
							type
		                   );
	}
	
	public static System.WeakReference create2DAsync( string asset_name, string asset_path, Vector3 pos, Quaternion rot, Global.ANCHOR base_anchor, Global.LAYER layer, System.Action<GameObject> on_create_func, object obj, AssetBundleDef.RESOURCE_TYPE type = AssetBundleDef.RESOURCE_TYPE.GameObject )
	{
		return _createAsync( asset_name, asset_path,
		//                 ----------------------------
							delegate(GameObject game_obj)
		//                 ----------------------------
							{
								// pos, rot and the anchor are captured by the closure and used at
								// the time the load finishes, not when this call is made.
								setTransform( ref game_obj, pos, rot, base_anchor, layer );
								runAtlasSetting( game_obj );
								if( on_create_func != null ){
									on_create_func( game_obj );
								}
							},
		//                 ----------------------------
							obj,
							type
		);
	}
	
	public static System.WeakReference create2DAsync( string asset_name, string asset_path, Transform parent, System.Action<GameObject> on_create_func, object obj, AssetBundleDef.RESOURCE_TYPE type = AssetBundleDef.RESOURCE_TYPE.GameObject )
	{
		return _createAsync( asset_name, asset_path,
		//                 ----------------------------
							delegate(GameObject game_obj)
		//                 ----------------------------
							{
								// Uses the parent overload with its defaults, keeping the prefab's
								// local offset, rotation and scale.
								setTransform( ref game_obj, parent );
								runAtlasSetting( game_obj );
								if( on_create_func != null ){
									on_create_func( game_obj );
								}
							},
		//                 ----------------------------
							obj,
							type
		                   );
	}
	
	public static System.WeakReference create2DAsync( string asset_name, string asset_path, Vector3 pos, Quaternion rot, Transform parent, System.Action<GameObject> on_create_func, object obj, AssetBundleDef.RESOURCE_TYPE type = AssetBundleDef.RESOURCE_TYPE.GameObject )
	{
		return _createAsync( asset_name, asset_path,
		//                 ----------------------------
							delegate(GameObject game_obj)
		//                 ----------------------------
							{
								// The given pos and rot replace the prefab's local pose, and only
								// its scale is kept.
								setTransform( ref game_obj, pos, rot, parent );
								runAtlasSetting( game_obj );
								if( on_create_func != null ){
									on_create_func( game_obj );
								}
							},
		//                 ----------------------------
							obj,
							type
		                   );
	}
	
	public static System.WeakReference create3DAsync( string asset_name, string asset_path, Transform parent, System.Action<GameObject> on_create_func, object obj, AssetBundleDef.RESOURCE_TYPE type = AssetBundleDef.RESOURCE_TYPE.GameObject )
	{
		return _createAsync( asset_name, asset_path,
		//                 ----------------------------
							delegate(GameObject game_obj)
		//                 ----------------------------
							{
								// Same steps as the 2D overload with a parent; only the name
								// differs.
								setTransform( ref game_obj, parent );
								runAtlasSetting( game_obj );
								if( on_create_func != null ){
									on_create_func( game_obj );
								}
							},
		//                 ----------------------------
							obj,
							type
		                   );
	}
	
	public static System.WeakReference create3DAsync( string asset_name, string asset_path, Vector3 pos, Quaternion rot, Transform parent, System.Action<GameObject> on_create_func, object obj, AssetBundleDef.RESOURCE_TYPE type = AssetBundleDef.RESOURCE_TYPE.GameObject )
	{
		return _createAsync( asset_name, asset_path,
		//                 ----------------------------
							delegate(GameObject game_obj)
		//                 ----------------------------
							{
								// Same as the 2D overload that takes a position and a parent.
								setTransform( ref game_obj, pos, rot, parent );
								runAtlasSetting( game_obj );
								if( on_create_func != null ){
									on_create_func( game_obj );
								}
							},
		//                 ----------------------------
							obj,
							type
		                   );
	}

	//---------------------------------------------------
	// ゲームオブジェクトの生成

	private static GameObject _create( string asset_name, string asset_path )
	{
		// Both asset_name and asset_path must be non-empty; either check failing logs and returns
		// null without calling the Loader.
		if( string.IsNullOrEmpty( asset_name ) ){ Dbg.LogError( "GameObjectMgr._create : load asset error! null asset name" ); return null; }
		if( string.IsNullOrEmpty( asset_path ) ){ Dbg.LogError( "GameObjectMgr._create : load asset error! null asset path" ); return null; }

		GameObject _game_obj = null;

		// _game_obj is written only inside the callback, so its value after this call depends on
		// the callback having run before getFile returns.
		ServiceLocator<Loader>.getInstance.getFile( AssetBundleDef.RESOURCE_TYPE.GameObject,
		//      ----------------------------
		                                            asset_name,
		                                            asset_path,
		//                                          -------------------------
		                                            delegate( Object game_obj, string path )
		//                                          -------------------------
		                                            {
		                                            	// The loaded asset itself is never returned; each
		                                            	// call makes a new clone. The `as` cast gives null
		                                            	// when the loaded object isn't a GameObject, which
		                                            	// then reaches the error below.
		                                            	_game_obj = ( game_obj == null )? null : Object.Instantiate( game_obj ) as GameObject;
													},
		//                                          -------------------------
		                                            false
		                                          );
		
		// This covers a null asset, a failed cast and a callback that has not yet run.
		if( _game_obj == null ){ Dbg.LogError( "GameObjectMgr._create : load asset error! path="+asset_path ); return null; }
		return _game_obj;
	}

	//--------------------------------------------------
	// エフェクトオブジェクトを生成する

	private static GameObject _create_ef( string asset_name, string asset_path )
	{
		if( string.IsNullOrEmpty( asset_name ) ){ Dbg.LogError( "GameObjectMgr._create_ef : load 04_effect_asset error! null asset name" ); return null; }
		// Same argument checks as _create, but with messages that name the effect path.
		if( string.IsNullOrEmpty( asset_path ) ){ Dbg.LogError( "GameObjectMgr._create_ef : load 04_effect_asset error! null asset path" ); return null; }
		
		GameObject _game_obj = null;
		
		// Unlike getFile in _create, getFileEffect is called here without the trailing false
		// argument.
		ServiceLocator<Loader>.getInstance.getFileEffect( AssetBundleDef.RESOURCE_TYPE.GameObject,
		//      ----------------------------
		                                                  asset_name,
		                                                  asset_path,
		//                                                -------------------------
		                                                  delegate( Object game_obj, string path ){ 
				                                          	// As in _create, the clone is made from the loaded
				                                          	// asset, and a null asset leaves _game_obj null.
				                                          	_game_obj = ( game_obj == null )? null : Object.Instantiate( game_obj ) as GameObject;
				                                          }
		);
		
		if( _game_obj == null ){ Dbg.LogError( "GameObjectMgr._create_ef : load 04_effect_asset error! path="+asset_path ); return null; }
		return _game_obj;
	}
	
	//---------------------------------------------------
	// ゲームオブジェクトの非同期生成

	private static System.WeakReference _createAsync( string asset_name, string asset_path, System.Action<GameObject> on_create_func, object obj, AssetBundleDef.RESOURCE_TYPE type = AssetBundleDef.RESOURCE_TYPE.GameObject )
	{
		// On invalid arguments the callback is invoked at once with null, before returning, so
		// callers waiting on it are not left hanging.
		if( string.IsNullOrEmpty( asset_name ) ){ Dbg.LogError( "GameObjectMgr._create : load asset error! null asset name" ); if( on_create_func != null ){ on_create_func(null); } return null; }
		if( string.IsNullOrEmpty( asset_path ) ){ Dbg.LogError( "GameObjectMgr._create : load asset error! null asset path" ); if( on_create_func != null ){ on_create_func(null); } return null; }
		
		// The WeakReference from the Loader is returned as is, and obj is passed straight through
		// to it without being used here.
		return ServiceLocator<Loader>.getInstance.getFileAsync( type,
		//                                                      ----------------------------
		                                                          asset_name,
		                                                          asset_path,
		//                                                        -------------------------
		                                                          delegate( Object game_obj, string path ){
				                                                  	// The clone is made inside the load callback, so a
				                                                  	// failed load gives on_create_func a null instead of
				                                                  	// skipping the call.
				                                                  	if( on_create_func != null ){ on_create_func( ( game_obj == null )? null : Object.Instantiate( game_obj ) as GameObject ); }
				                                                  },
		//                                                        -------------------------
		                                                          obj,
		                                                          false
		                                                        );
	}
	
	//アトラス設定を実行する
	//[注意]GameAssetのprefabからアトラス設定を行わず、更新パッチから来たアセットからアトラスを張っている対策になる
	//[注意]通常対象のGameObjectは非Active状態なので、一時的にActive状態にしてアトラスをロードして元に戻している
	static private void runAtlasSetting(UnityEngine.GameObject obj)
	{
		// Reached with null when an async load failed.
		if(obj==null)
		{
			return;
		}
		// Records the state before the temporary activation so it can be restored at the end.
		bool isActive = true;
		if(obj.activeSelf==false)
		{
			//非Activeで始まっていた場合はロード時にイベントが流れない為生成後URLセットを行う
			isActive = false;
			obj.SetActive(true);
		}
		
		// Only the root object is searched for AtlasSettings; components on child objects are not
		// looked up here.
		ui.common.AtlasSettings atlasSettings = obj.GetComponent<ui.common.AtlasSettings>();
		if (atlasSettings != null)
		{
			// Runs while the object is active, which the note above this method gives as the
			// reason for the temporary SetActive(true).
			atlasSettings.setAtlas(null);
		}
		//Activeがfalseだった場合は元に戻す
		if(isActive==false)
		{
			// An object that was already active is left active.
			obj.SetActive(false);
		}
	}

}
