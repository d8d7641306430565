/*
 * Loads PvP field rows, each holding an id, a map id and a BGM id, and returns a row by id through
 * a linear scan. The base class drives loading through prevLoadCsvData and loadCsvData.
 */
using System;

/// <summary>
/// PVPフィールドのコンテナ
/// </summary>
public class PvPFieldContainer : DataContainerBase<PvPFieldContainer, PvPFieldCsvData>
{
  public PvPFieldContainer() { }

  // かんたんなデータベースの方のCSVのパス
  static private readonly string CSV_FILE_PATH = "Container/pvp/pvp_field.csv";


  /// <summary>
  /// IDで探して返す
  /// </summary>
  public PvPFieldCsvData getData(int id)
  {
    for (int i = 0; i < m_datacontainer.Count; i++)
    {
      // Returns the first matching row, so duplicate ids after it are unreachable. Returns null
      // when no row matches.
      if (m_datacontainer[i].id == id)
        return m_datacontainer[i];
    }
    return null;
  }


  #region インターフェース
  /// <summary>
  /// 読み込み前実行関数
  /// </summary>
  protected override void prevLoadCsvData()
  {
    prevLoadCsvData(CSV_FILE_PATH);
  }

  //------------------------------------------------------------------------

  /// <summary>
  /// CSVデータロード
  /// </summary>
  protected override bool loadCsvData(UnityEngine.TextAsset textAsset, string file_path)
  {
    // CSVの文字列とフィールドへの参照を登録
    CSV csv = new CSV();
    if (!csv.setData(textAsset, ','))
    {
      Dbg.LogWarning("not found gacha csv data!! file_path=" + CSV_FILE_PATH);
      return false;
    }

    while (!csv.isLineEnd())
    {
      string abs_token = csv.popString("");

      // 終端かヘッダー列(#から開始)
      if (abs_token.CompareTo("") == 0 || abs_token[0] == '#')
      {
      }
      else
      {
        PvPFieldCsvData add_data = new PvPFieldCsvData();
        // int.Parse throws on a non-numeric id, so such a row aborts the load with an exception
        // instead of defaulting.
        add_data.id = int.Parse(abs_token);
        // A missing map or BGM column falls back to the 0 passed as the default.
        add_data.map_id = csv.popInt(0);
        add_data.bgm_id = csv.popInt(0);

        m_datacontainer.Add(add_data);
      }

      csv.nextLine();
    }

    return true;
  }
  #endregion
}
