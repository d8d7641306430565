/*
 * Holds the list of CPK archive files, read from a CSV in the CPK install directory, and answers
 * queries by type or by name. Unlike the other containers, loading is synchronous: prevLoadCsvData
 * reads the file with a StreamReader and passes the text to loadCsvDataFromText. That method
 * rebuilds the list and marks it initialized. Because the text loader is public, other code can
 * also refresh the list directly from CSV text.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using UnityEngine;
using CPKAssetbundle;

public class CpkFileCsvData
{
	public string cpk_name;
	public CpkFileType type;
	public int id;
	public float file_size;
}

public class CpkFileDataContainer : DataContainerBase<CpkFileDataContainer, CpkFileCsvData>
{
	public bool loadCsvDataFromText(string csv_text)
	{
		// Clearing first makes each call a full replacement rather than an append.
		m_datacontainer.Clear();
		CSV csv = new CSV();
		csv.setData( csv_text, ',' );
		while( !csv.isLineEnd() )
		{
			string name = csv.popString(string.Empty);
			if( ( name.CompareTo(string.Empty) != 0 ) && ( name[ 0 ] != '#' ) )
			{
				CpkFileCsvData dat = new CpkFileCsvData();

				dat.cpk_name      = name;
				dat.type          = (CpkFileType)Global.parseEnum( typeof(CpkFileType), csv.popString(string.Empty), null );
				dat.id            = csv.popInt(0);
				dat.file_size     = csv.popFloat(0f);
				m_datacontainer.Add( dat );
			}
			csv.nextLine();
		}
		// The flag is set directly rather than through OnInitialize, so callbacks queued by
		// initialize are not invoked on this path.
		m_initialized = true;

		return true;
	}

	protected override void prevLoadCsvData()
	{
		string cpkcsvpath = Path.Combine(CPKAssetbundleConst.cpk_install_directory, CPKVersionChecker.CPK_FILE_CSV_NAME );
		// When the file is absent, nothing is loaded and the container stays uninitialized.
		if( File.Exists(cpkcsvpath) )
		{
			StreamReader sr = new StreamReader(cpkcsvpath, Encoding.GetEncoding("utf-8"));
			string csvText = sr.ReadToEnd();
			sr.Close();
			loadCsvDataFromText( csvText );
		}
	}


	public List<CpkFileCsvData> getCpkFileList(List<CpkFileType> type_list)
	{
        // Keeps container order. An empty type_list yields an empty list.
        return m_datacontainer.Where(data => type_list.Contains(data.type)).ToList();
	}

	public List<CpkFileCsvData> getCpkFileList(CpkFileType type)
	{
		List<CpkFileCsvData> cpk_list = new List<CpkFileCsvData>();
		for( int i = 0; i < m_datacontainer.Count; i++ )
		{
			if( m_datacontainer[ i ].type == type )
			{
				cpk_list.Add(m_datacontainer[ i ]);
			}
		}
		return cpk_list;
	}


	public List<string> getCpkFileNameList(CpkFileType type)
	{
		List<CpkFileCsvData> cpk_list = getCpkFileList( type );

		List<string> ret_list = new List<string>();
		foreach( CpkFileCsvData data in cpk_list)
		{
			ret_list.Add( data.cpk_name );
		}
		return ret_list;
	}

	public CpkFileCsvData getCpkDataFromCpkName(string cpk_name)
	{
        return m_datacontainer.FirstOrDefault(info => info.cpk_name == cpk_name);
	}

}
