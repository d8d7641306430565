/*
 * Sorts and filters lists of indices into CardMgr.cards, and all() produces the full 0..n-1 list
 * to start from. sort() and filter() each fill the static m_card_table with a Card wrapper per
 * index at the start of the call and empty it at the end. MultiComparer and filterFunction read
 * card values only from that table. Sorting picks a chain of CmpData keys per SORT value, where
 * later keys break ties of earlier ones. Filtering routes each index into a fit, not-fit or deck
 * list, or drops it.
 */
using System;
using System.Collections.Generic;
using proto;

public static class CardListCreator
{
  /// <summary>
  /// Selects which card value _target reads. UNKNOWN, or any value without a case there, makes
  /// _target fail, and the key then counts as a tie.
  /// </summary>
  enum TARGET : int
  {
    UNKNOWN = 0,
    CREATETIME,
    CARDID,
    RARITY,
    LV,
    EXP,
    HP,
    ATK,
    INT,
    MND,
    FAME,
    COST,
    SKILL,
    SKILL_ATTR,
    SKILL_KIND,
    ARTHUR_TYPE,
  }

  /// <summary>
  /// Options passed to filter(). The ARTHUR_* entries list the allowed types, NONE turns the type
  /// check off, FRONT_DECK splits out cards used in the deck being edited, and the EXCEPT_* entries
  /// drop cards that fail an evolution check.
  /// </summary>
  public enum FILTER_CONFIG
  {
    NONE=0,
    ARTHUR_MERCENARY,
    ARTHUR_MILLIONAIRE,
    ARTHUR_THIEF,
    ARTHUR_SINGER,
    ARTHUR_OTHER,
    FRONT_DECK,
    EXCEPT_NOT_EVO,
    EXCEPT_NOT_EVO_MAT,
  }

  /// <summary>
  /// EXCEPT indices are added to no list of FilterResult.
  /// </summary>
  enum FILTER_RESULT
  {
    FIT,
    NOT_FIT,
    DECK,
    EXCEPT,
  }

  /// <summary>
  /// LESS and GREATER make _compare return a signed difference for sorting. The others return 1
  /// when the relation holds and 0 otherwise, which _filter reads as true or false.
  /// </summary>
  enum OPERATOR : int
  {
    UNKNOWN = 0,
    LESS,
    GREATER,
    LESS_EQUAL,
    GREATER_EQUAL,
    EQUAL,
    NOT_EQUAL,
  }

  public enum SORT
  {
    CREATETIME_DOWN,
    CREATETIME_UP,
    CARDID_DOWN,
    CARDID_UP,
    ATTR_UP,
    RARITY_DOWN,
    RARITY_UP,
    LV_DOWN,
    LV_UP,
    HP_DOWN,
    HP_UP,
    ATK_DOWN,
    ATK_UP,
    INT_DOWN,
    INT_UP,
    MND_DOWN,
    MND_UP,
    FAME_DOWN,
    FAME_UP,
    COST_DOWN,
    COST_UP,
    SKILL_KIND_UP,
  }

  /// <summary>
  /// Each list keeps the relative order the indices had in the input list.
  /// </summary>
  public class FilterResult
  {
    public List<int> fit_list;
    public List<int> not_fit_list;
    public List<int> deck_list;
  }

  /// <summary>
  /// Bundles one owned card's runtime info with its CSV data and skill data, looked up once when
  /// the table is built.
  /// </summary>
  private class Card
  {
    public CardInfo info;
    public CardCsvData data;

    public SkillCsvData nmlskill_data;
    public SkillCsvData bonusskill_data;

    /// <summary>
    /// Uses the bonus skill only when one exists and the card counts as aroused for the deck
    /// screen's selected type, so COST and SKILL_* sort keys can change with that selection.
    /// </summary>
    public SkillCsvData skill_data
    {
      get
      {
        if( bonusskill_data != null && isArousal() )
        {
          return bonusskill_data;
        }

        return nmlskill_data;
      }
    }

    public Card(int index)
    {
      CardMgr cardmgr = ServiceLocator<CardMgr>.Instance;
      CardDataContainer carddata = TSingleton<CardDataContainer>.getInstance;
      SkillDataContainer skilldata = TSingleton<SkillDataContainer>.getInstance;

      // An out-of-range index or a missing card array leaves info, data and nmlskill_data null.
      if (index < 0 || null == cardmgr.cards || index >= cardmgr.cards.Length)
      {
        this.info = null;
        this.data = null;
        this.nmlskill_data = null;
        return;
      }

      this.info = cardmgr.cards[index];
      this.data = carddata.getCardCsvData(this.info.cardid);
      this.nmlskill_data = skilldata.getSkillCsvData(data.skill_id.normal_skillid, false);

      // A bonus skill id of 0 leaves bonusskill_data null, so skill_data falls back to the normal
      // skill.
      if( data.GetBonusSkillID() != 0 )
      {
        this.bonusskill_data = skilldata.getSkillCsvData(data.GetBonusSkillID(), false);
      }
    }

    /// <summary>
    /// Returns false whenever no DeckSl scene instance exists.
    /// </summary>
    public bool isArousal()
    {
      if (null != TSceneBaseBehaviourSingleton<DeckSl>.Instance &&
        data.isArousal(TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType))
      {
        return true;
      }

      return false;
    }
  }

  /// <summary>
  /// One sort or filter key: which value to read and how to compare it.
  /// </summary>
  private class CmpData
  {
    public TARGET tgt;
    public OPERATOR ope;

    public CmpData(TARGET _tgt = TARGET.UNKNOWN, OPERATOR _ope = OPERATOR.UNKNOWN)
    {
      init(_tgt, _ope);
    }

    public void init(TARGET _tgt = TARGET.UNKNOWN, OPERATOR _ope = OPERATOR.UNKNOWN)
    {
      this.tgt = _tgt;
      this.ope = _ope;
    }
  }

  private class MultiComparer : IComparer<int>
  {
    private CmpData[] cmp_datas;

    public MultiComparer(params CmpData[] cmp_datas)
    {
      this.cmp_datas = cmp_datas;
    }

    /// <summary>
    /// Tries keys in order and returns the first non-zero result. For example, with CREATETIME_DOWN
    /// two cards of equal create_time fall through to the CARDID key. It returns 0 if every key
    /// ties.
    /// </summary>
    public int Compare(int x, int y)
    {
      int result = 0;
      foreach( CmpData data in cmp_datas )
      {
        if( (result = _sort(data, x, y)) != 0 )
        {
          break;
        }
      }

      return result;
    }
  }

  /// <summary>
  /// Shared by sort, filter and the helpers below, keyed by the card index. It holds entries only
  /// during a sort() or filter() call.
  /// </summary>
  static Dictionary<int, Card> m_card_table = new Dictionary<int, Card>();


  /// <summary>
  /// Returns one index per slot of CardMgr.cards, or an empty list when the array is null.
  /// </summary>
  public static List<int> all()
  {
    List<int> index_list = new List<int>();

    CardMgr carddata = ServiceLocator<CardMgr>.Instance;

    if (null == carddata.cards)
    {
      return index_list;
    }

    for (int i = 0, n = carddata.cards.Length; i < n; ++i)
    {
      index_list.Add(i);
    }

    return index_list;
  }

  public static List<int> sort(List<int> i_list, SORT sort)
  {
    // Sorting this copy leaves the caller's list in its original order.
    List<int> list = new List<int>(i_list);
    MultiComparer comparer = null;

    if (null == i_list)
    {
      return list;
    }

    // SORT values with no case here leave comparer null. The copy is
    // then returned unsorted and the table is never built.
    switch (sort)
    {
      // Newest first. Equal create times go by card id ascending.
      case SORT.CREATETIME_DOWN:
        comparer = new MultiComparer(new CmpData(TARGET.CREATETIME, OPERATOR.GREATER),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;

      case SORT.CREATETIME_UP:
        comparer = new MultiComparer(new CmpData(TARGET.CREATETIME, OPERATOR.LESS),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;

      // Equal card ids go newest first by create time.
      case SORT.CARDID_DOWN:
        comparer = new MultiComparer(new CmpData(TARGET.CARDID, OPERATOR.GREATER),
           new CmpData(TARGET.CREATETIME, OPERATOR.GREATER));
        break;

      case SORT.CARDID_UP:
        comparer = new MultiComparer(new CmpData(TARGET.CARDID, OPERATOR.LESS),
           new CmpData(TARGET.CREATETIME, OPERATOR.GREATER));
        break;

      case SORT.ATTR_UP:
        comparer = new MultiComparer(new CmpData(TARGET.SKILL_ATTR, OPERATOR.LESS),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;

      // Equal rarity goes by card id ascending, then by exp descending, so the more trained copy
      // of the same card comes first.
      case SORT.RARITY_DOWN:
        comparer = new MultiComparer(new CmpData(TARGET.RARITY, OPERATOR.GREATER),
           new CmpData(TARGET.CARDID, OPERATOR.LESS),
           new CmpData(TARGET.EXP, OPERATOR.GREATER));
        break;

      case SORT.RARITY_UP:
        comparer = new MultiComparer(new CmpData(TARGET.RARITY, OPERATOR.LESS),
           new CmpData(TARGET.CARDID, OPERATOR.LESS),
           new CmpData(TARGET.EXP, OPERATOR.GREATER));
        break;

      // Equal levels go by exp in the same direction, then by card id ascending.
      case SORT.LV_DOWN:
        comparer = new MultiComparer(new CmpData(TARGET.LV, OPERATOR.GREATER),
           new CmpData(TARGET.EXP,OPERATOR.GREATER),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;
      case SORT.LV_UP:
        comparer = new MultiComparer(new CmpData(TARGET.LV, OPERATOR.LESS),
           new CmpData(TARGET.EXP,OPERATOR.LESS),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;

      case SORT.HP_DOWN:
        comparer = new MultiComparer(new CmpData(TARGET.HP, OPERATOR.GREATER),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;
      case SORT.HP_UP:
        comparer = new MultiComparer(new CmpData(TARGET.HP, OPERATOR.LESS),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;

      case SORT.ATK_DOWN:
        comparer = new MultiComparer(new CmpData(TARGET.ATK, OPERATOR.GREATER),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;
      case SORT.ATK_UP:
        comparer = new MultiComparer(new CmpData(TARGET.ATK, OPERATOR.LESS),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;

      case SORT.INT_DOWN:
        comparer = new MultiComparer(new CmpData(TARGET.INT, OPERATOR.GREATER),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;
      case SORT.INT_UP:
        comparer = new MultiComparer(new CmpData(TARGET.INT, OPERATOR.LESS),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;

      case SORT.MND_DOWN:
        comparer = new MultiComparer(new CmpData(TARGET.MND, OPERATOR.GREATER),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;
      case SORT.MND_UP:
        comparer = new MultiComparer(new CmpData(TARGET.MND, OPERATOR.LESS),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;

      case SORT.FAME_DOWN:
        comparer = new MultiComparer(new CmpData(TARGET.FAME, OPERATOR.GREATER),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;
      case SORT.FAME_UP:
        comparer = new MultiComparer(new CmpData(TARGET.FAME, OPERATOR.LESS),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;

      case SORT.COST_DOWN:
        comparer = new MultiComparer(new CmpData(TARGET.COST, OPERATOR.GREATER),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;
      case SORT.COST_UP:
        comparer = new MultiComparer(new CmpData(TARGET.COST, OPERATOR.LESS),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;

      // Equal skill kinds go by exp descending, then by card id ascending.
      case SORT.SKILL_KIND_UP:
        comparer = new MultiComparer(new CmpData(TARGET.SKILL_KIND, OPERATOR.LESS),
           new CmpData(TARGET.EXP,OPERATOR.GREATER),
           new CmpData(TARGET.CARDID, OPERATOR.LESS));
        break;
    }

    if (null != comparer)
    {
      createCardTable(i_list);
      // List.Sort is not stable, so cards that tie on every key may come out in any order.
      list.Sort(comparer);
      clearCardTable();
    }

    return list;
  }

  /// <summary>
  /// Sorts each index into one of three lists by filterFunction. EXCEPT results are dropped
  /// entirely.
  /// </summary>
  public static FilterResult filter( List<int> i_list, List<FILTER_CONFIG> config_list )
  {
    FilterResult filter_result = new FilterResult { fit_list = new List<int>(), not_fit_list = new List<int>(), deck_list = new List<int>() };
    Func<int, List<FILTER_CONFIG>, FILTER_RESULT> filter_function = filterFunction;

    // filterFunction reads only from the table, so the table must be built before the loop runs.
    createCardTable(i_list);

    foreach (int index in i_list)
    {
      switch (filter_function(index, config_list))
      {
        case FILTER_RESULT.FIT:
          filter_result.fit_list.Add(index);
          break;

        case FILTER_RESULT.NOT_FIT:
          filter_result.not_fit_list.Add(index);
          break;

        case FILTER_RESULT.DECK:
          filter_result.deck_list.Add(index);
          break;

        case FILTER_RESULT.EXCEPT:
          break;
      }
    }

    clearCardTable();

    return filter_result;
  }


  /// <summary>
  /// Checks run in a fixed order, and the first one that decides returns. The order is table
  /// presence, stack mode, the deck in edit, the evolution checks, then the type. A card in the
  /// edited deck therefore comes back as DECK even if it would fail the later checks.
  /// </summary>
  private static FILTER_RESULT filterFunction(int index, List<FILTER_CONFIG> config_list)
  {
    if (false == m_card_table.ContainsKey(index))
    {
      return FILTER_RESULT.NOT_FIT;
    }

    Card card = m_card_table[index];
    var settings = ServiceLocator<CardInventorySettings>.Instance;
    // Any is_stack value of 1 or more marks a stack card.
    bool isStack = 1 <= (card.data.is_stack);

    //進化詳細画面のときはスタックモンスターを表示する
    if (settings.inventoryMode != CardInventorySettings.InventoryMode.EvoMaterialSelect)
    {
      // Material-select mode keeps only stack cards. Other modes drop them.
      if (settings.isSelectMaterialMode)
      {
        if (!isStack)
          return FILTER_RESULT.EXCEPT;
      }
      else
      {
        if (isStack)
          return FILTER_RESULT.EXCEPT;
      }
    }

    // Applies only when a deck is being edited and FRONT_DECK is requested.
    if (null != settings.nowEditingDeckInfo &&
      config_list.Contains(FILTER_CONFIG.FRONT_DECK) &&
      DeckUtility.IsUseCardFromDeck(card.info.uniqid, settings.nowEditingDeckInfo))
    {
      return FILTER_RESULT.DECK;
    }

    if (config_list.Contains(FILTER_CONFIG.EXCEPT_NOT_EVO))
    {
      // Stack cards are checked by cardid and other cards by uniqid. The same split is used for
      // the material check below.
      if (!fusion.FusionChecker.IsExistFutureEvolutionCard(isStack ? card.info.cardid : card.info.uniqid))
      {
        return FILTER_RESULT.EXCEPT;
      }
    }

    if (config_list.Contains(FILTER_CONFIG.EXCEPT_NOT_EVO_MAT))
    {
      if (!fusion.FusionChecker.IsUsableEvoMaterial(isStack ? card.info.cardid : card.info.uniqid))
      {
        return FILTER_RESULT.EXCEPT;
      }
    }
    
    // Without NONE, a card fits only if its type's flag is in the list. For example, the list
    // [ARTHUR_THIEF] turns a MERCENARY card into NOT_FIT. A list with no ARTHUR_* entries and no
    // NONE makes every card that reaches this switch NOT_FIT.
    if( false == config_list.Contains(FILTER_CONFIG.NONE) )
    {
      switch (CardUtility.GetArthurType(card.data))
      {
        case ARTHUR_TYPE.MERCENARY:
          if( false == config_list.Contains(FILTER_CONFIG.ARTHUR_MERCENARY) )
          {
            return FILTER_RESULT.NOT_FIT;
          }
          break;
        case ARTHUR_TYPE.MILLIONAIRE:
          if( false == config_list.Contains(FILTER_CONFIG.ARTHUR_MILLIONAIRE) )
          {
            return FILTER_RESULT.NOT_FIT;
          }
          break;
        case ARTHUR_TYPE.THIEF:
          if( false == config_list.Contains(FILTER_CONFIG.ARTHUR_THIEF) )
          {
            return FILTER_RESULT.NOT_FIT;
          }
          break;
        case ARTHUR_TYPE.SINGER:
          if( false == config_list.Contains(FILTER_CONFIG.ARTHUR_SINGER) )
          {
            return FILTER_RESULT.NOT_FIT;
          }
          break;
        // Cards with no type are allowed by ARTHUR_OTHER.
        case ARTHUR_TYPE.NULL:
          if( false == config_list.Contains(FILTER_CONFIG.ARTHUR_OTHER) )
          {
            return FILTER_RESULT.NOT_FIT;
          }
          break;
        // Type values not handled above never fit.
        default:
          return FILTER_RESULT.NOT_FIT;
      }
    }

    return FILTER_RESULT.FIT;
  }

  /// <summary>
  /// Clears first so entries from an earlier call can't remain. A repeated index in the list makes
  /// Dictionary.Add throw ArgumentException.
  /// </summary>
  private static void createCardTable(List<int> list)
  {
    clearCardTable();

    foreach (int index in list)
    {
      m_card_table.Add(index, new Card(index));
    }
  }

  private static void clearCardTable()
  {
    m_card_table.Clear();
  }

  /// <summary>
  /// Writes the chosen value of the card at index into val and returns true. If the index is
  /// missing or tgt has no case, val stays 0 and it returns false.
  /// </summary>
  private static bool _target(out int val, int index, TARGET tgt)
  {
    val = 0;

    if (false == m_card_table.ContainsKey(index))
    {
      return false;
    }

    Card card = m_card_table[index];

    switch (tgt)
    {
      case TARGET.CREATETIME:
        val = card.info.create_time;
        break;

      case TARGET.CARDID:
        val = card.info.cardid;
        break;

      case TARGET.RARITY:
        val = card.data.rarity;
        break;

      case TARGET.LV:
        val = card.info.lv;
        break;

      case TARGET.EXP:
        val = card.info.exp;
        break;

      case TARGET.HP:
        val = card.info.hp;
        break;

      case TARGET.ATK:
        val = card.info.atkp;
        break;

      case TARGET.INT:
        val = card.info.intp;
        break;

      case TARGET.MND:
        val = card.info.mndp;
        break;

      case TARGET.FAME:
        val = card.info.fame;
        break;

      case TARGET.COST:
        // COST, SKILL, SKILL_ATTR and SKILL_KIND come from skill_data, so they depend on the
        // arousal state described above.
        val = card.skill_data.cost;
        break;

      case TARGET.SKILL:
        val = card.skill_data.id;
        break;

      case TARGET.SKILL_ATTR:
        val = (int)card.skill_data.attr;
        break;

      case TARGET.SKILL_KIND:
        val = (int)card.skill_data.kind;
        break;

      case TARGET.ARTHUR_TYPE:
        val = (int)CardUtility.GetArthurType(card.data);
        break;

      default:
        return false;
    }

    return true;
  }

  /// <summary>
  /// For LESS the result is val2 - val1, and for GREATER it is val1 - val2. Any operator without a
  /// case gives 0.
  /// </summary>
  private static int _compare(OPERATOR ope, int val1, int val2)
  {
    switch (ope)
    {
      case OPERATOR.LESS:
        return val2 - val1;

      case OPERATOR.GREATER:
        return val1 - val2;

      case OPERATOR.LESS_EQUAL:
        return (val1 > val2) ? 0 : 1;

      case OPERATOR.GREATER_EQUAL:
        return (val1 < val2) ? 0 : 1;

      case OPERATOR.EQUAL:
        return (val1 != val2) ? 0 : 1;

      case OPERATOR.NOT_EQUAL:
        return (val1 == val2) ? 0 : 1;
    }

    return 0;
  }

  /// <summary>
  /// Returns 0 when either card has no value for the key, so MultiComparer moves on to the next
  /// key.
  /// </summary>
  private static int _sort(CmpData cmp_data, int x, int y)
  {
    int val_x, val_y;

    if (false == _target(out val_x, x, cmp_data.tgt))
      return 0;

    if (false == _target(out val_y, y, cmp_data.tgt))
      return 0;

    // The negation makes GREATER sort in descending order. For example, with x=5 and y=3, GREATER
    // gives 2, and -2 puts x first. LESS gives -2, and 2 puts y first.
    return (-_compare(cmp_data.ope, val_x, val_y));
  }

  /// <summary>
  /// Returns true when the card's value meets the relation against config. For example, with LESS,
  /// a value of 3 against a config of 5 gives 2, so it returns true. A value of 7 gives -2, so it
  /// returns false.
  /// </summary>
  private static bool _filter(CmpData cmp_data, int index, int config)
  {
    int val;

    if (false == _target(out val, index, cmp_data.tgt))
    {
      return false;
    }

    return ((_compare(cmp_data.ope, val, config) > 0) ? true : false);
  }


}
