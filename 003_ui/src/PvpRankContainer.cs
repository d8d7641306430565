/// <summary>
/// PVPランクコンテナ
/// </summary>
public class PvPRankContainer : DataContainerBase<PvPRankContainer, PvPRankCsvData>
{
  public PvPRankContainer() { }

  // かんたんなデータベースの方のCSVのパス
  static private readonly string CSV_FILE_PATH = "Container/pvp/pvp_rank.csv";


  /// <summary>
  /// 累計ポイントから見合ったデータを取得
  /// </summary>
  public PvPRankCsvData getRankDataByTotalPoint(int rank_point)
  {
    PvPRankCsvData data = null;

    // Rows are in ascending total_rank_point order, so the loop keeps the last row the points
    // reach. It stops at the first row they do not reach. Points below the first row's total give
    // null.
    for (int i = 0; i < m_datacontainer.Count; i++)
    {
      // ポイントが条件を満たすならば
      if (m_datacontainer[i].total_rank_point <= rank_point)
      {
        data = m_datacontainer[i];
      }
      else
        break;
    }

    // ここでの処理はMaxデータを超えた時のみ処理
    if (data != null && data.is_last_data)
    { // 最終ランクの次のランクに届いているならば
      // Beyond the last row, the rank is extrapolated in steps of its next_rank_point. For
      // example, with last rank 10, total 1000, step 200 and 1450 points: rank = 450/200 + 10 = 12
      // and total = 2*200 + 1000 = 1400.
      if (data.total_rank_point + data.next_rank_point <= rank_point)
      {
        // The extrapolated values go on a clone, so the stored last row is left unchanged.
        PvPRankCsvData add_data = data.Clone();

        add_data.rank = (rank_point - data.total_rank_point) / data.next_rank_point + data.rank;
        add_data.total_rank_point = (add_data.rank - data.rank) * data.next_rank_point + data.total_rank_point;

        data = add_data;
      }
    }

    return data;
  }

  /// <summary>
  /// ランクからデータを取得
  /// </summary>
  public PvPRankCsvData getRankData(int rank)
  {
    // Any rank below 1 is treated as rank 1.
    if (rank < 1)
    {
      rank = 1;
    }

    if (0 < m_datacontainer.Count)
    {
      // The row is chosen by list position, so the row at index i is assumed to be rank i+1.
      int idx = rank - 1;
      if (idx < m_datacontainer.Count)
      {
        return m_datacontainer[idx];
      }
      else
      {
        PvPRankCsvData last_data = m_datacontainer[m_datacontainer.Count - 1];
        PvPRankCsvData csv = last_data.Clone();

        csv.rank = rank;
        // Ranks past the table are extrapolated from the last row. For example, with last rank 10,
        // total 1000 and step 200, rank 13 gives a total of 1600.
        csv.total_rank_point = (rank - last_data.rank) * last_data.next_rank_point + last_data.total_rank_point;
        csv.is_last_data = false;

        return csv;
      }
    }

    return null;
  }

  /// <summary>
  /// ランクから加算ポイントを含めて検証後データ返却
  /// </summary>
  public PvPRankCsvData getRankData(int rank, int add_point)
  {
    // Starts from the rank's total, adds the points, then moves one rank at a time until the new
    // point falls inside [total, total+next).
    PvPRankCsvData data = getRankData(rank);
    if (data != null)
    {
        PvPRankCsvData tmp_data = data;
        int point = data.total_rank_point + add_point;
        while(true)
        {
            if (data.total_rank_point + data.next_rank_point <= point)
            { // Upランク判定
                rank++;
            }
            else
            if (point < data.total_rank_point)
            { // Downランク判定
                rank--;
            }
            else
            {
                break;
            }

            tmp_data = getRankData(rank);
            // Stops when moving down from rank 1: rank 0 is clamped back to rank 1, which returns
            // the same cached object.
            if (data == tmp_data)
            {
                break;
            }

            data = tmp_data;
        }

        return data;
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

    // Each row's total is the sum of the next_rank_point values of all earlier rows. For example,
    // steps of 100, 200 and 300 give totals of 0, 100 and 300.
    int totalAddRankPoint = 0;
    while (!csv.isLineEnd())
    {
      string abs_token = csv.popString("");

      // 終端かヘッダー列(#から開始)
      if (abs_token.CompareTo("") == 0 || abs_token[0] == '#')
      {
      }
      else
      {
        PvPRankCsvData add_data = new PvPRankCsvData();
        add_data.rank = int.Parse(abs_token);
        add_data.rank_name = csv.popString("");
        add_data.next_rank_point = csv.popInt(0);

        add_data.total_rank_point = totalAddRankPoint;
        totalAddRankPoint += add_data.next_rank_point;

        m_datacontainer.Add(add_data);
      }

      csv.nextLine();
    }

    // Requires at least one data row. The final row is flagged so that getRankDataByTotalPoint can
    // extrapolate past it.
    m_datacontainer[m_datacontainer.Count - 1].is_last_data = true;

    return true;
  }
  #endregion
}
