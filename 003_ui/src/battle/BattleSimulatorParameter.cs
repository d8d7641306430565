/*
 * Holds the editable settings for a battle simulation: user stats, four decks of ten cards, the
 * enemy party, the seed and several flags. The user getter turns the stats into a UserInfo, and
 * card_show turns the decks into CardInfo and DeckInfo records that are linked by uniqid.
 * SaveParameter writes these settings as key=value text and LoadParameter reads the same keys
 * back. GetSetSkillid lets a skill set on a card replace the skill id chosen by the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using proto;

namespace battle{
//==================================================
//対戦シミュレーターのパラメータ
//==================================================
public class BattleSimulatorParameter : BattleManageBase<BattleSimulatorParameter>
{
	
	/// <summary>
	/// The loops assume that m_decks has this many entries and that each deck's cards array has
	/// DECK_CARD_MAX entries.
	/// </summary>
	private const int ARTHUR_MAX = 4;
	private const int DECK_CARD_MAX = 10;

	[System.Serializable]
	public class SimulatorCardData
	{
		/// <summary>
		/// This field is private, so Unity does not serialize it; it holds only the id assigned by
		/// the latest read of card_show.
		/// </summary>
		private long _uniqid;
		public int cardid = 10020010;
		public int card_lv = 1;
		public int add_atk = 0;
		/// <summary>
		/// A value of 0 means no override, because GetSetSkillid applies only values above 0.
		/// </summary>
		public int set_skillid = 0;
		
		public SimulatorCardData(int id, int lv, int add, int skillid){
			cardid = id;
			card_lv = lv;
			add_atk = add;
			set_skillid = skillid;
		}
		
		public long uniqid{
			set{ _uniqid = value;}
			get{ return _uniqid;}
		}
	}
	
	[System.Serializable]
	public class SimulatorDeckData
	{
		public ARTHUR_TYPE arthur_type;
		public JOB_TYPE job_type;
		/// <summary>
		/// Ten default cards, matching DECK_CARD_MAX.
		/// </summary>
		public SimulatorCardData[] cards = {
			new SimulatorCardData(99000050,1,0,0),
			new SimulatorCardData(99000051,1,0,0),
			new SimulatorCardData(99000052,1,0,0),
			new SimulatorCardData(99000053,1,0,0),
			new SimulatorCardData(99000054,1,0,0),
			new SimulatorCardData(99000055,1,0,0),
			new SimulatorCardData(99000056,1,0,0),
			new SimulatorCardData(99000057,1,0,0),
			new SimulatorCardData(99000058,1,0,0),
			new SimulatorCardData(99000059,1,0,0),
		};
		public SimulatorDeckData(ARTHUR_TYPE _arthur_type){
			arthur_type = _arthur_type;
			// The job type is the arthur type's numeric value cast across; LoadParameter can later
			// set the two separately.
			job_type = (JOB_TYPE)arthur_type;
		}
	}

	[System.Serializable]
	public class SimulatorUserData
	{
		public ARTHUR_TYPE arthur_type = ARTHUR_TYPE.MERCENARY;
		public int hp = 10000;
		public int atkp = 10000;
		public int intp = 10000;
		public int mndp = 10000;
	}
	
	public SimulatorUserData m_user = new SimulatorUserData();
	/// <summary>
	/// GetSetSkillid finds a deck by arthur_type value minus 1, so this order must match the enum
	/// values; for example, a value of 1 maps to deck 0.
	/// </summary>
	public SimulatorDeckData[] m_decks = {
			new SimulatorDeckData(ARTHUR_TYPE.MERCENARY),
			new SimulatorDeckData(ARTHUR_TYPE.MILLIONAIRE),
			new SimulatorDeckData(ARTHUR_TYPE.THIEF),
			new SimulatorDeckData(ARTHUR_TYPE.SINGER),
	};
	public int m_enemy_partyid = 90000005;
	public ENEMY_TYPE m_enemy_type; //対戦コメント編集用
	public int m_mapid; //マップ作成用
	public int m_seed = 1;
	/// <summary>
	/// Treated as on when greater than 0; it is checked only in Awake.
	/// </summary>
	public int m_is_seed_random = 1;
	public int m_is_shuffle = 1;
	public int m_is_deck_print = 1;
	/// <summary>
	/// Starts at 1 and is never reset, so the first read of card_show assigns ids 1 to 40 and a
	/// second read assigns 41 to 80.
	/// </summary>
	private int m_uniqid_count = 1;


	public int user_hp{get{return m_user.hp;}}
	
	public UserInfo user{
		get{
			UserInfo user = new UserInfo();
			user.userid = 1;
			user.name = "Simulator";
			// All five jobs get the same four stats from m_user.
			user.jobs = new JobInfo[5];
			for(int i = 0; i < 5; i++){
				user.jobs[i] = new JobInfo();
				user.jobs[i].hp = m_user.hp;
				user.jobs[i].atkp = m_user.atkp;
				user.jobs[i].intp = m_user.intp;
				user.jobs[i].mndp = m_user.mndp;
			}
			return user;
		}
	}
	
	/// <summary>
	/// When the card data exists, attack is the base attack plus add_atk, e.g. 500 + 100 = 600.
	/// When it doesn't, the card falls back to a fixed id at level 1 with its stats left at their
	/// defaults. The id is also written back to src so that CreateDeckInfo can read it.
	/// </summary>
	private void CreateCardInfo(ref CardInfo card, SimulatorCardData src){
		card = new CardInfo();
		card.cardid = src.cardid;
		CardCsvData csv = TSingleton<CardDataContainer>.Instance.getCardCsvData(card.cardid);
		if(csv != null){
			card.lv = src.card_lv;
			card.hp = csv.param_init.hp;
			card.atkp = csv.param_init.atkp + src.add_atk;
			card.intp = csv.param_init.intp;
			card.mndp = csv.param_init.mndp;
		}else{//なんか指定ミスった
			card.cardid = 10010010;
			card.lv = 1;
		}
		src.uniqid = m_uniqid_count;
		card.uniqid = m_uniqid_count;
		m_uniqid_count++;
	}
	
	
	private void CreateDeckInfo(ref DeckInfo deck, SimulatorDeckData src){
		deck = new DeckInfo();
		deck.arthur_type = (sbyte)src.arthur_type;
		deck.job_type = (sbyte)src.job_type;
		deck.idx = 0;
		// Only the deck whose arthur type matches the user's is marked active and rental; the
		// other decks keep their default values.
		if(m_user.arthur_type == src.arthur_type){
			deck.is_active = 1;
			deck.is_rental = 1;
		}
		deck.card_uniqid = new long[DECK_CARD_MAX];
		for(int card_no = 0; card_no < DECK_CARD_MAX; card_no++){
			// This reads the uniqids set by CreateCardInfo, so the cards must be created before
			// the decks.
			deck.card_uniqid[card_no] = src.cards[card_no].uniqid;
		}
	}
	
	public CardShowReceiveData card_show{
		get{
			CardShowReceiveData card_show = new CardShowReceiveData();
			card_show.cards = new CardInfo[ARTHUR_MAX * DECK_CARD_MAX];
			for(int deck_no = 0; deck_no < ARTHUR_MAX; deck_no++){
				for(int card_no = 0; card_no < DECK_CARD_MAX; card_no++){
					 // Cards are stored flat, deck by deck; for example, deck 2 card 3 goes to
					 // index 2 * 10 + 3 = 23.
					 int no = deck_no * DECK_CARD_MAX + card_no; 
					CreateCardInfo(ref card_show.cards[no], m_decks[deck_no].cards[card_no]);
				}
			}
			
			// The decks are built after every card, since each deck copies its cards' new uniqids.
			card_show.decks = new DeckInfo[ARTHUR_MAX];
			for(int deck_no = 0; deck_no < ARTHUR_MAX; deck_no++){
				CreateDeckInfo(ref card_show.decks[deck_no], m_decks[deck_no]);
			}
			
			return card_show;
		}
	}
	
	public int enemy_partyid{get{return m_enemy_partyid;}}
	public ENEMY_TYPE enemy_type{get{return m_enemy_type;}}
	public int mapid{get{return m_mapid;}}
	public int seed{get{return m_seed;}}
	public int shuffle{get{return m_is_shuffle;}}
	public int deck_print{get{return m_is_deck_print;}}
	
	public void GetSetSkillid(ARTHUR_TYPE arthur_type, BATTLE5_CARD_TYPE card_type, int num, ref int skillid)
	{
		// If the arthur type or card type falls outside the decks or cards, skillid is left
		// unchanged. Example: arthur value 2 and card type 1 select deck 1, card 0.
		int arthur_no = (int)arthur_type - 1;
		if(arthur_no <0 || arthur_no >=ARTHUR_MAX)
			return;
		int card_no = (int)card_type - 1;
		if(card_no <0 || card_no >=DECK_CARD_MAX)
			return;
		
		int set_skillid = m_decks[arthur_no].cards[card_no].set_skillid;
		skillid = (set_skillid > 0) ? set_skillid : skillid;	//指定があるならそれを返す
	}
	
	private void Start()
	{
	}
	
	protected override void Awake(){
		base.Awake();
		Debug.Log("battle simulator parameter awake");
		// The flag's serialized value is already in place by Awake. Random.Range with ints
		// excludes the upper bound, so the seed falls between 0 and 99999. A later LoadParameter
		// call replaces this seed.
		if( m_is_seed_random > 0){
			m_seed = UnityEngine.Random.Range(0,100000);
		}
	}

    /// <summary>
    /// Enum values are written by name so that Enum.Parse can read them back. m_mapid and
    /// m_is_deck_print are not part of the file.
    /// </summary>
    public void SaveParameter(string path){
		Dbg.Log("SaveParameter:" + path);
		FileInfo fileInfo = new FileInfo(path);
		StreamWriter streamWriter = fileInfo.CreateText();
		// This header has no '=', so LoadParameter skips it.
		streamWriter.WriteLine("[BattleSimulatorParameter]");
		streamWriter.WriteLine("user_arthur_type=" + m_user.arthur_type);
		streamWriter.WriteLine("user_hp=" + m_user.hp);
		streamWriter.WriteLine("user_atkp=" + m_user.atkp);
		streamWriter.WriteLine("user_mndp=" + m_user.mndp);
		streamWriter.WriteLine("user_intp=" + m_user.intp);
		streamWriter.WriteLine("enemy_partyid=" + m_enemy_partyid);
		streamWriter.WriteLine("enemy_type=" + m_enemy_type);
		streamWriter.WriteLine("seed=" + m_seed);
		streamWriter.WriteLine("is_seed_random=" + m_is_seed_random);
		streamWriter.WriteLine("is_shuffle=" + m_is_shuffle);
		for(int deck_no = 0; deck_no < ARTHUR_MAX; deck_no++){
			streamWriter.WriteLine("deck" + deck_no + "_arthur_type=" + m_decks[deck_no].arthur_type);
			streamWriter.WriteLine("deck" + deck_no + "_job_type=" + m_decks[deck_no].job_type);
			for(int card_no = 0; card_no < DECK_CARD_MAX; card_no++){
				 streamWriter.WriteLine("deck" + deck_no + "_card" + card_no + "_id="+ m_decks[deck_no].cards[card_no].cardid);
				 streamWriter.WriteLine("deck" + deck_no + "_card" + card_no + "_lv="+ m_decks[deck_no].cards[card_no].card_lv);
				 streamWriter.WriteLine("deck" + deck_no + "_card" + card_no + "_add_atk="+ m_decks[deck_no].cards[card_no].add_atk);
				 streamWriter.WriteLine("deck" + deck_no + "_card" + card_no + "_skillid="+ m_decks[deck_no].cards[card_no].set_skillid);
			}
		}

		streamWriter.Flush();
		streamWriter.Close();


	}
	
	public void LoadParameter(string path){
		if(File.Exists(path) == false){
			Dbg.Log("LoadParameter:" + path + " not exist");
			return;
		}
		Dbg.Log("LoadParameter:" + path);
		FileInfo fileInfo = new FileInfo(path);
        StreamReader streamReader = fileInfo.OpenText();
		Dictionary<string, string> param_list = new Dictionary<string, string>();
		
		while(streamReader.Peek()>=0){
			string line = streamReader.ReadLine();
			string[] words = line.Split('=');
			
			// Only lines that split into exactly two parts are kept, so a value containing '=' is
			// dropped; a repeated key keeps its last value.
			if(words.Length == 2){
				string key = words[0];
				string value = words[1];
				param_list[key] = value;
			}
		}

		streamReader.Close();

		// Every key is looked up directly, so a file that lacks any key throws
		// KeyNotFoundException partway through, leaving the fields assigned before it already
		// updated.
		m_user.arthur_type = (ARTHUR_TYPE)Enum.Parse(typeof(ARTHUR_TYPE), param_list["user_arthur_type"]);
		m_user.hp = int.Parse(param_list["user_hp"]);
		m_user.atkp = int.Parse(param_list["user_atkp"]);
		m_user.intp = int.Parse(param_list["user_intp"]);
		m_user.mndp = int.Parse(param_list["user_mndp"]);
		m_enemy_partyid = int.Parse(param_list["enemy_partyid"]);
		m_enemy_type = (ENEMY_TYPE)Enum.Parse(typeof(ENEMY_TYPE), param_list["enemy_type"]);
		m_seed = int.Parse(param_list["seed"]);
		// Loading the flag does not re-randomize the seed; the seed loaded above is the one used.
		m_is_seed_random = int.Parse(param_list["is_seed_random"]);
		m_is_shuffle = int.Parse(param_list["is_shuffle"]);
		for(int deck_no = 0; deck_no < ARTHUR_MAX; deck_no++){
			m_decks[deck_no].arthur_type = (ARTHUR_TYPE)Enum.Parse(typeof(ARTHUR_TYPE), param_list["deck" + deck_no + "_arthur_type"]);
			m_decks[deck_no].job_type = (JOB_TYPE)Enum.Parse(typeof(JOB_TYPE), param_list["deck" + deck_no + "_job_type"]);
			for(int card_no = 0; card_no < DECK_CARD_MAX; card_no++){
				 m_decks[deck_no].cards[card_no].cardid = int.Parse(param_list["deck" + deck_no + "_card" + card_no + "_id"]);
				 m_decks[deck_no].cards[card_no].card_lv = int.Parse(param_list["deck" + deck_no + "_card" + card_no + "_lv"]);
				 m_decks[deck_no].cards[card_no].add_atk = int.Parse(param_list["deck" + deck_no + "_card" + card_no + "_add_atk"]);
				 m_decks[deck_no].cards[card_no].set_skillid = int.Parse(param_list["deck" + deck_no + "_card" + card_no + "_skillid"]);
			}
		}
	}
	
}


}
