/*
 * Static helpers for asset paths and model nodes. They split a path into its directory and its
 * file name without extension, put an attribute number into a file name, pick an anchor from the
 * capitals in the directory, and find a named node Transform through a ModelNodeList.
 */
using UnityEngine;
		using System;
		using System.IO;

		/// <summary>
		/// StaticFunctionAnimationEvent
		/// </summary>
		public class StaticFunctionAnimationEvent {
			public StaticFunctionAnimationEvent() {
			}
			/// <summary>
			/// ノード名の取得
			/// Samle/Vn1/Vn1.CMB ならば Samle/Vn1
			/// </summary>
			static public string getNodeName( string path ) {
				// ノード名
				string node = Path.GetDirectoryName( path );
				// A path with no directory part returns null rather than an empty string.
				if( string.IsNullOrEmpty( node ) == true ) {
					return null;
				}
				return node;
			}

			/// <summary>
			/// ファイル名の取得
			/// Samle/Vn1/Vn1.CMB ならば Vn1
			/// </summary>
			static public string getFileName( string path ) {
				// ファイル名
				string file = Path.GetFileNameWithoutExtension( path );
				if( string.IsNullOrEmpty( file ) == true ) {
					return null;
				}
				return file;
			}

			/// <summary>
			/// ファイル名に属性値を配置する
			/// </summary>
			static public string cnvFileName( string file_name , ATTR attr ) {
				string name = file_name;
				if( string.IsNullOrEmpty( file_name ) == true ) {
					return null;
				}
				if( file_name.Contains( "%ATTR%" ) == true ) {
					// The attribute's integer value is padded to at least two digits, so value 3
					// turns "fx_%ATTR%" into "fx_03".
					name = file_name.Replace( "%ATTR%" , string.Format( "{0:d2}" , (int)attr ) );
				}
				return name;
			}
			/// <summary>
			/// グローバルアンカーの取得
			/// ノード名に含まれる大文字の並びでどのアンカーか決める。
			/// 該当なしならCを返す。
			/// </summary>
			static public Global.ANCHOR GlobalAnchorType( string path ) {
				string name = getNodeName( path );
				if( name != null ) {
					string controll = string.Empty;
					// Capitals are kept in order: "ui/TopLeft/a.prefab" gives "TL", which is
					// returned only if an anchor has exactly that name.
					for( int i = 0 ; i < name.Length ; i++ ) {
						if( char.IsUpper( name[ i ] ) ) {
							controll += name[ i ];
						}
					}
					if( controll.Length > 0 ) {
						foreach( Global.ANCHOR a in Enum.GetValues( typeof( Global.ANCHOR ) ) ) {
							if( controll.CompareTo( a.ToString() ) == 0 ) {
								return a;
							}
						}
					}
				}
				// No directory, no capitals or no matching name all fall back to C.
				return Global.ANCHOR.C;
			}

			// ============== [ ノード関連 ] ============== //
			static public void UpdateNodeList( GameObject obj ) {
				if( obj != null ) {
					ModelNodeList nodeList = obj.GetComponentInChildren< ModelNodeList >();
					if( nodeList != null ) {
						nodeList.SetNodeList();
					}
				}
			}
			static public Transform GetNodeTransform( GameObject obj , string node_name ) {
				if( obj == null ) {
					return null;
				}

				if( string.IsNullOrEmpty( node_name ) == false ) {
					// ノードリストを取得する
					var nodeList = obj.GetComponentInChildren< ModelNodeList >();
					if( nodeList == null ) {
						// If no ModelNodeList exists, one is added to the first child, or to obj
						// when it has no children, so later calls reuse it.
						GameObject node_list_obj = null;
						if( obj.transform.childCount > 0 ) {
							node_list_obj = obj.transform.GetChild( 0 ).gameObject;
						}
						else {
							node_list_obj = obj;
						}
						nodeList = node_list_obj.AddComponent< ModelNodeList >();
					}

					if( nodeList != null ) {
						/// ノードリストから該当するノードを探す
						var node = nodeList.GetNodeTransform( node_name );
						if( node != null ) {
							return node;
						}
					}
				}

				// An empty name or a failed lookup gives obj's own transform, so a non-null obj
				// never yields null.
				return obj.transform;
			}
		}
