/*
 * Loads NPC tutorial dialogue, one CSV per TutorialKind, and serves lines by kind and text id. The
 * path array is indexed by the enum's integer value. Its order must match TutorialKind, with one
 * entry for each value below sizeof_TutorialKind. loadCsvData reverses the mapping, finding the
 * path's index and tagging every row from that file with that kind.
 */
using System;
using System.Linq;

namespace tutorial
{
	/// <summary>
	/// チュートリアル時のNPCのセリフ用CSVデータ構造体.
	/// </summary>
	public class TutorialTextCsvData
	{
		public TutorialKind tutorialKind;
		public NPCEventMgr.TalkCsvData textData;
	}

	/// <summary>
	/// チュートリアルIDデータコンテナ.
	/// </summary>
	public class TutorialTextContainer : DataContainerBase<TutorialTextContainer, TutorialTextCsvData>
	{
		//=============================================
		// CSVパス.
		//=============================================
		private static readonly string[] tutorialTextCsvFilePaths = new string[] {
			"Container/tutorial/exp_fusion/exp_fusion.csv" ,		// 経験値強化.
			"Container/tutorial/exp_fusion/base_select.csv" ,		// 経験値強化(強化カード上限チュートリアル).
			"Container/tutorial/exp_fusion/material_select.csv" ,	// 経験値強化(素材選択チュートリアル).
			"Container/tutorial/evo_fusion/evo_fusion.csv" ,		// 進化合成.
			"Container/tutorial/deck_edit/deck_edit.csv" ,			// デッキ編集.
			"Container/tutorial/team_battle/stage_select.csv" ,		// チーム戦(ステージ選択).
			"Container/tutorial/team_battle/floor_select.csv" ,		// チーム戦(フロア選択).
			"Container/tutorial/team_battle/deck_select.csv" ,		// チーム戦(デッキ選択).
			"Container/tutorial/team_battle/partner_select.csv" ,	// チーム戦(パートナー選択).
			"Container/tutorial/team_battle/host.csv" ,				// チーム戦(あなたはホストです)
			"Container/tutorial/team_battle/member_deck_select.csv" ,	// チーム戦(メンバーデッキ選択).
			"Container/tutorial/team_battle/member.csv" ,			// チーム戦(バーサーカーが～)
			"Container/tutorial/explore/explore.csv" ,				// EXPLORE.
		};

		//=============================================
		// 公開メソッド.
		//=============================================
		public TutorialTextCsvData[] getTutorialTextCsvDatas(TutorialKind kind)
		{
			// All lines of one kind, in load order.
			return m_datacontainer.Where(data => data.tutorialKind == kind).ToArray();
		}

		public TutorialTextCsvData	getTutorialTextCsvData(TutorialKind kind, int text_id)
		{
			// First line of that kind with the text id, or null.
			var list = m_datacontainer.Where(data => data.tutorialKind == kind);
			return list.FirstOrDefault(data => data.textData.id == text_id);
		}

		//=============================================
		// オーバーライド.
		//=============================================
		protected override void	prevLoadCsvData()
		{
			foreach (var kind in Enum.GetValues(typeof(TutorialKind)) as TutorialKind[])
			{
				// The sentinel value has no file and is skipped.
				if (kind == TutorialKind.sizeof_TutorialKind)
					continue;
				prevLoadCsvData(tutorialTextCsvFilePaths[(int)kind]);
			}
		}

		protected override bool	loadCsvData(UnityEngine.TextAsset textAsset, string file_path)
		{
			// ファイルパスに該当するチュートリアル種別を取得する.
			var kind = TutorialKind.sizeof_TutorialKind;
			// The last matching index is kept; a path not in the array leaves the sentinel, and
			// the load returns false.
			for (int i = 0; i < tutorialTextCsvFilePaths.Length; ++i)
			{
				if (tutorialTextCsvFilePaths[i] == file_path)
					kind = (TutorialKind)i;
			}

			if (kind >= TutorialKind.sizeof_TutorialKind)
				return false;

			// CSVファイルをパースする.
			var csv = new CSV();
			if (!csv.setData(textAsset))
			{
				Dbg.LogWarning("not found csv data!! file_path" + tutorialTextCsvFilePaths[(int)kind]);
				return false;
			}

			while (!csv.isLineEnd())
			{
				var first_param = csv.popString();
				if (first_param.CompareTo(string.Empty) != 0 && first_param[0] != '#')
				{
					var data = new TutorialTextCsvData();
					data.tutorialKind = kind;
					data.textData = new NPCEventMgr.TalkCsvData();
					// Columns are text id, character id, face id and message, with tags converted
					// by StrTable.convTag.
					data.textData.id = Global.parseInt(first_param);
					data.textData.chr_id = csv.popInt();
					data.textData.face_id = csv.popInt();
					data.textData.msg = StrTable.convTag(csv.popString());

					m_datacontainer.Add(data);
				}
				csv.nextLine();
			}

			return true;
		}
	}
}
