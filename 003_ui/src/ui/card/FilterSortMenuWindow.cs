/*
 * Lets the player pick type filters and one sort order for a card list, and reports the choice
 * through OnChangeDecisionFunc. Toggle positions map to CardListCreator values through the Convert
 * helpers: FilterMenu order matches arthurFilterToggles, and SortType order matches the sort
 * toggle group and the bits used by EnableSortBtn. DoOpen records the toggle state and DoClose
 * puts it back unless OnChangeButton confirmed the change, so closing without confirming discards
 * edits. A confirmed sort can also be stored in PlayerPrefs under SortTypeKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ui.common;
using UnityEngine;

namespace ui.card
{
    public class FilterSortMenuWindow : ui.cmn.CmnWindowBase
    {
        /// <summary>
        /// Positions in arthurFilterToggles; ConvertIndexToFilterConfig and
        /// ConvertFilterConfigToFilterMenu translate between these and the five ARTHUR_ filter
        /// values.
        /// </summary>
        public enum FilterMenu
        {
            Mercenary,
            Millionaire,
            Thief,
            Singer,
            Other,
        }

        /// <summary>
        /// Values are toggle indices in sortMenuToggleGroup and bit positions for EnableSortBtn;
        /// sizeof_SortType is the count, 11, and only serves to end loops.
        /// </summary>
        public enum SortType
        {
            Attribute,    // 属性順▼
            Level,        // レベル順▲ 
            Rarity,       // レアリティ順▲
            SkillKind,    // 発動タイミング順
            Hp,           // HP量▲
            Attack,       // 攻撃量▲
            Intelligence, // 知力量▲
            Mind,         // 精神量▲
            Fame,         // 名声量▲
            CreateTime,   // 取得順▲
            Cost,         // コスト順
            sizeof_SortType,   // TERMINATE
        }

        [SerializeField]
        private string inAnimationName = "Cmn_Std_In01_00";
        [SerializeField]
        private string outAnimationName = "Cmn_Std_Out01_00";

        [SerializeField]
        private ToggleBase[] arthurFilterToggles;

        [SerializeField]
        private ToggleGroup sortMenuToggleGroup;

        /// <summary>
        /// Filter and sort read in DoOpen and put back by DoClose when isChange is false.
        /// </summary>
        private List<CardListCreator.FILTER_CONFIG> openTimeFilterConfigList;
        private CardListCreator.SORT openTimeSortType;
        /// <summary>
        /// Set only by OnChangeButton and cleared again in DoOpen.
        /// </summary>
        private bool isChange;

        /// <summary>
        /// When false, OnChangeButton still reports the choice but does not write it to
        /// PlayerPrefs.
        /// </summary>
        private bool isSaveSort = true;

        /// <summary>
        /// Receives the selected filters, which always hold at least one entry (NONE when nothing
        /// is ticked), and the sort, only when the change is confirmed.
        /// </summary>
        public event Action<List<CardListCreator.FILTER_CONFIG>, CardListCreator.SORT> OnChangeDecisionFunc;

        //次回時に保持しているソート内容を保存するキーの名前
        public static readonly string SortTypeKey = "CardSortType";

        public override string InAnimationName()
        {
            return inAnimationName;
        }

        public override string OutAnimationName()
        {
            return outAnimationName;
        }

        protected override bool DoInitialize()
        {
            // Attribute is the default selected sort toggle.
            sortMenuToggleGroup.SetToggleState((int)SortType.Attribute, ToggleState.Selected, false);
            return true;
        }

        /// <summary>
        /// フィルタとソートの設定を行ってから開く
        /// </summary>
        /// <param name="filter_config"></param>
        /// <param name="sort_type"></param>
        public void OpenWithFilterAndSortConfig(List<CardListCreator.FILTER_CONFIG> filter_config, CardListCreator.SORT sort_type)
        {
            // The toggles are set before Open so that the state DoOpen records, and DoClose would
            // restore, is the one passed in.
            SetActiveFilter(filter_config);
            SetActiveSort(sort_type);

            Open();
        }

        /// <summary>
        /// 開いたときのフィルタとソートの値を保持しておく
        /// </summary>
        protected override void DoOpen()
        {
            var tuple = GetFilterAndSort();
            openTimeFilterConfigList = tuple.first;
            openTimeSortType = tuple.second;
            isChange = false;
        }

        /// <summary>
        /// 閉じたときに変更がなければ、openタイミングのフィルタとソートを復元する
        /// </summary>
        protected override void DoClose()
        {
            // Reverts to the recorded state; OnChangeButton sets isChange before calling Close, so
            // a confirmed change is kept.
            if (!isChange) {
                SetActiveFilter(openTimeFilterConfigList);
                SetActiveSort(openTimeSortType);
            }
        }

        public void SetActiveFilter(List<CardListCreator.FILTER_CONFIG> filter_config_list)
        {
            // All filter toggles are cleared first, so the list replaces the current selection;
            // entries other than the five ARTHUR_ values, such as NONE, select nothing.
            foreach (var toggle in arthurFilterToggles) {
                toggle.toggleState = ToggleState.Unselected;
            }

            foreach (var filter_config in filter_config_list) {
                switch (filter_config) {
                    case CardListCreator.FILTER_CONFIG.ARTHUR_MERCENARY:
                    case CardListCreator.FILTER_CONFIG.ARTHUR_MILLIONAIRE:
                    case CardListCreator.FILTER_CONFIG.ARTHUR_THIEF:
                    case CardListCreator.FILTER_CONFIG.ARTHUR_SINGER:
                    case CardListCreator.FILTER_CONFIG.ARTHUR_OTHER:
                        arthurFilterToggles[(int)ConvertFilterConfigToFilterMenu(filter_config)].toggleState = ToggleState.Selected;
                        break;
                }
            }
        }

        public void SetActiveSort(CardListCreator.SORT sort_type)
        {
            // SORT values without a toggle of their own fall back to the Attribute toggle through
            // ConvertToIndex.
            sortMenuToggleGroup.SetToggleState(ConvertToIndex(sort_type), ToggleState.Selected, true);
        }

        public void EnableFilterBtn(List<CardListCreator.FILTER_CONFIG> enable_filter)
        {
            // Every filter toggle's BoxCollider is switched off, then only the listed ones are
            // switched back on; each toggle needs a BoxCollider.
            foreach (var toggle in arthurFilterToggles) {
                toggle.GetComponent<BoxCollider>().enabled = false;
            }

            foreach (var filter in enable_filter) {
                switch (filter) {
                    case CardListCreator.FILTER_CONFIG.ARTHUR_MERCENARY:
                    case CardListCreator.FILTER_CONFIG.ARTHUR_MILLIONAIRE:
                    case CardListCreator.FILTER_CONFIG.ARTHUR_THIEF:
                    case CardListCreator.FILTER_CONFIG.ARTHUR_SINGER:
                    case CardListCreator.FILTER_CONFIG.ARTHUR_OTHER:
                        arthurFilterToggles[(int)ConvertFilterConfigToFilterMenu(filter)].GetComponent<BoxCollider>().enabled = true;
                        break;
                }
            }
        }

        public void EnableSortBtn(int flag)
        {
            // ビットフラグにより%SortTypeの順番でボタンの有効状態を決定する
            var bit_index = 0;
            var enmValues = Enum.GetValues(typeof(SortType));

            // Bit n covers SortType n: set means Unselected and clickable, clear means Disable.
            // Example: flag 5 (bits 0 and 2) enables Attribute and Rarity and disables the other
            // nine. Enabled toggles are reset to Unselected as well, which clears any current
            // selection.
            foreach (SortType val in enmValues) {
                if (val == SortType.sizeof_SortType) break;
                bit_index = (int)val;
                if ((flag & (1 << bit_index)) > 0) {
                    sortMenuToggleGroup.SetToggleState(bit_index, ToggleState.Unselected, false);
                } else {
                    sortMenuToggleGroup.SetToggleState(bit_index, ToggleState.Disable, false);
                }
            }
        }

        public void EnableSortBtn(List<SortType> enable_list)
        {
            //SortType.sizeof_SortTypeで定義されている要素数（現状11）のintフラグにより%SortTypeの順番でボタンの有効状態を決定する

            var sort_bit_flag = 0x7FF;
            foreach (SortType val in Enum.GetValues(typeof(SortType))) {
                if (val == SortType.sizeof_SortType) break;
                if (enable_list.Contains(val)) continue;

                // Starting from all 11 bits set, the bit of each unlisted type is flipped off.
                // Example: list [Level, Cost] leaves bits 1 and 10, so 0x402 is passed on. Masking
                // with 31 keeps the shift count within the size of an int.
                sort_bit_flag = sort_bit_flag ^ (1 << ((int)val & 31));
            }
            EnableSortBtn(sort_bit_flag);
        }

        public void SetSaveSort(bool is_save)
        {
            isSaveSort = is_save;
        }

        #region OnClick

        private void OnChangeButton(GameObject button)
        {
            isChange = true;
            // The selected toggle index is converted to a CardListCreator.SORT; that SORT value,
            // not the toggle index, is what gets saved.
            var sortType = ConvertToSortType(sortMenuToggleGroup.GetSelectedToggleIndex());
            if (OnChangeDecisionFunc != null) {
                OnChangeDecisionFunc(CreateFilterList(arthurFilterToggles), sortType);
            }
            //強化画面以外はソートした状態で保存する。
            if (isSaveSort)
                PlayerPrefs.SetInt(SortTypeKey, (int)sortType);
            Close();
        }
        #endregion

        private List<CardListCreator.FILTER_CONFIG> CreateFilterList(ToggleBase[] toggles)
        {
            List<CardListCreator.FILTER_CONFIG> filterList = new List<CardListCreator.FILTER_CONFIG>();

            // Toggle position i becomes the filter for FilterMenu i. Example: toggles 0 and 3
            // selected give [ARTHUR_MERCENARY, ARTHUR_SINGER].
            foreach (var toggle in toggles.Select((val, idx) => new { val, idx })) {
                if (toggle.val.toggleState != ToggleState.Selected) {
                    continue;
                }
                filterList.Add(ConvertIndexToFilterConfig(toggle.idx));
            }

            //フィルターを１つも選択してない場合は、NONEを追加する。０だとフィルターされない。
            if (filterList.Count == 0) {
                filterList.Add(CardListCreator.FILTER_CONFIG.NONE);
            }


            return filterList;
        }

        /// <summary>
        /// Reads the current toggles: the filter list from CreateFilterList and the sort from the
        /// selected toggle index; DoOpen uses this for its snapshot.
        /// </summary>
        public CSharpExtension.Tuple<List<CardListCreator.FILTER_CONFIG>, CardListCreator.SORT> GetFilterAndSort()
        {
            return new CSharpExtension.Tuple<List<CardListCreator.FILTER_CONFIG>, CardListCreator.SORT>(CreateFilterList(arthurFilterToggles) 
                                                                                      , ConvertToSortType(sortMenuToggleGroup.GetSelectedToggleIndex()));
        }

        private CardListCreator.FILTER_CONFIG ConvertIndexToFilterConfig(int index)
        {
            // The index is first checked as a numeric FILTER_CONFIG value, then mapped through
            // FilterMenu; an index that fails either step throws UndefinedEnumValueException.
            if (!Enum.IsDefined(typeof(CardListCreator.FILTER_CONFIG), index))
                throw new UndefinedEnumValueException(index.ToString() + " is undefined in CardListCreator.FILTER_CONFIG.");

            switch ((FilterMenu)index) {
                case FilterMenu.Mercenary: return CardListCreator.FILTER_CONFIG.ARTHUR_MERCENARY;
                case FilterMenu.Millionaire: return CardListCreator.FILTER_CONFIG.ARTHUR_MILLIONAIRE;
                case FilterMenu.Thief: return CardListCreator.FILTER_CONFIG.ARTHUR_THIEF;
                case FilterMenu.Singer: return CardListCreator.FILTER_CONFIG.ARTHUR_SINGER;
                case FilterMenu.Other: return CardListCreator.FILTER_CONFIG.ARTHUR_OTHER;
                default: throw new UndefinedEnumValueException();
            }
        }

        private FilterMenu ConvertFilterConfigToFilterMenu(CardListCreator.FILTER_CONFIG config)
        {
            // Any value other than the five ARTHUR_ filters maps to Other; the callers in this
            // class pass only those five.
            switch (config) {
                case CardListCreator.FILTER_CONFIG.ARTHUR_MERCENARY: return FilterMenu.Mercenary;
                case CardListCreator.FILTER_CONFIG.ARTHUR_MILLIONAIRE: return FilterMenu.Millionaire;
                case CardListCreator.FILTER_CONFIG.ARTHUR_THIEF: return FilterMenu.Thief;
                case CardListCreator.FILTER_CONFIG.ARTHUR_SINGER: return FilterMenu.Singer;
                case CardListCreator.FILTER_CONFIG.ARTHUR_OTHER: return FilterMenu.Other;
                default: return FilterMenu.Other;
            }
        }

        private CardListCreator.SORT ConvertToSortType(int index) {
            // Throws for indices outside SortType; sizeof_SortType passes this check but reaches
            // the default case and throws too. Attribute and SkillKind map to ascending sorts, all
            // other types to descending ones.
            if (!Enum.IsDefined(typeof(SortType), index))
                throw new UndefinedEnumValueException(index.ToString() + " is undefined in SortType.");

            switch ((SortType)index) {
                case SortType.Attribute: return CardListCreator.SORT.ATTR_UP;
                case SortType.Level: return CardListCreator.SORT.LV_DOWN;
                case SortType.Rarity: return CardListCreator.SORT.RARITY_DOWN;
                case SortType.SkillKind: return CardListCreator.SORT.SKILL_KIND_UP;
                case SortType.Fame: return CardListCreator.SORT.FAME_DOWN;
                case SortType.Cost: return CardListCreator.SORT.COST_DOWN;
                case SortType.CreateTime: return CardListCreator.SORT.CREATETIME_DOWN;
                case SortType.Hp: return CardListCreator.SORT.HP_DOWN;
                case SortType.Attack: return CardListCreator.SORT.ATK_DOWN;
                case SortType.Intelligence: return CardListCreator.SORT.INT_DOWN;
                case SortType.Mind: return CardListCreator.SORT.MND_DOWN;
                default: throw new UndefinedEnumValueException();
            }
        }

        public static int ConvertToIndex(CardListCreator.SORT sort_type)
        {
            // Inverse of ConvertToSortType. The ascending variants listed first have no toggle and
            // break out to the Attribute fallback, as does any value not named here.
            switch (sort_type) 
            {
                case CardListCreator.SORT.CREATETIME_UP:
                case CardListCreator.SORT.CARDID_UP:
                case CardListCreator.SORT.RARITY_UP:
                case CardListCreator.SORT.LV_UP:
                case CardListCreator.SORT.HP_UP:
                case CardListCreator.SORT.ATK_UP:
                case CardListCreator.SORT.INT_UP:
                case CardListCreator.SORT.MND_UP:
                case CardListCreator.SORT.FAME_UP:
                case CardListCreator.SORT.COST_UP:
                    break;

                case CardListCreator.SORT.ATTR_UP: return (int)SortType.Attribute;
                case CardListCreator.SORT.LV_DOWN: return (int)SortType.Level;
                case CardListCreator.SORT.RARITY_DOWN: return (int)SortType.Rarity;
                case CardListCreator.SORT.SKILL_KIND_UP: return (int)SortType.SkillKind;
                case CardListCreator.SORT.FAME_DOWN: return (int)SortType.Fame;
                case CardListCreator.SORT.COST_DOWN: return (int)SortType.Cost;
                case CardListCreator.SORT.CREATETIME_DOWN: return (int)SortType.CreateTime;
                case CardListCreator.SORT.HP_DOWN: return (int)SortType.Hp;
                case CardListCreator.SORT.ATK_DOWN: return (int)SortType.Attack;
                case CardListCreator.SORT.INT_DOWN: return (int)SortType.Intelligence;
                case CardListCreator.SORT.MND_DOWN: return (int)SortType.Mind;
            }
            return (int)SortType.Attribute;
        }
        
    }
}
