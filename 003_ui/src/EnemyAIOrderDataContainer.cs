/*
 * Loads enemy AI order rules from a CSV and finds them by id. Each data row is read strictly left
 * to right into one EnemyAIOrderCsvData: id, party, four HP bounds, turn conditions, loop
 * settings, then a trigger and its parameters. How the trigger parameters are parsed depends on
 * the trigger read just before them, so the meaning of the row's last columns changes with each
 * trigger.
 */
using UnityEngine;

public class EnemyAIOrderCsvData
{
	public int id;
	public ENEMY_AI_ORDER_PARTY party;
	public Hp hp = new Hp();
	public Turn turn = new Turn();
	public Trigger trigger = new Trigger();


	public class Hp
	{
		public int low;
		public int high;
		public int parent_low;
		public int parent_high;
	}

	public class Turn
	{
		public int loop_turn_turn;
		/// <summary>
		/// Both arrays are sized by Const.ENEMY_AI_ORDER_TURN_CONDITION_MAX and allocated per
		/// instance, so every row owns its own arrays.
		/// </summary>
		public int[] turn = new int[(int)Const.ENEMY_AI_ORDER_TURN_CONDITION_MAX];
		public int[] loop_turn = new int[(int)Const.ENEMY_AI_ORDER_TURN_CONDITION_MAX];
	}

	public class Trigger
	{
		public ENEMY_AI_ORDER_TRIGGER trigger;
		/// <summary>
		/// Sized by Const.ENEMY_AI_ORDER_TRIGGER_PARAM_MAX. Every branch of the loader's switch
		/// fills all slots, whatever the trigger.
		/// </summary>
		public int[] param = new int[(int)Const.ENEMY_AI_ORDER_TRIGGER_PARAM_MAX];
	}

}


public class EnemyAIOrderDataContainer : DataContainerBase<EnemyAIOrderDataContainer, EnemyAIOrderCsvData>
{
	private static readonly string ENEMY_AI_ORDER_DATA_CSV_FILE_PATH = "Container/enemy/enemy_ai_order.csv";



	public EnemyAIOrderCsvData getEnemyAIOrderCsvData(int id)
	{
		// Linear search. The first row with a matching id wins, and null means no match.
		for( int i = 0; i < m_datacontainer.Count; i++ )
		{
			if( m_datacontainer[ i ].id == id )
			{
				return m_datacontainer[ i ];
			}
		}
		return null;
	}


	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(ENEMY_AI_ORDER_DATA_CSV_FILE_PATH);
	}
	protected override bool loadCsvData(TextAsset textAsset, string file_path)
	{
		CSV csv = new CSV();
		if( false == csv.setData( textAsset, ',' ) )
		{
			Dbg.LogWarning("not found enemy csv data!! file_path=" + ENEMY_AI_ORDER_DATA_CSV_FILE_PATH);
			return false;
		}

		while( !csv.isLineEnd() )
		{
			string str = csv.popString( string.Empty );
			if( ( str.CompareTo( string.Empty ) != 0 ) &&
			    ( str[ 0 ] != '#' ) )
			{
				EnemyAIOrderCsvData dat = new EnemyAIOrderCsvData();
				
				dat.id = Global.parseInt( str, 0 );
				dat.party = (ENEMY_AI_ORDER_PARTY)Global.parseEnum( typeof(ENEMY_AI_ORDER_PARTY), csv.popString( string.Empty ), "NULL");
				dat.hp.low = csv.popInt( 0 );
				dat.hp.high = csv.popInt( 0 );
				dat.hp.parent_low = csv.popInt( 0 );
				dat.hp.parent_high = csv.popInt( 0 );
				// Column order differs from field order: N turn values, then loop_turn_turn, then
				// N loop_turn values. With N turn conditions and M trigger params a full row has 8
				// + 2N + M columns, for example 16 when N is 3 and M is 2.
				for( int i=0; i<Const.ENEMY_AI_ORDER_TURN_CONDITION_MAX;i++)	 dat.turn.turn[ i ]= csv.popInt( 0 );
				dat.turn.loop_turn_turn = csv.popInt( 0 );
				for( int i=0; i<Const.ENEMY_AI_ORDER_TURN_CONDITION_MAX;i++)	 dat.turn.loop_turn[ i ] = csv.popInt( 0 );
				dat.trigger.trigger = (ENEMY_AI_ORDER_TRIGGER)Global.parseEnum( typeof(ENEMY_AI_ORDER_TRIGGER), csv.popString( string.Empty ), "NULL");
				// Params are read as enum names and stored as ints via parseEnum2Int, with the
				// enum type chosen by the trigger. Triggers not listed fall to default and read
				// plain integers.
				switch( dat.trigger.trigger )
				{
				case ENEMY_AI_ORDER_TRIGGER.BAD_STATUS:
					for( int i=0; i<Const.ENEMY_AI_ORDER_TRIGGER_PARAM_MAX;i++) dat.trigger.param[ i ]= Global.parseEnum2Int(typeof(BAD_STATUS),csv.popString(string.Empty),0);
					break;
				case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_DEBUFF_NOW_TURN:
				case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_DEBUFF:
				case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_DEBUFF_BY_USER:
					for( int i=0; i<Const.ENEMY_AI_ORDER_TRIGGER_PARAM_MAX;i++) dat.trigger.param[ i ]= Global.parseEnum2Int(typeof(SKILL_ROLE_KIND_DEBUFF),csv.popString(string.Empty),0);
					break;
				case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_BUFF:
				case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_BUFF_NOW_TURN_BY_USER:
				case ENEMY_AI_ORDER_TRIGGER.SKILL_ROLE_KIND_BUFF_BY_USER:
					for( int i=0; i<Const.ENEMY_AI_ORDER_TRIGGER_PARAM_MAX;i++) dat.trigger.param[ i ]=  Global.parseEnum2Int(typeof(SKILL_ROLE_KIND_BUFF),csv.popString(string.Empty),0);
					break;
				case ENEMY_AI_ORDER_TRIGGER.DEAD_COUNT:
					for( int i=0; i<Const.ENEMY_AI_ORDER_TRIGGER_PARAM_MAX;i++) 
					{
						// For DEAD_COUNT only the first param is an enemy type name; the rest are
						// plain integers read with popInt.
						if(i==0){
							dat.trigger.param[ i ]=  Global.parseEnum2Int(typeof(ENEMY_AI_ORDER_TRIGGER_ENEMY_TYPE),csv.popString(string.Empty),0);
						}else{
							dat.trigger.param[ i ]= csv.popInt( 0 );
						}
					}
					break;
				case ENEMY_AI_ORDER_TRIGGER.ATTR:
					for( int i=0; i<Const.ENEMY_AI_ORDER_TRIGGER_PARAM_MAX;i++) dat.trigger.param[ i ]=  Global.parseEnum2Int(typeof(ATTR),csv.popString(string.Empty),0);
					break;
				case ENEMY_AI_ORDER_TRIGGER.ENEMY_DEAD:
					for( int i=0; i<Const.ENEMY_AI_ORDER_TRIGGER_PARAM_MAX;i++) dat.trigger.param[ i ]=  Global.parseEnum2Int(typeof(ENEMY_AI_ORDER_TRIGGER_ENEMY_TYPE),csv.popString(string.Empty),0);
					break;
				default:
					for( int i=0; i<Const.ENEMY_AI_ORDER_TRIGGER_PARAM_MAX;i++) dat.trigger.param[ i ]= csv.popInt( 0 );
					break;
				}

				m_datacontainer.Add( dat );
			}
			csv.nextLine();
		}
		return true;
	}


}
