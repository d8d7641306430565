/*
 * Plays the result sequence shown after an experience fusion. Initialize reads the old card and
 * the fusion reply from CardFusionDataPool, fills a table from each FusionEffectStep to the names
 * of its stage coroutines, and prepares status displays, comments and gauge values. LoadResources
 * starts asynchronous loads for the backdrop, camera, effects, belt window and touch screen. Start
 * waits for both ready flags and then runs PlayResultEffects, which walks the steps in enum order
 * and runs each step's coroutines one after another. OnClick reads nowStep to stop the sequence
 * and restart it from a later step, or to pop the scene; OnDestroy releases what was created or
 * bound.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using weltador;
using scene;

namespace fusion
{
	public class ExpFusionResultUIController : FusionResultUIController
	{
		/// <summary>
		/// Added to success_type to build the child object name in SuccessEffect; for example
		/// success_type 0 looks up "Anm_Success01".
		/// </summary>
		private const int SuccessObjectNameOffset = 1;	// オブジェクト名に利用する"ステータス上昇無、クリティカル無"に並ぶ番号とステータス上昇の種類を表すパラメータの差分
		
		// 成長率ラベル
		[SerializeField]
		private ui.common.NumberTipSpriteLong resultGrowthRateLabel = null;
		
		// 成功タイプのオブジェクトを格納している配列
		[SerializeField]
		private GameObject[] successTypeObject = null;
        
        // エフェクト取得レベルアップ終了後のオブジェクト
        [SerializeField]
        private GameObject resultLevelUpObject = null;
        
        // カードのメッセージのオブジェクト
        [SerializeField]
        private GameObject cardCommentObject = null;
        
        // カードのメッセージのラベル
        [SerializeField]
        private UILabel cardCommentLabel = null;
        
        // 被合成カード用経験値バーのオブジェクト
        [SerializeField]
        private GameObject cardExpBarObject = null;
        
        // カード用経験値バー
        [SerializeField]
        private ui.common.BarBase cardExpBar = null;
        
        // 合成前カードを貼る位置
        [SerializeField]
        private Transform beforeCardLinkTransform = null;
        
        // 合成後カードを貼る位置
        [SerializeField]
        private Transform afterCardLinkTransform = null;
        
        // ステータスのオブジェクト
        [SerializeField]
        private GameObject statusObject = null;
        
        // ステータス上昇のオブジェクト
        [SerializeField]
        private GameObject statusBonusObject = null;
        
        // スキルのオブジェクト
        [SerializeField]
        private GameObject skillObject = null;
        
        // キャラクターのオブジェクト
        [SerializeField]
        private GameObject charaImageObject = null;
        
        // キャラクター画像のテクスチャ
        [SerializeField]
        private UITexture charaImage = null;
        
        // キャラのメッセージのオブジェクト
        [SerializeField]
        private GameObject charaCommentObject = null;
        
        // キャラのメッセージのラベル
        [SerializeField]
        private UILabel charaCommentLabel = null;
        
        // ステータス表示用の
        [SerializeField]
        private ExpFusionResultStatusDisp statusDisplay = null;
        
        // スキル/ステータス上昇表示用の
        [SerializeField]
        private ExpFusionResultStatusBonusDisp statusBonusDisplay = null;
        
        // 被合成カード用経験値バーの増加スピード
        [SerializeField]
        private float expGaugeAddSpeedPerSecond = 60.0f;
        
        // UI演出の際に呼び出す
        private proto.CardFusionReceiveData receiveData = null;
        
        // ガチャスフィア用オブジェクト（主に背景モーション再生用です）
        private GameObject gachaSphereObject = null;
        
        // ガチャスフィア用カメラオブジェクト
        private GameObject gachaCameraObject = null;
        
        // 準備が終わったかどうか
        private bool isLoadedResources = false;
        
        // 初期化が終わったかどうか
        private bool isInitialized = false;
        
        // ベースカード
		private GameObject baseCardObject = null;
        
        // 合成後演出エフェクト
        private GameObject getEffect = null;
        
        // 合成時のエフェクト
        private GameObject chargeEffect = null;
        
        // ベースカードのエフェクト
        private GameObject baseCardEffectObject = null;
        
        // リザルト時に再生する演出内容
        private Dictionary<FusionEffectStep, List<string>> effectFuncList = new Dictionary<FusionEffectStep, List<string>>();
        
        // 次に再生したいステップ
        private FusionEffectStep nextStep;
        
        // 再生中のステップ
        private FusionEffectStep nowStep = FusionEffectStep.Ended;
        
        // 再生中の関数名
        private string nowFuncName = string.Empty;
        
        // リザルト終了したかどうか
        private bool isResultEnd = false;

        // 成功時に鳴らすサウンドID
        private readonly int[] SuccessSeIds = new int[] { 1023000,
                                                          1024000,
                                                          1025000 };

        /// <summary>
        /// Assigned only inside a LoadResources callback and left null if that load returns null,
        /// which is why every use checks it first.
        /// </summary>
        private ui.common.TouchScreen				touchScreen;

        /// <summary>
        /// Created inactive in LoadResources and only switched on in ResultEffect when the card's
        /// fame changed.
        /// </summary>
        private ui.cmn.CmnBeltWindow fameUpWindow = null;

        // レベルアップ時の余剰経験値
        private float nowExpGaugeRate = 0.0f;

        // 現在の経験値成長量
        private float nowExpGrowthRate = 0.0f;

        // 最大経験値成長量
        private float maxGrowthRate = 0.0f;


        /// <summary>
        /// Start proceeds only after isInitialized is set here; returning false leaves it unset and
        /// skips LoadResources, so the sequence never begins.
        /// </summary>
        public override bool Initialize()
        {
            // 演出に必要な項目を作成
            foreach(FusionEffectStep step in System.Enum.GetValues(typeof(FusionEffectStep)))
            {
                // Every enum value, Ended included, gets a list so PlayResultEffects can index any
                // step; Dictionary.Add would throw on a second call.
                effectFuncList.Add(step, new List<string>());
            }
            
            CardFusionDataPool pool = ServiceLocator<CardFusionDataPool>.Instance;
            
            receiveData = pool.expFusionReceiveData;
            
            proto.CardInfo old_card_info = pool.oldCardInfo;
            
            if(receiveData == null || old_card_info == null)
            {
                return false;
            }
            
            // The step lists must be filled here, before Start can launch PlayResultEffects.
            SetupEffectFunc(old_card_info, receiveData.base_card);
            
            statusDisplay.SetCardInfo(old_card_info, receiveData.base_card);
            statusBonusDisplay.SetBonusStatus(old_card_info, receiveData.base_card);
            
            // Derives the gauge start and the target growth from the same old/new card pair the
            // displays use.
            SetupResultObjects(old_card_info, receiveData.base_card);
            
            // Loading continues over later frames, so Start also waits on isLoadedResources.
            StartCoroutine(LoadResources());
            
            isInitialized = true;
            
            return true;
        }
        
        /// <summary>
        /// Each effect loaded here is destroyed as soon as its callback runs, so none of them stays
        /// in the scene; the stage coroutines create the same effect names again when they need
        /// them.
        /// </summary>
        private IEnumerator LoadResources()
        {
            // No callback is passed, so this object is not kept in a field.
            GameObjectMgr.create3DAsync("gb_01000",
                "02_Map_Assets/Gacha/GachaBg_01000/gb_01000",
                null, 
                null,
                this,
                AssetBundleDef.RESOURCE_TYPE.GameObject
            );
            
            GameObjectMgr.create3DAsync("gu_01000",
                "02_Map_Assets/Gacha/GachaUnit_01000/gu_01000",
                null, 
                (obj)=>
                {
                    gachaSphereObject = obj;
                    
                    // Stopped on arrival so the sphere stays still until FusionEffect plays its
                    // first clip.
                    gachaSphereObject.animation.Stop();
                },
                this,
                AssetBundleDef.RESOURCE_TYPE.GameObject
            );
            
            GameObjectMgr.create3DAsync("cm_gu_01000",
                "02_Map_Assets/Gacha/GachaUnit_01000/cm_gu_01000",
                null, 
                (obj)=>
                {
                    gachaCameraObject = obj;
                    
                    // The camera's Animation sits on a child, so it is looked up with
                    // GetComponentInChildren here and in the stage coroutines.
                    gachaCameraObject.GetComponentInChildren<Animation>().Stop();
                },
                this,
                AssetBundleDef.RESOURCE_TYPE.GameObject
            );

			// 合成不成功演出
			TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_CompositeBaseCard01", null, 0, (effect) =>
			{
				Destroy(effect);
			});

			// 被合成カードが飛んでいく時鳴らすエフェクト
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeCard01", Global.ANCHOR.C, Global.LAYER.N_FX, 0, (effect) => {
				Destroy(effect);
			});
			
			// 合成時の
			TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_Composite00", null, 0, (effect) =>
			{
				Destroy(effect);
			});
			
			// 経験値が集まる時の光の演出
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeUpLine01", Global.ANCHOR.C, Global.LAYER.N_FX, 0, (effect) => {
				Destroy(effect);
			});
			
			// レベルアップ時のエフェクト
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeLvUp01", Global.ANCHOR.C, Global.LAYER.N_FX, 0, (effect) => {
				Destroy(effect);
			});
            
            // 合成後演出エフェクト
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeResult01", Global.ANCHOR.C, Global.LAYER.N_FX, 0, (effect) => {
				Destroy(effect);
			});

			// 合成後奥行演出エフェクト
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeResult02", Global.ANCHOR.C, Global.LAYER.N_FX, 0, (effect) => {
				Destroy(effect);
			});
            
            UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, (obj) => {
                if(obj == null)
                    return;
                // とりあえず非アクティブにしておいて必要なときにアクティブにする
                obj.SetActive(false);
                // The window stays inactive until ResultEffect needs it.
                fameUpWindow = obj.GetComponent<ui.cmn.CmnBeltWindow>();
            }, this);

			//タッチスクリーン用
			UIMgr.create2DAsync("Cmn_TouchScreen", Global.ANCHOR.RB, Global.LAYER.N, (obj) => {
				if(obj == null) {
					return;
                }
				touchScreen = obj.GetComponent<ui.common.TouchScreen>();
			}, this);

            // Binds the card voice files so PreLevelUp can play a voice; OnDestroy unbinds the
            // same list.
            var cpk_file_list = TSingleton<CpkFileDataContainer>.getInstance.getCpkFileNameList(CpkFileType.CARD_VOICE);
            ServiceLocator<SoundMgr>.getInstance.bindCpkFiles(cpk_file_list, null);

            // isLoadedResources becomes true once the Loader service stops reporting busy; the
            // individual loads above are not checked one by one.
            while(ServiceLocator<Loader>.Instance.isBusy)
            {
                yield return null;
            }

            isLoadedResources = true;
        }
        
        /// <summary>
        /// Unity runs a Start that returns IEnumerator as a coroutine. PlayResultEffects is started
        /// by name so that OnClick can stop it with the string overload of StopCoroutine.
        /// </summary>
        private IEnumerator Start()
        {
            while(!isInitialized || !isLoadedResources)
            {
                yield return null;
            }
            
            StartCoroutine("PlayResultEffects");
        }
        
        // 行う演出関数名をリストにする
        private void SetupEffectFunc(proto.CardInfo old_info, proto.CardInfo new_info)
        {
            // The order of Add calls within a step is the order its coroutines play.
            effectFuncList[FusionEffectStep.Fusion].Add("PreFusion");
            effectFuncList[FusionEffectStep.Fusion].Add("FusionEffect");
            
            effectFuncList[FusionEffectStep.Success].Add("PreSuccess");
            effectFuncList[FusionEffectStep.Success].Add("SuccessEffect");
            
            effectFuncList[FusionEffectStep.LevelUp].Add("PreLevelUp");
            effectFuncList[FusionEffectStep.LevelUp].Add("ExpGaugeEffect");
            effectFuncList[FusionEffectStep.LevelUp].Add("PostLevelUp");
            
            effectFuncList[FusionEffectStep.Result].Add("PreResult");
            effectFuncList[FusionEffectStep.Result].Add("CharactorEffect");
            // ResultEffect never finishes on its own, so the ResultStatus step below is reached
            // only through OnClick.
            effectFuncList[FusionEffectStep.Result].Add("ResultEffect");
            
            effectFuncList[FusionEffectStep.ResultStatus].Add("StatusVisibleEffect");
        }
        
        // リザルト演出に必要なセットアップを加える
        private void SetupResultObjects(proto.CardInfo old_info, proto.CardInfo new_info)
        {
            // Expresses progress within the current level on a 0–100 scale; for example 30 exp
            // earned with 70 still needed gives 30. Zero in both, as at maximum level, gives 100.
            nowExpGaugeRate = (old_info.now_lv_exp + old_info.next_lv_exp == 0) ? 100.0f : (float)old_info.now_lv_exp / (float)(old_info.now_lv_exp + old_info.next_lv_exp) * 100.0f;

            // The exp gauge animation in ExpGaugeEffect runs until the shown growth reaches this
            // value.
            maxGrowthRate = FusionCalculator.CalcGrowthRate(old_info, new_info);
            
            SetupCharactor(old_info, new_info);
        }
        
        // キャラ演出用のセットアップ
        private void SetupCharactor(proto.CardInfo old_info, proto.CardInfo new_info)
        {
            // キャラ演出部分
            CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(new_info.cardid);
            
            // The texture is assigned whenever the async load finishes, independent of the effect
            // sequence.
            TextureMgr.loadCardIconAsync(card_data, 60, false, (texture)=>{charaImage.mainTexture = texture;}, this);
            
            // A card at or above its level cap gets the max-level comment, otherwise the level-up
            // one; both labels always show the same text.
            if(new_info.lv >= new_info.lv_max)
            {
                cardCommentLabel.text = card_data.GetComment(CardCsvData.COMMENT_TYPE.LEVEL_MAX);
                
                charaCommentLabel.text = card_data.GetComment(CardCsvData.COMMENT_TYPE.LEVEL_MAX);
            }
            else
            {
                cardCommentLabel.text = card_data.GetComment(CardCsvData.COMMENT_TYPE.LEVEL_UP);
                
                charaCommentLabel.text = card_data.GetComment(CardCsvData.COMMENT_TYPE.LEVEL_UP);
            }
        }
        
        // リザルトの演出を再生する
        private IEnumerator PlayResultEffects()
        {
            // nextStep starts at the enum's zero value, and OnClick sets it before restarting, so
            // a restart resumes from the chosen step.
            nowStep = nextStep;
            
            // Relies on steps before Ended being played in numeric order.
            while(nowStep < FusionEffectStep.Ended)
            {
                // 再生する演出がない場合は次のステップへ
                if(effectFuncList[nowStep].Count == 0)
                {
                    nowStep++;
                    continue;
                }
                
                for(int func_count = 0; func_count < effectFuncList[nowStep].Count; func_count++)
                {
                    nowFuncName = effectFuncList[nowStep][func_count];
                    
                    // Started by name so OnClick can stop it through nowFuncName; the yield waits
                    // until this coroutine completes before the next name runs.
                    yield return StartCoroutine(nowFuncName);
                }
                
                nowStep++;
            }
        }
        
        // リザルトの前の演出
        private IEnumerator PreFusion()
        {
			// ベースになっているカード
			bool is_loaded_icon = false;
			// The card is placed under beforeCardLinkTransform and shows the pre-fusion data; the
			// loop below waits for the callback to set the flag.
			UIMgr.create2DAsync("Card/Card10_00", beforeCardLinkTransform, (GameObject obj) => {
				if(obj == null) {
					return;
                }
				baseCardObject = obj;
                // タッチ判定はいらないので非アクティブにしてしまう
                foreach(Collider col in baseCardObject.GetComponents<Collider>()) 
                {
                    // Colliders are disabled so the card does not take touches meant for OnClick.
                    col.enabled = false;
                }
				ui.common.CardIcon10_00 icon = baseCardObject.GetComponent<ui.common.CardIcon10_00>();
                proto.CardInfo baseInfo = ServiceLocator<CardFusionDataPool>.Instance.oldCardInfo;
				icon.setDataFromCardInfo(baseInfo);
                icon.setLockIconVisible(false);
				is_loaded_icon = true;
			}, this);
			while(!is_loaded_icon)
				yield return null;
			
			// One more frame passes after the icon data is set before FusionEffect starts.
			yield return null;
        }
        
        // 合成演出
        private IEnumerator FusionEffect()
        {
            // Sphere, camera and card clips start in the same frame, but the wait below follows
            // only the card's clip.
            gachaSphereObject.animation.Play("gu_01000_event00");
            
            Animation cam_anim = gachaCameraObject.GetComponentInChildren<Animation>();
            
            cam_anim.Play("cm_gu_01000_event00");
            
            baseCardObject.animation.Play("Card10_Machine_In_00");

            // ベースカード、マテリアルカードがマシーンに飛んでいき始めるSE
            Sound.onShotSE(Sound.SE_ID.MIXED_CARD_FLY, 1f);
            
            while(baseCardObject.animation.isPlaying)
            {
                yield return null;
            }

			// 合成不成功演出
			TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_CompositeBaseCard01", null, 0, (effect) =>
			{
				// Kept so it can be destroyed after the machine clips end or in PreSuccess if this
				// stage is skipped.
				baseCardEffectObject = effect;
			});
            
            // マテリアルの数だけエフェクトを再生する
            for(int play_idx = 0; play_idx < ServiceLocator<CardFusionDataPool>.Instance.useMaterialNum; play_idx++)
            {
                // マテリアルが飛んでいく時のエフェクト
                TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeCard01", Global.ANCHOR.C, Global.LAYER.N_FX, 0, (effect) => {
                    effect.AddComponent<ParticleStopToDestroy>();
                    
                    zenderiaFX fx = effect.GetComponent<zenderiaFX>();
                    
                    fx.Wait = Random.Range(0.0f, 0.4f);
                });
            }
            
            // Waits for both the sphere and camera clips, whichever ends last.
            while(gachaSphereObject.animation.isPlaying || cam_anim.isPlaying)
            {
                yield return null;
            }
            
            Destroy(baseCardEffectObject);
            
            gachaSphereObject.animation.Play("gu_01000_event04");

            cam_anim.Play("cm_gu_01000_event04");

			// chargeEffect is kept for PreSuccess to destroy; autoRelease is set only when the
			// effect carries a KeyEventInspector.
			TSingleton<EffectMgr>.Instance.create3DAsync("ef_Cmn_Composite00", null, 0, (effect) =>
			{
				chargeEffect = effect;
                
                KeyEventInspector key_event = chargeEffect.GetComponent<KeyEventInspector>();

                if(key_event != null)
                {
                    key_event.autoRelease(true);
                }
			});
            
            while(gachaSphereObject.animation.isPlaying || cam_anim.isPlaying)
            {
                yield return null;
            }

            // Started without waiting; PreSuccess plays the same clips, so a skip from Fusion
            // reaches the same backdrop state.
            gachaSphereObject.animation.Play("gu_01000_event02");
            cam_anim.Play("cm_gu_01000_event02");

            yield return null;
        }

        /// <summary>
        /// Both effects are assigned from async callbacks; expUpEffect is destroyed in PreResult.
        /// </summary>
        private GameObject expUpEffect = null; // 経験値ゲージが増えてレベルアップするまでのエフェクト.
        private GameObject levelUpEffect = null; // レベルアップ時のエフェクト.

        // 演出エフェクト
        private IEnumerator PreSuccess()
        {
            // Replays the clip FusionEffect ends on, because OnClick may have cut FusionEffect
            // short before it got there.
            gachaSphereObject.animation.Play("gu_01000_event02");
            
            Animation cam_anim = gachaCameraObject.GetComponentInChildren<Animation>();
            
            cam_anim.Play("cm_gu_01000_event02");

			// getEffect is kept until PreResult destroys it.
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeResult01", Global.ANCHOR.C, Global.LAYER.N_FX, 0, (effect) =>
			{
				getEffect = effect;
			});

			// 合成不成功演出
			Destroy(chargeEffect);
			Destroy(baseCardEffectObject);

			// 合成成功演出
			baseCardObject.animation["Card10_Machine_In_00"].time = baseCardObject.animation["Card10_Machine_In_00"].length;
			baseCardObject.animation.Play("Card10_Machine_In_00");

			// Waits a frame so the jumped pose is applied before the card is moved under
			// afterCardLinkTransform.
			yield return null;
            
            GameObjectMgr.setTransform(ref baseCardObject, afterCardLinkTransform, true, true);
            
            baseCardObject.animation.Play("Card10_All_In_00");
            
            while(baseCardObject.animation.isPlaying)
            {
                yield return null;
            }
        }
        
        private IEnumerator SuccessEffect()
        {
            // success_type indexes successTypeObject and SuccessSeIds, so it must be a valid index
            // in both; for success_type 1 the child searched is "Anm_Success02".
            string anim_obj_name = string.Format("Anm_Success0{0:d1}", receiveData.success_type + SuccessObjectNameOffset);
			
            Animation success_anim = successTypeObject[receiveData.success_type].transform.Find(anim_obj_name).gameObject.animation;
			
            success_anim.Play();

            // One sound per success type, chosen from SuccessSeIds by the same index.
            Sound.onShotSE(SuccessSeIds[receiveData.success_type], 1f);

            while(success_anim.isPlaying)
            {
                yield return null;
            }
        }
        
        // リザルト演出
        private IEnumerator PreLevelUp()
        {
            // Looks up the post-fusion card to choose the level-up voice.
            CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(receiveData.base_card.cardid);
            
            Sound.onShotVoice(card_data.GetVoiceID(CardCsvData.VOICE_TYPE.LEVEL_UP), 1f);
            
            resultGrowthRateLabel.paramNum = 0;

            // The bar takes 0 to 1, so the 0 to 100 start value is scaled down.
            cardExpBar.setValue(nowExpGaugeRate / 100.0f);

            // Brings in the gauge and the card comment window together and waits until both clips
            // have run.
            yield return StartCoroutine(PlayWaitAnimations(
                        new Animation[] { cardExpBarObject.animation, cardCommentObject.animation },
                        new string[] { "FusionRe_ExpGage_In_00", "FusionRe_CardWindow_In_00" }));
        }

        private IEnumerator ExpGaugeEffect()
        {
            // 経験値が増えていくときのエフェクト
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeUpLine01", Global.ANCHOR.C, Global.LAYER.FX, 0, (effect) =>
			{
				expUpEffect = effect;
			});

            ui.common.CardIcon10_00 card_icon = baseCardObject.GetComponent<ui.common.CardIcon10_00>();

            // Each frame adds deltaTime times the speed to both counters; at 60 per second and 60
            // frames per second that is 1 per frame.
            while(nowExpGrowthRate < maxGrowthRate)
            {
                float exp_add_value = Time.deltaTime / 1.0f * expGaugeAddSpeedPerSecond;

                nowExpGrowthRate += exp_add_value;

				nowExpGaugeRate += exp_add_value;

                resultGrowthRateLabel.paramNum = (int)nowExpGrowthRate;
				cardExpBar.setValue(nowExpGaugeRate / 100.0f);

				// Each pass of the gauge over 100 plays one level-up and wraps it; for example a
				// start of 30 with a growth of 250 wraps twice and ends at 80.
				if(nowExpGaugeRate >= 100.0f) {
					// レベルアップ演出開始
					TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeLvUp01", Global.ANCHOR.C, Global.LAYER.FX, 0, (effect) => {
						levelUpEffect = effect;
						levelUpEffect.AddComponent<ParticleStopToDestroy>();
					});

                    resultLevelUpObject.animation.Play();

					nowExpGaugeRate -= 100.0f;
				}
                
                yield return null;
            }

			// Refreshes the icon from the fused card's unique id so it shows post-fusion data.
			card_icon.setDataFromUniqID(receiveData.base_card.uniqid);

            // The loop can overshoot, so the label is set to the exact target afterwards.
            resultGrowthRateLabel.paramNum = (int)maxGrowthRate;
            
            // Waits for any level-up clip started above; if none was started the loop exits at
            // once.
            while(resultLevelUpObject.animation.isPlaying)
            {
                yield return null;
            }
        }

        private IEnumerator PostLevelUp()
        {
            yield return StartCoroutine(PlayWaitAnimations(
                        new Animation[] { cardExpBarObject.animation, cardCommentObject.animation },
                        new string[] { "FusionRe_ExpGage_Out_00", "FusionRe_CardWindow_Out_00" }));
        }
        
        private IEnumerator PreResult()
        {
            // Sets the label and bar to their final values from the fused card so a skip from
            // LevelUp shows the same result; the bar is full when both exp values are zero.
            resultGrowthRateLabel.paramNum = (int)maxGrowthRate;

            cardExpBar.setValue((receiveData.base_card.now_lv_exp + receiveData.base_card.next_lv_exp == 0) ? 1f : (float)receiveData.base_card.now_lv_exp / (float)(receiveData.base_card.now_lv_exp + receiveData.base_card.next_lv_exp));

            Destroy(getEffect);
            Destroy(expUpEffect);

            baseCardObject.animation.Play("Card10_All_Out_00");
            
            while(baseCardObject.animation.isPlaying)
            {
                yield return null;
            }

            // Both panels are hidden after the card's exit clip has finished.
            cardCommentObject.SetActive(false);

            cardExpBarObject.SetActive(false);
        }
        
        private IEnumerator CharactorEffect()
        {
            // The character image, its comment window and the status panel come in together.
            yield return StartCoroutine(PlayWaitAnimations(
                        new Animation[] { charaImageObject.animation, charaCommentObject.animation, statusObject.animation },
                        new string[] { "FusionRe_Chr_In_00", "FusionRe_ChrWindow_In_00", "FusionRe_Status_In_00" }));
        }
        
        private IEnumerator ResultEffect()
        {
            // 有名度が上がった場合は有名度アップウインドウ表示
			proto.CardInfo old_card_info = ServiceLocator<CardFusionDataPool>.Instance.oldCardInfo;
            // The belt window appears only when fame differs between the old and the fused card.
            if (old_card_info.fame != receiveData.base_card.fame)
            {
                fameUpWindow.SetText(StrTable.format(
                    StrTable.MAIN_ID.CARD_FUSION,
                    0,
                    50,
                    receiveData.base_card.fame));
                fameUpWindow.gameObject.SetActive(true);
            }

            // 奥行演出追加
			TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_CompositeResult02", Global.ANCHOR.C, Global.LAYER.FX2, 0, null);

            // Lets OnClick advance to ResultStatus only from this point of the Result step.
            isResultEnd = true;

			if(touchScreen != null) {
				touchScreen.show();
			}
            
            // Holds the sequence here until OnClick stops it and restarts from ResultStatus.
            while(true)
            {
                yield return null;
            }
        }
        
        private IEnumerator StatusVisibleEffect()
        {
            // Cleared so the Result-step skip in OnClick no longer applies.
            isResultEnd = false;
            
            // スキル非表示
            skillObject.SetActive(false);
            
            // ステータス上昇出現
            statusBonusObject.animation.Play("FusionRe_Status_In_00");
            
            // Waits for the bonus panel's entry clip before re-showing the touch screen.
            while(statusBonusObject.animation.isPlaying)
            {
                yield return null;
            }

			if(touchScreen != null) {
				// Closed and shown again, so the touch screen reappears after the bonus panel.
				touchScreen.close();
				touchScreen.show();
            }

            yield return null;
        }

        private IEnumerator PlayWaitAnimations(Animation[] animations, string[] animation_names)
        {
            // Pairs each animation with the name at the same index, so animation_names needs at
            // least as many entries as animations.
            foreach(var anim in animations.Select((anim, idx) => new { anim, idx }))
            {
                anim.anim.Play(animation_names[anim.idx]);
            }

            // Keeps waiting while any named clip's time is still below its length.
            while(animations.Select((anim, idx) => new { anim, idx }).Any(anim => anim.anim[animation_names[anim.idx]].time < anim.anim[animation_names[anim.idx]].length))
            {
                yield return null;
            }
        }

        // クリック
        private void OnClick()
        {
            // Clicks are ignored until both Initialize and resource loading are done.
            if(!isInitialized || !isLoadedResources)
            {
                return;
            }
            
            switch(nowStep)
            {
            // 合成演出中はスキップする
            case FusionEffectStep.Fusion:
                // Stopping by name halts the running stage function and the sequence coroutine
                // that started it, before the sequence is restarted.
                StopCoroutine("PlayResultEffects");
                StopCoroutine(nowFuncName);
                // Skips to Success; PreSuccess cleans up the effects and card pose FusionEffect
                // may have left part-way.
                nextStep = FusionEffectStep.Success;
                StartCoroutine("PlayResultEffects");
                break;
            
            // 合否演出中はキー入力されたときスキップする
            case FusionEffectStep.Success:
                // Clicks during the success animation are ignored.
                break;

            // レベルアップ演出中はスキップする
            case FusionEffectStep.LevelUp:
                StopCoroutine("PlayResultEffects");
                StopCoroutine(nowFuncName);
                // Skips to Result; PreResult sets the final label and bar values.
                nextStep = FusionEffectStep.Result;
                StartCoroutine("PlayResultEffects");
                break;
            
            // リザルトエフェクト中はスキップします
            case FusionEffectStep.Result:
                // A click in the Result step before ResultEffect sets isResultEnd does nothing.
                if(isResultEnd)
                {
                    StopCoroutine("PlayResultEffects");
                    StopCoroutine(nowFuncName);
                    nextStep = FusionEffectStep.ResultStatus;
                    StartCoroutine("PlayResultEffects");
                }
                break;
            
            // ステータスエフェクトは操作を受け付けない
            case FusionEffectStep.ResultStatus:
                break;
            
            // それ以外はカード詳細に戻る
            default:
                // Reached for Ended and any other step not listed above, so a click after
                // StatusVisibleEffect completes pops the scene.
                TSingleton<SimpleSceneMgr>.Instance.pop(true);
                break;
            }
        }
        
        protected override void OnDestroy()
        {
            if(baseCardObject != null)
            {
                // The card was created in PreFusion and is owned here, so it is destroyed with
                // this controller.
                Destroy(baseCardObject);
                baseCardObject = null;
            }

            if(fameUpWindow != null) {
                Destroy(fameUpWindow);
                fameUpWindow = null;
            }

            // Unbinds each voice file bound in LoadResources.
            var cpk_file_list = TSingleton<CpkFileDataContainer>.getInstance.getCpkFileNameList(CpkFileType.CARD_VOICE);
            foreach(var cpk_file in cpk_file_list)
            {
                ServiceLocator<SoundMgr>.getInstance.unbindCpkFile(cpk_file);
            }

            // Base cleanup runs after this class's own.
            base.OnDestroy();
        }
	}
}
