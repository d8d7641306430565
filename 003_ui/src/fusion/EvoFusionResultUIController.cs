/*
 * Plays the result sequence for a card evolution fusion. Initialize reads the receive data and the
 * old card info from CardFusionDataPool, registers the coroutine names for each step and fills the
 * result UI. It then starts LoadResources, which loads the gacha sphere, camera, effects, belt
 * window and voice CPK files. Start waits until both isInitialized and isLoadedResources are set,
 * then runs PlayResultEffects, which starts each step's registered coroutines by name in enum
 * order. Several steps end in endless waits, so OnClick moves the sequence on: it stops the
 * running coroutine by name and restarts the runner from the next step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace fusion{
	public class EvoFusionResultUIController : FusionResultUIController
	{
		/// <summary>
		/// Inspector-assigned result parts; charaObject, charaCommentObject and rarityObject need
		/// Animation components, since ResultEffect and PreShowCardDetailEffect play clips on them
		/// without null checks.
		/// </summary>
		[SerializeField] private GameObject		charaObject = null;
		[SerializeField] private UITexture		charaImage = null;
		[SerializeField] private GameObject		charaCommentObject = null;
		[SerializeField] private UILabel		charaCommentLabel = null;
		[SerializeField] private GameObject		rarityObject = null;
		[SerializeField] private UISprite		raritySprite = null;
		[SerializeField] private Transform		cardLinkTransform = null;

		//================================================================================================

		// エフェクト再生用管理
		private Dictionary<FusionEffectStep, List<string>>	effectFuncList = new Dictionary<FusionEffectStep, List<string>>();
		/// <summary>
		/// Step the runner starts from; it begins at the enum's zero value, and OnClick overwrites
		/// it before each restart.
		/// </summary>
		private FusionEffectStep							nextStep;
		/// <summary>
		/// Starts at Ended, so a click before the runner starts falls to OnClick's default branch
		/// and leaves the scene.
		/// </summary>
		private FusionEffectStep							nowStep = FusionEffectStep.Ended;
		/// <summary>
		/// Name of the step coroutine now running; OnClick passes it to StopCoroutine(string),
		/// which only stops coroutines that were started by name.
		/// </summary>
		private string										nowFuncName = string.Empty;

		// データプール
		private proto.CardEvolutionReceiveData	receiveData = null;

		// フュージョンベースモデル
		private GameObject		baseCardObject = null;

		// 限界突破エフェクト用オブジェクト
		private GameObject		getEffect = null;
		private GameObject		baseCardEffectObject = null;
		/// <summary>
		/// Indexed by rarity minus RARITY.RARE in ResultEffect, so the order must follow the RARITY
		/// values from RARE upward; four entries cover RARE through RARE+3.
		/// </summary>
		private string[]		rarityCharEffectNames = {"ef_Cmn_RarerityRare", "ef_Cmn_RareritySuper", "ef_Cmn_RarerityUltra", "ef_Cmn_RarerityMillion"};
		private GameObject		rarityEffect = null;
		private GameObject		rarityCharEffect = null;

		private GameObject		gachaSphereObject = null;
		private GameObject		gachaCameraObject = null;
		/// <summary>
		/// Indexed by (int)evolutionType, so that value must be 0 or 1.
		/// </summary>
		private string[]		evoTypeMaterialNames = {"GachaUnit01_01", "GachaUnit01_13"};

		/// <summary>
		/// Set only when the Cmn_Belt load returns an object; ShowCardDetailEffect shows it when
		/// fame changed.
		/// </summary>
		private ui.cmn.CmnBeltWindow	fameUpWindow = null;

		/// <summary>
		/// Both flags are polled by Start; the effect runner waits until both are true.
		/// </summary>
		private bool			isLoadedResources = false;
		private bool			isInitialized = false;

		//================================================================================================

		/// <summary>
		/// 初期化
		/// </summary>
		public override bool Initialize()
		{
			// 再生管理用リストの初期化
			foreach(FusionEffectStep step in Enum.GetValues(typeof(FusionEffectStep)))
			{
				// Dictionary.Add throws on a duplicate key, so Initialize must run only once per
				// instance.
				effectFuncList.Add(step, new List<string>());
			}

			CardFusionDataPool dataPool = ServiceLocator<CardFusionDataPool>.Instance;
			// Kept in the field as well, because the step coroutines read base_card and reward
			// from it later.
			proto.CardEvolutionReceiveData receiveData = this.receiveData = dataPool.evoFusionReceiveData;
			proto.CardInfo oldInfo = dataPool.oldCardInfo;
			// Returning here leaves isInitialized false, so Start keeps waiting and no effect
			// plays.
			if(receiveData == null || oldInfo == null) {
				return false;
			}

			// 再生管理用リストの設定
			SetupEffectFunc();

			// パラメータセット
			SetupParameter(oldInfo, receiveData.base_card);

			// Loading starts after the UI parameters are set; Start tracks its completion through
			// isLoadedResources.
			StartCoroutine(this.LoadResources());

			this.isInitialized = true;
			return true;
		}

		IEnumerator LoadResources()
		{
			//
			// エフェクトリソースのロード
			//
			GameObjectMgr.create3DAsync("gb_01000", "02_Map_Assets/Gacha/GachaBg_01000/gb_01000", null, null, this);
			// ガチャ球
			GameObjectMgr.create3DAsync("gu_01000", "02_Map_Assets/Gacha/GachaUnit_01000/gu_01000", null, (GameObject obj)=>{
				// The sphere's animation is stopped as it arrives, so it stays still until
				// PreFusion poses it.
				this.gachaSphereObject = obj;
				this.gachaSphereObject.animation.Stop();
			}, this);
			// ガチャカメラ
			GameObjectMgr.create3DAsync("cm_gu_01000", "02_Map_Assets/Gacha/GachaUnit_01000/cm_gu_01000", null, (GameObject obj)=>{
				this.gachaCameraObject = obj;
				this.gachaCameraObject.GetComponentInChildren<Animation>().Stop();
			}, this);
			// Waits only for the sphere because the material callback below writes to its
			// renderers.
			while(this.gachaSphereObject == null) {
				yield return null;
			}


			CardFusionDataPool dataPool = ServiceLocator<CardFusionDataPool>.Instance;
			// 新魔神バージョン用マテリアルのロード
			string materialName = "02_Map_Assets/Gacha/GachaUnit_01000/Sources/Materials/" + this.evoTypeMaterialNames[(int)dataPool.evolutionType];
			// Every renderer under the sphere gets the material chosen by evolutionType.
			ServiceLocator<Loader>.Instance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Material, materialName, materialName, delegate(UnityEngine.Object mat, string path){
				foreach(Renderer renderer in this.gachaSphereObject.GetComponentsInChildren<Renderer>())
				{
					renderer.material = mat as Material;
				}
			}, this);

			// The effect instances created here and below are destroyed as soon as they arrive.
			// Only their loading is kept, ahead of the same names being created in FusionEffect,
			// SuccessEffect and ResultEffect.
			TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_CompositeBaseCard01", null, 0, delegate(GameObject effect) {
				Destroy(effect);
			});
			TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_Composite00", null, 0, delegate(GameObject effect) {
				Destroy(effect);
			});
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeCard01", Global.ANCHOR.C, Global.LAYER.N_FX, 0, delegate(GameObject effect) {
				Destroy(effect);
			});
			// 各レアリティエフェクトのロード
			foreach(string effectName in this.rarityCharEffectNames)
			{
				TSingleton<EffectMgr>.Instance.create2DAsync(
					effectName, Global.ANCHOR.C, Global.LAYER.N_FX, 0, delegate(GameObject effect) {
					Destroy(effect);
				});
			}
			// Builds two-digit names from each rarity except NORMAL and LEGEND; for example, a
			// value of 3 gives "ef_Exp_CardGet03", matching the name SuccessEffect formats.
			foreach(RARITY rarity in Enum.GetValues(typeof(RARITY)))
			{
				if(rarity == RARITY.NORMAL || rarity == RARITY.LEGEND)
					continue;
				TSingleton<EffectMgr>.Instance.create2DAsync(
					string.Format("ef_Exp_CardGet{0:d2}", (int)rarity), Global.ANCHOR.C, Global.LAYER.N, 0, delegate(GameObject effect) {
					Destroy(effect);
				});
			}

			// Belt UIのロード
			UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj){
				// A failed load leaves fameUpWindow null.
				if(obj == null) {
					return;
				}
				// Kept hidden until ShowCardDetailEffect finds a fame change.
				obj.SetActive(false);
				fameUpWindow = obj.GetComponent<ui.cmn.CmnBeltWindow>();
			}, this);

			// CPKの追加
			SoundMgr sound = ServiceLocator<SoundMgr>.getInstance;
			// Card voice CPK files are bound here for the greeting voice in ResultEffect and
			// unbound again in OnDestroy.
			List<string> cardVoiceCpkNameList = TSingleton<CpkFileDataContainer>.getInstance.getCpkFileNameList(CpkFileType.CARD_VOICE);
			sound.bindCpkFiles(cardVoiceCpkNameList, null);

			// Waits until the Loader reports no pending work before marking resources as loaded.
			while(ServiceLocator<Loader>.Instance.isBusy) {
				yield return null;
			}
			this.isLoadedResources = true;
		}

		/// <summary>
		/// Runs as a coroutine so it can poll both readiness flags. The runner is started by name
		/// so that OnClick and OnDestroy can stop it with the same string.
		/// </summary>
		private IEnumerator Start()
		{
			while(!this.isInitialized || !this.isLoadedResources) {
				yield return null;
			}
			// Closing the card detail window leaves the scene the same way as the back button.
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.set_window_close_callback = OnBackButton;
			StartCoroutine("PlayResultEffects");
		}

		/// <summary>
		/// 各演出パート毎の再生メソッドの登録
		/// </summary>
		private void SetupEffectFunc()
		{
			// 1
			{
				// Within a step, the names run in the order they are added here.
				effectFuncList[FusionEffectStep.Fusion].Add("PreFusion");
				effectFuncList[FusionEffectStep.Fusion].Add("FusionEffect");
			}
			// 2
			{
				effectFuncList[FusionEffectStep.Success].Add("SuccessEffect");
			}
			// 3
			{
				effectFuncList[FusionEffectStep.Result].Add("PreResult");
				effectFuncList[FusionEffectStep.Result].Add("ResultEffect");
			}
			// 4
			{
				effectFuncList[FusionEffectStep.ShowCardDetail].Add("PreShowCardDetailEffect");
				effectFuncList[FusionEffectStep.ShowCardDetail].Add("ShowCardDetailEffect");
			}
		}

		/// <summary>
		/// 各パラメータのセット
		/// </summary>
		/// <param name="oldInfo">再生前のカード情報</param>
		/// <param name="newInfo">再生後のカード情報</param>
		private void SetupParameter(proto.CardInfo oldInfo, proto.CardInfo newInfo)
		{
			// Every result part is filled from the new card, that is receiveData.base_card.
			CardCsvData newCardCsv = TSingleton<CardDataContainer>.getInstance.getCardCsvData(newInfo.cardid);

			// カード立ち絵
			TextureMgr.loadCardIconAsync(newCardCsv, 60, false, delegate(Texture2D texture)
			{
				charaImage.mainTexture = texture;
			}, this);

			// レア度画像
			raritySprite.spriteName = string.Format("Rarity_{0:d2}", (int)(newCardCsv.rarity));

			// カードコメント
			charaCommentLabel.text = newCardCsv.GetComment(CardCsvData.COMMENT_TYPE.EVOLUTION);

			// Playing one frame and stopping leaves the character and comment at the first frame
			// of their In clips until ResultEffect plays them fully.
			StartCoroutine(PlayAnimationOnlyOneFrame(charaObject.animation, "FusionRe_EvChr_In_00"));
			StartCoroutine(PlayAnimationOnlyOneFrame(charaCommentObject.animation, "FusionRe_EvComment_In_00"));
		}

		/// <summary>
		/// アニメーションを1フレーム再生後、停止する
		/// </summary>
		/// <param name="name">アニメーション名</param>
		private IEnumerator PlayAnimationOnlyOneFrame(Animation anim, string name)
		{
			// Skips parts that have no Animation component.
			if(anim == null)
				yield break;
			anim.Play(name);
			yield return null;
			anim.Stop();
		}

		/// <summary>
		/// 決められた順序に従ってエフェクトを再生する
		/// </summary>
		private IEnumerator PlayResultEffects()
		{
			// A restart from OnClick begins at the step it chose in nextStep.
			nowStep = nextStep;
			// Steps advance by numeric enum value until Ended is reached.
			while(nowStep < FusionEffectStep.Ended)
			{
				// 呼び出すメソッドが登録されていなかったら何もせずに次の演出パートに進む
				if(effectFuncList[nowStep].Count > 0)
				{
					for(int funcCount = 0; funcCount < effectFuncList[nowStep].Count; funcCount++)
					{
						nowFuncName = effectFuncList[nowStep][funcCount];
						// Waits for the step coroutine to finish; steps ending in while(true)
						// never do, so the runner stays on that step until OnClick.
						yield return StartCoroutine(nowFuncName);
					}
				}
				nowStep++;
			}
		}

		// フュージョン前の表示
		private IEnumerator PreFusion()
		{
			// The flag is set only in the load callback; if the card prefab fails to load,
			// PreFusion keeps waiting here.
			bool is_loaded_icon = false;

			// 融合するカード表示
			UIMgr.create2DAsync("Card/Card10_00", cardLinkTransform, (GameObject obj) => 
			{
				if(obj == null) {
					return;
				}
				this.baseCardObject = obj;
				foreach(Collider collider in this.baseCardObject.GetComponents<Collider>())
				{
					// カードに付いてるコライダーを無効にしてカードの選択が出来ないように
					collider.enabled = false;
				}
				proto.CardInfo oldInfo = ServiceLocator<CardFusionDataPool>.Instance.oldCardInfo;
				ui.common.CardIcon10_00 icon = this.baseCardObject.GetComponent<ui.common.CardIcon10_00>();
				// The new icon is made visible only while WidgetChildColorChange rebuilds its
				// widget list, then hidden again before the old card data is shown.
				icon.setNewIconVisible(true);
				icon.gameObject.GetComponent<WidgetChildColorChange>().updateWidgetList(true);
				icon.setNewIconVisible(false);
				icon.setDataFromCardInfo(oldInfo);
				icon.setLockIconVisible(false);
				is_loaded_icon = true;
			}, this);
			while(!is_loaded_icon) {
				yield return null;
			}

			// ガチャ球
			this.gachaSphereObject.animation.Play("gu_01000_event00");
			Animation camAnim = this.gachaCameraObject.GetComponentInChildren<Animation>();
			camAnim.Play("cm_gu_01000_event00");
			// One frame of event00 poses the sphere and camera at the start of the clip before
			// they are stopped.
			yield return null;
			this.gachaSphereObject.animation.Stop();
			camAnim.Stop();
		}

		// フュージョンのエフェクト再生
		private IEnumerator FusionEffect()
		{
			// ガチャ球
			this.gachaSphereObject.animation.Play("gu_01000_event00");
			Animation camAnim = this.gachaCameraObject.GetComponentInChildren<Animation>();
			camAnim.Play("cm_gu_01000_event00");

			// 残りのカードを素材として吸い込むアニメーション
			this.baseCardObject.animation.Play("Card10_Machine_In_00");
			Sound.onShotSE(Sound.SE_ID.MIXED_CARD_FLY);
			// FusionEffect waits for the card's intake clip before the fusion effects begin.
			while(this.baseCardObject.animation.isPlaying)
			{
				yield return null;
			}
			// ベースカードエフェクト
			TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_CompositeBaseCard01", null, 0, delegate(GameObject obj) {
				this.baseCardEffectObject = obj;
			});
			CardFusionDataPool dataPool = ServiceLocator<CardFusionDataPool>.Instance;
			// One card effect per material used; for example, useMaterialNum 3 gives three
			// effects, each with its own random Wait between 0 and 0.4.
			for(int playIdx = 0; playIdx < dataPool.useMaterialNum; ++playIdx)
			{
				TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeCard01", Global.ANCHOR.C, Global.LAYER.N_FX, 0, delegate(GameObject fxObj) {
					fxObj.AddComponent<ParticleStopToDestroy>();
					weltador.zenderiaFX rym = fxObj.GetComponent<weltador.zenderiaFX>();
					rym.Wait = UnityEngine.Random.Range(0.0f, 0.4f);
				} );
			}
			// The base card effect stays until both event00 clips end.
			while(gachaSphereObject.animation.isPlaying || camAnim.isPlaying)
			{
				yield return null;
			}
			Destroy(this.baseCardEffectObject);

			// ガチャ球
			this.gachaSphereObject.animation.Play("gu_01000_event04");
			camAnim.Play("cm_gu_01000_event04");
			// 限界突破エフェクト
			TSingleton<EffectMgr>.Instance.create3DAsync(string.Format("ef_Cmn_Composite{0:d2}", (int)dataPool.evolutionType), null, 0, delegate(GameObject obj) {
				this.rarityEffect = obj;
				KeyEventInspector keyEvent = this.rarityEffect.GetComponent<KeyEventInspector>();
				if(keyEvent != null) {
					keyEvent.autoRelease(true);
				}
			});
			// FusionEffect returns when event04 ends, so the runner moves to Success without a
			// click.
			while(gachaSphereObject.animation.isPlaying || camAnim.isPlaying)
			{
				yield return null;
			}
		}

		// フュージョン成功時の演出表示
		private IEnumerator SuccessEffect()
		{
			// Clears effects left over when OnClick stops FusionEffect before it ends.
			Destroy(this.baseCardEffectObject);
			Destroy(this.rarityEffect);
			// カードをフュージョン結果に合わせて表示切替
			ui.common.CardIcon10_00 cardIcon = this.baseCardObject.GetComponent<ui.common.CardIcon10_00>();
			// The card switches from the old data to the evolved card; the new icon shows when
			// reward.is_new is nonzero.
			cardIcon.setDataFromCardInfo(this.receiveData.base_card);
			cardIcon.setNewIconVisible(this.receiveData.reward.is_new != 0);
			cardIcon.setLockIconVisible(false);

			// ガチャ球
			this.gachaSphereObject.animation.Play("gu_01000_event02");
			Animation camAnim = this.gachaCameraObject.GetComponentInChildren<Animation>();
			camAnim.Play("cm_gu_01000_event02");

			// Cmn_CardGet_underbar
			TSingleton<EffectMgr>.Instance.create2DAsync(string.Format("ef_Exp_CardGet{0:d2}", cardIcon.data.rarity), Global.ANCHOR.C, Global.LAYER.N, 0, delegate(GameObject obj) {
				this.getEffect = obj;
			});
			// カードアニメーション
			this.baseCardObject.animation["Card10_Machine_In_00"].time = this.baseCardObject.animation["Card10_Machine_In_00"].length;
			this.baseCardObject.animation.Play("Card10_Machine_In_00");
			yield return null;
			this.baseCardObject.animation.Play("Card10_All_In_00");
			while(this.baseCardObject.animation.isPlaying)
			{
				yield return null;
			}

			// Holds the Success step until a click.
			while(true)
			{
				yield return null;
			}
		}
		// リザルトの表示準備
		private IEnumerator PreResult()
		{
			// The card-get effect from SuccessEffect is removed before the card plays its out
			// animation.
			Destroy(this.getEffect);
			this.baseCardObject.animation.Play("Card10_All_Out_00");
			while(this.baseCardObject.animation.isPlaying)
			{
				yield return null;
			}
		}

		/// <summary>
		/// カード再生成後の表示
		/// </summary>
		private IEnumerator ResultEffect()
		{
			// ボイス
			CardCsvData cardData = TSingleton<CardDataContainer>.getInstance.getCardCsvData(this.receiveData.base_card.cardid);
			// The greeting voice comes from the CPK files bound in LoadResources.
			Sound.onShotVoice(cardData.GetVoiceID(CardCsvData.VOICE_TYPE.GREETING));

			// リザルトパーツ表示
			this.rarityObject.animation.Play("FusionRe_EvRarity_In_00");
			this.charaObject.animation.Play("FusionRe_EvChr_In_00");
			this.charaCommentObject.animation.Play("FusionRe_EvComment_In_00");
			// Waits until all three result parts finish their In clips.
			while(this.rarityObject.animation.isPlaying || this.charaObject.animation.isPlaying || this.charaCommentObject.animation.isPlaying)
			{
				yield return null;
			}

			// レアエフェクト
			if(cardData.rarity >= (int)RARITY.RARE)
			{
				// For example, a rarity equal to RARE gives index 0, "ef_Cmn_RarerityRare".
				TSingleton<EffectMgr>.Instance.create2DAsync(this.rarityCharEffectNames[cardData.rarity-(int)RARITY.RARE], Global.ANCHOR.T, Global.LAYER.N_FX, 0, delegate(GameObject obj) {
					this.rarityCharEffect = obj;
				});
			}

			// Holds the Result step until a click.
			while(true)
			{
				yield return null;
			}
		}

		// リザルトの消去準備
		private IEnumerator PreShowCardDetailEffect()
		{
			this.rarityObject.animation.Play("FusionRe_EvRarity_Out_00");
			this.charaObject.animation.Play("FusionRe_EvChr_Out_00");
			this.charaCommentObject.animation.Play("FusionRe_EvComment_Out_00");
			// The rarity effect is destroyed as soon as the Out clips start, without waiting for
			// them to end.
			Destroy(this.rarityCharEffect);
			// リザルトパーツ消去
			while(this.rarityObject.animation.isPlaying || this.charaObject.animation.isPlaying || this.charaCommentObject.animation.isPlaying)
			{
				yield return null;
			}
		}

		// カード詳細の表示
		private IEnumerator ShowCardDetailEffect()
		{
			// カードのfameに変化があったらBelt演出を表示する
			proto.CardInfo inCardInfo = ServiceLocator<CardFusionDataPool>.Instance.oldCardInfo;
			// The belt appears only when the evolved card's fame differs from the old card's, and
			// its text contains the new fame.
			if(inCardInfo.fame != this.receiveData.base_card.fame) {
				this.fameUpWindow.SetText(
					StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 0, 50,
									new object[]{this.receiveData.base_card.fame})
				);
				this.fameUpWindow.gameObject.SetActive(true);
			}

			// 当てはまるパラメータをセット
			bool isNew = this.receiveData.reward.is_new != 0;
			// The same isNew value sets the card detail parameters and the last argument of
			// openWindow.
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParam(this.receiveData.base_card, isNew);

			// カード詳細表示
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow(CardDetail.DecisionButtonType.Ok, true, isNew ? 1 : 0);
			// Holds the final step; leaving is handled through the card detail close callback or a
			// click.
			while(true)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Each skip stops the current step coroutine by its stored name and restarts the runner
		/// from the following step.
		/// </summary>
		private void OnClick()
		{
			switch(this.nowStep)
			{
				// フュージョン中にクリックされたら、次の成功のステップに飛ぶ
				case FusionEffectStep.Fusion:
				{
					StopCoroutine(this.nowFuncName);
					this.nextStep = FusionEffectStep.Success;
					StartCoroutine("PlayResultEffects");
					break;
				}
				// 成功仕立てにクリックされたら、次のカード結果のステップに飛ぶ
				case FusionEffectStep.Success:
				{
					StopCoroutine(this.nowFuncName);
					this.nextStep = FusionEffectStep.Result;
					StartCoroutine("PlayResultEffects");
					break;
				}
				// カード結果中にクリックされたら、次のカード詳細のステップに飛ぶ
				case FusionEffectStep.Result:
				{
					StopCoroutine(this.nowFuncName);
					this.nextStep = FusionEffectStep.ShowCardDetail;
					StartCoroutine("PlayResultEffects");
					break;
				}
				// カード詳細が出てる時にクリックしても特にない
				case FusionEffectStep.ShowCardDetail:
				{
					// A click is ignored while the card detail window is shown.
					break;
				}
				// それ以外は戻るボタンと同じ動きに
				case FusionEffectStep.Ended:
				// Ended is also nowStep's value before the runner first starts, so an early click
				// leaves the scene too.
				default:
				{
					OnBackButton();
					break;
				}
			}
		}

		/// <summary>
		/// 戻るボタン
		/// </summary>
		private void OnBackButton()
		{
			// Pops the current scene from the scene manager.
			TSingleton<scene.SimpleSceneMgr>.Instance.pop(true);
		}

		/// <summary>
		/// 戻る通知
		/// </summary>
		public override void notifyBack()
		{
			// The back notice is forwarded only while the card detail window is visible; otherwise
			// nothing happens.
			if(!TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide)
			{
				TSceneBaseBehaviourSingleton<CardDetail>.Instance.notifyBack();
			}
		}

		/// <summary>
		/// 破棄 
		/// </summary>
		protected override void OnDestroy()
		{
			if(this.baseCardObject != null)
			{
				Destroy(this.baseCardObject);
				this.baseCardObject = null;
			}

			if(this.fameUpWindow != null)
			{
				Destroy(this.fameUpWindow);
				this.fameUpWindow = null;
			}
			// The runner can be stopped by this string because it was started by name.
			StopCoroutine("PlayResultEffects");

			// CPKの削除
			SoundMgr sound = ServiceLocator<SoundMgr>.getInstance;
			List<string> cardVoiceCpkNameList = TSingleton<CpkFileDataContainer>.getInstance.getCpkFileNameList(CpkFileType.CARD_VOICE);
			// Unbinds each voice CPK bound in LoadResources.
			foreach(string cpkName in cardVoiceCpkNameList) {
				sound.unbindCpkFile(cpkName);
			}
			base.OnDestroy();
		}
	}
}
