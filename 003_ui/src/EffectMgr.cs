/*
 * Reads a CSV table of timed key events for each effect asset, then spawns 2D and 3D effect
 * prefabs and fits each one with auto-destroy and key-event components. initialize fills the table
 * inside the loader's callback, so effects created before it reports true get no key events.
 * Effects registered for proxy update are paused and then advanced by update with the real elapsed
 * time, instead of playing on their own. It also points the zenderiaFXManager delegates at the
 * loader and texture manager for effect binaries and textures. The Async create methods simply
 * call the synchronous ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using weltador;

public sealed class EffectMgr : TSingleton<EffectMgr> {

	/// <summary>
	/// Stays false from the start of initialize until the CSV has been parsed and the manager
	/// delegates are set.
	/// </summary>
	private bool m_is_initialize = false;
	/// <summary>
	/// One CSV row per asset: a loop time and the events in the order they appear in that row.
	/// </summary>
	private class KeyEventData {
		public float loop_time = 0f;
		public List<KeyEvent> keyevent_list = new List<KeyEvent>();
	}
	/// <summary>
	/// An effect that is advanced by hand, with the time it has accumulated since registration.
	/// </summary>
	private class ProxyUpdate {
		public GameObject	obj = null;
		public float		current_time = 0f;
	}
	/// <summary>
	/// Keyed by asset name; each name must appear in only one CSV row, because Dictionary.Add
	/// throws on a repeated key.
	/// </summary>
	private Dictionary<string, KeyEventData>	m_keyeventdata_list = new Dictionary<string, KeyEventData>();
	private List<ProxyUpdate>					m_proxyupdate_list = new List<ProxyUpdate>();
	/// <summary>
	/// getAssetPath appends subfolders taken from the asset name, and then the name itself, to this
	/// root.
	/// </summary>
	static readonly string	EFFECT_ASSETS_PATH = "Resources/04_Effect_Assets/Prefab/";
	static readonly string	EFFECT_KEYEVENT_CSV_FILE_PATH = "effect/effect_keyevent.csv";

	//----------------------------------------------------------------------
	//アクセサ
	public	bool	is_load_async	{ get { return false; } }
	public	bool	is_initialize	{ get { return m_is_initialize; } }

	//----------------------------------------------------------------------
	//メソッド
	public void initialize( Action<bool> end_callback ) {
		// Clearing before the load starts means a second initialize does not keep old rows, and
		// creations made during the load find no key events.
		m_is_initialize = false;
		release();

		// end_callback gets false if the loaded object is not a TextAsset, and true once parsing
		// and delegate setup are done.
		ServiceLocator<Loader>.getInstance.getFileAsync(
			EFFECT_KEYEVENT_CSV_FILE_PATH,
			delegate( UnityEngine.Object text_obj, string path ) {
				TextAsset text_asset = text_obj as TextAsset;
				if( text_asset == null ) {
					Dbg.LogError( "EffectMgr::initialize: not found effect keyevent csv data!! file_name=" + path );
					if( end_callback != null ) {
						end_callback( false );
					}
					return;
				}
				CSV csv = new CSV();
				csv.setData( text_asset, ',' );
				// Row layout: asset name, loop time, then repeated groups of event time, event
				// type name and one integer parameter.
				while( csv.isLineEnd() == false ) {
					string key_name = csv.popString( string.Empty );
					// Blank names and rows starting with '#' are skipped; the || short-circuits,
					// so key_name[0] is only read when the name is not empty.
					if( key_name.CompareTo( string.Empty ) == 0	||
						key_name[0] == '#' ) {
						csv.nextLine();
						continue;
					}
					KeyEventData key_event = new KeyEventData();
					key_event.loop_time = csv.popFloat( 0f );
					// The inner loop ends at the end of the row, or as soon as the next field is
					// empty, so trailing empty cells add no zero-time events.
					while( csv.isParamEnd() == false ) {
						string param_name = csv.getString( string.Empty );
						if( string.IsNullOrEmpty( param_name ) ) {
							break;
						}
						KeyEvent event_data = new KeyEvent();
						event_data.time = csv.popFloat( 0f );
						// Type names that match neither SE_PLAY nor SE_STOP fall back to SE_PLAY.
						event_data.type = convKeyEventType( csv.popString( string.Empty ) );
						event_data.param_list.Add( csv.popInt( 0 ) );
						key_event.keyevent_list.Add( event_data );
					}
					m_keyeventdata_list.Add( key_name, key_event );
					csv.nextLine();
				}

				// The manager is cleared and given its delegates only after the table is built,
				// just before the ready flag is set.
				zenderiaFXManager.Clear();
				zenderiaFXManager.GetBinaryDataDelegate	= onGetBinaryData;
				zenderiaFXManager.ResourceLoadDelegate	= onResourceLoad;
				zenderiaFXManager.EnableLog				= false;

				m_is_initialize = true;

				if( end_callback != null ) {
					end_callback( true );
				}
				return;
			},
			null,	//param
			false	//tmp_cache_enable
		);
	}
	public void release() {
		m_keyeventdata_list.Clear();
		m_proxyupdate_list.Clear();
	}
	public void update( float elapsed_time, float real_elapsed_time ) {
		int i = 0;
		// A manual index is used so that RemoveAt does not skip entries: with [A, B destroyed, C],
		// B is removed at i=1 and C, now at index 1, is handled in the same pass.
		while( i < m_proxyupdate_list.Count ) {
			ProxyUpdate update = m_proxyupdate_list[i];
			// updateFx returns false only when the object is null, which includes destroyed Unity
			// objects, so destroyed effects leave the list here.
			if( updateFx( update.obj, update.current_time, real_elapsed_time ) == false ) {
				m_proxyupdate_list.RemoveAt(i);
				continue;
			}
			// The time passed in is the total before this frame and is advanced afterwards, so on
			// the first frame ct is 0 and the particles are simulated to t.
			update.current_time += real_elapsed_time;
			++i;
		}
	}
	/// <summary>
	/// A failed creation gives null both to the callback and to the caller; on success the callback
	/// runs before the method returns.
	/// </summary>
	public GameObject create2D( string asset_name, Global.ANCHOR base_anchor, Global.LAYER layer = Global.LAYER.FX_TOP, float time = 0f, Action<GameObject> on_loaded_effect = null ) {
		GameObject temp = GameObjectMgr.create_ef_2D( asset_name, getAssetPath( asset_name ), base_anchor, layer );
		if (temp == null) {
			if( on_loaded_effect != null ) {
				on_loaded_effect(null);
			}
			return null;
		}

		// Attachment happens only on success, so temp is never null here.
		creationAfterProcess( ref temp, time, asset_name );

		if( on_loaded_effect != null ) {
			on_loaded_effect( temp );
		}
		return temp;
	}

	/// <summary>
	/// Despite its name, this creates the effect synchronously, and the callback runs before it
	/// returns.
	/// </summary>
	public GameObject create2DAsync( string asset_name, Global.ANCHOR base_anchor, Global.LAYER layer = Global.LAYER.FX_TOP, float time = 0f, Action<GameObject> on_loaded_effect = null ) {
		return create2D( asset_name, base_anchor, layer, time, on_loaded_effect );
	}

	public GameObject create2D( string asset_name, Vector3 pos, Quaternion rot, Global.ANCHOR base_anchor, Global.LAYER layer = Global.LAYER.FX_TOP, float time = 0f, Action<GameObject> on_loaded_effect = null ) {
		GameObject temp = GameObjectMgr.create_ef_2D( asset_name, getAssetPath( asset_name ), pos, rot, base_anchor, layer );
		if (temp == null) {
			if( on_loaded_effect != null ) {
				on_loaded_effect(null);
			}
			return null;
		}

		creationAfterProcess( ref temp, time, asset_name );

		if( on_loaded_effect != null ) {
			on_loaded_effect( temp );
		}
		return temp;
	}

	public GameObject create2DAsync( string asset_name, Vector3 pos, Quaternion rot, Global.ANCHOR base_anchor, Global.LAYER layer = Global.LAYER.FX_TOP, float time = 0f, Action<GameObject> on_loaded_effect = null ) {
		return create2D( asset_name, pos, rot, base_anchor, layer, time, on_loaded_effect );
	}

	public GameObject create2D( string asset_name, Transform parent, float time = 0f, Action<GameObject> on_loaded_effect = null ) {
		GameObject temp = GameObjectMgr.create_ef_2D( asset_name, getAssetPath( asset_name ), parent );
		if (temp == null) {
			if( on_loaded_effect != null ) {
				on_loaded_effect(null);
			}
			return null;
		}

		creationAfterProcess( ref temp, time, asset_name );

		if( on_loaded_effect != null ) {
			on_loaded_effect( temp );
		}
		return temp;
	}

	public GameObject create2DAsync( string asset_name, Transform parent, float time = 0f, Action<GameObject> on_loaded_effect = null ) {
		return create2D( asset_name, parent, time, on_loaded_effect );
	}

	public GameObject create2D( string asset_name, Vector3 pos, Quaternion rot, Transform parent, float time = 0f, Action<GameObject> on_loaded_effect = null ) {
		GameObject temp = GameObjectMgr.create_ef_2D( asset_name, getAssetPath( asset_name ), pos, rot, parent );
		if (temp == null) {
			if( on_loaded_effect != null ) {
				on_loaded_effect(null);
			}
			return null;
		}

		creationAfterProcess( ref temp, time, asset_name );

		if( on_loaded_effect != null ) {
			on_loaded_effect( temp );
		}
		return temp;
	}

	public GameObject create2DAsync( string asset_name, Vector3 pos, Quaternion rot, Transform parent, float time = 0f, Action<GameObject> on_loaded_effect = null ) {
		return create2D( asset_name, pos, rot, parent, time, on_loaded_effect );
	}

	/// <summary>
	/// Same flow as create2D, but the object is built by the 3D creator under the given parent.
	/// </summary>
	public GameObject create3D( string asset_name, Transform parent, float time = 0f, Action<GameObject> on_loaded_effect = null ) {
		GameObject temp = GameObjectMgr.create_ef_3D( asset_name, getAssetPath( asset_name ), parent );
		if (temp == null) {
			if( on_loaded_effect != null ) {
				on_loaded_effect(null);
			}
			return null;
		}

		creationAfterProcess( ref temp, time, asset_name );

		if( on_loaded_effect != null ) {
			on_loaded_effect( temp );
		}
		return temp;
	}

	public GameObject create3DAsync( string asset_name, Transform parent, float time = 0f, Action<GameObject> on_loaded_effect = null ) {
		return create3D( asset_name, parent, time, on_loaded_effect );
	}

	public GameObject create3D( string asset_name, Vector3 pos, Quaternion rot, Transform parent, float time = 0f, Action<GameObject> on_loaded_effect = null ) {
		GameObject temp = GameObjectMgr.create_ef_3D( asset_name, getAssetPath( asset_name ), pos, rot, parent );
		if (temp == null) {
			if( on_loaded_effect != null ) {
				on_loaded_effect(null);
			}
			return null;
		}

		creationAfterProcess( ref temp, time, asset_name );

		if( on_loaded_effect != null ) {
			on_loaded_effect( temp );
		}
		return temp;
	}

	public GameObject create3DAsync( string asset_name, Vector3 pos, Quaternion rot, Transform parent, float time = 0f, Action<GameObject> on_loaded_effect = null ) {
		return create3D( asset_name, pos, rot, parent, time, on_loaded_effect );
	}

	/// <summary>
	/// Both components are added to the root object, with auto-destroy first and key events second.
	/// </summary>
	private void creationAfterProcess( ref GameObject effect, float time, string asset_name ) {
		addAutoDestroyInspector( ref effect, time );
		addKeyEventInspector( ref effect, asset_name );
	}

	//----------------------------
	//プロクシアップデートの設定
	public void registProxyUpdate( GameObject eff ) {
		if( eff == null ) {
			return;
		}
		// The whole hierarchy is paused so that only update moves it forward. Nothing checks for
		// an existing entry, so registering the same object twice gives two entries.
		pauseFx( eff, true );

		ProxyUpdate proxy_update = new ProxyUpdate();
		proxy_update.obj = eff;
		proxy_update.current_time = 0f;

		m_proxyupdate_list.Add( proxy_update );
	}
	public void removeProxyUpdate( GameObject eff ) {
		if( eff == null ) {
			return;
		}
		for( int i = 0; i < m_proxyupdate_list.Count; ++i ) {
			if( m_proxyupdate_list[i].obj == eff ) {
				// Only the first matching entry is resumed and removed.
				pauseFx( eff, false );
				m_proxyupdate_list.RemoveAt( i );
				break;
			}
		}
	}

	private KeyEvent.TYPE convKeyEventType( string key_name ) {
		if( key_name.CompareTo( "SE_PLAY" ) == 0 ) {
			return KeyEvent.TYPE.SE_PLAY;
		}
		if( key_name.CompareTo( "SE_STOP" ) == 0 ) {
			return KeyEvent.TYPE.SE_STOP;
		}
		return	KeyEvent.TYPE.SE_PLAY;
	}

	//自動破棄登録
	private void addAutoDestroyInspector( ref GameObject obj, float time ) {
		// A prefab that already has an AutoDestroyInspector is left unchanged. Otherwise a
		// positive time adds one with that lifetime; a time of zero or less adds one without a
		// time, and only when particle systems are present.
		AutoDestroyInspector[] inspector = obj.GetComponentsInChildren<AutoDestroyInspector>();
		if( inspector.Length <= 0 ) {
			inspector = obj.GetComponents<AutoDestroyInspector>();
		}
		if( inspector.Length <= 0 ) {
			//時間が指定されたら
			if( time > 0.0f ) {
				AutoDestroyInspector destroy_sp = obj.AddComponent<AutoDestroyInspector>();
				if( destroy_sp != null ) {
					destroy_sp.time = time;
				}
			}
			//パーティクルがついてるなら
			else {
				ParticleSystem[] particle = obj.GetComponentsInChildren<ParticleSystem>();
				if( particle.Length <= 0 ) {
					particle = obj.GetComponents<ParticleSystem>();
				}
				if( particle.Length > 0 ) {
					obj.AddComponent<AutoDestroyInspector>();
				}
			}
		}
	}

	//キーイベント登録
	private void addKeyEventInspector( ref GameObject obj, string asset_name ) {
		// Assets with no CSV row, or a row with no events, get no KeyEventInspector.
		if( !m_keyeventdata_list.ContainsKey( asset_name ) ) {
			return;
		}
		KeyEventData key_event = m_keyeventdata_list[asset_name];
		if( key_event.keyevent_list.Count <= 0 ) {
			return;
		}
		KeyEventInspector key_event_inspector = obj.AddComponent<KeyEventInspector>();
		key_event_inspector.setLoopTime( key_event.loop_time );
		for( int i = 0; i < key_event.keyevent_list.Count; ++i ) {
			key_event_inspector.addKeyEvent( key_event.keyevent_list[i] );
		}
	}

	//リソース取得用のパスを作成
	private string getAssetPath( string asset_name ) {
		if(	string.IsNullOrEmpty(asset_name) ) {
			return string.Empty;
		};

		// Segments between underscores, after the first three characters, become folders. The last
		// segment never does, and if that last part is an integer the segment before it is dropped
		// as well. For example, "ef_fire_big_01" collects fire and big, drops big because "01"
		// parses, and gives ".../Prefab/fire/ef_fire_big_01"; "ef_fire_big" gives
		// ".../Prefab/fire/ef_fire_big".
		string path = EFFECT_ASSETS_PATH;
		List<string> temp = new List<string>();
		//「ef_XXX」という形を取っている前提
		for( int i = 3; i < asset_name.Length; ++i ) {
			int sta = i;
			i = asset_name.IndexOf( '_', i );
			if( i < 0 ) {
				//タグの後にまた数字があるならなかったことに
				int temp_num = -1;
				if( temp.Count > 0 && int.TryParse( asset_name.Substring( sta ), out temp_num ) ) {
					temp.RemoveAt(temp.Count-1);
				}
				break;
			}
			temp.Add( asset_name.Substring( sta, ( i - sta ) ) );
		}

		for( int i = 0; i < temp.Count; ++i ) {
			path = path + temp[i] + "/";
		}
		path += asset_name;

		return path;
	}

    //エフェクトアップデート
    private bool updateFx( GameObject eff, float ct, float t ) {
		if( eff == null ) {
			return false;
		}

		// Children are updated first by recursion; their return values are ignored, so only a null
		// root reports failure.
		for( int i = 0; i < eff.transform.childCount; ++i ) {
			updateFx( eff.transform.GetChild( i ).gameObject, ct, t );
		}
		ParticleSystem p_sys = eff.GetComponent<ParticleSystem>();
		if( p_sys != null ) {
			// With its default arguments, Simulate restarts the system and fast-forwards to the
			// total time ct+t, so the particle state is rebuilt from absolute time each frame
			// instead of stepped. Key events and auto-destroy get only the delta t.
			p_sys.time = ct + t;
			p_sys.Simulate( ct + t );
		}
		KeyEventInspector key_event = eff.GetComponent<KeyEventInspector>();
		if( key_event != null ) {
			key_event.update( t );
		}
		AutoDestroyInspector auto_destroy = eff.GetComponent<AutoDestroyInspector>();
		if( auto_destroy != null ) {
			auto_destroy.update( t );
		}
		return true;
	}

	/// <summary>
	/// Passing true pauses particles, key events and auto-destroy and switches zenderiaFX to real
	/// time; passing false reverses each of these. The result is true for any non-null object.
	/// </summary>
	private bool pauseFx( GameObject eff, bool b ) {
		if( eff == null ) {
			return false;
		}
		for( int i = 0; i < eff.transform.childCount; ++i ) {
			pauseFx( eff.transform.GetChild( i ).gameObject, b );
		}
		ParticleSystem p_sys = eff.GetComponent<ParticleSystem>();
		if( p_sys != null ) {
			if( b == true ) {
				p_sys.Pause();
			}
			else {
				p_sys.Play();
			}
		}
		zenderiaFX rym_fx = eff.GetComponent<zenderiaFX>();
		if( rym_fx != null ) {
			if( b == true ) {
				rym_fx.UseRealTime = true;
			}
			else {
				rym_fx.UseRealTime = false;
			}
		}
		KeyEventInspector key_event = eff.GetComponent<KeyEventInspector>();
		if( key_event != null ) {
			key_event.pause( b );
		}
		AutoDestroyInspector auto_destroy = eff.GetComponent<AutoDestroyInspector>();
		if( auto_destroy != null ) {
			auto_destroy.pause( b );
		}
		return true;
	}

	#region エフェクトアセット読み込み関連
	private TextAsset onGetBinaryData( string binary_name ) {
		TextAsset _fx_binary = null;
		// The result is whatever the callback has stored by the time getFileEffect returns; if the
		// loader has not called back by then, null is returned.
		ServiceLocator<Loader>.Instance.getFileEffect(
			AssetBundleDef.RESOURCE_TYPE.TextAsset,
			binary_name,
			binary_name,
			delegate( UnityEngine.Object obj, string path ) {
				_fx_binary = obj as TextAsset;
				return;
			}
		);

		return _fx_binary;
	}

	private void onResourceLoad( zenderiaFX.ResourceLoadWork work ) {
		// A null fx returns without signalling completion.
		if( work.fx == null ) { return; }

		var texture_names = work.fx.GetTextureNames();
		if( texture_names == null || texture_names.Length == 0 ) {
			// With no texture names there is nothing to load, so completion is signalled at once.
			OnEndedEffectResourcesLoad( work );
			return;
		}

		// Each name is paired with its index so that each loaded texture goes into the matching
		// slot of work.textures.
		var loading_list = texture_names.Select( ( name, idx ) => new { name = name, idx = idx } );
		foreach( var tex_info in loading_list ) {
			int idx = tex_info.idx;

			if( !string.IsNullOrEmpty( tex_info.name ) ) {
				work.textures[idx] = TextureMgr.load_EffectImage( tex_info.name );
			}
			else {
				work.textures[idx] = null;
			}
		}

		OnEndedEffectResourcesLoad( work );
	}

	private void OnEndedEffectResourcesLoad( zenderiaFX.ResourceLoadWork fx_work ) {
		// Only logs when the effect has gone during loading, and never calls ResourceLoadComplete
		// on a null effect.
		if( fx_work.fx == null ) {
			Dbg.LogError( "エフェクトリソース読み込み中に、エフェクトが削除されている" );
			return;
		}
		fx_work.fx.ResourceLoadComplete();
	}
	#endregion
}
