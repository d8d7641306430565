/// <summary>
/// ミッションのタブ (MissionInfo.tab_type: 1=ゲーム中, 2=来店した人必見, 3=ログインするだけでOK; タブの番号と同じ)
/// </summary>
public enum MISSION_TAB_TYPE
{
	BASIC = 1,
}
