/*
 * Fills a PartsProperty from an attribute file. Each file adds one PartsElement and reads rows of
 * three kinds. [MDL] loads a model, with optional node name and offset. [TEX] loads a texture for
 * one submesh index. [ATTR] starts a nested loader that adds to the same property. m_num_loads
 * counts requests still pending, and m_parsing holds completion until every row is read. Success
 * reports the shared property; failure sets m_failed, which stops further parsing and makes
 * pending callbacks return early. After reporting, the loader destroys its object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace chr {
  /// <summary>
  /// キャラクターパーツ読み込み。
  /// </summary>
  public class ChrPartsLoader : MonoBehaviour {

    /// <summary>
    /// 属性情報解析完了後コールバック関数。
    /// attr_fnameがnullだった場合、渡されたPartsPropertyがそのまま渡ります。
    /// 属性情報の読み込みに失敗してるとnullでくるので、このnullと、attr_fnameがnullなのでは処理が逆になるので注意。
    /// </summary>
    /// <param name="prop">プロパティ。</param>
    public delegate void OnComplete( PartsProperty prop );

    /// <summary>
    /// パーツ情報。
    /// </summary>
    private PartsProperty m_target_prop = null;

    //! コールバック。
    private OnComplete m_callback = null;
    //! ロード数。
    private int m_num_loads = 0;
    //! 属性情報解析中。
    private bool m_parsing = false;
    //! 読み込み失敗済み。
    private bool m_failed = false;

    /// <summary>
    /// キャラクターパーツを非同期で取得する。
    /// </summary>
    /// <param name="master">親ゲームオブジェクト。</param>
    /// <param name="prop">プロパティ。</param>
    /// <param name="attr_fname">属性情報ファイル名。(なくても良い)</param>
    /// <param name="callback">コールバック関数。</param>
    public static void LoadAsync( GameObject master, PartsProperty prop, string attr_fname, OnComplete callback ) {
      // Each call creates a new helper object, so nested loaders keep their own counters.
      Create( master ).LoadAsync( prop, attr_fname, callback );
    }

    /// <summary>
    /// ローダオブジェクトを作る。
    /// </summary>
    /// <returns>作成したローダ。</returns>
    /// <param name="master">親ゲームオブジェクト。</param>
    private static ChrPartsLoader Create( GameObject master ) {

      var go = new GameObject( "ChrPartsLoader" );
      var ret = go.AddComponent<ChrPartsLoader>();

      // キャラにchildにする。
      if( master != null ) {
        // The helper is parented under master, so it is destroyed along with master.
        go.transform.parent = master.transform;
      }

      return ret;
    }

    /// <summary>
    /// キャラクターパーツを非同期で取得する。
    /// </summary>
    /// <param name="prop">プロパティ。</param>
    /// <param name="attr_fname">属性情報ファイル名。</param>
    /// <param name="callback">コールバック関数。</param>
    private void LoadAsync( PartsProperty prop, string attr_fname, OnComplete callback ) {

      // プロパティがない。
      if( prop == null ) {
        // A null property is replaced with a new one, so callers may pass null.
        prop = new PartsProperty();
      }

      m_target_prop = prop;
      m_callback = callback;
      m_num_loads = 0;
      m_parsing = false;

      // 属性情報ファイルを読んで、パーツ情報を作成する。

      // 属性情報ファイル名がない。
      if( string.IsNullOrEmpty( attr_fname ) ) {
        // With no file name, completion is reported at once, before LoadAsync returns.
        OnLoadComplete( prop );
      }
      else {

        Loader loader = ServiceLocator<Loader>.getInstance;
        loader.getFileAsync( AssetBundleDef.RESOURCE_TYPE.TextAsset,
                             null,
                             attr_fname,
                            delegate ( UnityEngine.Object data, string path ) {
                              // コールバック定義。

                              var source = data as TextAsset;
                              // Paths in this file are relative to the directory three levels
                              // above it.
                              string base_path = GetBasePath( path );

                              // 属性情報ファイルの読み込みに失敗した。
                              if( source == null ) {
                                // The error is logged and LoadAttribute receives null, which gives
                                // false and then a null report.
                                Debug.LogError( "ChrPartsLoader.LoadAsync() > " + path + " load failed." );
                              }

                              // パーツ情報を登録してく。
                              if( !LoadAttribute( source, base_path ) ) {
                                // 失敗したらコールバック。
                                OnLoadComplete( null );
                                return;
                              }

                            } );
      }
    }

    /// <summary>
    /// ファイルパスからベースパスを作る。
    /// </summary>
    /// <returns>ベースパス。</returns>
    /// <param name="path">ファイルパス。</param>
    string GetBasePath( string path ) {
      // Cuts the path after its third-to-last slash. Example: "a/b/c/d/file" becomes "a/b/". With
      // fewer than three slashes it returns null.
      int idx = path.LastIndexOf( '/' );
      if( idx == -1 ) {
        return null;
      }
      idx = path.LastIndexOf( '/', idx -1 );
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
    /// 属性情報解析。
    /// </summary>
    /// <param name="source">属性情報テキスト。</param>
    /// <param name="base_path">ベースパス。</param>
    private bool LoadAttribute( TextAsset source, string base_path ) {

      // 必要なものがない。
      if( source == null || base_path == null ) {
        return false;
      }

      Loader loader = ServiceLocator<Loader>.getInstance;

      // One element per attribute file. Every [MDL] and [TEX] row in the file writes into it, so a
      // later row of the same kind overwrites the earlier values.
      var parts = new PartsElement();

      // １行ごとの情報に区切る。
      string[] lines = source.text.Split( '\n' );

      // パーツ情報を拡張する。
      m_target_prop.elements.Add( parts );

      // 属性情報解析中フラグ。
      m_parsing = true;

      for( int i = 0, lines_num = lines.Length; i < lines_num; i++ ) {

        // 既に失敗が通知されていたら解析をやめる。
        if( m_failed ) {
          break;
        }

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

        // モデル行の解析。
        if( tokens[0] == "[MDL]" && 1 < tokens.Length ) {

          // モデルファイル。(パス指定は相対パス。)
          string fname = base_path + tokens[1].Trim();

          // 接続ノード名。
          if( 2 < tokens.Length ) {
            // The node name is read from the third cell if present.
            parts.node_name = tokens[2].Trim();
          }

          // 位置。
          if( 5 < tokens.Length ) {

            // The offset needs six cells, one each for x, y and z. The && chain stops at the first
            // value that fails to parse; the function then returns false, and the caller reports
            // null.
            bool ret = true;
            ret = ret && float.TryParse( tokens[3], out parts.offset.x );
            ret = ret && float.TryParse( tokens[4], out parts.offset.y );
            ret = ret && float.TryParse( tokens[5], out parts.offset.z );
            if( !ret ) {
              return false;
            }
          }

          // ロード数を増やす。
          m_num_loads++;

          // ロードする。
          loader.getFileAsync( AssetBundleDef.RESOURCE_TYPE.Model,
                              null,
                              fname,
                              delegate ( UnityEngine.Object data, string path ) {

                                // A count of 0 means failure was already reported, so late results
                                // are ignored.
                                if ( m_num_loads == 0 ) {
                                  return;
                                }

                                // The result is stored first and then checked; a null result (not
                                // a GameObject) reports failure.
                                parts.src_model = data as GameObject;
                                if ( parts.src_model == null ) {
                                  Debug.LogError( "ChrPartsLoader.LoadAttribute() > " + path + " load failed." );

                                  // 読み込みに失敗した。
                                  OnLoadComplete( null );

                                } else {

                                  // 読み込みに成功した。
                                  if ( --m_num_loads == 0 ) {
                                    // This was the last pending load; completion is reported here
                                    // only if parsing has finished, otherwise the end of
                                    // LoadAttribute reports it.
                                    Debug.Log( "ChrPartsLoader.LoadAttribute() > " + path + " load success." );

                                    // パース中ではなかったら読み込み完了を通知する。
                                    if ( !m_parsing ) {
                                      // 属性情報も含めて読み込み完了を通知する。
                                      OnLoadComplete( m_target_prop );
                                    }
                                  }

                                }

                                return;
                              } );

        }

        // テクスチャ行の解析。
        if( tokens[0] == "[TEX]" && 2 < tokens.Length ) {

          // テクスチャファイル名。
          string fname = base_path + tokens[2].Trim();

          // 置換対象となるサブメッシュの番号。
          if( !int.TryParse( tokens[1], out parts.mesh_index ) ) {
            // A non-numeric submesh index stops the parse with false.
            return false;
          }

          // ロード数を増やす。
          m_num_loads++;

          // ロードする。
          loader.getFileAsync( AssetBundleDef.RESOURCE_TYPE.Texture,
                              null,
                              fname,
                              delegate ( UnityEngine.Object data, string path ) {

                                // Same guard as the model callback: a count of 0 means this loader
                                // has already failed.
                                if ( m_num_loads == 0 ) {
                                  return;
                                }

                                // A result that is not a Texture2D becomes null and reports
                                // failure.
                                parts.src_texture = data as Texture2D;
                                if ( parts.src_texture == null ) {
                                  Debug.LogError( "ChrPartsLoader.LoadAttribute() > " + path + " load failed." );

                                  // 読み込みに失敗した。
                                  OnLoadComplete( null );
                                } else {

                                  // 読み込みに成功した。
                                  if ( --m_num_loads == 0 ) {
                                    Debug.Log( "ChrPartsLoader.LoadAttribute() > " + path + " load success." );

                                    // パース中ではなかったら読み込み完了を通知する。
                                    if ( !m_parsing ) {
                                      // 属性情報も含めて読み込み完了を通知する。
                                      OnLoadComplete( m_target_prop );
                                    }
                                  }
                                }

                                // On success, the count goes down, and completion is reported only
                                // when it reaches 0 after parsing has ended.
                                return;
                              } );
        }

        // 属性情報行の解析。(拡張属性情報ファイルの指定)
        if( tokens[0] == "[ATTR]" && 1 < tokens.Length ) {

          // 属性情報ファイル。(パス指定は相対パス。)
          string fname = base_path + tokens[1].Trim();

          // ロード数を増やす。
          m_num_loads++;

          // ロードする。
          ChrPartsLoader.LoadAsync( base.gameObject,
                                                m_target_prop,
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
                                                          // 属性情報も含めて読み込み完了を通知する。
                                                          OnLoadComplete( m_target_prop );
                                                        }
                                                      }

                                                      // A nested [ATTR] loader reports either null or the
                                                      // shared property. Null is passed up as failure;
                                                      // anything else counts as one finished load.
                                                      return;
                                                    } );
        }
      }

      // 属性情報解析中フラグ。
      m_parsing = false;

      // ロード数が０なら読み込み完了を通知する。
      if( m_num_loads == 0 && !m_failed ) {
        // 属性情報も含めて読み込み完了を通知する。
        OnLoadComplete( m_target_prop );
      }

      // True means only that every row was accepted; completion may still come later from a
      // pending load.
      return true;
    }

    /// <summary>
    /// ロード完了。
    /// </summary>
    /// <param name="prop">プロパティ。</param>
    private void OnLoadComplete( PartsProperty prop ) {

      // 失敗ならロード数を初期化しておく。
      if( prop == null ) {
        // Setting the count to 0 and marking failure makes pending callbacks return early and
        // stops the parse loop.
        m_num_loads = 0;
        m_failed = true;
      }

      // コールバック実行。
      if( m_callback != null ) {
        // m_callback is not cleared here, so it runs each time OnLoadComplete is called.
        m_callback( prop );
      }

      // 自分を削除する。
      Destroy( base.gameObject );
    }
  }
}
