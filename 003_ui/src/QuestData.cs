/// <summary>
/// クエストデータ (Container/quest/quest.csv の1行; QuestDataContainer が埋める)
/// </summary>
public class QuestData
{
	public int quest_id;
}
