/// <summary>
/// 探索ステージマップCSVデータクラス
/// </summary>
public class ExploreStageMapCsvData
{
	// マップの種類
	public enum MAP_TYPE
	{
		GRASS,		// 草原
		MOUNTAIN,	// 山岳
		BEACH,		// 砂浜
		FOREST,		// 森
		CAVE,		// 洞窟
		DUNE,		// 砂丘
		REMAINS,	// 遺跡
		LABYLINTH,	// 迷宮
		TEMPLE,		// 神殿
	}

	public int id;
	public MAP_TYPE map_type;
	// Indexed by the floor rarity.
	public int[] map_id = new int[2];
}
