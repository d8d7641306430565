/*
 * Generic singleton base for CSV-backed tables. Subclasses supply a file path in prevLoadCsvData
 * and parse rows into m_datacontainer in loadCsvData. initialize queues the caller's callback and
 * starts at most one asynchronous load, and when the load ends OnInitialize passes the single
 * result to every queued callback. Together, m_initialized and m_loading decide whether a call
 * answers at once, waits, or starts a load.
 */
using System.Collections.Generic;
using UnityEngine;
using scene;

public class DataContainerBase<TClass, TData> : TSingleton<TClass>
	where TClass : class, new()
{
	//使用フラグ
	protected bool m_initialized = false; 
	protected bool m_loading = false; 

	protected bool m_add_scene_event = false;
	public  bool scene_change_clear { get; set;}

	//コンテナ
	protected List<TData> m_datacontainer = new List<TData>();
    public List<TData> datacontainer { get { return m_datacontainer; } }

	//イベント登録
	protected event System.Action<bool> m_initialize_end_call;
	public bool initialized{ get{ return(m_initialized);}}

	public virtual bool initialize(System.Action<bool> initialize_end_call = null )
	{
		//初期化済み
		if( m_initialized == true )
		{
			if( initialize_end_call != null )
				initialize_end_call(true);

			return true;
		}

		if ( ( initialize_end_call != null ) )
			m_initialize_end_call += initialize_end_call;

		//読み込み中
		if ( m_loading )
		{
			// A load is already in flight, and the callback just queued will fire when it ends.
			return true;
		}

		prevLoadCsvData();

		// Returns true in every case, so callers learn of success only through the callback.
		return true;
	}

	public virtual void release()
	{
		clear();

		if ( m_add_scene_event ) 
		{
			SimpleSceneMgr.Instance.rendition_end_callback -= OnSceneChange;
			m_add_scene_event = false;
		}

		TSingleton<TClass>.delete();
	}

	public virtual void clear()
	{
		m_initialized = false;
		m_datacontainer.Clear();
	}

	//hereをoverrideしてランダム読み込み処理
	protected virtual void prevLoadCsvData()
	{

	}

	protected void prevLoadCsvData(string csv_file_path, System.Action end_cb = null)
	{
		m_loading = true;
		ServiceLocator<Loader>.Instance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Other, csv_file_path,
			                                         csv_file_path, (UnityEngine.Object obj, string path) => {
			// Reset before the outcome is checked, so after a failure a later initialize starts a
			// new load.
			m_loading = false;
			if (obj == null)
			{
				OnInitialize(false);
				return;
			}

			if (! loadCsvData( obj as TextAsset,  csv_file_path))
			{
				OnInitialize(false);
				return;
			}

			// When end_cb is given, the container is not marked initialized and no callbacks fire;
			// end_cb is responsible for finishing the load.
			if(end_cb == null){
				// CSVファイルの読み込みフラグを初期化
				m_initialized = true;
				if (!m_add_scene_event)
				{
					// Hooked once per singleton. release is what removes the hook.
					SimpleSceneMgr.Instance.rendition_end_callback += OnSceneChange;
					m_add_scene_event = true;
				}

				OnInitialize(true);					
			}else{
				end_cb();
			}

		});
	}

	/*
	 *	@brief  メモリ上のファイルを解析する際に使用する. (csvData生成直後)
	 *			データが多くなるようならoverrideして複数フレームによる処理分散で対応する事も検討
	 */
	protected virtual bool loadCsvData( TextAsset textAsset, string file_path )
	{
		return true;
	}

	protected void OnInitialize(bool ret)
	{
		// Empties the queue then fires once, so each callback sees one result.
		if(m_initialize_end_call != null)
		{
			System.Action<bool> calls = m_initialize_end_call;
			m_initialize_end_call = null;
			calls(ret);
		}
	}

	protected virtual void OnSceneChange()
	{
	}

}
