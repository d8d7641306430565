using UnityEngine;

namespace CPKAssetbundle
{
/// <summary>
/// CPK Assetbundle用の定数
/// （CriWareClientSettings.csとファイルパス周りを合わせておかないとおかしくなります）
/// </summary>
public class CPKAssetbundleConst
{
	public static readonly string cpk_extention = ".cpk"; // CPKファイルの拡張子
	public static readonly string assetbundle_extention = ".unity3d"; // AssetBundleファイルの拡張子
	public static readonly string file_table_directory = @"text/file_table";	// 生成したファイルテーブルのディレクトリ
	public static readonly string assetbundle_table_directory = @"assetbundle_table"; // 生成したAssetbundle構成テーブル保存用ディレクトリ
	public static readonly string cpk_scene_table_directory = @"cpk_scene_table"; // CPKのシーン構成テーブル保存用ディレクトリ
	public static readonly string file_table_extention = @".txt"; // ファイルテーブルの拡張子
	/// <summary>
	/// Built from CriWare.installTargetPath at type initialisation, so it must match the path that
	/// DownloadRequest installs under.
	/// </summary>
	public static readonly string cpk_install_directory = CriWare.installTargetPath + @"/CPK";
	public static readonly string cpk_download_directory = @"Android/CPK";

	public static readonly string text_separate = @","; // CSVファイル上のカンマ

	// 設定ファイル用スクリプトでA-Bファイルに指定できるオブジェクトリスト
	public static readonly System.Type[] assetbundle_object_type = new System.Type[]{
		typeof(GameObject),
		typeof(AnimationClip),
		typeof(AudioClip),
		typeof(Texture),
		typeof(Texture2D),
		typeof(Texture3D),
		typeof(TextAsset),
	};

	/// <summary>
	/// CPKファイル名を変換
	/// </summary>
	/// <returns>The CP ktype name.</returns>
	/// <param name="name">Name.</param>
	public static string ConvertCPKFileName( string name )
	{
		// nullや空文字の場合は空文字にしておく
		if( string.IsNullOrEmpty(name) )
		{
			// Returns no extension for empty input, so Path.Combine gives just the install
			// directory.
			return string.Empty;
		}

		return name + cpk_extention;
	}

	/// <summary>
	/// CPKのファイル名まで含んだパスを変換
	/// </summary>
	/// <returns>The CP ktype path.</returns>
	/// <param name="name">Name.</param>
	public static string ConvertCPKPath( string name )
	{
		// Trimming happens before the empty check in ConvertCPKFileName, so a name of only "\r\n"
		// becomes empty and yields the bare install path.
		name = trimEndSequence( name );
		return System.IO.Path.Combine( CriWare.installTargetPath, CPKAssetbundleConst.ConvertCPKFileName(name) );
	}

	/// <summary>
	/// Assetbundleテーブルの出力パスを作成（cpk_file_name_list.csvと属するディレクトリが同じ）
	/// </summary>
	/// <returns>The resource asset bundle table path.</returns>
	public static string GetResourceAssetBundleTablePath()
	{
		return file_table_directory + "/" + assetbundle_table_directory;
	}

	/// <summary>
	/// CPKシーンテーブルの出力パスを作成
	/// </summary>
	/// <returns>The resource cpk scene table path.</returns>
	public static string GetResourceCPKSceneTablePath()
	{
		return file_table_directory + "/" + cpk_scene_table_directory;
	}

	/// <summary>
	/// 設定ファイル用スクリプトで指定できるオブジェクトのリストから、クラス名からタイプに変換するメソッド
	/// </summary>
	/// <returns>The string2 type.</returns>
	/// <param name="type_name">Type name.</param>
	public static System.Type ConvertString2Type( string type_name )
	{
		type_name = trimEndSequence( type_name );

		foreach( System.Type vType in assetbundle_object_type )
		{
			if( type_name.CompareTo(vType.Name) == 0 )
			{
				return vType;
			}
		}
		// Names not in assetbundle_object_type fall back to object rather than null, so callers
		// cannot tell an unknown name by null.
		return typeof(object);
	}

	/// <summary>
	/// 文字列からシーンのIDに変換
	/// </summary>
	/// <returns>The string2 scene I.</returns>
	/// <param name="name">Name.</param>
	public static scene.SCENE_ID ConvertString2SceneID( string name )
	{
		name = trimEndSequence( name );

		// nullや空文字の場合は未割り当てなしを返しておく
		if( !string.IsNullOrEmpty(name) )
		{
			// Stops one short of the enum's name count, so the last declared SCENE_ID value is
			// never matched. The loop also assumes the values run 0, 1, 2… in declaration order.
			for( int vCnt = 0; vCnt < System.Enum.GetNames(typeof(scene.SCENE_ID)).Length - 1; vCnt++ )
			{
				if( name.CompareTo( ((scene.SCENE_ID)vCnt).ToString() ) == 0 )
				{
					return (scene.SCENE_ID)vCnt;
				}
			}
		}
		return scene.SCENE_ID.SCENE_NULL;
	}

	/// <summary>
	/// Windowsで改行された時にCRを削るメソッド
	/// </summary>
	/// <param name="some_str">Some string.</param>
	public static string trimEndSequence( string some_str )
	{
		// Strips every CR and LF anywhere in the string, not only at the end. A null argument
		// throws here, so every caller that trims first also throws on null.
		return some_str.Replace(System.Convert.ToChar(13).ToString(), string.Empty).Replace(System.Convert.ToChar(10).ToString(), string.Empty);
	}
}
}
