/*
 * A size-20 card icon built on CardImage that shows one bottom-area readout at a time (skill kind
 * and value, level, a stat, rarity, fame, cost, or nothing), plus overlay badges such as select,
 * lock, NEW, select order and stack count. Awake fills a table that maps each ViewMode to a
 * display method, and setting viewMode runs that method on the current card info and then
 * refreshes both color-change widget lists. The data setters update the frame, emblem, job icon,
 * fame, max-level flag and lock state, then reapply the current mode. The table must therefore be
 * filled before any setter runs. Effects and the loading indicator are created asynchronously and
 * kept in fields, so late callbacks can discard duplicates.
 */
namespace ui.common
{
    using System;
    using UnityEngine;

    public class CardIcon20_00 : CardImage
    {
		//==============================
		// 定数
		private static readonly string JOB_FX_NAME_FMT   = "ef_Cmn_ArthurIcon{0:d2}";
		private static readonly string SAME_CARD_FX_NAME = "ef_Cmn_PramUp00";
		/// <summary>
		/// Enable color is used for selectable or filter-passing cards and for the freshly loaded
		/// image. Filter color marks cards that fail a filter, and disable color marks unselectable
		/// cards.
		/// </summary>
		[UnityEngine.SerializeField]
		private UnityEngine.Color	m_enable_color  = UnityEngine.Color.white;
		[UnityEngine.SerializeField]
		private UnityEngine.Color	m_filter_color  = UnityEngine.Color.gray;
		[UnityEngine.SerializeField]
		private UnityEngine.Color	m_disable_color = UnityEngine.Color.gray;

		//==============================
		// メンバ変数
		[UnityEngine.SerializeField]
		private UISprite				m_base_icon = null;
		[UnityEngine.SerializeField]
		private UISprite				m_emblem_icon = null;
		[UnityEngine.SerializeField]
		private UISprite				m_job_icon = null;
		[UnityEngine.SerializeField]
		private UISprite				m_left_top_icon = null;
		[UnityEngine.SerializeField]
		private UISprite				m_bottom_icon = null;
		[UnityEngine.SerializeField]
		private UISprite				m_select_icon = null;
		[UnityEngine.SerializeField]
		private UISprite				m_lock_icon = null;
		[UnityEngine.SerializeField]
		private UISprite				m_frame_icon = null;
		[UnityEngine.SerializeField]
		private UISprite				m_skill_kind_icon = null;
		[UnityEngine.SerializeField]
		private NumberTipSpriteLong		m_param_lbl = null;
		[UnityEngine.SerializeField]
		private NumberTipSpriteLong		m_lv_cost_lbl = null;
		[UnityEngine.SerializeField]
		private UISprite				m_count_icon = null;
		[UnityEngine.SerializeField]
		private NumberTipSpriteLong		m_fame_lbl = null;
		[UnityEngine.SerializeField]
		private UnityEngine.Animation	m_left_top_animation = null;
		[UnityEngine.SerializeField]
		private WidgetChildColorChange	m_color_change;
		[UnityEngine.SerializeField]
		private WidgetChildColorChange	m_mat_color_change;
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject	m_param_up_icon = null;
		[UnityEngine.SerializeField]
		private UILabel					m_mat_num_lbl = null;
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject	m_mat_select_obj = null;
		[UnityEngine.SerializeField]
		private UILabel					m_mat_select_lbl = null;
		[UnityEngine.SerializeField]
		private UnityEngine.Transform	m_loading_obj_link = null;
		[UnityEngine.SerializeField]
		private UILabel					m_card_num = null;
		/// <summary>
		/// The three fields below hold objects created at runtime. This icon destroys them when
		/// they are replaced, hidden or no longer needed.
		/// </summary>
		private UnityEngine.GameObject m_job_fx = null;
		private UnityEngine.GameObject m_same_card_effect = null;
		private UnityEngine.GameObject m_loading_obj = null;
		//==============================
		// プロパティ

		//==============================
		// メンバ関数
        public ViewMode viewMode
        {
            // The mode is stored before dispatch, so the setters that run "viewMode = m_view_mode"
            // reapply whatever was last chosen. The dictionary indexer throws if this runs before
            // Awake has filled the table. base.m_info may be null, so each handler guards for
            // itself.
            set
            {
                this.m_view_mode = value;
                this.m_view_change_funcs[this.m_view_mode](base.m_info);
                this.m_color_change.updateWidgetList(true);
                this.m_mat_color_change.updateWidgetList(true);
            }
        }

		/// <summary>
		/// Uses the bonus skill only when the card has one and its arthur type equals the deck's
		/// selected type; otherwise it uses the normal skill. The skill value is cached by skill
		/// and level.
		/// </summary>
		private void SkillKindVisible(proto.CardInfo card_info)
		{
			if(card_info == null){ return; }
			if(base.m_data == null){ return; }
			int skill_id = CardUtility.GetNormalSkillID(base.m_data);
			if(base.m_data.GetBonusSkillID() != 0 && DeckSl.Instance != null)
			{
				var arthur_type = base.m_data.GetArthurType();
				if(arthur_type != ARTHUR_TYPE.NULL && arthur_type == DeckSl.Instance.selectedArthurType)
				{
					skill_id = CardUtility.GetBonusSkillID(base.m_data);
				}
			}
			SkillCsvData skill = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(skill_id, false);
			// If the skill lookup fails, the method returns early and the previously shown widgets
			// stay as they were.
			if (skill == null)
			{
				return;
			}
			this.m_skill_kind_icon.spriteName = string.Format("Card20_Skill_{0:d2}", (int)skill.kind);
			// The value is recomputed only when the skill or level changed. For example, the same
			// skill going from lv 5 to lv 6 calls GetSkillParam again. ParamVisible clears the
			// cache, so returning from a stat mode always recomputes.
			if(this.m_last_skill_data == null || this.m_last_skill_data != skill ||
			   this.m_last_lv != base.m_info.lv)
			{
				int param;
				// If GetSkillParam reports failure, the label shows 0 rather than a stale value.
				if(TSingleton<global::battle.BattlePluginMgr>.getInstance.GetSkillParam(out param, ref skill, base.m_info.lv))
				{
					this.m_param_lbl.paramNum = param;
				}
				else
				{
					this.m_param_lbl.paramNum = 0;
				}
				this.m_last_skill_data = skill;
				this.m_last_lv = base.m_info.lv;
			}
			// Only the skill icon and its value stay visible in this mode; the other readouts are
			// hidden.
			this.m_skill_kind_icon.gameObject.SetActive(true);
			this.m_param_lbl.gameObject.SetActive(true);
			this.m_bottom_icon.gameObject.SetActive(false);
			this.m_lv_cost_lbl.gameObject.SetActive(false);
			this.m_fame_lbl.gameObject.SetActive(false);

			// スタック限界のカードだった場合表示を変更
			if( card_info != null && this.isStackCard(card_info.cardid) ) {
				//--- スタック限界のカード表示 ---
				this.settingStackCard ();
			}
		}

		/// <summary>
		/// The method proceeds if either the card info or the card data exists. The max-level flag
		/// picks the bottom sprite: below max, the level number is shown (1 when m_info is null);
		/// at max, a different sprite is shown with no number.
		/// </summary>
		private void LevelVisible(proto.CardInfo card_info)
		{
			if(card_info == null && this.m_data == null){ return; }
			this.m_bottom_icon.gameObject.SetActive(true);
			if (!this.m_is_max_lv)
			{
				this.m_bottom_icon.spriteName = "Card20_Bottom_01_01";
				this.m_lv_cost_lbl.gameObject.SetActive(true);
				this.m_lv_cost_lbl.paramNum = ((base.m_info != null) ? base.m_info.lv : 1);
			}
			else
			{
				this.m_bottom_icon.spriteName = "Card20_Bottom_01_02";
				this.m_lv_cost_lbl.gameObject.SetActive(false);
			}
			this.m_skill_kind_icon.gameObject.SetActive(false);
			this.m_param_lbl.gameObject.SetActive(false);
			this.m_fame_lbl.gameObject.SetActive(false);

			// スタック限界のカードだった場合表示を変更
			if( card_info != null && this.isStackCard(card_info.cardid) ) {
				//--- スタック限界のカード表示 ---
				this.settingStackCard ();
			}
		}

		/// <summary>
		/// Shared setup for the four stat modes, which leaves only the value label visible. It
		/// resets the skill cache so the next Skill mode recomputes its value. The stack check here
		/// runs before the caller writes the value, so for a stack card the value is written but
		/// stays hidden.
		/// </summary>
		private void ParamVisible(int cardid)
		{
			this.m_skill_kind_icon.gameObject.SetActive(false);
			this.m_param_lbl.gameObject.SetActive(true);
			this.m_lv_cost_lbl.gameObject.SetActive(false);
			this.m_fame_lbl.gameObject.SetActive(false);
			this.m_bottom_icon.gameObject.SetActive(false);
			this.m_last_skill_data = null;
			this.m_last_lv = 0;

			// スタック限界のカードだった場合表示を変更
			if( this.isStackCard(cardid) ) {
				//--- スタック限界のカード表示 ---
				this.settingStackCard ();
			}
		}

		/// <summary>
		/// The stat handlers (HP, ATK, INT, MND) differ only in which CardInfo field they write
		/// after ParamVisible.
		/// </summary>
		private void HpVisible(proto.CardInfo card_info)
		{
			if(card_info == null){ return; }
			ParamVisible(card_info.cardid);
			this.m_param_lbl.paramNum = card_info.hp;
		}

		private void AtkVisible(proto.CardInfo card_info)
		{
			if(card_info == null){ return; }
			ParamVisible(card_info.cardid);
			this.m_param_lbl.paramNum = card_info.atkp;
		}

		private void IntVisible(proto.CardInfo card_info)
		{
			if(card_info == null){ return; }
			ParamVisible(card_info.cardid);
			this.m_param_lbl.paramNum = card_info.intp;
		}

		private void MndVisible(proto.CardInfo card_info)
		{
			if(card_info == null){ return; }
			ParamVisible(card_info.cardid);
			this.m_param_lbl.paramNum = card_info.mndp;
		}

		/// <summary>
		/// The rarity is padded to two digits, so rarity 4 gives "Card20_Bottom_03_04". This is the
		/// default mode.
		/// </summary>
		private void RarityVisible(proto.CardInfo card_info)
		{
			if (this.m_data == null) {
				return;
			}
			this.m_bottom_icon.gameObject.SetActive(true);
			this.m_bottom_icon.spriteName = string.Format("Card20_Bottom_03_{0:d2}", this.m_data.rarity);
			this.m_skill_kind_icon.gameObject.SetActive(false);
			this.m_param_lbl.gameObject.SetActive(false);
			this.m_lv_cost_lbl.gameObject.SetActive(false);
			this.m_fame_lbl.gameObject.SetActive(false);

			// スタック限界のカードだった場合表示を変更
			if( card_info != null && this.isStackCard(card_info.cardid) ) {
				//--- スタック限界のカード表示 ---
				this.settingStackCard ();
			}
		}

		/// <summary>
		/// The method has no null guard, because it only toggles widgets. The fame number itself is
		/// written by the ID setters or by setFame.
		/// </summary>
		private void FameVisible(proto.CardInfo card_info)
		{
			this.m_bottom_icon.gameObject.SetActive(true);
			this.m_bottom_icon.spriteName = "Card20_Bottom_02_01";
			this.m_skill_kind_icon.gameObject.SetActive(false);
			this.m_fame_lbl.gameObject.SetActive(true);
			this.m_param_lbl.gameObject.SetActive(false);
			this.m_lv_cost_lbl.gameObject.SetActive(false);

			// スタック限界のカードだった場合表示を変更
			if( card_info != null && this.isStackCard(card_info.cardid) ) {
				//--- スタック限界のカード表示 ---
				this.settingStackCard ();
			}
		}

		/// <summary>
		/// Chooses the skill by the same bonus-or-normal rule as SkillKindVisible, then shows that
		/// skill's cost on the shared level/cost label.
		/// </summary>
		private void CostVisible(proto.CardInfo card_info)
		{
			if (this.m_data == null) {
				return;
			}
			int skill_id = CardUtility.GetNormalSkillID(this.m_data);
			if(this.m_data.GetBonusSkillID() != 0 && DeckSl.Instance != null)
			{
				var arthur_type = this.m_data.GetArthurType();
				if(arthur_type != ARTHUR_TYPE.NULL && arthur_type == DeckSl.Instance.selectedArthurType)
				{
					skill_id = CardUtility.GetBonusSkillID(this.m_data);
				}
			}
			SkillCsvData skill = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(skill_id, false);
			this.m_lv_cost_lbl.gameObject.SetActive(true);
			this.m_lv_cost_lbl.paramNum = skill.cost;
			this.m_skill_kind_icon.gameObject.SetActive(false);
			this.m_param_lbl.gameObject.SetActive(false);
			this.m_fame_lbl.gameObject.SetActive(false);
			this.m_bottom_icon.gameObject.SetActive(false);

			// スタック限界のカードだった場合表示を変更
			if( card_info != null && this.isStackCard(card_info.cardid) ) {
				//--- スタック限界のカード表示 ---
				this.settingStackCard ();
			}
		}

		/// <summary>
		/// Hides all five readout widgets; only the stack-card check can change anything further.
		/// </summary>
		private void Invisible(proto.CardInfo card_info)
		{
			this.m_skill_kind_icon.gameObject.SetActive(false);
			this.m_lv_cost_lbl.gameObject.SetActive(false);
			this.m_bottom_icon.gameObject.SetActive(false);
			this.m_param_lbl.gameObject.SetActive(false);
			this.m_fame_lbl.gameObject.SetActive(false);

			// スタック限界のカードだった場合表示を変更
			if( card_info != null && this.isStackCard(card_info.cardid) ) {
				//--- スタック限界のカード表示 ---
				this.settingStackCard ();
			}
		}
			
		/// スタック限界のカードだった場合表示を変更
		private void settingStackCard()
		{
			// Each mode handler calls this last, so for stack cards it overrides what the handler
			// just enabled. It also hides the left-top, select, lock and count badges, which later
			// badge calls can show again.
			this.m_left_top_icon.gameObject.SetActive(false);
			this.m_bottom_icon.gameObject.SetActive(false);
			this.m_select_icon.gameObject.SetActive(false);
			this.m_lock_icon.gameObject.SetActive(false);
			this.m_skill_kind_icon.gameObject.SetActive(false);
			this.m_param_lbl.gameObject.SetActive(false);
			this.m_lv_cost_lbl.gameObject.SetActive(false);
			this.m_count_icon.gameObject.SetActive (false);
			this.m_fame_lbl.gameObject.SetActive(false);
		}

		// スタックカード対象かどうかの判定を行う.
		private bool isStackCard(int cardid) {
			// The stack-card decision belongs entirely to CardMgr; this icon only asks.
			return ServiceLocator<CardMgr>.getInstance.isStackCard(cardid);
		}

        /// <summary>
        /// setLevel and setFame write a value without changing visibility, so it appears only if
        /// the current mode shows that label.
        /// </summary>
        public void setLevel(int lv)
        {
            this.m_lv_cost_lbl.paramNum = lv;
        }

        public void setFame(int fame)
        {
            this.m_fame_lbl.paramNum = fame;
        }

		/// <summary>
		/// The field is optional, so a missing label makes this do nothing. The label's parent is
		/// shown only for counts above 1: 1 hides it, 2 shows "2".
		/// </summary>
		public void setCardNum( int num ) {
			if (this.m_card_num == null) {
				return;
			}
			this.m_card_num.text = num.ToString ();
			this.m_card_num.transform.parent.gameObject.SetActive (num > 1);
		}

		/// 削除時
		protected override void OnDestroy() {
			//--- いなくなるやつは殲滅する ---
            if (this.m_loading_obj != null) {
				// The loading indicator is parented under this icon's link and owned by it, so it
				// is destroyed before the base teardown.
				Destroy( this.m_loading_obj );
				this.m_loading_obj = null;
			}
			base.OnDestroy();
		}

	    private void Awake()
		{
			// Base initialization runs first; then the table is filled before viewMode is
			// assigned, because the setter looks up the table.
			base.initialize(20, false);

            this.m_view_change_funcs[ViewMode.Skill] = this.SkillKindVisible;
            this.m_view_change_funcs[ViewMode.Level] = this.LevelVisible;
            this.m_view_change_funcs[ViewMode.Hp] = this.HpVisible;
            this.m_view_change_funcs[ViewMode.Atk] = this.AtkVisible;
            this.m_view_change_funcs[ViewMode.Int] = this.IntVisible;
            this.m_view_change_funcs[ViewMode.Mnd] = this.MndVisible;
            this.m_view_change_funcs[ViewMode.Rarity] = this.RarityVisible;
            this.m_view_change_funcs[ViewMode.Fame] = this.FameVisible;
            this.m_view_change_funcs[ViewMode.Cost] = this.CostVisible;
            this.m_view_change_funcs[ViewMode.None] = this.Invisible;
            // Applies the default mode once so the readout widgets start in a consistent state.
            this.viewMode = this.m_view_mode;

			// All badges start hidden, and the widget lists are then rebuilt so the color changers
			// cover the current children.
			this.m_count_icon.gameObject.SetActive(false);
			this.setSelectIconVisible(false);
			this.setLockIconVisible(false);
			this.setDeckSelectIconVisible(false);

			// 装飾部分を初期化
			this.m_color_change.updateWidgetList(true);
			this.m_mat_color_change.updateWidgetList(true);

			if (this.m_card_num != null) {
				this.m_card_num.transform.parent.gameObject.SetActive(false);
			}
		}

		//==============================
		// メンバ関数
		/// 選択アイコン表示切替
		public void setSelectIconVisible( bool b ) {
			// 受け取った値で表示非表示
			m_select_icon.spriteName = "Card20_Select_01";
			// The select icon and the count icon are mutually exclusive: showing select hides the
			// count, and setSelectIndex hides select when it shows a count.
			m_select_icon.gameObject.SetActive( b );
			if( b == true && m_count_icon.gameObject.activeSelf == true ) {
				m_count_icon.gameObject.SetActive( false );
			}
		}

		/// レーダー用選択アイコン表示切替
		public void setLeaderIconVisible( bool b ) {
			// 受け取った値で表示非表示
			m_select_icon.spriteName = "Card20_Select_02";
			// Uses the same widget as the select icon with a different sprite, so it replaces any
			// select icon being shown.
			m_select_icon.gameObject.SetActive( b );
			if( b == true && m_count_icon.gameObject.activeSelf == true ) {
				m_count_icon.gameObject.SetActive( false );
			}
		}

		/// ロック（お気に入り）アイコン表示切替
		public void setLockIconVisible( bool b ) {
			// 受け取った値で表示非表示
			m_lock_icon.gameObject.SetActive( b );
		}

		/// デック選択アイコン表示切替
		public void setDeckSelectIconVisible( bool b ) {
			// 受け取った値で表示非表示
			m_left_top_icon.gameObject.SetActive( b );
			// 表示するならいろいろリセット
			if( b == true ) {
				// The left-top widget is shared with the NEW badge. Showing the deck mark swaps
				// the sprite and stops the NEW loop animation.
				this.m_left_top_icon.spriteName = "Card20_LeftTop_02";
				this.m_left_top_animation.Stop();
			}
		}

		/// NEW表示切替
		public void setNewIconVisible( bool is_visible ) {
			// Hiding does not stop the animation; it is stopped only when the deck mark takes over
			// the widget.
			this.m_left_top_icon.gameObject.SetActive( is_visible );
			if( is_visible == true ) {
				this.m_left_top_icon.spriteName = "Card20_LeftTop_01";
				this.m_left_top_animation.Play( "Card20_New_Loop_00" );
			}
		}

		///上昇中表示切り替え.
		public void setSameCardIconVisible( bool is_visible ) {
			// The up icon's animation restarts at time 0 on every call. Hiding destroys the
			// effect. Showing creates at most one effect: it returns if one exists, and the
			// callback discards a result that arrives after another effect was stored or after the
			// icon was hidden.
			this.m_param_up_icon.SetActive( is_visible );
			this.m_param_up_icon.animation["Card20_New_Loop_00"].time = 0f;
			// TIPS: イベントがうまく動かないため、エフェクトの表示非表示で擬似的に表現する
			if(is_visible == false) {
				GameObject.Destroy(this.m_same_card_effect);
				this.m_same_card_effect = null;
				return;
			}
			if(this.m_same_card_effect != null) {
				return;
			}
			TSingleton<EffectMgr>.Instance.create2DAsync(SAME_CARD_FX_NAME, base.transform, 0f, delegate(GameObject effect) {
				if(this.m_same_card_effect != null || !this.m_param_up_icon.activeSelf) {
					GameObject.Destroy(effect);
				}else {
					this.m_same_card_effect = effect;
				}
			});
		}

		/// 選択可能表示切替
		public void setSelectable( bool b ) {
			// 選択可能か否かを渡して選択可能表示設定
			if( b == true ) {
				// Disabling also hides the select-order count. Both color changers always get the
				// same color, and their widget lists are refreshed afterwards.
				this.m_color_change.color = this.m_enable_color;
				this.m_mat_color_change.color = this.m_enable_color;
			} else {
				// 選択可能か否かを渡して選択可能表示設定
				this.m_count_icon.gameObject.SetActive( false );
				this.m_color_change.color = this.m_disable_color;
				this.m_mat_color_change.color = this.m_disable_color;
			}
			this.m_color_change.updateWidgetList( true );
			this.m_mat_color_change.updateWidgetList( true );
		}

		/// カラーフィルター表示切替
		public void setColorFilter( bool is_fit_filter ) {
			// フィルタ適合か否かを渡してフィルタ適合表示設定
			if(is_fit_filter == true) {
				// Same as setSelectable, but a card that fails the filter gets the filter color
				// and its count badge is left alone.
				this.m_color_change.color = this.m_enable_color;
				this.m_mat_color_change.color = this.m_enable_color;
			}else {
				// フィルタ適合か否かを渡してフィルタ適合表示設定
				this.m_color_change.color = this.m_filter_color;
				this.m_mat_color_change.color = this.m_filter_color;
			}
			this.m_color_change.updateWidgetList( true );
			this.m_mat_color_change.updateWidgetList( true );
		}

		/// 選択順アイコンを表示する
		public void setSelectIndex( int select_index ) {
			// The index is zero-based and the sprite is one-based, so index 0 gives
			// "Card20_Count_01". Negative indexes and stack cards hide the count.
			if( select_index <= -1 || ( m_info != null && this.isStackCard(m_info.cardid) ) ) { //スタックカードの時もアイコンを表示しない
				// 範囲外の値は強制的に非表示へ
				this.m_count_icon.gameObject.SetActive( false );
			}else {
				this.m_count_icon.gameObject.SetActive( true );
				this.m_count_icon.spriteName = string.Format( "Card20_Count_{0:d2}", ( select_index + 1 ) );
				if( this.m_select_icon.gameObject.activeSelf == true ) {
					this.m_select_icon.gameObject.SetActive( false );
				}
			}
		}

		/// ジョブ一致エフェクトを表示する
		public void setVisibleArthurMatchEffect( bool is_visible, ARTHUR_TYPE arthur_type )
		{
			// Nothing happens without card data or while the object is inactive. Hiding, or a type
			// that differs from the card's own, destroys the effect. A matching existing effect is
			// kept by name containment. The callback keeps the first result, drops a duplicate and
			// replaces a different one.
			if (this.m_data == null) {
				return;
			}
			if(!this.gameObject.activeSelf){
				return;
			}

			ARTHUR_TYPE card_arthur_type = CardUtility.GetArthurType(this.m_data);
			if (!is_visible || card_arthur_type != arthur_type) {
				Destroy(this.m_job_fx);
				this.m_job_fx = null;
				return;
			}

			string effect_name = string.Format(JOB_FX_NAME_FMT, (int)arthur_type);
			if(this.m_job_fx != null && this.m_job_fx.name.Contains(effect_name)) {
				return;
			}

			TSingleton<EffectMgr>.Instance.create2DAsync( effect_name, this.m_job_icon.transform, 0f, delegate(GameObject effect) {
				if(this.m_job_fx == null) {
					this.m_job_fx = effect;
				} else if(this.m_job_fx.name.Contains(effect.name) == true) {
					Destroy( effect );
				} else {
					Destroy( this.m_job_fx );
					this.m_job_fx = effect;
				}
			});
		}

		/// 所持枚数表示
		public void setVisibleStackCardNum(int num)
		{
			// The label is shown only for counts above 1, but its text is still set for 1. Counts
			// of zero or less return early. Counts below the stack maximum use the xN string; at
			// or above the maximum it shows the limit string with the maximum.
			m_mat_num_lbl.gameObject.SetActive(num > 1);
			if(num <= 0)
				return;
			if(num < CardUtility.MAX_STACK_CARD_NUM)
				m_mat_num_lbl.text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 1, num); //xN
			else
				m_mat_num_lbl.text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 3, CardUtility.MAX_STACK_CARD_NUM); //限界バッジ
		}

		/// カード選択枚数.
		public void setVisibleStackCardSelect( int select_num ) {
			// The text is set even when the object is hidden for a count of zero.
			m_mat_select_obj.SetActive( select_num > 0 );
			m_mat_select_lbl.text = select_num.ToString();
		}

        /// カードデータをセット
        protected override void _setData(CardCsvData data)
        {
            // Null data is passed to the base for clearing, and the icon sprites are left
            // untouched.
            if (data == null)
            {
                base._setData(null);
                return;
            }

            base._setData(data);

            //--- 枠 ---
            this.m_frame_icon.spriteName = TextureMgr.getCardFrameIconName((RARITY)this.m_data.rarity, this.m_size);
			// ジョブ枠の上にくるエンブレム用
			int skill_id = CardUtility.GetNormalSkillID(this.m_data);
			ARTHUR_TYPE arthur_type = this.m_data.GetArthurType();
			if(this.m_data.GetBonusSkillID() != 0 && DeckSl.Instance != null)
			{
				if(arthur_type != ARTHUR_TYPE.NULL && arthur_type == DeckSl.Instance.selectedArthurType)
				{
					skill_id = CardUtility.GetBonusSkillID(this.m_data);
				}
			}
			var skill = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(skill_id, false);
			this.m_emblem_icon.spriteName = TextureMgr.getEmblemIconName(skill.attr, 20);
			//--- ジョブアイコン ---
			this.m_job_icon.spriteName = TextureMgr.getSkillArthurIconName(arthur_type, 20);
			// The mode is reapplied last so that handlers reading m_data see the new card.
			this.viewMode = this.m_view_mode;
        }

        /// カードデータをユニークIDからセット
        protected override bool _setDataFromUniqID(long uniq_id)
        {
            // After a successful base load, the fame, max-level flag and lock state are updated
            // and the mode is reapplied, so LevelVisible sees the new flag. For example, lv 50
            // with lv_max 50 counts as max.
            if (base._setDataFromUniqID(uniq_id) == false)
            {
                return false;
            }
            this.m_fame_lbl.paramNum = this.m_info.fame;
            this.m_is_max_lv = this.m_info.lv >= this.m_info.lv_max;
			this.setLockIconVisible(this.m_info.is_lock != 0);
            this.viewMode = this.m_view_mode;
            return true;
        }
        /// <summary>
        /// Same follow-up as the unique-ID path, applied after loading by card ID.
        /// </summary>
        protected override bool _setDataFromID(long id)
        {
            if (base._setDataFromID(id) == false)
            {
                return false;
            }
            this.m_fame_lbl.paramNum = this.m_info.fame;
            this.m_is_max_lv = this.m_info.lv >= this.m_info.lv_max;
			this.setLockIconVisible(this.m_info.is_lock != 0);
            this.viewMode = this.m_view_mode;
            return true;
        }

        /// ロード中の表示にする
        protected override void setLoadingDisplay()
        {
			// The real image is hidden behind the base icon while loading. The indicator is
			// created only once. Its callback destroys it if loading has already finished, and
			// otherwise keeps only the first one.
			this.m_img.gameObject.SetActive(false);
			this.m_bg_img.gameObject.SetActive(false);
			this.m_base_icon.gameObject.SetActive(true);
			if (this.m_loading_obj == null) {
				UIMgr.create2DAsync( "Loading_Load02", this.m_loading_obj_link, delegate(GameObject obj){
					if(this.m_is_load_end) {
						GameObject.Destroy(this.m_loading_obj);
						GameObject.Destroy(obj);
					}else {
						if(this.m_loading_obj != null) {
							GameObject.Destroy(obj);
						}else {
							this.m_loading_obj = obj;
						}
					}
				}, this);
			}
        }

        protected override void postLoadCardIcon()
        {
			this.m_img.gameObject.SetActive(true);
			this.m_bg_img.gameObject.SetActive(true);
			this.m_base_icon.gameObject.SetActive(false);
			this.m_img.color = this.m_enable_color;
			this.m_bg_img.color = this.m_enable_color;
			this.m_color_change.updateWidgetList(true);
			this.m_mat_color_change.updateWidgetList(true);
			Destroy( this.m_loading_obj );
			this.m_loading_obj = null;
        }

		//==============================
		// 変数
		private ViewMode m_view_mode = ViewMode.Rarity;
		/// <summary>
		/// Filled in Awake with one handler per ViewMode; the viewMode setter dispatches through
		/// it.
		/// </summary>
		private System.Collections.Generic.Dictionary<ViewMode, Action<proto.CardInfo>> m_view_change_funcs = new System.Collections.Generic.Dictionary<ViewMode, Action<proto.CardInfo> >();
		/// <summary>
		/// Set by the ID setters from lv &gt;= lv_max and read by LevelVisible.
		/// </summary>
		private bool m_is_max_lv;
		/// <summary>
		/// m_last_skill_data and m_last_lv form the skill-value cache used by SkillKindVisible and
		/// cleared by ParamVisible.
		/// </summary>
		private SkillCsvData m_last_skill_data;
		private int m_last_lv;

		/// <summary>
		/// Awake registers a handler for every value listed here, so a new value also needs a
		/// handler there.
		/// </summary>
		public enum ViewMode
        {
            Skill,
            Level,
            Hp,
            Atk,
            Int,
            Mnd,
            Rarity,
            Fame,
            Cost,
            None
        }
    }
}
