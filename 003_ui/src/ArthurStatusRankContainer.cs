/*
 * Maps a status evaluation score to a deck rank, using a threshold table read from a CSV. The rows
 * are kept in file order, and the lookup relies on them rising by rank_point.
 */
using System;

using UnityEngine;

/// <summary>
/// アーサーステータスランク情報CSVデータ格納クラス
/// </summary>
public class ArthurStatusRankCsvData
{
  /// <summary>
  /// ステータスランク
  /// </summary>
  public DECK_RANK status_rank;
  /// <summary>
  /// ランクポイント
  /// </summary>
  public int rank_point;
}

/// <summary>
/// アーサーステータスランク情報コンテナ
/// </summary>
public class ArthurStatusRankContainer : DataContainerBase< ArthurStatusRankContainer, ArthurStatusRankCsvData >
{
  /// <summary>
  /// アーサーステータスランク情報csvファイルのパス
  /// </summary>
  private static readonly string ARTHUR_STATUS_RANK_CSV_FILE_PATH = "Container/deck/param_rank.csv";



  /// <summary>
  /// ステータスランクを取得する
  /// </summary>
  /// <param name="status_eval_point">ステータス評価ポイント</param>
  public DECK_RANK GetStatusRank( int status_eval_point ) {

    // 最大ランクポイント以上の場合は最大ランクを返す
    if( (m_datacontainer[ m_datacontainer.Count - 1 ].rank_point <= status_eval_point) ) {

      // If the score reaches the last row's threshold, the last rank is returned. This reads index
      // Count - 1, so the table must hold at least one row.
      return m_datacontainer[ m_datacontainer.Count - 1 ].status_rank;
    }

    // それ以外は床ポイント順に並んでいるのでどのランクになるか調べる
    for( int index = 0; index < m_datacontainer.Count; ++index ) {

      // The result is the row just before the first threshold that is greater than the score.
      // Example with rows F:0, E:100, D:200 and score 150: row D (200 > 150) is hit first, so E is
      // returned.
      if( status_eval_point < m_datacontainer[ index ].rank_point ) {
        if( index != 0 ) {
          return m_datacontainer[ index - 1 ].status_rank;
        } else {

          // A score below the first row's threshold falls back to F.
          return DECK_RANK.F;
        }
      }
    }

    // Once the check above fails, the last threshold exceeds the score, so the loop returns before
    // reaching here.
    return DECK_RANK.F;
  }



  /// <summary>
  /// データ読み込み前準備
  /// </summary>
  protected override void prevLoadCsvData()
  {
    // Hands the base class this table's CSV path; the second argument is null.
    this.prevLoadCsvData( ARTHUR_STATUS_RANK_CSV_FILE_PATH, null );
  }

  /// <summary>
  /// csvデータ読み込み
  /// </summary>
  /// <param name="textAsset">csvテキストアセット</param>
  /// <param name="file_path">ファイルパス</param>
  protected override bool loadCsvData( TextAsset textAsset, string file_path )
  {
    CSV csv = new CSV();
    // If the text cannot be parsed, a warning is logged and false is returned with nothing added.
    if ( !csv.setData( textAsset, ',' ) )
    {
      Dbg.LogWarning( "not found gacha csv data!! file_path=" + ARTHUR_STATUS_RANK_CSV_FILE_PATH );
      return false;
    }

    while( !csv.isLineEnd() ) {

      // 最初の文字が空の場合はスキップ
      string work = csv.popString( string.Empty );
      // Rows whose first cell is empty, or starts with '#', are skipped without adding data.
      if( 0 != work.CompareTo( string.Empty ) ) {

        // #回避
        if( '#' != work[ 0 ] ) {

          // 新規にCSVデータを生成
          ArthurStatusRankCsvData data = new ArthurStatusRankCsvData();

          // ステータスランク
          data.status_rank = (DECK_RANK)Global.parseEnum( typeof( DECK_RANK ), work );

          // ランクポイント
          data.rank_point = csv.popInt( 0 );

          // リストに加える
          m_datacontainer.Add( data );
        }
      }

      // Every row advances the cursor, skipped rows included, so the loop ends at the last line.
      csv.nextLine();
    }
    // Rows are appended in file order, so GetStatusRank only works if the file lists thresholds in
    // ascending order.
    return true;
  }
}
