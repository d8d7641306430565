/// <summary>
/// ジョブの種類 (skill.csv の名前); ARTHUR_TYPE と同じ値 (SkillCsvData.GetArthurType が直に変換する)
/// </summary>
public enum JOB_TYPE
{
	NULL,
	MERCENARY,
	MILLIONAIRE,
	THIEF,
	SINGER,
}
