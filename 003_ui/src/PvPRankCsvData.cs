/// <summary>
/// PVPランクCSVデータ (one row of pvp_rank.csv)
/// </summary>
public class PvPRankCsvData
{
	public int rank;
	public string rank_name;
	public int next_rank_point;
	// Sum of next_rank_point of the rows before this one.
	public int total_rank_point;
	public bool is_last_data;

	// Copy used to build the ranks past the last row.
	public PvPRankCsvData Clone()
	{
		return (PvPRankCsvData)MemberwiseClone();
	}
}
