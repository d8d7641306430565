/// <summary>
/// PVPフィールドCSVデータ (one row of pvp_field.csv)
/// </summary>
public class PvPFieldCsvData
{
	public int id;
	public int map_id;
	public int bgm_id;
}
