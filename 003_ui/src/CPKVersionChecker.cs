/*
 * Compares the locally installed patch list with patch text from the server to decide whether any
 * CPK file needs downloading, and which ones. Both kinds of text hold one "name,version" entry per
 * line and are parsed by CreateCpkVersionInfoList. initialize must run first, because
 * IsExistsUpdateFile and GetNeedUpdateFileList both read the local list it loads.
 * IsExistsUpdateFile returns at the first reason it finds. GetNeedUpdateFileList also deletes
 * installed files that CpkFileDataContainer does not know, then returns the names to download.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CPKAssetbundle;

/// <summary>
/// CPKのバージョンをチェックするクラス
/// </summary>
public class CPKVersionChecker
{
	/// <summary>
	/// One parsed entry of a patch list: a file name and its integer version.
	/// </summary>
	public class CpkVersionInfo
	{
		public string file_name;
		public int version;
	}

	/// <summary>
	/// Local patch list loaded by initialize; it is null until initialize succeeds.
	/// </summary>
	private List<CpkVersionInfo> m_local_version_info_list;

	public static readonly string CPK_FILE_CSV_NAME = "cpk_file.csv";	// サーバーにおいてあるファイル名
	public static readonly string CPK_PATCH_TEXT_NAME = "cpk_patch.txt"; // サーバーにおいてあるファイル名（インストールした場合の実体）
	public static readonly string CPK_PATCH_TEXT_TEMP_NAME = CPK_PATCH_TEXT_NAME + ".temp";

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <returns><c>true</c>, if initialize was successed, <c>false</c> otherwise.</returns>
	public bool initialize()
	{
		try
		{
			// If no cpk_patch.txt is installed the list is empty, so IsExistsUpdateFile then
			// reports every server entry as new.
			if( System.IO.File.Exists( Path.Combine( CPKAssetbundleConst.cpk_install_directory, CPK_PATCH_TEXT_NAME ) ) )
			{
				StreamReader stream_reader = new StreamReader( Path.Combine( CPKAssetbundleConst.cpk_install_directory, CPK_PATCH_TEXT_NAME ), Encoding.GetEncoding("utf-8") );
				string text = stream_reader.ReadToEnd();
				m_local_version_info_list = CreateCpkVersionInfoList( text );
				stream_reader.Close();
			}
			else
			{
				m_local_version_info_list = new List<CpkVersionInfo>();
			}
		}
		catch( Exception ex )
		{
			// Read or parse failures end here and give false, including a line without a comma or
			// with a non-numeric version, which int.Parse rejects.
			Dbg.LogError( ex );
			return false;
		}

		return true;
	}

	/// <summary>
	/// 前回の起動からファイル更新があるかどうか判定
	/// </summary>
	/// <returns><c>true</c> if is exists update file the specified new_patch_info_text; otherwise, <c>false</c>.</returns>
	public bool IsExistsUpdateFile( string new_patch_info_text )
	{
		List<CpkVersionInfo> new_cpk_version_info_list = CreateCpkVersionInfoList( new_patch_info_text );

		SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;

		// 候補リスト（ダウンロードしなくていいアセットバンドルのリストは削る）
		List<string> download_list = sound_mgr.getDownloadCandidateNameList(sound_mgr.download_mode);

		foreach( var new_patch_info in new_cpk_version_info_list )
		{
			// Entries are matched by exact file name, and the first local entry with that name is
			// used.
			CpkVersionInfo local_info = m_local_version_info_list.FirstOrDefault( info => { return info.file_name == new_patch_info.file_name; });

			// ローカル情報にない新規ファイル
			if( local_info == null )
			{
				// A server entry missing from the local list is an update even if it is not a
				// download candidate.
				return true;
			}

			// ローカルにファイルが存在しない
			if( !System.IO.File.Exists( Path.Combine( CPKAssetbundleConst.cpk_install_directory, local_info.file_name ) ) )
			{
				// 必須DL候補のリストに入っている場合のみ更新ありと判定
				if( download_list.Contains(local_info.file_name) )
				{
					// A file that is absent on disk counts only when it is a download candidate;
					// otherwise the loop moves on to the next entry.
					return true;
				}
			}
			else
			{
				// バージョンの更新
				if( new_patch_info.version <= local_info.version )
				{
					// Example: local a.cpk at version 3 and server at 3 is skipped, while server
					// at 4 returns true.
					continue;
				}

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// アップデートすべきファイルの取得
	/// </summary>
	/// <returns>The need update file list.</returns>
	/// <param name="new_patch_info_text">New patch info text.</param>
	public List<string> GetNeedUpdateFileList( string new_patch_info_text )
	{
		SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;

		// 候補リスト（ダウンロードしなくていいアセットバンドルのリストは削る）
		List<string> download_list = sound_mgr.getDownloadCandidateNameList(sound_mgr.download_mode);

		// ローカルに存在するCPKファイルを候補リストに足す（nvidia系でファイルを分割している場合は使ってないファイルでも使われる可能性があるため）
		string[] local_cpk_files = Directory.GetFiles( CPKAssetbundleConst.cpk_install_directory, "*" + CPKAssetbundleConst.cpk_extention );
		// Installed .cpk files are added to the candidates, so the loop below also checks them
		// against the file table and deletes any it does not know.
		foreach( string local_path in local_cpk_files )
		{
			var local_file_name = Path.GetFileName( local_path );
			if( !download_list.Contains( local_file_name ) )
			{
				download_list.Add( Path.GetFileName(local_path) );
			}
		}

		// サーバから取得してきた新構成情報リストを取得
		List<CpkVersionInfo> new_cpk_version_info_list = CreateCpkVersionInfoList( new_patch_info_text );

		// ファイル削除をしたあと、ダウンロード対象のファイル名リストを作成（荒業だが……）
		CpkFileDataContainer vCpkFileDataContainer = TSingleton< CpkFileDataContainer >.getInstance;

		List<string> download_file_name_list = new List<string>();

		foreach( var download_name in download_list )
		{
			var cpk_data = vCpkFileDataContainer.getCpkDataFromCpkName( download_name );

			string full_path = System.IO.Path.Combine( CPKAssetbundleConst.cpk_install_directory, download_name );

			// csvファイルにないファイルの場合は削除しておく
			if( cpk_data == null )
			{
				if( System.IO.File.Exists( full_path ) )
				{
					Dbg.Log( "cpk_file.csvにないので削除 : " + download_name );
					System.IO.File.Delete( full_path );
				}
			}
			else
			{
				// An existing file is kept unless the server has a newer version. A file absent on
				// disk is always added, with or without version entries.
				if( System.IO.File.Exists( full_path ) )
				{
					CpkVersionInfo local_info = m_local_version_info_list.FirstOrDefault( info => { return info.file_name == download_name; });
					CpkVersionInfo server_info = new_cpk_version_info_list.FirstOrDefault( info => { return info.file_name == download_name; });

					// ローカルかサーバかでバージョン情報がない
					if( local_info == null || server_info == null )
					{
						// If either list has no version for an existing file, the file is left as
						// it is.
						continue;
					}

					// バージョンの更新がない
					if( server_info.version <= local_info.version )
					{
						continue;
					}
				}

				// Example: local a.cpk,3 and server a.cpk,4 with the file present adds a.cpk.
				download_file_name_list.Add( download_name );
			}
		}

		return download_file_name_list;
	}

	/// <summary>
	/// ファイル名とバージョン情報を保存したパッチ情報リストを作成
	/// </summary>
	/// <returns>The patch info list.</returns>
	/// <param name="patch_info_text">Patch info text.</param>
	private List<CpkVersionInfo> CreateCpkVersionInfoList( string patch_info_text )
	{
		var version_info_list = new List<CpkVersionInfo>();

		// 改行削る
		string[] lines = patch_info_text.Split('\n');
		// Only '\n' splits lines. Blank lines are skipped, and fields after the second are
		// ignored.
		foreach(var line in lines)
		{
			if(string.IsNullOrEmpty(line))
			{
				continue;
			}

			// , 区切り
			string[] datas = line.Split(',');

			var info = new CpkVersionInfo();
			info.file_name = datas[0];
			info.version = int.Parse(datas[1]);

			version_info_list.Add(info);
		}

		return version_info_list;
	}
}
