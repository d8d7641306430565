/*
 * Loads a character model in stages on a short-lived helper object. First the base model prefab is
 * loaded and instantiated. Then its attribute text is loaded, and each [PARTS] row registers a
 * base part and starts a ChrPartsLoader. m_num_loads counts part loads still pending, and
 * m_parsing holds back completion while rows are still being read. When both are clear, the model
 * is reset and the callback gets the instance; any failure passes null instead. The helper
 * destroys itself after reporting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace chr {
  /// <summary>
  /// キャラクターモデル読み込み。
  /// </summary>
  public class ChrModelLoader : MonoBehaviour {

    /// <summary>
    /// モデルタイプ。
    /// 参照 : ChrDefine.cs
    /// </summary>
    [SerializeField]
    private int m_model_type = 0;

    /// <summary>
    /// モデル読み込み後コールバック関数。
    /// </summary>
    /// <param name="model">GameObject.</param>
    public delegate void OnComplete( GameObject model );

    //! コールバック。
    private OnComplete m_callback = null;
    //! ロード数。
    private int m_num_loads = 0;
    //! 属性情報解析中。
    private bool m_parsing = false;

    // ディレクトリ。
    private static readonly string CHR_ASSETS_PATH = "01_Character_Assets/player/";

    /// <summary>
    /// キャラクターモデルを非同期で取得する。
    /// </summary>
    /// <param name="master">親ゲームオブジェクト。</param>
    /// <param name="model_type">モデルタイプ。</param>
    /// <param name="callback">コールバック関数。</param>
    public static void LoadAsync( GameObject master, int model_type, OnComplete callback ) {
      // Each call gets its own helper object, so several loads can run at once without sharing
      // counters.
      Create( master ).LoadAsync( model_type, callback );
    }

    /// <summary>
    /// ローダオブジェクトを作る。
    /// </summary>
    /// <returns>作成したローダ。</returns>
    /// <param name="master">親ゲームオブジェクト。</param>
    private static ChrModelLoader Create( GameObject master ) {

      var go = new GameObject( "ChrModelLoader" );
      var ret = go.AddComponent<ChrModelLoader>();

      // キャラにchildにする。
      if( master != null ) {
        // Placing the helper under master means Unity destroys it along with master.
        go.transform.parent = master.transform;
      }

      return ret;
    }

    /// <summary>
    /// キャラクターモデルを取得する。
    /// </summary>
    /// <param name="model_type">モデルタイプ。</param>
    /// <param name="callback">コールバック関数。</param>
    public bool LoadAsync( int model_type, OnComplete callback ) {

      // コールバック必須。
      if( callback == null ) {
        Debug.LogError( "ChrModelLoader.LoadAsync() > Invalid callback." );
        return false;
      }

      m_model_type = model_type;
      m_callback = callback;
      m_num_loads = 0;
      m_parsing = false;

      // Example: model_type 1203 gives avt 12, mdl 3 and "avt_012/Model/mdl_012_03_000P".
      int avt = model_type / 100;
      int mdl = model_type % 100;

      string url = string.Format( "avt_{0:D3}/Model/mdl_{0:D3}_{1:D2}_000P",
                                  avt, mdl );

      // ベースモデルの読み込み。
      Loader loader = ServiceLocator<Loader>.getInstance;
      loader.getFileAsync( AssetBundleDef.RESOURCE_TYPE.Model,
                           null,
                           CHR_ASSETS_PATH + url,
                          delegate ( UnityEngine.Object data, string path ) {
                            // コールバック定義。

                            // ベースモデルの取得に失敗（通常ありえない）。
                            var resource = data as GameObject;
                            // The error is logged but not returned here. CreateBaseModel then gets
                            // null, returns false, and the callback receives null.
                            if( resource == null ) {
                              Debug.LogError( "ChrModelLoader.LoadAsync() > " + path + " load failed." );
                            }

                            // モデルを生成する。
                            if( !CreateBaseModel( resource ) ) {
                              OnLoadComplete( null );
                              return;
                            }
                          } );

      // True only means the base model request was issued; the outcome comes through the callback.
      return true;
    }

    /// <summary>
    /// ベースモデルインスタンスを作成する。
    /// </summary>
    /// <returns><c>true</c>, if base model was instantiated, <c>false</c> otherwise.</returns>
    /// <param name="resource">リソース。</param>
    private bool CreateBaseModel( GameObject resource ) {

      // リソースがない。
      if( resource == null ) {
        return false;
      }

      // インスタンス生成に失敗した。
      var master = UnityEngine.Object.Instantiate( resource ) as GameObject;
      // If instantiation fails, false is returned and the caller reports null.
      if( master == null ) {
        Debug.LogError( "ChrModelLoader.CreateBaseModel() > Instantiate() failed." );
        return false;
      }

      int avt = m_model_type / 100;
      int mdl = m_model_type % 100;

      // Example: 1203 gives "avt_012/Model/avt_012_03", the attribute text that lists the base
      // parts.
      string url = string.Format( "avt_{0:D3}/Model/avt_{0:D3}_{1:D2}",
                                  avt, mdl );

      // 属性ファイルの読み込み。
      Loader loader = ServiceLocator<Loader>.getInstance;
      loader.getFileAsync( AssetBundleDef.RESOURCE_TYPE.TextAsset,
                           null,
                           CHR_ASSETS_PATH + url,
                           delegate ( UnityEngine.Object data, string path ) {
                             // コールバック定義。

                             var source = data as TextAsset;
                             // Part file names in the attribute text are relative to the directory
                             // two levels above this file.
                             string base_path = GetBasePath( path );

                             // 属性情報ファイルの読み込みに失敗した（通常ありえない）。
                             if( source == null ) {
                               Debug.LogError( "ChrModelLoader.CreateBaseModel() > " + path + " load failed." );
                             }

                             // ベースパーツを読み込む。
                             if( !LoadBaseParts( master, source, base_path ) ) {
                               OnLoadComplete( null );
                               return;
                             }
                           } );

      // True means the attribute request was issued; parsing continues in its callback.
      return true;
    }

    /// <summary>
    /// ファイルパスからベースパスを作る。
    /// </summary>
    /// <returns>ベースパス。</returns>
    /// <param name="path">ファイルパス。</param>
    string GetBasePath( string path ) {
      // Cuts the path after its second-to-last slash. Example: "a/b/c/file" becomes "a/b/". With
      // fewer than two slashes it returns null, and LoadBaseParts then fails.
      int idx = path.LastIndexOf( '/' );
      if( idx == -1 ) {
        return null;
      }
      idx = path.LastIndexOf( '/', idx -1 );
      if( idx == -1 ) {
        return null;
      }
      return path.Remove( idx + 1 );
    }

    /// <summary>
    /// ベースパーツを読み込む。
    /// </summary>
    /// <param name="master">処理対象の親ゲームオブジェクト。</param>
    /// <param name="source">属性情報テキスト。</param>
    /// <param name="base_path">ベースパス。</param>
    private bool LoadBaseParts( GameObject master, TextAsset source, string base_path ) {

      // 必要な情報がない。
      if( master == null || source == null || base_path == null ) {
        return false;
      }

      // ChrModelにベースパーツを登録する。
      var model = master.GetComponentInChildren<ChrModel>();
      if( model == null ) {
        model = master.AddComponent<ChrModel>();
        if( model == null ) {
          Debug.LogError( "ChrModelLoader.LoadBaseParts() > AddComponent<ChrModel>() failed." );
          return false;
        }
      }

      // １行ごとの情報に区切る。
      string[] lines = source.text.Split( '\n' );

      // 属性情報解析中フラグ。
      m_parsing = true;

      // Each row is trimmed at the end and split on commas; empty rows and rows starting with '#'
      // are skipped.
      for( int i = 0, lines_num = lines.Length; i < lines_num; i++ ) {

        // 行末にある余分な文字列を削除し、区切る。
        string[] tokens = lines[i].TrimEnd().Split( ',' );
        if( tokens.Length == 0 ) {
          continue;
        }

        // 先頭文字列が空白ならスキップする。
        if( string.IsNullOrEmpty( tokens[0] ) ) {
          continue;
        }

        // コメントなら飛ばす。
        if( tokens[0][0] == '#' ) {
          continue;
        }

        // ベースパーツ行の解析。
        if( tokens[0] == "[PARTS]" && 2 < tokens.Length ) {
          var base_prop = new PartsProperty();

          // スロットIDを取得。
          Slot slot = Slot.Invalid;
          int work = 0;
          if( !int.TryParse( tokens[1], out work ) ) {
            return false;
          }
          // A non-numeric slot, or one of 16 or more, stops the parse with false, and the caller
          // reports null.
          if( 16 <= work ) {
            return false;
          }
          slot = (Slot)work;

          // スロット設定。
          base_prop.slot_mask = (SlotMask)slot.ToBitMask();

          // ベースパーツを登録する。
          model.SetBaseParts( slot, base_prop );

          // ベースパーツ属性ファイル。(パス指定は相対パス。)
          string fname = base_path + tokens[2].Trim();

          // プロパティを作成。
          m_num_loads++;
          // The part loader hangs under this helper object. Its callback ignores results once the
          // count is 0, passes a null result on as failure, and otherwise decrements the count.
          ChrPartsLoader.LoadAsync( base.gameObject,
                                                base_prop,
                                                      fname,
                                                      delegate (PartsProperty prop) {

                                                      // パーツ情報の登録が完了した。
                                                      if ( m_num_loads == 0 ) {
                                                        // 次の行へ行く。
                                                        return;
                                                      }

							// 読み込みに失敗した。
                                                      if ( prop == null ) {

                                                        // コールバック実行。
                                                        OnLoadComplete( null );

                                                      }
                                                      else {

                                                        // ロード数を減らす。
                                                        if ( --m_num_loads == 0 && !m_parsing ) {
							// The last pending part finished after parsing ended, so completion is
							// reported from here.
							model.ResetAll();

                                                          // 読み込み完了通知。
                                                          OnLoadComplete( master );
                                                        }
                                                      }

                                                      return;
                                                    } );
        }
      }

      // 属性情報解析中フラグ。
      m_parsing = false;

      // ロード数が０なら読み込み完了を通知する。
      if( m_num_loads == 0 ) {
        // No parts are pending, either because the file has no [PARTS] rows or because every part
        // finished during the loop, so completion is reported here.
        model.ResetAll();

        OnLoadComplete( master );

      }

      return true;
    }


    /// <summary>
    /// ロード完了。
    /// </summary>
    /// <param name="master">マスターオブジェクト。</param>
    private void OnLoadComplete( GameObject master ) {

      // 失敗ならロード数を初期化しておく。
      if( master == null ) {
        // Setting the count to 0 makes any part callback still on its way return early.
        m_num_loads = 0;
      }

      // コールバック実行。
      if( m_callback != null ) {
        // The callback is cleared after use so this helper reports only once; the helper object is
        // then destroyed.
        m_callback( master );
        m_callback = null;
      }

      // 自分を削除する。
      Destroy( base.gameObject );
    }

  }
}
