/*
 * Shows the gold, EXP and bonus points gained during exploration. update reads the reward list
 * from RewardMgr and asks createOtherRewardInfo for one entry per type. It passes each amount, or
 * 0 when there is none, to a setter. Each setter caches its last shown value and does nothing when
 * the value is unchanged. Otherwise it writes the label text directly or, in direct mode, runs the
 * player_getother script with the label and number. initialize must run first so its -1 values
 * force every label to be written once, and uiInOut plays the dialog's in or out animation.
 */
using System.Collections.Generic;
using UnityEngine;



namespace Explore
{
	/// <summary>
	/// 探索時のゲット用ダイアログ
	/// </summary>
	public class Explore_GetItemSet : INSMonoBehaviour
	{
		/// <summary>
		/// IN アニメ名
		/// </summary>
		static protected readonly string IN_ANIM_NAME = "Cmn_Std_In02_00";

		/// <summary>
		/// OUT アニメ名
		/// </summary>
		static protected readonly string OUT_ANIM_NAME = "Cmn_Std_Out02_00";


		/// <summary>
		/// ゲット通知ダイレクト：ファイル名
		/// </summary>
		static protected readonly string DIRECT_PLAYER_GETOTHER_FILE_PATH = "player_getother";

		/// <summary>
		/// ゲット通知ダイレクト：数値ラベルのバリュー名
		/// </summary>
		static protected readonly string DIRECT_NUM_LBL_VALUE_NAME = "num_lbl";

		/// <summary>
		/// ゲット通知ダイレクト：数値のバリュー名
		/// </summary>
		static protected readonly string DIRECT_NUM_VALUE_NAME = "num";


		/// <summary>
		/// （表示用）ゴールド：オブジェクト
		/// </summary>
		[SerializeField]
		protected GameObject m_gold_base;

		/// <summary>
		/// （表示用）ゴールド：ラベル
		/// </summary>
		[SerializeField]
		protected UILabel m_gold_lbl;

		/// <summary>
		/// （表示用）ゴールド：数値
		/// </summary>
		protected int m_gold_num;


		/// <summary>
		/// （表示用）エクスプレス；オブジェクト
		/// </summary>
		[SerializeField]
		protected GameObject m_exp_base;

		/// <summary>
		/// ゲットエクスプレス：ラベル
		/// </summary>
		[SerializeField]
		protected UILabel m_exp_lbl;

		/// <summary>
		/// （表示用）エクスプレス：数値
		/// </summary>
		protected int m_exp_num;


		/// <summary>
		/// ゲットボーナスポイント：オブジェクト
		/// </summary>
		[SerializeField]
		protected GameObject m_bp_base;

		/// <summary>
		/// ゲットボーナスポイント：ラベル
		/// </summary>
		[SerializeField]
		protected UILabel m_bp_lbl;

		/// <summary>
		/// （表示用）ボーナスポイント：数値
		/// </summary>
		protected int m_bp_num;


		/// <summary>
		/// 初期化
		/// </summary>
		/// <return>成否</return>
		public bool initialize()
		{
			//全て強制変更
			m_gold_num = -1;
			m_exp_num = -1;
			m_bp_num = -1;


			// Setters return early when the value equals their cache, so the -1 values make this
			// call write every label; for example 0 gold differs from -1, so the label shows 0.
			update(false);

			return	true;
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="is_direct">true.ダイレクトのスクリプト実行を行う</param>
		public void	update(bool is_direct)
		{
			List<proto.RewardInfo> list = TSingleton<RewardMgr>.getInstance.getRewardInfoList();

			//【ゴールド】
			{
				// The same list variable is shared by ref across all three lookups.
				proto.RewardInfo one = TSingleton<RewardMgr>.getInstance.createOtherRewardInfo(ref list, REWARD_TYPE.GOLD);
				if(one != null)
				{
					setGetGoldNum(one.num, is_direct);
				}else
				{
					// A missing reward is shown as 0 rather than leaving the previous amount.
					setGetGoldNum(0, is_direct);
				}
			}

			//【エクスプレス】
			{
				proto.RewardInfo one = TSingleton<RewardMgr>.getInstance.createOtherRewardInfo(ref list, REWARD_TYPE.EXP);
				if(one != null)
				{
					setGetExpNum(one.num, is_direct);
				}else
				{
					setGetExpNum(0, is_direct);
				}
			}

			//【ボーナスポイント】
			{
				proto.RewardInfo one = TSingleton<RewardMgr>.getInstance.createOtherRewardInfo(ref list, REWARD_TYPE.BP);
				if(one != null)
				{
					setGetBpNum(one.num, is_direct);
				}else
				{
					setGetBpNum(0, is_direct);
				}
			}
		}

		/// <summary>
		/// UI の IN/OUT
		/// </summary>
		/// <param name="is_in">true.IN</param>
		public void	uiInOut(bool is_in)
		{
			animation.Stop();
			if(is_in)
			{
				animation.Play(IN_ANIM_NAME);
			}else{
				animation.Play(OUT_ANIM_NAME);
			}
		}
		
		/// <summary>
		/// 所持：ゴールド数の表示を設定
		/// </summary>
		/// <param name="num">Number.数</param>
		/// <param name="is_direct">true.ダイレクトのスクリプト実行を行う</param>
		public Scriptor setGetGoldNum(int num, bool is_direct)
		{
			if(num == m_gold_num){ return null; }
			// The cache is updated before the script runs, so a repeated call with the same number
			// is ignored even while the script is still running.
			m_gold_num = num;
			
			if (is_direct)
			{
				Scriptor scriptor;
				if (_loadScriptor(out scriptor, DIRECT_PLAYER_GETOTHER_FILE_PATH))
				{
					// The script receives the label to update and the new number under the value
					// names it expects.
					scriptor.setValue(DIRECT_NUM_LBL_VALUE_NAME, new ScriptorVariableLabel(m_gold_lbl.gameObject));
					scriptor.setValue(DIRECT_NUM_VALUE_NAME, new ScriptorVariableInt(num));
					scriptor.start();
				}
				// Null when the script failed to load; otherwise the started script.
				return scriptor;
			}
			else
			{
				m_gold_lbl.text = num.ToString();
			}
			return null;
		}

		/// <summary>
		/// 所持：エクスプレス数の表示を設定
		/// </summary>
		/// <param name="num">Number.数</param>
		/// <param name="is_direct">true.ダイレクトのスクリプト実行を行う</param>
		public Scriptor setGetExpNum(int num, bool is_direct)
		{
			// Same flow as the gold setter, using the EXP label and cache.
			if(num == m_exp_num){ return null; }
			m_exp_num = num;

			if (is_direct)
			{
				Scriptor scriptor;
				if (_loadScriptor(out scriptor, DIRECT_PLAYER_GETOTHER_FILE_PATH))
				{
					scriptor.setValue(DIRECT_NUM_LBL_VALUE_NAME, new ScriptorVariableLabel(m_exp_lbl.gameObject));
					scriptor.setValue(DIRECT_NUM_VALUE_NAME, new ScriptorVariableInt(num));
					scriptor.start();
				}
				return scriptor;
			}
			else
			{
				m_exp_lbl.text = num.ToString();
			}
			return null;
		}

		/// <summary>
		/// 所持：ボーナスポイント数の表示を設定
		/// </summary>
		/// <param name="num">Number.数</param>
		/// <param name="is_direct">true.ダイレクトのスクリプト実行を行う</param>
		public Scriptor setGetBpNum(int num, bool is_direct)
		{
			// Same flow as the gold setter, using the bonus point label and cache.
			if(num == m_bp_num){ return null; }
			m_bp_num = num;

			if (is_direct)
			{
				Scriptor scriptor;
				if (_loadScriptor(out scriptor, DIRECT_PLAYER_GETOTHER_FILE_PATH))
				{
					scriptor.setValue(DIRECT_NUM_LBL_VALUE_NAME, new ScriptorVariableLabel(m_bp_lbl.gameObject));
					scriptor.setValue(DIRECT_NUM_VALUE_NAME, new ScriptorVariableInt(num));
					scriptor.start();
				}
				return scriptor;
			}
			else
			{
				m_bp_lbl.text = num.ToString();
			}
			return null;
		}

		/// <summary>
		/// スクリプタークラスの読み込み
		/// </summary>
		/// <returns>成否</returns>
		/// <param name="scriptor">Scriptor.スクリプタークラス</param>
		/// <param name="file_name">File name.ファイル名</param>
		protected bool	_loadScriptor(out Scriptor scriptor, string file_name)
		{
			ScriptorMgr mgr = TSingleton<ScriptorMgr>.getInstance;
			// A scriptor is created under the file name, then its CSV is loaded from the script
			// folder, e.g. player_getother from script/player_getother.
			scriptor = mgr.createScriptor(file_name);
			bool is_success = scriptor.loadCSV("script/" + file_name);
			if(!is_success)
			{
				// On failure the scriptor is removed from the manager and the out value is null,
				// so nothing half-loaded stays registered.
				mgr.removeScriptor(scriptor);
				scriptor = null;
				return false;
			}
			return true;
		}
	}
}
