/*
 * Drives one party member's panel in battle. The panel shows a portrait, name, job icon, HP bar,
 * host marker, message balloon, played-card slots, condition icons, an optional parameter popup
 * and a target effect. initialize first clears everything through release, then fills the visuals
 * and registers the script folders that _loadScriptor searches. setHP chooses a face and a colour
 * clip, and Update plays that clip later. Each direct* method loads a battle script from CSV,
 * gives it the panel's shared variables plus event values, starts it and returns it, or null if
 * nothing loaded. setTarget spawns a clickable effect whose click ends in onClickTarget or
 * onClickTargetChangePlayer, and these tell the panel sets about the choice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ui
{
    namespace battle
    {
        public class ArthurPanelBase : INSMonoBehaviour
        {
            /// <summary>
            /// Root object of the panel. Its in/out clips are driven by inout and polled by
            /// isAnimEnd, and it is handed to scripts as player_panel.
            /// </summary>
            [SerializeField]
            protected GameObject    m_panel_obj;
            [SerializeField]
            protected ui.common.ArthurImage m_arthur_img;
            [SerializeField]
            protected UILabel       m_arthur_name_lbl;
            [SerializeField]
            protected UISprite      m_arthur_type_icon;
            [SerializeField]
            protected ui.common.BarBase m_hp_bar;
            /// <summary>
            /// Info object. release deactivates it, and RoomIn checks whether it is active to
            /// decide whether to play the entry animations.
            /// </summary>
            [SerializeField]
            protected GameObject    m_info_obj;
            [SerializeField]
            protected GameObject    m_host_obj;
            [SerializeField]
            protected GameObject    m_msg_obj;
            [SerializeField]
            protected UILabel       m_msg_lbl;
            /// <summary>
            /// Balloon sprite whose last two name characters are replaced by say to pick a balloon
            /// variant, so its sprite name must be at least two characters long.
            /// </summary>
            [SerializeField]
            protected UISprite      m_msg_balloon;
            /// <summary>
            /// Panel base and face frame use two-digit name suffixes that setActive switches
            /// between 00 and 01.
            /// </summary>
            [SerializeField]
            protected UISprite      m_panel_base;
            [SerializeField]
            protected UISprite      m_face_frame;
            [SerializeField]
            protected UISprite      m_hp_bar_sprite;
            [SerializeField]
            protected UISprite      m_hp_base_sprite;
            [SerializeField]
            protected UISprite      m_hp_frame_sprite;
            /// <summary>
            /// Handed to every script that receives the shared values, under the name link_num.
            /// </summary>
            [SerializeField]
            protected GameObject	m_link_num_obj;
            /// <summary>
            /// Parent under which RoomIn creates the member info object, and the switch for it:
            /// when this is null, no member info is ever created.
            /// </summary>
            [SerializeField]
            protected Transform     m_link_member_info;
            /// <summary>
            /// Card slots, filled in array order by setHand. A slot counts as empty while its
            /// card_type is NONE. directExecContinue reads element 0, so the array must not be
            /// empty there.
            /// </summary>
            [SerializeField]
            protected ArthurSelectCard[] m_selectcards;
            [SerializeField]
            protected ui.common.CondIcon m_condicon;
            [SerializeField]
            protected ParamPanel	m_parampanel;
            /// <summary>
            /// Offset passed with this panel's transform when the parameter popup is positioned on
            /// hover.
            /// </summary>
            [SerializeField]
            protected Vector3		m_parampanel_offset;

            /// <summary>
            /// Optional attribute emblem holder. setAttr finds its child "EmEmblem" sprite lazily
            /// and caches it in m_attr_icon.
            /// </summary>
            [SerializeField]
            protected GameObject	m_attr_obj = null;

            /// <summary>
            /// Both colour objects receive the same clip in Update, so the face and panel tints
            /// change together.
            /// </summary>
            [SerializeField]
            protected GameObject	m_face_anm_color_obj = null;
            [SerializeField]
            protected GameObject	m_panel_anm_color_obj = null;

            /// <summary>
            /// Subclasses report their kind through getPanelType. SELF makes cards open from the
            /// start and sets is_self to 1 in scripts; the base class reports NONE.
            /// </summary>
            public enum PANEL_TYPE
            {
                NONE = 0,
                SELF,
                MEMBER,
            }
            /// <summary>
            /// Target marker state held in m_target_state. Only ON spawns the clickable effect.
            /// </summary>
            public enum TARGET_STATE
            {
                OFF = 0,
                ON,
            }

            /// <summary>
            /// Clip names played by inout, show, setHost, say and the HP colour logic; each method
            /// checks IsPlaying with these names so a running clip is not restarted.
            /// </summary>
            protected static readonly string IN_ANIM_NAME					= "Cmn_Std_In01_00";
            protected static readonly string OUT_ANIM_NAME					= "Cmn_Std_Out01_00";
            protected static readonly string INFO_IN_ANIM_NAME				= "Party_ArthurInfo_In_00";
            protected static readonly string INFO_OUT_ANIM_NAME				= "Party_ArthurInfo_Out_00";
            protected static readonly string HOST_IN_ANIM_NAME				= "Party_ArthurHost_In_00";
            protected static readonly string HOST_OUT_ANIM_NAME				= "Party_ArthurHost_Out_00";
            protected static readonly string MSG_DISP_ANIM_NAME				= "Party_ArthurMsg_Disp_00";
            protected static readonly string FACE_COLOR00_ANIM_NAME			= "Party_ArthurFace_Color_00";
            protected static readonly string FACE_COLOR01_ANIM_NAME			= "Party_ArthurFace_Color_01";
            protected static readonly string FACE_COLOR02_ANIM_NAME			= "Party_ArthurFace_Color_02";
            /// <summary>
            /// Effect spawned by setTarget for the ON state; a UIButtonMessage is attached to it so
            /// that clicks reach this panel.
            /// </summary>
            protected static readonly string TARGET00_FX_NAME				= "ef_Btl_Target_03";

            //ディレクター用
            protected static readonly string DIRECT_PLAYER_DAMAGECOUNT_FILE_PATH = "player_damagecount";
            /// <summary>
            /// Script base names. _loadScriptor joins each one to every prefix in m_head_path_list
            /// to build the candidate CSV paths.
            /// </summary>
            protected static readonly string DIRECT_PLAYER_HEALCOUNT_FILE_PATH = "player_healcount";
            protected static readonly string DIRECT_PLAYER_CARDPLAY_FILE_PATH = "player_cardplay";
            protected static readonly string DIRECT_PLAYER_CONTINUE_FILE_PATH = "player_continue";
            protected static readonly string DIRECT_PLAYER_CONTINUE_REVIVE_FILE_PATH = "player_continuerevive";
            protected static readonly string DIRECT_PLAYER_BUFF_FILE_PATH = "player_buff";
            protected static readonly string DIRECT_PLAYER_BUFFRELEASE_FILE_PATH = "player_buffrelease";
            /// <summary>
            /// Formatted with the buff value as a three-digit number, e.g. buff 7 gives
            /// player_buffeffectcount_007.
            /// </summary>
            protected static readonly string DIRECT_PLAYER_BUFFEFFECTCOUNT_FILE_PATH_FMT = "player_buffeffectcount_{0:d3}";

            /// <summary>
            /// Variable names written into loaded scripts with setValue. Flags are written as 1 or
            /// 0 integers rather than bools.
            /// </summary>
            protected static readonly string DIRECT_NAME_VALUE_NAME = "name";
            protected static readonly string DIRECT_MEMBER_TYPE_VALUE_NAME = "member_type";
            protected static readonly string DIRECT_ARTHUR_TYPE_NAME = "arthur_type";
            protected static readonly string DIRECT_CHAIN_NUM_VALUE_NAME = "chain_num";
            protected static readonly string DIRECT_TARGET_COUNT_VALUE_NAME = "target_count";
            protected static readonly string DIRECT_DAMAGE_VALUE_NAME = "damage";
            protected static readonly string DIRECT_HEAL_VALUE_NAME = "heal";
            protected static readonly string DIRECT_HP_VALUE_NAME = "hp";
            protected static readonly string DIRECT_ATTR_VALUE_NAME = "attr";
            protected static readonly string DIRECT_ATTR_RATE_VALUE_NAME = "attr_rate";
            protected static readonly string DIRECT_CRITICAL_VALUE_NAME = "critical";
            protected static readonly string DIRECT_PHYSICS_VALUE_NAME = "physics";
            protected static readonly string DIRECT_CARD_ICON_VALUE_NAME = "card_icon";
            protected static readonly string DIRECT_TARGET_NAME_VALUE_NAME = "target_name";
            protected static readonly string DIRECT_IS_VOICE_VALUE_NAME = "is_voice";
            protected static readonly string DIRECT_IS_REVIVE_VALUE_NAME = "is_revive";
            protected static readonly string DIRECT_IS_SELF_VALUE_NAME = "is_self";
            protected static readonly string DIRECT_IS_DISPMSG_VALUE_NAME = "is_dispmsg";
            protected static readonly string DIRECT_LINK_NUM_VALUE_NAME = "link_num";
            protected static readonly string DIRECT_PLAYER_PANEL_VALUE_NAME = "player_panel";
            protected static readonly string DIRECT_PLAYER_FACE_VALUE_NAME = "player_face";
            protected static readonly string DIRECT_BUFF_VALUE_NAME	= "buff";
            protected static readonly string DIRECT_BUFF_KIND_VALUE_NAME= "buff_kind";
            protected static readonly string DIRECT_BUFF_FAILED_VALUE_NAME= "buff_failed";
            protected static readonly string DIRECT_BUFFRELEASE_FAILED_VALUE_NAME= "buffrelease_failed";
            protected static readonly string DIRECT_BUFFEFFECT_REST_COUNT_VALUE_NAME = "buffeffect_rest_count";

			// 所有者.
            public BATTLE5_MEMBER_TYPE member_type { get { return m_member_type; } }
            // 騎兵名.
            public string arthur_name { get { return m_arthur_name_lbl.text; } }
            // ホスト？.
            public bool is_host { get { return m_is_host; } }
            // パラメータパネル.
            public ParamPanel parampanel { get { return m_parampanel; } }
            // セレクトカード.
            public ArthurSelectCard[] selectcards { get { return m_selectcards; } }
            // 生存している？.
            public bool is_live { get { return (m_hp_bar.val > f.ZERO); } }
            // カードを設定
            public bool is_cardplay { get { return (m_cardplay_num != ui_.ZERO); } }
            // カードが公開されているか？.
            public bool is_cardopen { get { return (is_cardplay && ((m_cardplay_num == ui_.ONE) || m_is_cardopen)); } }
            // デバフ情報.
            public ArthurMemberInfo member_info { get { return m_member_info; } }
            // フック表示用オブジェクトの取得.
            public GameObject panel_obj { get { return m_panel_obj; } }
            // 騎兵の立ち絵取得.
            public ui.common.ArthurImage arthur_img { get { return m_arthur_img; } }


            /// <summary>
            /// Member info is created at run time under m_link_member_info rather than under this
            /// component, so its GameObject is destroyed explicitly before base cleanup runs.
            /// </summary>
            protected override void OnDestroy()
            {
                if(m_member_info != null)
                {
                    Destroy(m_member_info.gameObject);
                    m_member_info = null;
                }
                base.OnDestroy();
            }

            /// <summary>
            /// setHP only records the chosen colour clip and raises m_change_color_anm. The clip is
            /// played here once per frame, so several HP changes in one frame end in a single play
            /// of the last chosen clip. The clip is skipped if the face object is already playing
            /// it, but the flag is cleared either way.
            /// </summary>
            protected virtual void Update()
            {
                if(m_change_color_anm)
                {
                    if (!m_face_anm_color_obj.animation.IsPlaying(m_color_anm_name))
                    {
                        m_face_anm_color_obj.animation.Play(m_color_anm_name);
                        m_panel_anm_color_obj.animation.Play(m_color_anm_name);
                    }
                    m_change_color_anm = false;
                }
            }

            /// <summary>
            /// Main setup path; the two overloads below lead here. release runs first so that a
            /// reused panel starts from cleared hand, target, buffs and search paths. HP is set to
            /// full (base_hp of base_hp). Subclasses that override this should call it before
            /// adding their own state.
            /// </summary>
            public virtual bool initialize(BATTLE5_MEMBER_TYPE member_type, ARTHUR_TYPE arthur_type, string arthur_name, int base_hp, int base_atk, int base_int, int base_mnd, int costume_id)
            {
                // Clearing m_head_path_list inside release is why the prefixes are inserted again
                // at the end of this method on every initialize.
                release();

                // 騎兵画像生成.
                m_arthur_img.initialize(81, 30, 97);
                // The portrait must be initialized before setType and setCostume values can take
                // effect on it, so the order here is kept.
                m_arthur_img.setCostume(costume_id);

                for (int i = 0; i < m_selectcards.Length; ++i)
                {
                    ArthurSelectCard sc = m_selectcards[i];
                    sc.initialize(this);
                }

                // Only a SELF panel starts with its cards open; other panels show cards as open
                // only while exactly one is played (see is_cardopen).
                m_is_cardopen = (getPanelType() == PANEL_TYPE.SELF);

                m_member_type = member_type;
                m_arthur_img.setType((int)arthur_type);
                m_arthur_name_lbl.text = arthur_name;
                // Job icon name is built from the arthur type as two digits, e.g. type 3 gives
                // BattleLo_Job03_01.
                m_arthur_type_icon.spriteName = string.Format("BattleLo_Job{0:d2}_01", (int)arthur_type);
                m_hp_bar.initialize();
                setHP(base_hp, base_hp);
                // updateAttr does nothing outside PVP, so the attribute emblem stays hidden from
                // release in other modes.
                updateAttr();

                if (m_parampanel != null)
                {
                    m_parampanel.initialize(base_hp, base_atk, base_int, base_mnd);
                    m_parampanel.gameObject.SetActive(false);
                }

                // Each Insert(0) pushes to the front, so after both calls the list starts with
                // "script/battle/" and then "script/". _loadScriptor therefore lists the battle
                // folder path first.
                m_head_path_list.Insert(0, "script/");
                m_head_path_list.Insert(0, "script/battle/");
                return true;
            }

            /// <summary>
            /// Builds from live battle data. The base call fixes the bar range to the base hp_max
            /// at full HP, and setHP then moves the bar to the member's current hp within that
            /// range.
            /// </summary>
            public bool initialize(BATTLE5_MEMBER_TYPE member_type, global::battle.MemberData member_data)
            {
                if (!initialize(member_type
                                , member_data.arthur.user_data.arthur_type
                                , member_data.name
                                , member_data.param_base.hp_max
                                , member_data.param_base.atkp
                                , member_data.param_base.intp
                                , member_data.param_base.mndp
                                , member_data.arthur.user_data.costume_id ))
                {
                    // The base initialize in this class always returns true, so this branch is
                    // reached only through an override that returns false.
                    return false;
                }
                setHP(member_data.hp);
                return true;
            }

            /// <summary>
            /// Room data carries no attack, intelligence or mind values, so the parameter popup is
            /// initialized with zeros for those three.
            /// </summary>
            public bool initialize(BATTLE5_MEMBER_TYPE member_type, RoomMemberInfo room_member_info)
            {
                return initialize(member_type, (ARTHUR_TYPE)room_member_info.arthur_type, room_member_info.name, room_member_info.hp_max, 0, 0, 0, room_member_info.costume_id);
            }

            /// <summary>
            /// Puts the panel back to an empty, inactive state. It hides info, popup and host
            /// marker, locks the popup, clears conditions, hand, target, buffs, script paths and
            /// the cached emblem sprite. initialize calls it first, so every reference used here
            /// must already be assigned.
            /// </summary>
            public void release()
            {
                m_is_cardopen = false;
                m_member_type = BATTLE5_MEMBER_TYPE.NONE;
                m_arthur_name_lbl.text = string.Empty;
                m_info_obj.animation.Stop();
                m_info_obj.gameObject.SetActive(false);
                if (m_parampanel != null) { m_parampanel.gameObject.SetActive(false); }
                m_lock_parampanel = true;
                m_condicon.clear();
                resetHand();
                setActive(false);
                setTarget(TARGET_STATE.OFF);
                m_host_obj.SetActive(false);
                m_buff_data.clear();
                m_head_path_list.Clear();

                m_attr_obj.SetActive(false);
                m_attr_icon = null;
            }

            /// <summary>
            /// Linear search over the slots; the first slot holding card_type is returned, and null
            /// when no slot holds it.
            /// </summary>
            public ArthurSelectCard getSelectCard(BATTLE5_CARD_TYPE card_type)
            {
                for (int i = 0; i < m_selectcards.Length; ++i)
                {
                    ArthurSelectCard sc = m_selectcards[i];
                    if (sc.card_type == card_type)
                    {
                        return sc;
                    }
                }
                return null;
            }

            public void updateSelectCard()
            {
                for (int i = 0; i < m_selectcards.Length; ++i)
                {
                    ArthurSelectCard sc = m_selectcards[i];
                    sc.update();
                }
            }

            /// <summary>
            /// Runs only when a BattleMgr instance exists and the mode is PVP. Passing ATTR.NULL
            /// (the default) uses the attribute stored in this member's battle data; any other
            /// value overrides it.
            /// </summary>
            public void updateAttr(ATTR attr = ATTR.NULL)
            {
                if (TSingleton<global::battle.BattleMgr>.getInstance == null) return;
                if (TSingleton<global::battle.BattleMgr>.getInstance.battle_mode != BATTLE5_MODE.PVP) return;

                global::battle.MemberData member_data = TSingleton<global::battle.BattleParamMgr>.getInstance.getMemberData(member_type);
                setAttr(attr != ATTR.NULL ? attr : member_data.attr);
            }

            //騎兵選択時に入室した時の処理.
            public virtual void RoomIn(RoomMemberInfo room_member_info)
            {
                // Room entry updates the portrait type and HP but leaves the job icon and costume
                // as they were.
                m_arthur_img.setType(room_member_info.arthur_type);
                setHP(room_member_info.hp_max, room_member_info.hp_max);
                // The host check goes through BattlesvMgr, and setHost only animates when the flag
                // actually changes.
                setHost(TSingleton<BattlesvMgr>.getInstance.IsHostMember(room_member_info.member_type));

                //プレイヤーかNPCかで表示を切り替え
                if (room_member_info.is_cpu == 0)
                {
                    m_arthur_name_lbl.text = room_member_info.name;
                    m_face_anm_color_obj.animation.Play(FACE_COLOR00_ANIM_NAME);
                    this.SetHpEnableColor(true);
                }
                else
                {
                    m_arthur_name_lbl.text = string.Empty;
                    m_panel_anm_color_obj.animation.Play(FACE_COLOR02_ANIM_NAME);
                    this.SetHpEnableColor(false);
                }

                // Entry animations are played only while the info object is inactive, so a later
                // RoomIn on an already shown panel does not replay them.
                if (!m_info_obj.gameObject.activeSelf)
                {
                    inout(true);
                    show(true);
                }

                //東西南北の横にバフ・リンクのエフェクトを読み込む.
                if (m_link_member_info != null)
                {
                    if (m_member_info == null)
                    {
                        // Creation is asynchronous, so several RoomIn calls can start several
                        // creates before the first one finishes. The callback keeps the first
                        // instance, destroys later duplicates, and still forwards each call's own
                        // room data to the kept instance.
                        UIMgr.create2DAsync("Party_MemInfo", m_link_member_info, delegate(GameObject obj)
                        {
                            if (m_member_info != null)
                            {
                                Destroy(obj);
                            }
                            else
                            {
                                m_member_info = obj.GetComponent<ArthurMemberInfo>();
                            }
                            m_member_info.RoomIn(room_member_info);
                        }, this);
                    }
                    else
                    {
                        m_member_info.RoomIn(room_member_info);
                    }
                }
            }

            public virtual PANEL_TYPE getPanelType()
            {
                return PANEL_TYPE.NONE;
            }

            /// <summary>
            /// Plays the panel's in or out clip unless that same clip is already playing. isAnimEnd
            /// reports when it has finished.
            /// </summary>
            public void inout(bool is_in)
            {
                if (is_in)
                {
                    if (!m_panel_obj.animation.IsPlaying(IN_ANIM_NAME))
                    {
                        m_panel_obj.animation.Play(IN_ANIM_NAME);
                    }
                }
                else
                {
                    if (!m_panel_obj.animation.IsPlaying(OUT_ANIM_NAME))
                    {
                        m_panel_obj.animation.Play(OUT_ANIM_NAME);
                    }
                }
            }

            /// <summary>
            /// The info object is activated even when hiding, because the out clip can only play on
            /// an active object.
            /// </summary>
            public void show(bool is_show)
            {
                m_info_obj.gameObject.SetActive(true);
                if (is_show)
                {
                    if (!m_info_obj.animation.IsPlaying(INFO_IN_ANIM_NAME))
                    {
                        m_info_obj.animation.Play(INFO_IN_ANIM_NAME);
                    }
                }
                else
                {
                    if (!m_info_obj.animation.IsPlaying(INFO_OUT_ANIM_NAME))
                    {
                        m_info_obj.animation.Play(INFO_OUT_ANIM_NAME);
                    }
                }
            }

            /// <summary>
            /// Shows a message from string table 200 at (tab_idx, btn_idx), replays the display
            /// clip and switches the balloon suffix to tab_idx + 1, e.g. tab 0 gives suffix 01. A
            /// voice still playing is released before the new one starts, e.g. tab 2 button 5 plays
            /// TeamBt_ArthurMsg_02_05 for this portrait's type.
            /// </summary>
            public void say(int tab_idx, int btn_idx)
            {
                m_msg_lbl.text = StrTable.getString(200, tab_idx, btn_idx);
                m_msg_obj.animation.Stop();
                m_msg_obj.animation.Play(MSG_DISP_ANIM_NAME);

                string msg_balloon_name = m_msg_balloon.spriteName;
                m_msg_balloon.spriteName = string.Format("{0}{1:D2}", msg_balloon_name.Substring(0, msg_balloon_name.Length - 2), (tab_idx + 1));

                if (m_voice != null && !m_voice.isEnd())
                {
                    m_voice.release();
                }
                string file_name = string.Format("TeamBt_ArthurMsg_{0:D2}_{1:D2}", tab_idx, btn_idx);
                m_voice = Sound.onShotArthurVoice(file_name, (ARTHUR_TYPE)m_arthur_img.type, 0);
            }

            /// <summary>
            /// Returns early when the flag is unchanged; otherwise the host object is made active
            /// so that either the in clip or the out clip can play on it.
            /// </summary>
            public void setHost(bool is_host)
            {
                if (m_is_host == is_host)
                {
                    return;
                }
                m_host_obj.SetActive(true);
                m_is_host = is_host;
                if (m_is_host)
                {
                    if (!m_host_obj.animation.IsPlaying(HOST_IN_ANIM_NAME))
                    {
                        m_host_obj.animation.Play(HOST_IN_ANIM_NAME);
                    }
                }
                else
                {
                    if (!m_host_obj.animation.IsPlaying(HOST_OUT_ANIM_NAME))
                    {
                        m_host_obj.animation.Play(HOST_OUT_ANIM_NAME);
                    }
                }
            }

            /// <summary>
            /// Picks a face and a colour clip from the bar's per value after the update. Above 0.5
            /// gives BATTLE01 with clip 00; above 0.25 up to 0.5 gives BATTLE02 with clip 00; above
            /// 0 up to 0.25 gives BATTLE03 with clip 01; 0 or below gives BATTLE03 with clip 02.
            /// For example, per 0.25 falls in the third band. The clip plays on the next Update.
            /// </summary>
            public virtual void setHP(int hp)
            {
                m_hp_bar.setValue(hp);

                if (m_hp_bar.per > 0.5f)
                {
                    m_arthur_img.setFace(ui.common.ArthurImage.FACE.BATTLE01);
                    m_color_anm_name = FACE_COLOR00_ANIM_NAME;
                }
                else if (0.5f >= m_hp_bar.per && m_hp_bar.per > 0.25f)
                {
                    m_arthur_img.setFace(ui.common.ArthurImage.FACE.BATTLE02);
                    m_color_anm_name = FACE_COLOR00_ANIM_NAME;
                }
                else if (0.25f >= m_hp_bar.per && m_hp_bar.per > 0.0f)
                {
                    m_arthur_img.setFace(ui.common.ArthurImage.FACE.BATTLE03);
                    m_color_anm_name = FACE_COLOR01_ANIM_NAME;
                }
                else if(m_hp_bar.per <= 0.0f)
                {
                    m_arthur_img.setFace(ui.common.ArthurImage.FACE.BATTLE03);
                    m_color_anm_name = FACE_COLOR02_ANIM_NAME;
                }
                // The condition icons also receive the raw hp value, so they can react to it
                // alongside the face change.
                m_condicon.enable(hp);
                m_change_color_anm = true;
            }

            /// <summary>
            /// Sets the bar range to 0..mhp before the value, so per is computed against the new
            /// maximum.
            /// </summary>
            public void setHP(int hp, int mhp)
            {
                m_hp_bar.setRange(0, mhp);
                setHP(hp);
            }

            /// <summary>
            /// Each buff setter updates m_buff_data first and then rebuilds the condition icons
            /// from its full condition list, so the icons always mirror the stored data.
            /// </summary>
            public void setBuff(BATTLE_BUFF battle_buff, int param_flag, int attr_flag, int[] buff_params, bool b)
            {
                m_buff_data.setBuff(battle_buff, param_flag, attr_flag, buff_params, b);
                m_condicon.setCond(m_buff_data.getCondList());
            }

            /// <summary>
            /// Replaces the stored buff data with the member's own buff_data object instead of
            /// merging into it, then refreshes the icons.
            /// </summary>
            public void setBuffData(global::battle.MemberData member_data)
            {
                m_buff_data = member_data.buff_data;
                m_condicon.setCond(m_buff_data.getCondList());
            }

            public void setPassiveBuff(BATTLE_BUFF battle_buff, int param_flag, int attr_flag, int[] buff_params, bool b)
            {
                m_buff_data.setPassiveBuff(battle_buff, param_flag, attr_flag, buff_params, b);
                m_condicon.setCond(m_buff_data.getCondList());
            }

            /// <summary>
            /// Puts the card into the first empty slot and counts the play. When no slot is empty,
            /// it returns null and the count stays the same. When the card-play script loads, the
            /// slot icon is hidden and handed to the script as card_icon together with panel, face,
            /// is_self, chain and attribute values. Returns the started script, or null when no
            /// script loaded.
            /// </summary>
            public virtual Scriptor setHand(BATTLE5_CARD_TYPE card_type)
            {
                ArthurSelectCard sc = null;
                for (int i = 0; i < m_selectcards.Length; ++i)
                {
                    ArthurSelectCard s = m_selectcards[i];
                    if (s.card_type == BATTLE5_CARD_TYPE.NONE)
                    {
                        sc = s;
                        sc.icon.gameObject.SetActive(true);
                        sc.set(member_type, card_type);
                        break;
                    }
                }
                if (sc == null)
                {
                    return null;
                }

                ++m_cardplay_num;
                Scriptor scriptor = null;
                if (_loadScriptor(out scriptor, DIRECT_PLAYER_CARDPLAY_FILE_PATH))
                {
                    sc.icon.gameObject.SetActive(false);

                    scriptor.setValue(DIRECT_PLAYER_PANEL_VALUE_NAME, new ScriptorVariableGameObject(m_panel_obj));
                    scriptor.setValue(DIRECT_PLAYER_FACE_VALUE_NAME, new ScriptorVariableImage(m_arthur_img.img.gameObject));
                    scriptor.setValue(DIRECT_CARD_ICON_VALUE_NAME, new ScriptorVariableGameObject(sc.icon.gameObject));
                    scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt((getPanelType() == PANEL_TYPE.SELF) ? ui_.ONE : ui_.ZERO));
                    // A chain number above zero is sent increased by one, e.g. 2 becomes 3; a
                    // chain number of 0 or less is sent as 0.
                    scriptor.setValue(DIRECT_CHAIN_NUM_VALUE_NAME, new ScriptorVariableInt((sc.icon.chain_num > 0) ? (sc.icon.chain_num + 1) : ui_.ZERO));
                    scriptor.setValue(DIRECT_ATTR_VALUE_NAME, new ScriptorVariableInt((int)sc.icon.skill_data.attr));
                    scriptor.start();
                }
                return scriptor;
            }

            /// <summary>
            /// Empties every slot and zeroes the play count, which makes is_cardplay and
            /// is_cardopen false.
            /// </summary>
            public virtual void resetHand()
            {
                m_cardplay_num = ui_.ZERO;
                for (int i = 0; i < m_selectcards.Length; ++i)
                {
                    ArthurSelectCard sc = m_selectcards[i];
                    sc.icon.gameObject.SetActive(false);
                    sc.set(member_type, BATTLE5_CARD_TYPE.NONE);
                }
            }

            /// <summary>
            /// Marks a pass as a play count of -1 after emptying the slots. is_cardplay is then
            /// true with no card, and is_cardopen is true only on panels whose cards start open.
            /// </summary>
            public void pass()
            {
                resetHand();
                m_cardplay_num = ui_.MINUS_ONE;
            }

            /// <summary>
            /// Replaces the last two characters of both sprite names with 01 when active or 00 when
            /// inactive, e.g. a name ending in _00 becomes _01. Both names must be at least two
            /// characters long.
            /// </summary>
            public void setActive(bool is_active)
            {
                if (is_active)
                {
                    m_panel_base.spriteName = string.Format("{0}{1:d2}", m_panel_base.spriteName.Substring(0, m_panel_base.spriteName.Length - 2), 1);
                    m_face_frame.spriteName = string.Format("{0}{1:d2}", m_face_frame.spriteName.Substring(0, m_face_frame.spriteName.Length - 2), 1);
                }
                else
                {
                    m_panel_base.spriteName = string.Format("{0}{1:d2}", m_panel_base.spriteName.Substring(0, m_panel_base.spriteName.Length - 2), 0);
                    m_face_frame.spriteName = string.Format("{0}{1:d2}", m_face_frame.spriteName.Substring(0, m_face_frame.spriteName.Length - 2), 0);
                }
            }

            /// <summary>
            /// Clicks on the target effect are routed to onClickTarget.
            /// </summary>
            public void setTarget(TARGET_STATE target_state)
            {
                setTarget(target_state, "onClickTarget");
            }

            /// <summary>
            /// Stores the callback first, so it is already in place when a click on the new effect
            /// reaches onClickTargetChangePlayer.
            /// </summary>
            public void setTargetChangePlayer(TARGET_STATE target_state, Action<BATTLE5_MEMBER_TYPE> cb_select)
            {
                m_cb_select_member = cb_select;
                setTarget(target_state, "onClickTargetChangePlayer");
            }

            /// <summary>
            /// While locked, hovering the portrait does not open the parameter popup. release and
            /// notifyComeback lock it, and only this method unlocks it.
            /// </summary>
            public void setLockParamPanel(bool b)
            {
                m_lock_parampanel = b;
            }

            /// <summary>
            /// Only the HP bar is updated here; no script is played. directDamage is the variant
            /// that plays one.
            /// </summary>
            public void setDamage(int num, int hp, ATTR attr, int attr_rate, bool critical)
            {
                setHP(hp);
            }

            public void setHeal(int num, int hp)
            {
                setHP(hp);
            }

            /// Pathは ~PATH　で終わるのでスクリプトに共通スクリプトを設定する
            public void setScriptorCommonValue(ScriptorBase scriptor)
            {
                // A null scriptor is ignored, so callers can pass a failed load without checking
                // it.
                if (scriptor == null) { return; }

                scriptor.setValue(DIRECT_NAME_VALUE_NAME, new ScriptorVariableString(m_arthur_name_lbl.text));
                scriptor.setValue(DIRECT_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt((int)member_type));
                scriptor.setValue(DIRECT_IS_SELF_VALUE_NAME, new ScriptorVariableInt((getPanelType() == PANEL_TYPE.SELF) ? ui_.ONE : ui_.ZERO));
                scriptor.setValue(DIRECT_LINK_NUM_VALUE_NAME, new ScriptorVariableGameObject(m_link_num_obj));
                scriptor.setValue(DIRECT_PLAYER_PANEL_VALUE_NAME, new ScriptorVariableGameObject(m_panel_obj));
                scriptor.setValue(DIRECT_PLAYER_FACE_VALUE_NAME, new ScriptorVariableImage(m_arthur_img.img.gameObject));
            }

            /// <summary>
            /// Updates the bar first, so the face and colour match the new hp before the damage
            /// script starts. is_voice is always 1 in PVP; in other modes it follows
            /// BattleMgr.is_2d.
            /// </summary>
            public Scriptor directDamage(int num, int hp, ATTR attr, int attr_rate, bool critical, int cnt, int physics)
            {
                setHP(hp);
                Scriptor scriptor = null;
                if (_loadScriptor(out scriptor, DIRECT_PLAYER_DAMAGECOUNT_FILE_PATH))
                {
                    setScriptorCommonValue(scriptor);

                    scriptor.setValue(DIRECT_TARGET_COUNT_VALUE_NAME, new ScriptorVariableInt(cnt));
                    scriptor.setValue(DIRECT_DAMAGE_VALUE_NAME, new ScriptorVariableInt(num));
                    scriptor.setValue(DIRECT_HP_VALUE_NAME, new ScriptorVariableInt(hp));
                    scriptor.setValue(DIRECT_ATTR_VALUE_NAME, new ScriptorVariableInt((int)attr));
                    scriptor.setValue(DIRECT_ATTR_RATE_VALUE_NAME, new ScriptorVariableInt(attr_rate));
                    scriptor.setValue(DIRECT_CRITICAL_VALUE_NAME, new ScriptorVariableInt(critical ? ui_.ONE : ui_.ZERO));
                    scriptor.setValue(DIRECT_PHYSICS_VALUE_NAME, new ScriptorVariableInt(physics));
                    scriptor.setValue(DIRECT_ARTHUR_TYPE_NAME, new ScriptorVariableInt(m_arthur_img.type));

                    if (TSingleton<global::battle.BattleMgr>.getInstance.battle_mode == BATTLE5_MODE.PVP)
                    {
                        scriptor.setValue(DIRECT_IS_VOICE_VALUE_NAME, new ScriptorVariableInt(1));
                    }
                    else
                    {
                        scriptor.setValue(DIRECT_IS_VOICE_VALUE_NAME, new ScriptorVariableInt(TSingleton<global::battle.BattleMgr>.getInstance.is_2d ? ui_.ONE : ui_.ZERO));
                    }
                    scriptor.start();
                }
                return scriptor;
            }

            /// <summary>
            /// Updates the bar, then plays the heal-count script with the healed amount and the new
            /// hp. directRevive reuses this same path.
            /// </summary>
            public Scriptor directHeal(int num, int hp)
            {
                setHP(hp);
                Scriptor scriptor = null;
                if (_loadScriptor(out scriptor, DIRECT_PLAYER_HEALCOUNT_FILE_PATH))
                {
                    setScriptorCommonValue(scriptor);

                    scriptor.setValue(DIRECT_HEAL_VALUE_NAME, new ScriptorVariableInt(num));
                    scriptor.setValue(DIRECT_HP_VALUE_NAME, new ScriptorVariableInt(hp));
                    scriptor.start();
                }
                return scriptor;
            }

            /// <summary>
            /// Plays the buff script with the shared values plus message flag, target name, buff
            /// id, buff kind and failure flag. The buff icons are not changed here; they change
            /// through setBuff.
            /// </summary>
            public Scriptor directBuff(bool is_dispmsg, string target_name, BATTLE_BUFF buff, BATTLE_BUFF_KIND buff_kind, bool is_failed)
            {
                Scriptor scriptor = null;
                if(_loadScriptor(out scriptor, DIRECT_PLAYER_BUFF_FILE_PATH))
                {
                    setScriptorCommonValue(scriptor);

                    scriptor.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt(is_dispmsg ? ui_.ONE : ui_.ZERO));
                    scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
                    scriptor.setValue(DIRECT_BUFF_VALUE_NAME, new ScriptorVariableInt((int)buff));
                    scriptor.setValue(DIRECT_BUFF_KIND_VALUE_NAME, new ScriptorVariableInt((int)buff_kind));
                    scriptor.setValue(DIRECT_BUFF_FAILED_VALUE_NAME, new ScriptorVariableInt(is_failed ? ui_.ONE : ui_.ZERO));
                    scriptor.start();
                }
                return scriptor;
            }

            /// <summary>
            /// Same pattern as directBuff but with the release script and its own failure flag
            /// name.
            /// </summary>
            public Scriptor directBuffRelease(bool is_dispmsg, string target_name, bool is_failed)
            {
                Scriptor scriptor = null;
                if(_loadScriptor(out scriptor, DIRECT_PLAYER_BUFFRELEASE_FILE_PATH))
                {
                    setScriptorCommonValue(scriptor);

                    scriptor.setValue(DIRECT_IS_DISPMSG_VALUE_NAME, new ScriptorVariableInt(is_dispmsg ? ui_.ONE : ui_.ZERO));
                    scriptor.setValue(DIRECT_TARGET_NAME_VALUE_NAME, new ScriptorVariableString(target_name));
                    scriptor.setValue(DIRECT_BUFFRELEASE_FAILED_VALUE_NAME, new ScriptorVariableInt(is_failed ? ui_.ONE : ui_.ZERO));
                    scriptor.start();
                }
                return scriptor;
            }

            public Scriptor directRevive(int num, int hp)
            {
                return directHeal(num, hp);
            }

            /// <summary>
            /// Runs only when the bar is currently at 0 or below and the new hp is positive;
            /// otherwise it returns null without loading anything. It does not move the HP bar or
            /// set the shared values; it sends only the arthur type and is_voice, using the same
            /// voice rule as directDamage.
            /// </summary>
            public Scriptor directContnueRevive(int hp)
            {
                bool c = (m_hp_bar.val <= f.ZERO && ui_.ZERO < hp);
                if (!c)
                {
                    return null;
                }
                Scriptor scriptor = null;
                if (_loadScriptor(out scriptor, DIRECT_PLAYER_CONTINUE_REVIVE_FILE_PATH))
                {
                    scriptor.setValue(DIRECT_ARTHUR_TYPE_NAME, new ScriptorVariableInt(m_arthur_img.type));
                    if (TSingleton<global::battle.BattleMgr>.getInstance.battle_mode == BATTLE5_MODE.PVP)
                    {
                        scriptor.setValue(DIRECT_IS_VOICE_VALUE_NAME, new ScriptorVariableInt(1));
                    }
                    else
                    {
                        scriptor.setValue(DIRECT_IS_VOICE_VALUE_NAME, new ScriptorVariableInt(TSingleton<global::battle.BattleMgr>.getInstance.is_2d ? ui_.ONE : ui_.ZERO));
                    }
                    scriptor.start();
                }
                return scriptor;
            }

            /// <summary>
            /// The script file is chosen per buff through the three-digit format, so each buff can
            /// have its own count script, or none at all, in which case null is returned.
            /// </summary>
            public Scriptor directBuffEffectCount(BATTLE_BUFF buff, int rest_count)
            {
                Scriptor scriptor = null;
                if(_loadScriptor(out scriptor, string.Format(DIRECT_PLAYER_BUFFEFFECTCOUNT_FILE_PATH_FMT, (int)buff)))
                {
                    setScriptorCommonValue(scriptor);

                    scriptor.setValue(DIRECT_BUFFEFFECT_REST_COUNT_VALUE_NAME, new ScriptorVariableInt(rest_count));
                    scriptor.start();
                }
                return scriptor;
            }

            /// <summary>
            /// The first card slot's icon is passed as card_icon, so m_selectcards must hold at
            /// least one slot.
            /// </summary>
            public Scriptor directExecContinue()
            {
                Scriptor scriptor = null;
                if (_loadScriptor(out scriptor, DIRECT_PLAYER_CONTINUE_FILE_PATH))
                {
                    setScriptorCommonValue(scriptor);
                    scriptor.setValue(DIRECT_CARD_ICON_VALUE_NAME, new ScriptorVariableGameObject(selectcards[0].icon.gameObject));
                    scriptor.start();
                }
                return scriptor;
            }

            /// <summary>
            /// True once no clip is playing on the panel object, which includes the in/out clips
            /// started by inout.
            /// </summary>
            public bool isAnimEnd()
            {
                return (m_panel_obj.animation.isPlaying == false) ? true : false;
            }

            /// <summary>
            /// The popup opens only when the panel exists, is unlocked and battle data exists for
            /// this member. It then shows base and battle values side by side and is positioned
            /// from this panel's transform plus m_parampanel_offset.
            /// </summary>
            public void onMouseOverArthurImg()
            {
                if (m_parampanel == null)
                {
                    return;
                }

                if (m_lock_parampanel)
                {
                    return;
                }

                global::battle.MemberData mdata = TSingleton<global::battle.BattleParamMgr>.getInstance.getMemberData(member_type);
                if (mdata == null)
                {
                    return;
                }

                m_parampanel.show(true);
                m_parampanel.setBaseParam(mdata.param_base.hp_max, mdata.param_base.atkp, mdata.param_base.intp, mdata.param_base.mndp);
                m_parampanel.setBattleParam(mdata.param.hp_max, mdata.param.atkp, mdata.param.intp, mdata.param.mndp);
                m_parampanel.setPosition(gameObject.transform, m_parampanel_offset);
            }

            public void onMouseOutArthurImg()
            {
                if (m_parampanel == null)
                {
                    return;
                }

                m_parampanel.show(false);
            }

            /// <summary>
            /// Applies a target click to the player's most recently selected hand. If there is
            /// none, the click does nothing. Otherwise the hand is aimed at this member, a sound
            /// plays, and the hand set, panel set and enemy set are told in that order.
            /// </summary>
            public void onClickTarget()
            {
                global::battle.MemberData memberdata_player = TSingleton<global::battle.BattleParamMgr>.getInstance.getPlayerMemberData();
                global::battle.UserHandData.Hand hand = memberdata_player.user.hand_data.getLastSelectHand();
                if (hand == null)
                {
                    return;
                }

                memberdata_player.user.hand_data.setHandTarget(hand.card_type, member_type);

                Sound.onShotSE(Sound.SE_ID.BATTLE_TARGET_DECIDE);

                TMonoBehaviourSingleton<HandSet>.Instance.notifyTargetDecide();
                TMonoBehaviourSingleton<ArthurPanelSet>.Instance.notifyTargetDecide();
                TMonoBehaviourSingleton<EnemySet>.Instance.notifyTargetDecide();
            }

            /// <summary>
            /// The sound plays and the panel set is notified even when no callback was stored.
            /// </summary>
            public void onClickTargetChangePlayer()
            {
                Sound.onShotSE(Sound.SE_ID.BATTLE_TARGET_DECIDE);

                if (m_cb_select_member != null)
                {
                    m_cb_select_member(member_type);
                }

                TMonoBehaviourSingleton<ArthurPanelSet>.Instance.notifyTargetChangePlayerDecide();
            }

            /// <summary>
            /// Empty hook in the base class for subclasses to react when an action starts.
            /// </summary>
            public virtual void notifyActionStart()
            {

            }

            /// <summary>
            /// Resyncs the panel from stored battle data. HP uses the battle maximum
            /// (param.hp_max), not the base one. The popup values and all buffs are reloaded, and
            /// the panel returns to locked, handless, inactive and untargeted. It does nothing if
            /// no data exists for this member.
            /// </summary>
            public virtual void notifyComeback()
            {
                global::battle.MemberData member_data = TSingleton<global::battle.BattleParamMgr>.getInstance.getMemberData(member_type);
                if (member_data == null)
                {
                    return;
                }

                setHP(member_data.hp, member_data.param.hp_max);

                if (m_parampanel != null)
                {
                    m_parampanel.setBaseParam(member_data.param_base.hp_max, member_data.param_base.atkp, member_data.param_base.intp, member_data.param_base.mndp);
                    m_parampanel.setBattleParam(member_data.param.hp_max, member_data.param.atkp, member_data.param.intp, member_data.param.mndp);
                }

                m_lock_parampanel = true;

                m_buff_data.setAllBuff(member_data.buff_data);
                m_condicon.setCond(m_buff_data.getCondList());

                resetHand();
                setActive(false);
                setTarget(TARGET_STATE.OFF);
            }

            /// <summary>
            /// On success, scriptor holds a script created by ScriptorMgr with its CSV loaded from
            /// the first list of candidate paths, e.g. script/battle/player_buff then
            /// script/player_buff. On failure, the created script is removed from the manager,
            /// scriptor is set to null and false is returned. An empty name returns false without
            /// creating anything. The list of prefixes is empty from release until initialize fills
            /// it.
            /// </summary>
            protected bool _loadScriptor(out Scriptor scriptor, string file_name)
            {
                scriptor = null;
                if (string.IsNullOrEmpty(file_name))
                {
                    return false;
                }

                ScriptorMgr sc_mgr = TSingleton<ScriptorMgr>.getInstance;
                List<string> file_path_list = new List<string>();
                scriptor = sc_mgr.createScriptor<BattleScriptor>(file_name);
                for (int i = 0; i < m_head_path_list.Count; ++i)
                {
                    file_path_list.Add(m_head_path_list[i] + file_name);
                }
                if (scriptor.loadCSV(file_path_list.ToArray()))
                {
                    return true;
                }
                sc_mgr.removeScriptor(scriptor);
                scriptor = null;
                return false;
            }

            protected void SetHpEnableColor(bool b)
            {
                // Enabled gives full white; disabled gives a grey of 117/255 on each channel
                // (about 0.46) with full alpha, tweened over 0.1 seconds on the bar, base and
                // frame sprites.
                float c = (b) ? 1f : (117f / 255f);
                Color color = new Color(c, c, c, 1f);
                TweenColor.Begin(m_hp_bar_sprite.gameObject	, 0.1f, color);
                TweenColor.Begin(m_hp_base_sprite.gameObject, 0.1f, color);
                TweenColor.Begin(m_hp_frame_sprite.gameObject	, 0.1f, color);
            }

            /// <summary>
            /// A dead member, judged by an HP bar at or below zero, is always forced OFF and its
            /// effect destroyed, even if ON was requested. A repeated state returns at once.
            /// Otherwise the old effect is destroyed before the new state is applied.
            /// </summary>
            protected void setTarget(TARGET_STATE target_state, string function_name)
            {
                if (!this.is_live)
                {
                    m_target_state = TARGET_STATE.OFF;
                    Destroy(m_target_fx);
                    m_target_fx = null;
                    return;
                }

                if (target_state == m_target_state)
                {
                    return;
                }

                m_target_state = target_state;
                Destroy(m_target_fx);
                m_target_fx = null;

                switch (m_target_state)
                {
                    case TARGET_STATE.OFF:
                        {
                        }
                        break;
                    case TARGET_STATE.ON:
                        {
                            // The position is taken from the portrait now, when the request is
                            // made, and is used later in the async callback; z is set to -50.
                            Vector3 pos = Global.convPos3DToRoot2DAnchor(this.m_arthur_img.transform.position, Global.ANCHOR.LT);
                            pos.z = -50f;
                            TSingleton<EffectMgr>.Instance.create2DAsync(TARGET00_FX_NAME, Global.ANCHOR.LT, Global.LAYER.N, 0f, delegate(GameObject fx)
                            {
		                        if (fx == null)
		                        {
			                        return;
		                        }

                                // An effect from an earlier ON request may have loaded in the
                                // meantime, so it is destroyed first to keep only one target
                                // effect at a time.
                                Destroy(m_target_fx);

                                // ロード中に OFF が来たので破棄した.
                                if (m_target_state != TARGET_STATE.ON)
                                {
                                    Destroy(fx);
                                    return;
                                }

		                        m_target_fx = fx;
                                m_target_fx.transform.localPosition = pos;

                                // The click is forwarded as a message to this GameObject using
                                // function_name, which selects the click handler.
                                UIButtonMessage btn_mes = m_target_fx.AddComponent<UIButtonMessage>();
			                    btn_mes.target = gameObject;
			                    btn_mes.trigger = UIButtonMessage.Trigger.OnClick;
                                btn_mes.functionName = function_name;
                            });
                        }
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Does nothing when there is no emblem holder or when the "EmEmblem" child sprite
            /// cannot be found. Otherwise it replaces the sprite's last two characters with the
            /// attribute as two digits and shows the holder.
            /// </summary>
            protected void setAttr(ATTR attr)
            {
                if (m_attr_obj == null)
                {
                    return;
                }
                if (m_attr_icon == null)
                {
                    Transform t = m_attr_obj.transform.FindChild("EmEmblem");
                    if (t != null)
                    {
                        m_attr_icon = t.GetComponent<UISprite>();
                    }
                }
                if (m_attr_icon == null)
                {
                    return;
                }

                m_attr_icon.spriteName = string.Format("{0}{1:d2}", m_attr_icon.spriteName.Substring(0, m_attr_icon.spriteName.Length - 2), (int)attr);
                m_attr_obj.SetActive(true);
            }

            /// <summary>
            /// Buff state behind the condition icons. release clears it, setBuffData replaces it,
            /// notifyComeback reloads it with setAllBuff.
            /// </summary>
            protected global::battle.BuffData m_buff_data = new global::battle.BuffData();
            /// <summary>
            /// Folder prefixes tried in order by _loadScriptor; release empties the list and
            /// initialize fills it again.
            /// </summary>
            protected List<string> m_head_path_list = new List<string>();
            /// <summary>
            /// Colour clip chosen by the last setHP call, played by Update.
            /// </summary>
            protected string m_color_anm_name = string.Empty;

			protected BATTLE5_MEMBER_TYPE m_member_type;
            protected bool m_is_host;
            /// <summary>
            /// Starts locked so that the parameter popup stays closed until
            /// setLockParamPanel(false) is called.
            /// </summary>
            protected bool m_lock_parampanel = true;
            protected TARGET_STATE m_target_state;
            protected GameObject m_target_fx;
            protected SoundData2D m_voice;
            /// <summary>
            /// 0 means no card played, a positive value counts played cards, and -1 means a pass.
            /// </summary>
            protected int m_cardplay_num;
            /// <summary>
            /// Set from the panel type in initialize. When true, cards count as open for any play
            /// count other than 0.
            /// </summary>
            protected bool m_is_cardopen;
            protected ArthurMemberInfo m_member_info;
            protected UISprite m_attr_icon;
            /// <summary>
            /// Set by setTargetChangePlayer and called with this member's type when the
            /// change-player target is clicked.
            /// </summary>
            protected Action<BATTLE5_MEMBER_TYPE> m_cb_select_member;
            /// <summary>
            /// Raised by setHP and cleared by Update after the colour clip has been handled.
            /// </summary>
            protected bool m_change_color_anm = false;

        }
    }
}
