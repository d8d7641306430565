/*
 * Tracks which tutorials have already been started as bits in one PlayerPrefs integer, one bit per
 * TutorialKind value. initialize must run first to load the flags and the tutorial text container.
 * runScript then plays a tutorial only if its bit is clear. It loads the CSV script and starts it,
 * then sets and saves the bit.
 */
using UnityEngine;

namespace tutorial
{
    public class TutorialMgr : TSingleton<TutorialMgr>
    {
        /// <summary>
        /// Indexed by the TutorialKind value, so the enum order must match this list; a value above
        /// 12 throws on lookup.
        /// </summary>
        static private string[] scriptFileNames = {
            "exp_fusion/exp_fusion",
            "exp_fusion/base_select",
            "exp_fusion/material_select",
            "evo_fusion/evo_fusion",
            "deck_edit/deck_edit",
            "team_battle/stage_select",
            "team_battle/floor_select",
            "team_battle/deck_select",
            "team_battle/partner_select",
            "team_battle/host",
            "team_battle/member_deck_select",
            "team_battle/member",
            "explore/explore"
        };
        static private readonly string TutorialFlagKey = "TutorialFlag";
        static private readonly string ScriptPath = "script/tutorial/";

        public TutorialKind currentTutorialKind { get; private set; }
        uint tutorialFlag;

        public bool initialize()
        {
            // The uint/int casts here and on save keep all 32 bits unchanged.
            tutorialFlag = (uint)PlayerPrefs.GetInt(TutorialFlagKey, 0);

            if (TSingleton<TutorialTextContainer>.Instance.initialize(null) == false)
            {
                return false;
            }

            return true;
        }

        public bool hasTutorial(TutorialKind kind)
        {
            // True once the kind has been started; for example, kind 2 tests mask 4.
            return ((tutorialFlag & (1 << (int)kind)) != 0);
        }

        public Scriptor runScript(TutorialKind kind)
        {
            return runScript(kind, null);
        }

        public Scriptor runScript(TutorialKind kind, ScriptorBase.EndFunc end_callback)
        {
            if ((tutorialFlag & (1 << (int)kind)) != 0)
            {
				Dbg.Log ("튜토리얼 실행 된");
                return null;
            }

            Scriptor s = TSingleton<ScriptorMgr>.getInstance.createScriptor<Scriptor>(System.Enum.GetName(typeof(TutorialKind), kind));

            if (s.loadCSV(ScriptPath + scriptFileNames[(int)kind], null) == false)
            {
                Dbg.LogError("script load error! : " + ScriptPath + scriptFileNames[(int)kind]);
                return null;
            }

            currentTutorialKind = kind;
            s.start(true, end_callback);

            // The bit is set only after a successful load and start, so a failed load can be
            // retried.
            tutorialFlag = (uint)(tutorialFlag | (1u << (int)kind));
            PlayerPrefs.SetInt(TutorialFlagKey, (int)tutorialFlag);

            return s;
        }
    } // class TutorialMgr
} // namespace tutorial
