/*
 * Runs the gacha result screen. It builds a card list from the last play's received data, loads
 * the background, sphere and camera objects, and then plays a presentation in steps. Each
 * GachaEffectStep maps to a list of coroutine method names. PlayResultEffects walks the steps
 * upward from nextStep, starts each named coroutine by string and waits for it. Screen clicks and
 * the skip button call NextStepCoroutine, which stops the current named coroutine and restarts the
 * walk from a chosen step. A single play shows one card, then the character and either the card
 * detail window or a present box notice. A multi play shows the cards one at a time using
 * playCount and playNum, then shows the card list.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ結果
/// </summary>
public class GachaResult : SceneBaseBehaviour
{
	#region Define
	//アニメ用オブジェクトリンク
	[SerializeField]
	Animation skipButtonAnimation = null;
	[SerializeField]
	Animation	rarityAnimation = null;			//レアリティマーク
	[SerializeField]
	Animation	charaImageAnimation = null;		//キャラ立ち絵
	[SerializeField]
	Animation	charaCommentAnimation = null;	//キャラコメント
	[SerializeField]
	Animation	cardListBackFilterAnimation = null;	//カードリスト背面フィルター
	[SerializeField]
	Animation	cardGetListAnimation = null;	//カードリストアニメ
	[SerializeField]
	Animation	sideObjectAnimation = null;		//サイド演出オブジェクト
	[SerializeField]
	Animation	backButtonAnimation = null;		//戻るボタン

	//リンク
	[SerializeField]
	UISprite raritySprite = null;		//レアリティマーク
	[SerializeField]
	UITexture charaImageTexture = null;	//キャラ立ち絵
	[SerializeField]
	UILabel charaComment = null;		//キャラコメント
	[SerializeField]
	Transform cardLinkTransform = null;	//カードリンク
	[SerializeField]
	GameObject againButtonObject = null;//ボタンオブジェクト
	[SerializeField]
	ui.common.DynamicPicker cardGetList = null;	//ガチャで取得したカードリスト
	[SerializeField]
	GachaResultInfo	 resultInfo = null;	//取得枚数、石数表記

	//このシーン用
	public class ResultCardInfo
	{
		public long uniqid;
		public int cardid;
		public int num;
		public bool is_new;
		public bool is_present_box;
	}
	/// <summary>
	/// One icon object is shared by every card the presentation shows. It is created asynchronously
	/// in SetupResultCardIcon, so it stays null until that load callback runs.
	/// </summary>
	private ui.common.CardIcon10_00 cardIcon = null;	//カードアイコン(Card10_00)
	/// <summary>
	/// Rewards come first and present box cards follow, so the index of each entry matches the list
	/// item that fetches it through OnGetResultCardInfo. OnGachaPlayReceive replaces this list
	/// after a repeat play.
	/// </summary>
	private List<ResultCardInfo> resultCardInfoList = null;
	/// <summary>
	/// The step the walk is currently running. OnClick and notifyBack both branch on it.
	/// </summary>
	private GachaEffectStep nowStep = GachaEffectStep.GachaEffect;
	/// <summary>
	/// Every GachaEffectStep value gets a key. The values are method names that are started with
	/// StartCoroutine(string), so renaming an effect method also means changing its string in
	/// SetupEffectFunc.
	/// </summary>
	private Dictionary<GachaEffectStep, List<string>> effectFuncList
		= new Dictionary<GachaEffectStep, List<string>>();//StepごとのFuncList
	/// <summary>
	/// Holds the name of the coroutine started last. NextStepCoroutine stops it with
	/// StopCoroutine(string), which only works because it was started by name.
	/// </summary>
	private string nowFuncName = string.Empty; //Coroutineのfunc指定
	/// <summary>
	/// The step the next run of PlayResultEffects starts from. Initialize and NextStepCoroutine set
	/// it.
	/// </summary>
	private GachaEffectStep nextStep = GachaEffectStep.GachaEffect;

	private GameObject	chargeEffect = null;		//チャージエフェクト
	private GameObject	getEffect = null;			//取得演出エフェクト
	private GameObject	rarityEffect = null;		//レアリティ演出エフェクト

	/// <summary>
	/// CharactorEffect indexes this with rarity - 3, so only rarities 3 to 6 have an entry. For
	/// example, rarity 3 selects the first name and rarity 6 the fourth.
	/// </summary>
	private readonly string[] rarityIconEffectNames = new string[]
	{
		"ef_Cmn_RarerityRare",				//SR
		"ef_Cmn_RareritySuper",				//SSR
		"ef_Cmn_RarerityUltra",				//UR
		"ef_Cmn_RarerityMillion",			//AR
	};

	//連続演出用
	private int playNum = 0;
	/// <summary>
	/// playCount is the index of the next card to show in multi mode. GetMultiOnceEndedEffect
	/// raises it, and OnClick compares it with playNum, which Initialize sets to the list count.
	/// </summary>
	private int playCount = 0;

	//ガチャ
	GachaSelector gachaSelector = new GachaSelector();
	GachaExecutor gachaExecutor = new GachaExecutor();
	private GachaMgr gachaMgr = null;
	/// <summary>
	/// Records the play type from the last Initialize, so that OutAnimation plays the exit clips
	/// that match the layout that was actually set up.
	/// </summary>
	private GachaPlayType prevPlayType;
	/// <summary>
	/// Set from ExecGacha's result and cleared by every cancel or failure callback. While it is
	/// true, OnCardDetailBackButton returns true without leaving the scene.
	/// </summary>
	private bool isAgain = false;
	/// <summary>
	/// Lets OnSkipButton act once per Initialize, because Initialize clears it.
	/// </summary>
	private bool isSkip = false;
	private GameObject	gachaSphereObject = null;		//ガチャ用球体オブジェクト
	private GameObject gachaCameraObject = null;	//ガチャ演出用カメラオブジェクト
	private GameObject lineEffectObject = null;		//背景頭上ライン演出オブジェクト
	private GameObject gachaBgObject = null;		//背景
    ui.cmn.CmnWindow06 presentBoxSendInfoWindow = null; // プレゼントボックス送付案内ウィンドウ

	private string sphereObjectLoadName;
	private string sphereAnimationName;
	/// <summary>
	/// LoadResources uses the highest card rarity value r to select entry r - 1, so the six entries
	/// cover values 1 to 6.
	/// </summary>
	private readonly string[] sphereObjectMaterialNames = new string[] 
	{
		"GachaUnit01_12",
		"GachaUnit01_12",
		"GachaUnit01_01",
		"GachaUnit01_11",
		"GachaUnit01_13",
		"GachaUnit01_13"
	};
	/// <summary>
	/// The base asset path for both the sphere and the camera. LoadResources appends an object name
	/// to it.
	/// </summary>
	readonly string gachaResourcePath = "02_Map_Assets/Gacha/GachaUnit_01000/";

	#endregion

	#region SceneBaseBehaviour
	/// <summary>
	/// 戻るキー
	/// </summary>
	public override void notifyBack()
	{
		// While the card detail window is hidden, back only leaves the scene once the walk has
		// reached Ended or GetMultiEnded. While the window is open, the back key goes to the
		// window instead.
		if (TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide)
		{
			if (nowStep == GachaEffectStep.Ended
				|| nowStep == GachaEffectStep.GetMultiEnded)
			{
				BackPrevScene();
			}
		}
		else
		{
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.notifyBack();
		}
	}
	#endregion

	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();

		// NGUI hands clicks that no widget takes to fallThrough, and that is how a tap anywhere on
		// the screen reaches OnClick.
		UICamera.fallThrough = this.gameObject;

		gachaMgr = ServiceLocator<GachaMgr>.Instance;

		// The list must exist before Start, because Initialize reads its count and its first
		// entry.
		resultCardInfoList = CreateResultCardInfo(gachaMgr.gachaPlayReceiveData);

		gachaSelector.Initialize(gachaMgr.gachashow.gacha_list);

		// Every way a repeat play can stop without a result goes to OnCancelGacha, which clears
		// isAgain. Only a received result goes to OnGachaPlayReceive.
		gachaExecutor.onCancelGachaFunc += OnCancelGacha;
		gachaExecutor.onGachaReceiveFunc += OnGachaPlayReceive;
		gachaExecutor.onCancelBuyCrystalFunc += OnCancelGacha;
		gachaExecutor.onBuyCrystalFunc += OnCancelGacha;
		gachaExecutor.onFailureExecGachaFunc += OnCancelGacha;

		// This is a static event, so OnDestroy removes the handler again. List items call it to
		// fetch their card by index.
		GachaGetCardListItem.OnGetResultCardInfo += OnGetResultCardInfo;

		proto.GachaInfo lastPlayGachaInfo = gachaMgr.lastPlayGachaInfo;

		// A null box_lineup selects the 01000 or 01001 sphere with the 01000 clips; otherwise the
		// 02000 or 02001 sphere with the 02000 clips is used. In both cases FP picks the first
		// name of the pair and COIN or ITEM the second. Any other pay type leaves
		// sphereObjectLoadName unset.
		if (lastPlayGachaInfo.box_lineup == null)
		{
			switch(lastPlayGachaInfo.pay_type){
				case PAY_TYPE.FP:
					sphereObjectLoadName = "01000";
					break;
				case PAY_TYPE.COIN:
				case PAY_TYPE.ITEM:
					sphereObjectLoadName = "01001";
					break;
			}
			sphereAnimationName = "01000";
		}
		else
		{
			switch (lastPlayGachaInfo.pay_type)
			{
				case PAY_TYPE.FP:
					sphereObjectLoadName = "02000";
					break;
				case PAY_TYPE.COIN:
				case PAY_TYPE.ITEM:
					sphereObjectLoadName = "02001";
					break;
			}
			sphereAnimationName = "02000";
		}
	}

	// Use this for initialization
    protected override void Start()
    {
        base.Start();

		// The "again" button inside the card detail window calls OnAgainButton here, and closing
		// that window goes through OnCardDetailBackButton.
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.set_gacha_again_callback = OnAgainButton;
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.window_prev_close_callback += OnCardDetailBackButton;
		// Initialize also runs each time the scene manager's rendition-out ends, in addition to
		// the direct call below. BackPrevScene and OnDestroy remove this handler.
		TSingleton<scene.SimpleSceneMgr>.Instance.rendition_out_end_callback += Initialize;

		Initialize ();
	}

	protected override void registAddScenes()
	{
		base.registAddScenes();

		m_addscene_list.Add(new AddScene("CardInfo", true));
	}

	/// <summary>
	/// Tears down everything this screen created asynchronously, stops the walk, unsubscribes its
	/// handlers, releases the executor and unbinds the card voice files that LoadResources bound.
	/// </summary>
	protected override void OnDestroy()
    {
        if (presentBoxSendInfoWindow != null)
        {
            Destroy(presentBoxSendInfoWindow.gameObject);
            presentBoxSendInfoWindow = null;
        }

		if (null != gachaSphereObject)
		{
			Destroy(gachaSphereObject);
			gachaSphereObject = null;
		}
		if (null != gachaCameraObject)
		{
			Destroy(gachaCameraObject);
			gachaCameraObject = null;
		}

		//背景も
		if (null != gachaBgObject)
		{
			Destroy(gachaBgObject);
			gachaBgObject = null;
		}

		if (cardIcon != null)
		{
			Destroy(cardIcon.gameObject);
			cardIcon = null;
		}

		// Stopping by name only reaches the walk because RunResultEffects and NextStepCoroutine
		// start it by name.
		StopCoroutine("PlayResultEffects");
		//イベントハンドラ削除
		TSingleton<scene.SimpleSceneMgr>.Instance.rendition_out_end_callback -= Initialize;
		GachaGetCardListItem.OnGetResultCardInfo -= OnGetResultCardInfo;

		gachaExecutor.Release();
		gachaExecutor = null;
		//カードボイスのCPKを解放する
		foreach (string cpk_file_name in TSingleton<CpkFileDataContainer>.getInstance.getCpkFileNameList(CpkFileType.CARD_VOICE))
		{
			ServiceLocator<SoundMgr>.getInstance.unbindCpkFile(cpk_file_name);
		}

		// GachaMgr is kept when the next scene id is 36; for any other next scene it is deleted.
		if (TSingleton<scene.SimpleSceneMgr>.Instance.next_scene_id != 36)
		{
			ServiceLocator<GachaMgr>.delete();
		}
        base.OnDestroy();
    }

	/// <summary>
	/// 初期化
	/// </summary>
	private void Initialize()
	{
		// Initialize can run again from the rendition callback while an earlier walk is still
		// running, so that walk is stopped before any state is reset.
		StopCoroutine("PlayResultEffects");

		isAgain = false;
		isSkip = false;

		playNum = resultCardInfoList.Count;
		playCount = 0;

		// Must run after resultCardInfoList is built, because the step lists depend on the play
		// type and on the first card's is_new and is_present_box flags.
		SetupEffectFunc();

		// Both branches read the first entry, so both expect the result list to hold at least one
		// card.
		if (gachaMgr.gachaPlayType == GachaPlayType.Single)
		{
			CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(resultCardInfoList[0].cardid);
			SetupCharactor(card_data, resultCardInfoList[0].is_new);
		}
		else if (gachaMgr.gachaPlayType == GachaPlayType.Multi)
		{
			SetupMultiGachaResult(resultCardInfoList);
		}
		prevPlayType = gachaMgr.gachaPlayType;

		resultInfo.UpdateDisp(
			gachaMgr.gachaPlayReceiveData.user,
			ServiceLocator<ItemCache>.Instance,
			gachaMgr.lastPlayGachaInfo.pay_type,
			gachaMgr.lastPlayGachaInfo.pay_typeid);

		// No OnClick case handles Initialize, so clicks made while resources are still loading are
		// ignored. The first walk starts at GachaEffect.
		nowStep = GachaEffectStep.Initialize;
		nowFuncName = string.Empty;
		nextStep = GachaEffectStep.GachaEffect;

		// The list filter stays hidden until GetMultiEndedEffect shows it.
		cardListBackFilterAnimation.gameObject.SetActive(false);
		gachaExecutor.Initialize();
		StartCoroutine(LoadResources());
	}

	/// <summary>
	/// Starts the three 3D loads only for objects that are still null, so a second Initialize
	/// reuses them. It waits for the sphere alone, then applies a material by rarity, creates the
	/// hidden present box window and binds the voice files. Once the Loader is idle it poses the
	/// sphere and camera and starts the walk.
	/// </summary>
	private System.Collections.IEnumerator LoadResources()
	{
		if (gachaBgObject == null)
		{
			GameObjectMgr.create3DAsync("gb_01000", "02_Map_Assets/Gacha/GachaBg_01000/gb_01000", null,
				delegate(GameObject obj)
				{
					gachaBgObject = obj;
				},
				this);
		}

		string gacha_unit_name = string.Format("gu_{0}", sphereObjectLoadName);

		// For the 01001 sphere this builds "02_Map_Assets/Gacha/GachaUnit_01000/gu_01001". Setting
		// Length to 0 then clears the builder so the camera path can be built the same way.
		StringBuilder builder = new StringBuilder(this.gachaResourcePath);

		if (gachaSphereObject == null)
		{
			GameObjectMgr.create3DAsync(gacha_unit_name, builder.Append(gacha_unit_name).ToString(), null,
				delegate(GameObject obj)
				{
					gachaSphereObject = obj;
					// The default clip is stopped so the sphere keeps still until
					// GachaAnimationInit and GachaEffect play their own clips.
					gachaSphereObject.animation.Stop();
				},
				this);
		}

		builder.Length = 0;
		builder.Append(this.gachaResourcePath);

		if (gachaCameraObject == null)
		{
			GameObjectMgr.create3DAsync("cm_gu_01000", builder.Append("cm_gu_01000").ToString(), null,
				delegate(GameObject obj)
				{
					gachaCameraObject = obj;
					gachaCameraObject.GetComponentInChildren<Animation>().Stop();
				},
				this,
				AssetBundleDef.RESOURCE_TYPE.GameObject);
		}

		// Only the sphere is awaited here, because the material callback below uses it. The
		// background and camera are covered only by the later isBusy wait.
		while (gachaSphereObject == null)
		{
			yield return null;
		}

		// The same highest-rarity scan that GachaEffect does. For example, cards of rarity 2, 5
		// and 3 give 5, and index 4 selects "GachaUnit01_13".
		RARITY highest_card_rarity = RARITY.NORMAL;
		foreach (ResultCardInfo result_info in this.resultCardInfoList)
		{
			CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(result_info.cardid);
			if (highest_card_rarity < (RARITY)card_data.rarity)
			{
				highest_card_rarity = (RARITY)card_data.rarity;
			}
		}
		string material_name = "02_Map_Assets/Gacha/GachaUnit_01000/Sources/Materials/" + this.sphereObjectMaterialNames[(int)highest_card_rarity - 1];

		ServiceLocator<Loader>.Instance.getFileAsync(
			AssetBundleDef.RESOURCE_TYPE.Material,
			material_name,
			material_name,
			delegate(UnityEngine.Object mat, string path)
			{
				// The loaded material replaces the material on every renderer under the sphere.
				foreach (Renderer renderer in this.gachaSphereObject.GetComponentsInChildren<Renderer>())
				{
					renderer.material = mat as Material;
				}
			},
			this);

        // The window is created hidden here and opened later by ShowSendPresentBoxInfoEffect or
        // ShowSendPresentBoxInfo. If the load returns null, the field stays null.
        UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N,
            delegate(GameObject obj)
            {
                if (obj == null)
                {
                    return;
                }
                this.presentBoxSendInfoWindow = obj.GetComponent<ui.cmn.CmnWindow06>();
                obj.SetActive(false);
            }, this);

		ServiceLocator<SoundMgr>.getInstance.bindCpkFiles(TSingleton<CpkFileDataContainer>.getInstance.getCpkFileNameList(CpkFileType.CARD_VOICE));

		while (ServiceLocator<Loader>.getInstance.isBusy)
		{
			yield return null;
		}
		// GachaAnimationInit poses the sphere and camera on the event01 clip. The walk then starts
		// in the same frame.
		StartCoroutine(GachaAnimationInit());
		//演出開始
		RunResultEffects();
	}

	/// <summary>
	/// 退場アニメーション
	/// </summary>
	private void OutAnimation()
	{
		// A single play needs no exit clips. A multi play fades out the list, the side objects and
		// the back button it showed.
		switch (prevPlayType)
		{
			case GachaPlayType.Single:
				break;
			case GachaPlayType.Multi:
				cardListBackFilterAnimation.Play("Cmn_Fade_Out_00");
				cardGetListAnimation.Play("Cmn_Std_Out04_01");
				sideObjectAnimation.Play("Cmn_Std_Out02_00");
				backButtonAnimation.Play("Cmn_Std_Out02_00");
				break;
		}
	}

	/// <summary>
	/// 結果カード一覧表示用のデータを準備
	/// </summary>
	/// <param name="receive_data"></param>
	/// <returns></returns>
	private List<ResultCardInfo> CreateResultCardInfo(proto.GachaPlayReceiveData receive_data)
	{
		// Keeps only the rewards whose type is 6 or 13, then appends the present box cards flagged
		// with is_present_box. A null array is skipped. For example, reward types 6, 1 and 13 plus
		// one present box card give three entries, and only the last one is flagged.
		List<ResultCardInfo> result = new List<ResultCardInfo>();

		proto.ResultRewardInfo reward_info = null;
		if (receive_data.rewards != null)
		{
			for (int reward_index = 0, max_reward = receive_data.rewards.Length; reward_index < max_reward; reward_index++)
			{
				reward_info = receive_data.rewards[reward_index];

				if (reward_info.reward.type != 6 && 
					reward_info.reward.type != 13)
				{
					continue;
				}

				// A uniqid of 0, which is also what present box entries keep, later makes the
				// detail lookup use the card id.
				result.Add(new ResultCardInfo() {
					uniqid = (reward_info.uniqid != null) ? reward_info.uniqid[0] : 0,
					cardid = reward_info.reward.reward_typeid,
					is_new = (reward_info.is_new == 0) ? false : true,
					num = reward_info.reward.num,
				});
			}
		}

		if (receive_data.present_box_cards != null)
		{
			for (int reward_index = 0, max_reward = receive_data.present_box_cards.Length; reward_index < max_reward; reward_index++)
			{
				reward_info = receive_data.present_box_cards[reward_index];

				result.Add(new ResultCardInfo() {
					cardid = reward_info.reward.reward_typeid,
					is_new = (reward_info.is_new == 0) ? false : true,
					is_present_box = true,
					num = reward_info.reward.num,
				});
			}
		}

		return result;
	}

	/// <summary>
	/// 各演出ステップごとに実行する関数セットアップ
	/// </summary>
	private void SetupEffectFunc()
	{
		// The step lists are rebuilt on each Initialize, and every step gets a list, even an empty
		// one, so PlayResultEffects can index any step.
		effectFuncList.Clear();

		//ステップごとのキーを生成
		foreach (GachaEffectStep step in Enum.GetValues(typeof(GachaEffectStep)))
		{
			effectFuncList.Add(step, new List<string>());
		}

		//ガチャ演出
		effectFuncList[GachaEffectStep.GachaEffect].Add("GachaEffect");
		effectFuncList[GachaEffectStep.GachaEffect].Add("PostGachaEffect");

		//単発ONLY
		if (gachaMgr.gachaPlayType == GachaPlayType.Single)
		{
			//取得演出開始
			effectFuncList[GachaEffectStep.GetOnce].Add("GetOnceEffect");

			//取得演出終了
			effectFuncList[GachaEffectStep.GetOnceEnded].Add("GetOnceEndedEffect");

			//キャラ表示前処理
			effectFuncList[GachaEffectStep.Charactor].Add("PreCharactorEffect");

			//キャラ表示(新規ならば、新規表示も追加)
			if (resultCardInfoList[0].is_new == true)
			{
				// Only new cards get the character display and its exit. For an owned card, the
				// Charactor step only plays the icon's exit, and ShowResult goes straight to the
				// detail window or the notice.
				effectFuncList[GachaEffectStep.Charactor].Add("CharactorEffect");
				effectFuncList[GachaEffectStep.ShowResult].Add("PreShowCardDetailEffect");
			}
			//結果カードを表示(プレゼントボックス送りかどうかで分ける)
			if (resultCardInfoList[0].is_present_box == true)
			{
				//プレゼントボックス送り
				effectFuncList[GachaEffectStep.ShowResult].Add("ShowSendPresentBoxInfoEffect");
			}
			else
			{
				// Single flow: clicks advance from GachaEffect to GetOnce, GetOnceEnded, Charactor
				// and ShowResult. The effects that end in an endless loop hold each step until the
				// next click.
				effectFuncList[GachaEffectStep.ShowResult].Add("ShowCardDetailEffect");
			}
		}

		//複数ONLY
		if (gachaMgr.gachaPlayType == GachaPlayType.Multi)
		{
			//取得演出準備(カード⇒リスト)
			effectFuncList[GachaEffectStep.GetMultiPreparation].Add("GetMultiPreparationEffect");

			//取得演出前に表示前処理
			effectFuncList[GachaEffectStep.GetMultiOnce].Add("PreMultiOnceEffect");
			//取得演出開始
			effectFuncList[GachaEffectStep.GetMultiOnce].Add("GetMultiOnceEffect");

			//取得演出終了
			effectFuncList[GachaEffectStep.GetMultiOnceEnded].Add("GetMultiOnceEndedEffect");

			//GetMulti全終了
			effectFuncList[GachaEffectStep.GetMultiEnded].Add("GetMultiEndedEffect");
		}
	}

	/// <summary>
	/// ガチャ結果カードデータのセットアップ
	/// </summary>
	/// <param name="cardid"></param>
	/// <param name="is_new"></param>
	private void SetupResultCardIcon(int cardid, bool is_new)
	{
		// The first call creates the icon asynchronously and applies the card data in the load
		// callback. Later calls update the existing icon. Both paths disable its colliders so the
		// icon takes no input.
		if (cardIcon == null)
		{
			UIMgr.create2DAsync("Card/Card10_00", cardLinkTransform, delegate(GameObject obj)
				{
					if (obj == null)
					{
						return;
					}

					foreach (Collider collider in obj.GetComponents<Collider>())
					{
						collider.enabled = false;
					}
					cardIcon = obj.GetComponent<ui.common.CardIcon10_00>();
					if (cardIcon != null)
					{
						// NEW is forced visible while updateWidgetList(true) runs, and only
						// afterward is it set to the card's real flag.
						cardIcon.setNewIconVisible(true);
						cardIcon.gameObject.GetComponent<WidgetChildColorChange>().updateWidgetList(true);
						cardIcon.setDataFromID(cardid);
						// The icon stays inactive until GetOnceEffect or PreMultiOnceEffect
						// activates it.
						obj.SetActive(false);

						//最後にNEW表示を設定する
						cardIcon.setNewIconVisible(is_new);
					}
				},
				this);
		}
		else
		{
			cardIcon.setDataFromID(cardid);
			cardIcon.setNewIconVisible(is_new);
			foreach (Collider collider in cardIcon.gameObject.GetComponents<Collider>())
			{
				collider.enabled = false;
			}
		}
	}

	/// <summary>
	/// 単発ガチャのキャラ表示を準備
	/// </summary>
	/// <param name="card_data"></param>
	/// <param name="is_new"></param>
	private void SetupCharactor(CardCsvData card_data, bool is_new)
	{
		// The texture arrives asynchronously. The sprite name pads the rarity to two digits; for
		// example, rarity 4 gives "Rarity_04".
		TextureMgr.loadCardIconAsync(card_data, 60, false,
			delegate(Texture2D texture)
			{
				charaImageTexture.mainTexture = texture;
			},
			this);
		raritySprite.spriteName = string.Format("Rarity_{0:d2}", card_data.rarity);
		charaComment.text = card_data.GetComment(CardCsvData.COMMENT_TYPE.GACHA);

		//いきなり演出は味気ないので
		StartCoroutine(PlayAnimationOnlyOneFrame(charaImageAnimation, "GachaRe_Chr_In_00"));
		StartCoroutine(PlayAnimationOnlyOneFrame(charaCommentAnimation, "GachaRe_Comment_In_00"));

		//ガチャの結果から来たカードリスト用
		SetupResultCardIcon(card_data.id, is_new);
	}

	/// <summary>
	/// Plays the clip, waits one frame and stops it. That samples the clip's opening pose without
	/// showing the motion.
	/// </summary>
	private System.Collections.IEnumerator PlayAnimationOnlyOneFrame(Animation anim, string name)
	{
		anim.Play(name);
		yield return null;
		anim.Stop();
	}


	/// <summary>
	/// 10連ガチャカード取得リストのセットアップ
	/// </summary>
	/// <param name="result_info_list"></param>
	private void SetupMultiGachaResult(List<ResultCardInfo> result_info_list)
	{
		//ガチャの結果から来たカードリスト用

		againButtonObject.SetActive(gachaSelector.IsExistsGachaInfo(gachaMgr.lastPlayGachaInfo.gachaid));
		// List items pull their data by index through OnGetResultCardInfo, so the item count must
		// equal the list length. The icon starts on the first card.
		cardGetList.setItemCount(result_info_list.Count);
		cardGetList.setItemIndex(0, false);
		cardGetList.updateItems();
		SetupResultCardIcon(result_info_list[0].cardid, result_info_list[0].is_new);
	}

	/// <summary>
	/// 登録された関数を実行
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator PlayResultEffects()
	{
		// Runs the steps from nextStep up to value 9, starting each name in the step's list in
		// order and waiting for it. Empty steps are passed over, so a finite effect flows into the
		// next filled step. An effect that ends in an endless loop holds the walk at its step
		// until NextStepCoroutine restarts it.
		nowStep = nextStep;

		for (; (int)nowStep < 10; nowStep = nowStep + 1)
		{
			if (effectFuncList[nowStep].Count == 0)
			{
				continue;
			}

			for (int func_count = 0; func_count < effectFuncList[nowStep].Count; func_count++)
			{
				nowFuncName = effectFuncList[nowStep][func_count];
				// Starting by string is what allows NextStepCoroutine to stop this coroutine later
				// through nowFuncName.
				yield return StartCoroutine(nowFuncName);
			}
		}
	}

	//▼各種演出

	/// <summary>
	/// 演出開始
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator GachaEffect()
	{
		// Waits for the skip button to slide in, then starts the charge effect chosen by the
		// highest rarity; for example, rarity 5 gives "ef_Cmn_Gacha05". It also plays the event04
		// clips and loads the line effect. It returns without waiting, and PostGachaEffect does
		// the waiting.
		Animation cam_anim = gachaCameraObject.GetComponentInChildren<Animation>();
		skipButtonAnimation.Play("Cmn_Std_In02_00");
		while (skipButtonAnimation.isPlaying)
		{
			yield return null;
		}
		//演出全体で、最もレアリティの高いカードに合わせたエフェクトを出す
		RARITY highest_card_rarity = RARITY.NORMAL;
		foreach (ResultCardInfo result_info in this.resultCardInfoList)
		{
			CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(result_info.cardid);
			if (highest_card_rarity < (RARITY)card_data.rarity)
			{
				highest_card_rarity = (RARITY)card_data.rarity;
			}
		}

		TSingleton<EffectMgr>.Instance.create3DAsync(
			string.Format("ef_Cmn_Gacha{0:d2}", (int)highest_card_rarity),
			null,
			0,
			delegate(GameObject effect)
			{
				if (effect == null)
				{
					return;
				}
				chargeEffect = effect;
				KeyEventInspector key_event = this.chargeEffect.GetComponent<KeyEventInspector>();
				if (key_event != null)
				{
					// The charge effect is set to release itself. GetOnceEffect and
					// GetMultiEndedEffect still destroy it explicitly.
					key_event.autoRelease(true);
				}
			});
		gachaSphereObject.animation.Play(string.Format("gu_{0}_event04", sphereAnimationName));
		cam_anim.Play("cm_gu_01000_event04");
		//ラインエフェクト作成
		GameObjectMgr.create3DAsync("gb_01004", "02_Map_Assets/Gacha/GachaBg_01000/gb_01004", null, 
			delegate(GameObject obj)
			{
				lineEffectObject = obj;
			},
			this,
			AssetBundleDef.RESOURCE_TYPE.GameObject);
	}

	/// <summary>
	/// 演出ループ中
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator PostGachaEffect()
	{
		Animation cam_anim = gachaCameraObject.GetComponentInChildren<Animation>();

		// Ends when both the sphere clip and the camera clip have stopped, which lets the walk
		// move on without a click.
		while (gachaSphereObject.animation.isPlaying || cam_anim.isPlaying)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// 取得演出
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator GetOnceEffect()
	{
		// Reads cardIcon.data, so it expects the icon load that Initialize started to have
		// finished. The card-get effect is created only if none is held yet, and its name uses the
		// card's rarity.
		Destroy(chargeEffect);
		//チャージ終了Animation
		gachaSphereObject.animation.Play(string.Format("gu_{0}_event02", sphereAnimationName));
		gachaCameraObject.GetComponentInChildren<Animation>().Play("cm_gu_01000_event02");
		
		//2D表示の取得演出
		if (getEffect == null)
		{
			TSingleton<EffectMgr>.Instance.create2DAsync(
				string.Format("ef_Exp_CardGet{0:d2}", cardIcon.data.rarity),
				Global.ANCHOR.C,
				Global.LAYER.N,
				0f,
				(effect) => this.getEffect = effect
			);
		}

		//取得演出用Item
		cardIcon.gameObject.SetActive(true);
		cardIcon.gameObject.animation.Play("Card10_All_In_00");

		skipButtonAnimation.Play("Cmn_Std_Out02_00");
		while (cardIcon.gameObject.animation.isPlaying)
		{
			yield return null;
		}
	}

	/// <summary>
	/// 取得済み演出強制終了
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator GetOnceEndedEffect()
	{
		// Moves the "in" clip to its end so the icon snaps to its final pose, then holds the step
		// until the next click.
		cardIcon.gameObject.animation["Card10_All_In_00"].time = cardIcon.gameObject.animation["Card10_All_In_00"].length;
		while (true)
		{
			yield return null;
		}
	}

	/// <summary>
	/// キャラ表示前処理
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator PreCharactorEffect()
	{
		// Clears the card-get effect and the line effect, then waits until the icon's exit clip
		// finishes.
		Destroy(getEffect);
		getEffect = null;

		//ラインエフェクト消去
		Destroy(lineEffectObject);

		//取得演出用Item
		cardIcon.gameObject.animation.Play("Card10_All_Out_00");
		while (cardIcon.gameObject.animation.isPlaying)
		{
			yield return null;
		}
	}

	/// <summary>
	/// キャラ、レアリティ表示演出
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator CharactorEffect()
	{
		//非表示に
		cardIcon.gameObject.SetActive(false);

		//挨拶ボイスを再生
		Sound.onShotVoice((int)cardIcon.data.GetVoiceID(CardCsvData.VOICE_TYPE.GREETING));
		//アニメーション再生
		rarityAnimation.Play("GachaRe_Rarity_In_00");
		// The character image is reactivated here because ShowCardDetailEffect deactivates it.
		charaImageAnimation.gameObject.SetActive(true);
		charaImageAnimation.Play("GachaRe_Chr_In_00");
		charaCommentAnimation.Play("GachaRe_Comment_In_00");
		while (rarityAnimation.isPlaying || charaImageAnimation.isPlaying || charaCommentAnimation.isPlaying)
		{
			yield return null;
		}

		// Rarities below 3 get no extra effect. For example, rarity 4 selects index 1,
		// "ef_Cmn_RareritySuper".
		if (cardIcon.data.rarity >= 3)
		{
			TSingleton<EffectMgr>.Instance.create2DAsync(
				this.rarityIconEffectNames[cardIcon.data.rarity - 3],
				Global.ANCHOR.T,
				Global.LAYER.N_FX,
				0f,
				(effect) => this.rarityEffect = effect);
		}

		// Holds the character display until the next click moves the walk to ShowResult.
		while (true)
		{
			yield return null;
		}
	}

	/// <summary>
	/// キャラ表示の退場演出
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator PreShowCardDetailEffect()
	{
		//非表示に
		cardIcon.gameObject.SetActive(false);

		// Plays the exit clips, destroys the rarity effect and waits until all three animations
		// stop.
		rarityAnimation.Play("GachaRe_Rarity_Out_00");
		charaImageAnimation.Play("GachaRe_Chr_Out_00");
		charaCommentAnimation.Play("GachaRe_Comment_Out_00");
		Destroy(rarityEffect);

		//各演出が切れるまで待つ
		while (rarityAnimation.isPlaying || charaImageAnimation.isPlaying || charaCommentAnimation.isPlaying)
		{
			yield return null;
		}
	}


	/// <summary>
	/// カード詳細を表示する
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator ShowCardDetailEffect()
	{
		//非表示に
		cardIcon.gameObject.SetActive(false);

		// A nonzero uniqid selects the owned card instance. Otherwise the card is looked up by its
		// card id.
		bool is_new = resultCardInfoList[0].is_new;
		if (0 != resultCardInfoList[0].uniqid)
		{
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParam(
				ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(resultCardInfoList[0].uniqid),
				is_new,
				ARTHUR_TYPE.NULL,
				JOB_TYPE.NULL
				);
		}
		else
		{
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParam(
				ServiceLocator<CardMgr>.Instance.GetCardInfoFromID(resultCardInfoList[0].cardid),
				is_new,
				ARTHUR_TYPE.NULL,
				JOB_TYPE.NULL
				);
		}

		// The window offers the "again" decision button only while the played gacha is still in
		// the selector, and it passes NEW as 1 or 0.
		if (this.gachaSelector.IsExistsGachaInfo(this.gachaMgr.lastPlayGachaInfo.gachaid))
		{
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow(
				CardDetail.DecisionButtonType.GachaAgain,
				true,
				(is_new ? 1 : 0),
				CardDetail.BackButtonType.Return
			);
		}
		else
		{
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow(
				CardDetail.DecisionButtonType.None,
				true,
				(is_new ? 1 : 0),
				CardDetail.BackButtonType.Return
			);
		}
		// OnOpenEndCardDetail removes itself when it runs, so the gift belt appears once for each
		// time the window opens.
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.window_open_end_callback += OnOpenEndCardDetail;

		//一個飛ばす
		yield return null;

		// The character image is hidden one frame after the window opens.
		charaImageAnimation.gameObject.SetActive(false);
		// Holds the walk at ShowResult, where OnClick ignores clicks.
		while (true)
		{
			yield return null;
		}
	}

	/// <summary>
	/// カード詳細ウィンドウのオープン完了
	/// </summary>
	private void OnOpenEndCardDetail()
	{
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.window_open_end_callback -= OnOpenEndCardDetail;

		ShowGiftItem(gachaMgr.gachaPlayReceiveData);
	}

	/// <summary>
	/// プレゼントボックスへ送ったカードの案内表示演出
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator ShowSendPresentBoxInfoEffect()
	{
		// Fills in the texts and opens the notice. Its button closes the window and leaves the
		// scene. The coroutine ends after one frame, so the walk continues past ShowResult.
		presentBoxSendInfoWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.GACHA, 24, 10));
		presentBoxSendInfoWindow.SetBodyText(StrTable.getString(StrTable.MAIN_ID.GACHA, 24, 11));
        presentBoxSendInfoWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
        presentBoxSendInfoWindow.onCenterButtonFunc += () => {
            presentBoxSendInfoWindow.Close();
            BackPrevScene();
		};

		presentBoxSendInfoWindow.Open();
		
		yield return null;
	}

	/// <summary>
	/// プレゼントボックスへ送ったカードの案内表示
	/// </summary>
	private void ShowSendPresentBoxInfo()
	{
		// The same notice as ShowSendPresentBoxInfoEffect, except that its button only closes the
		// window. GetMultiEndedEffect opens it over the card list.
		presentBoxSendInfoWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.GACHA, 24, 10));
		presentBoxSendInfoWindow.SetBodyText(StrTable.getString(StrTable.MAIN_ID.GACHA, 24, 11));
		presentBoxSendInfoWindow.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
		presentBoxSendInfoWindow.onCenterButtonFunc += () => {
			presentBoxSendInfoWindow.Close();
		};

		presentBoxSendInfoWindow.Open();
	}

	/// <summary>
	/// 取得演出準備
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator GetMultiPreparationEffect()
	{
		// On the first pass, with playCount 0, this ends the charge: it plays the event02 clips
		// and swaps the gb_01004 line effect for gb_01003. On later passes it removes the previous
		// card-get effect and waits for the icon's exit clip.
		if (playCount == 0)
		{
			//最初だからチャージ完了
			gachaSphereObject.animation.Play(string.Format("gu_{0}_event02", sphereAnimationName));
			gachaCameraObject.GetComponentInChildren<Animation>().Play("cm_gu_01000_event02");
			Destroy(lineEffectObject);

			//ラインエフェクト作成
			GameObjectMgr.create3DAsync("gb_01003", "02_Map_Assets/Gacha/GachaBg_01000/gb_01003", null, 
				delegate(GameObject obj)
				{
					lineEffectObject = obj;
				},
				this,
				AssetBundleDef.RESOURCE_TYPE.GameObject);
		}
		else
		{
			//2回目以降
			Destroy(getEffect);

			//表示カード退場演出
			cardIcon.gameObject.animation.Play("Card10_All_Out_00");
			while (cardIcon.gameObject.animation.isPlaying)
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// 取得演出前に表示前処理
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator PreMultiOnceEffect()
	{
		// Loads the card at playCount into the shared icon; for example, playCount 2 shows the
		// third card.
		cardIcon.gameObject.SetActive(true);
		cardIcon.setDataFromID(resultCardInfoList[playCount].cardid);
		cardIcon.setNewIconVisible(resultCardInfoList[playCount].is_new);
		yield return null;
	}

	/// <summary>
	/// 取得演出
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator GetMultiOnceEffect()
	{
		//アニメーション再生
		cardIcon.gameObject.animation.Play("Card10_All_In_00");

		// The previous card-get effect is destroyed before the new one is requested. The callback
		// destroys the new effect if another is already held, so no more than one effect is kept.
		if (getEffect != null)
		{
			Destroy(getEffect);
			getEffect = null;
		}

		TSingleton<EffectMgr>.Instance.create2DAsync(
			string.Format("ef_Exp_CardGet{0:d2}", cardIcon.data.rarity),
			Global.ANCHOR.C,
			Global.LAYER.N,
			0f,
				(effect) => {
					if (getEffect != null)
					{
						Destroy(effect);
					}
					else
					{
						this.getEffect = effect;
					}
				}
			);

		while (cardIcon.gameObject.animation.isPlaying)
		{
			yield return null;
		}
	}

	/// <summary>
	/// 取得演出強制終了
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator GetMultiOnceEndedEffect()
	{
		//アニメーション強制完了
		cardIcon.gameObject.animation["Card10_All_In_00"].time = cardIcon.gameObject.animation["Card10_All_In_00"].length;
		// Setting the time to the clip's length and then playing it shows the final frame at once.
		// Raising playCount here lets OnClick tell whether cards remain; for example, after the
		// tenth of ten cards, playCount is 10.
		cardIcon.gameObject.animation.Play("Card10_All_In_00");

		playCount++;

		while (true)
		{
			yield return null;
		}
	}

	/// <summary>
	/// 取得演出終了表示
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator GetMultiEndedEffect()
	{
		// Reached either after the last card or from the skip button. It plays the event03 clips,
		// clears all effects, removes the icon, shows the card list, waits for the list to slide
		// in, and then holds.
		gachaSphereObject.animation.Play(string.Format("gu_{0}_event03", sphereAnimationName));
		gachaCameraObject.GetComponentInChildren<Animation>().Play("cm_gu_01000_event03");
		Destroy(getEffect);
		Destroy(chargeEffect);
		Destroy(lineEffectObject);


		//表示中ならば退場アニメーション再生
		if (cardIcon.gameObject.activeSelf)
		{
			cardIcon.gameObject.animation.Play("Card10_All_Out_00");
		}

		skipButtonAnimation.Play("Cmn_Std_Out02_00");
		while (cardIcon.gameObject.animation.isPlaying)
		{
			yield return null;
		}

		cardIcon.gameObject.SetActive(false);

		//プレゼントボックスに送ったカードがあったら、説明のウィンドウ出す
		if (resultCardInfoList.Where(info => {return info.is_present_box;}).Count() >= 1)
		{
			// At least one result card was sent to the present box, so the notice is opened over
			// the list.
			ShowSendPresentBoxInfo();
		}

		cardListBackFilterAnimation.gameObject.SetActive(true);
		cardListBackFilterAnimation.Play("Cmn_Fade_In_00");
		cardGetListAnimation.Play("Cmn_Std_In04_01");
		sideObjectAnimation.Play("Cmn_Std_In02_00");
		backButtonAnimation.Play("Cmn_Std_In02_00");

		while (cardGetListAnimation.isPlaying)
		{
			yield return null;
		}

		ShowGiftItem(gachaMgr.gachaPlayReceiveData);
		while (true)
		{
			yield return null;
		}
	}

	/// <summary>
	/// 進呈物をだす
	/// </summary>
	/// <param name="receive_data"></param>
	private void ShowGiftItem(proto.GachaPlayReceiveData receive_data)
	{
		// Opens one belt dialog if either the direct gifts or the present gifts are non-empty.
		// Null and empty arrays count as no gifts.
		if ((receive_data.gift_direct != null && receive_data.gift_direct.Length > 0)
			|| (receive_data.gift_present != null && receive_data.gift_present.Length > 0))
		{
			TSingleton<DialogMgr>.getInstance.openBeltDialog(StrTable.getString(StrTable.MAIN_ID.GACHA, 24, 2));
		}
	}

	/// <summary>
	/// 画面全体のクリックイベント
	/// </summary>
	void OnClick()
	{
		// Maps the current step to the step a click moves to. A single play goes GachaEffect,
		// GetOnce, GetOnceEnded, Charactor. A multi play goes to GetMultiPreparation, then
		// GetMultiOnce, then GetMultiOnceEnded, and repeats until the cards run out.
		switch (nowStep)
		{
			//クリックしたら取得演出へ
			case GachaEffectStep.GachaEffect:
				switch (gachaMgr.gachaPlayType)
				{
					case GachaPlayType.Single:
						NextStepCoroutine(GachaEffectStep.GetOnce);
						break;
					case GachaPlayType.Multi:
						NextStepCoroutine(GachaEffectStep.GetMultiPreparation);
						break;
				}
				break;
			//クリックしたら取得演出を終了
			case GachaEffectStep.GetOnce:
				NextStepCoroutine(GachaEffectStep.GetOnceEnded);
				break;
			//クリックしたらレアリティ表示
			case GachaEffectStep.GetOnceEnded:
				NextStepCoroutine(GachaEffectStep.Charactor);
				break;
			//クリックしたらキャラNEW&カード詳細出現
			case GachaEffectStep.Charactor:
				NextStepCoroutine(GachaEffectStep.ShowResult);
				break;
			//カードを見ているので無視する
			case GachaEffectStep.ShowResult:
				break;
			//クリックしたら取得演出前に表示前処理
			case GachaEffectStep.GetMultiPreparation:
				NextStepCoroutine(GachaEffectStep.GetMultiOnce);
						break;
			//クリックしたら、一枚ずつとる
			case GachaEffectStep.GetMultiOnce:
						NextStepCoroutine(GachaEffectStep.GetMultiOnceEnded);
						break;
			//その1枚の表示を終える
			case GachaEffectStep.GetMultiOnceEnded:
				//もう１枚見せる
				if (playCount < playNum)
				{
					// More cards remain, so the walk restarts at the preparation step, which plays
					// the current icon's exit.
					NextStepCoroutine(GachaEffectStep.GetMultiPreparation);
						}
				else
				{
					NextStepCoroutine(GachaEffectStep.GetMultiEnded);
				}
						break;
			//終了済み
			case GachaEffectStep.GetMultiEnded:
				//スルー
				break;
			// Ended leaves the scene.
			case GachaEffectStep.Ended:
						BackPrevScene();
						break;
		}
	}

	/// <summary>
	/// スキップボタン(一回だけスキップできる)
	/// </summary>
	private void OnSkipButton()
	{
		// Works from any step. A single play jumps to the card reveal, and a multi play jumps
		// straight to the list. Initialize re-enables it.
		if (isSkip)
		{
			return;
		}

		switch (gachaMgr.gachaPlayType)
		{
			case GachaPlayType.Single:
				NextStepCoroutine(GachaEffectStep.GetOnce);
				break;
			case GachaPlayType.Multi:
				NextStepCoroutine(GachaEffectStep.GetMultiEnded);
				break;
		}
		this.isSkip = true;
	}

	/// <summary>
	/// 次のステップの演出を開始
	/// </summary>
	/// <param name="next_step"></param>
	private void NextStepCoroutine(GachaEffectStep next_step)
	{
		// Stops the running effect by its stored name, then starts a new walk from next_step.
		StopCoroutine(nowFuncName);
		nextStep = next_step;
		StartCoroutine("PlayResultEffects");
	}

	/// <summary>
	/// もう一回押したボタンに対する動作
	/// </summary>
	private void OnAgainButton()
	{
		// isAgain stays true only if ExecGacha returned true. Later callbacks clear it on cancel
		// or failure, or lead to OnGachaPlayReceive.
		isAgain = gachaExecutor.ExecGacha(this.gachaSelector, gachaMgr.lastPlayGachaInfo.groupid, GachaExecutor.ExecutionType.GachaResult);
	}

	/// <summary>
	/// ガチャ再実行を中止した
	/// </summary>
	private void OnCancelGacha()
	{
		this.isAgain = false;
	}

	/// <summary>
	/// ガチャ再実行の結果を受信した
	/// </summary>
	/// <param name="receive_info"></param>
	private void OnGachaPlayReceive(proto.GachaPlayReceiveData receive_info)
	{
		// Hides the current layout, replaces the result list, refreshes the selector from the new
		// gacha list, closes the detail window and sets the next scene id to 19. Initialize,
		// subscribed to the rendition callback in Start, reads the new list when it next runs.
		OutAnimation();
		resultCardInfoList = CreateResultCardInfo(receive_info);
		gachaSelector.Initialize(receive_info.gacha_list);
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.closeWindow();
		TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(19, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT);
	}

	private System.Collections.IEnumerator GachaAnimationInit()
	{
		// Plays the event01 clips for one frame and then stops them, posing the sphere and camera
		// at their opening pose.
		gachaSphereObject.animation.Play(string.Format("gu_{0}_event01", sphereAnimationName));
		Animation cam_anim = gachaCameraObject.GetComponentInChildren<Animation>();
		cam_anim.Play("cm_gu_01000_event01");
		yield return null;
		gachaSphereObject.animation.Stop();
		cam_anim.Stop();
	}

	/// <summary>
	/// 演出開始
	/// </summary>
	void RunResultEffects()
	{
		StartCoroutine("PlayResultEffects");
	}

	/// <summary>
	/// カード詳細ボタンに対する動作
	/// </summary>
	private void OnDetailButton(int index)
	{
		// Unlike ShowCardDetailEffect, this passes 0 for NEW, offers no decision button and uses
		// the Close back button.
		bool is_new = resultCardInfoList[index].is_new;
		// When there is no uniqid, the detail is looked up by card id instead.
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParam(
			resultCardInfoList[index].uniqid != 0
				? ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(resultCardInfoList[index].uniqid)
				: ServiceLocator<CardMgr>.Instance.GetCardInfoFromID(resultCardInfoList[index].cardid),
			is_new,
			ARTHUR_TYPE.NULL,
			JOB_TYPE.NULL
		);
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow(
			CardDetail.DecisionButtonType.None,
			true,
			0,
			CardDetail.BackButtonType.Close
		);
	}

	/// <summary>
	/// ガチャ結果画面の戻るボタン
	/// </summary>
	private void OnBackButton()
	{
		BackPrevScene();
	}

	private bool OnCardDetailBackButton()
	{
		// While a repeat play is pending, or in multi mode where the detail was opened from the
		// list, this returns true and leaves the scene alone. Otherwise it removes itself and
		// leaves.
		if (this.isAgain || this.gachaMgr.gachaPlayType == GachaPlayType.Multi)
		{
			return true;
		}

		TSceneBaseBehaviourSingleton<CardDetail>.Instance.window_prev_close_callback -= OnCardDetailBackButton;

		BackPrevScene();

		return false;
	}

	/// <summary>
	/// ガチャを終了する
	/// </summary>
	private void BackPrevScene()
	{
		// Initialize is removed before pop, so the rendition callback cannot restart the
		// presentation while the scene exits.
		TSingleton<scene.SimpleSceneMgr>.Instance.rendition_out_end_callback -= Initialize;
		TSingleton<scene.SimpleSceneMgr>.Instance.pop();
	}

	/// <summary>
	/// カードリスト項目用の結果カード情報を取得
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	private ResultCardInfo OnGetResultCardInfo(int index)
	{
		// An index past the end returns null; for example, with 10 cards, index 10 gets null.
		if (index >= resultCardInfoList.Count)
		{
			return null;
		}
		
		return resultCardInfoList[index];
	}
}
