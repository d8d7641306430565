/*
 * Loads a treasure chest model by rank, parents an instance under this object, and attaches a
 * ModelAnimation initialised from a name derived from the asset. The model's Explore_TreasureAnim
 * maps each EXPLORE_TREASURE_ANIM value to clip and event names for ChangeAnimation, which starts
 * a light effect on Wait and flags child effects to stop on Open and any other value. Create's
 * callback must deliver a non-null model before ChangeAnimation is used.
 */
using UnityEngine;

namespace Explore
{
	/// <summary>
	/// 探索:宝箱の演出
	/// </summary>
	public class Explore_Treasure : INSMonoBehaviour
	{
		protected override void OnDestroy()
		{
			if( m_model != null )
			{
				Object.Destroy( m_model );
				m_model = null;
			}

			base.OnDestroy();
		}
		
		/// <summary>
		/// 生成
		/// </summary>
		public bool Create(EXPLORE_TREASURE_RANK rank, System.Action<GameObject> on_create_func)
		{
			string res_name = "treasure00_pack";
			switch( rank )
			{
			// Every rank other than RARE uses treasure00_pack.
			case EXPLORE_TREASURE_RANK.RARE:	res_name = "treasure01_pack";		break;
			}
			// The return value only says whether the load was requested; the model arrives later
			// in this callback.
			return GetModel(res_name, (obj, path) => {
				
				//モデル登録
				m_model = Object.Instantiate(obj) as GameObject;
				// Parenting keeps the model under this object, so OnDestroy and child effect
				// searches reach it.
				m_model.transform.parent = gameObject.transform;
				
				//アニメーション設定
				if( m_model_animation == null )
				{
					m_model_animation = m_model.AddComponent<ModelAnimation>();
					if( m_model_animation == null )
					{
						if( on_create_func != null )
						{
							on_create_func(null);
						}
						return;
					}
				}
				// Drops the last five characters: "treasure01_pack" becomes "treasure01", giving
				// "treasure01_model".
				string anim_res_name = obj.name.Substring(0, obj.name.Length-5) + "_model";
				// On failure the caller receives null, but the instantiated model stays parented
				// here.
				if( m_model_animation.Initialize(anim_res_name) == false )
				{
					if( on_create_func != null )
					{
						on_create_func(null);
					}
					return;
				}
				
				//アニメーション名登録
				m_anim_name = m_model.GetComponent<Explore_TreasureAnim>();

				//アニメーションイベント呼び出しコンポーネント
				gameObject.AddComponent<AnimationExploreEventCall>();
				
				if( on_create_func != null )
				{
					on_create_func(m_model);
				}
			});
		}
		
		/// <summary>
		/// アニメーション変更要求
		/// </summary>
		public bool ChangeAnimation( EXPLORE_TREASURE_ANIM type, System.Action callback, float fade_time = 0.0f )
		{
			if( m_model_animation.ChangeAnimation( m_anim_name.GetAnimName(type), callback, fade_time ) == false )
			{
				return false;
			}
			
			m_model_animation.ChangeEventAnimation( m_anim_name.GetEventAnimName(type) );
			
			//エフェクト制御
			switch( type )
			{
			case EXPLORE_TREASURE_ANIM.Wait:
				//待機開始
				TSingleton<EffectMgr>.Instance.create3DAsync("ef_Exp_Tresurelight", gameObject.transform, 0.0f, (wait_effect) =>
					{
						if(wait_effect != null)
						{
							wait_effect.AddComponent<ParticleStopToDestroy>();
							wait_effect.transform.localPosition = Vector3.zero;
							wait_effect.transform.rotation = transform.rotation;
						}
						return;
					});
				break;
				
			case EXPLORE_TREASURE_ANIM.Close:
				// Close leaves any running light effect alone.
				break;
				
			case EXPLORE_TREASURE_ANIM.Open:
			default:
				//エフェクト停止処理
				ParticleStopToDestroy[] del_eff = gameObject.GetComponentsInChildren<ParticleStopToDestroy>();
				foreach( var eff in del_eff )
				{
					eff.is_stop = true;
				}
				break;
			}
			return true;
		}
		
		/// <summary>
		/// アニメーション停止
		/// </summary>
		public void StopAnimation()
		{
			if( m_model_animation != null )
			{
				m_model_animation.StopAnimation();
			}
		}
		
		/// <summary>
		/// モデル取得
		/// </summary>
		protected bool GetModel(string file_name, Loader.onComplete r)
		{
			if( string.IsNullOrEmpty(file_name) )
			{
				return false;
			}
			string path = "01_Character_Assets/treasure/" + file_name;
			// The same path is passed as both name arguments.
			ServiceLocator<Loader>.Instance.getFileAsync( AssetBundleDef.RESOURCE_TYPE.Other, path, path, r, this, false );
			return true;
		}
		
		GameObject m_model = null;
		Explore_TreasureAnim m_anim_name = null;
		ModelAnimation m_model_animation = null;
		
	}
}
