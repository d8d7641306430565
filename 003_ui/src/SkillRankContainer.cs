/*
 * Loads skill rank thresholds (a rank name and the point needed for it) from one CSV, and maps a
 * skill evaluation point to a DECK_RANK. The lookup assumes at least one row, listed in ascending
 * rank_point order.
 */
using System;
using UnityEngine;

public class SkillRankCsvData
{
	public DECK_RANK skill_rank;
	public int rank_point;
}

public class SkillRankContainer : DataContainerBase<SkillRankContainer, SkillRankCsvData>
{
	//CSVファイル相対パス
	private static readonly string SKILL_RANK_CSV_FILE_PATH = "Container/deck/skill_rank.csv";

	/// <summary>
	///  指定されたポイントのランクを返す.
	/// </summary>
	public DECK_RANK GetSkillRank(int skill_eval_point)
	{
		// At or above the last threshold, the last row's rank is returned straight away.
		if(skill_eval_point >= m_datacontainer[m_datacontainer.Count-1].rank_point) {
			return m_datacontainer[m_datacontainer.Count-1].skill_rank;
		}
		// Returns the rank of the row before the first threshold above the point. With C:100,
		// B:200, A:300, a point of 250 stops at A and gives B, and 50 stops at C (index 0) and
		// gives F.
		for(int i=0; i<m_datacontainer.Count; ++i) {
			if(skill_eval_point < m_datacontainer[i].rank_point) {
				if(i!=0) return m_datacontainer[i-1].skill_rank;
				return DECK_RANK.F;
			}
		}
		return DECK_RANK.F;
	}

	//=============================================
	// CSVファイルの読み込み.
	//=============================================
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(SKILL_RANK_CSV_FILE_PATH);
	}

	protected override bool loadCsvData(TextAsset textAsset, string file_path)
	{
		CSV csv = new CSV();
		if (!csv.setData(textAsset))
		{
			Dbg.LogWarning("not found gacha csv data!! file_path=" + SKILL_RANK_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd())
		{
			string first_param = csv.popString();
			if (first_param.CompareTo(string.Empty) != 0 && first_param[0] != '#')
			{
				SkillRankCsvData	data = new SkillRankCsvData();
				// The first column is the rank name and the second is its minimum point.
				data.skill_rank				= (DECK_RANK)Global.parseEnum(typeof(DECK_RANK), first_param);
				data.rank_point       = csv.popInt();

				m_datacontainer.Add( data );
			}

			csv.nextLine();
		}

		return true;
	}

}
