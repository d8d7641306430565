/// <summary>
/// フィールドギミックCSVデータ (one row of field_gimmick.csv)
/// </summary>
public class FieldGimmickCsvData
{
	public int id;
	public int skill_id;
	public int skill_lv;
	public int turn;
	public int period;
}
