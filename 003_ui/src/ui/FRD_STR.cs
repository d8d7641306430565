/// <summary>
/// Sub ids of the friend screens' texts in the string table (StrTable.MAIN_ID.FRIEND).
/// </summary>
public enum FRD_STR
{
	ID_EROOR = 2,	// 招待IDの桁数エラー (format: required length)
}
