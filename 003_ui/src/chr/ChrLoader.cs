/*
 * Singleton that loads character models asynchronously and keeps each successfully initialized
 * battle.CharaModel in a list so it can be released later. LoadChrModelAsync builds an asset path
 * from a model id and fetches it through the service-located Loader. LoadPlayerModelAsync either
 * loads a costume's numeric model type through ChrModelLoader or derives a default player model id
 * and goes through LoadChrModelAsync. Every failure path it handles still invokes the callback,
 * passing null. Release frees all tracked models and then calls delete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace chr
{
	public class ChrLoader : TSingleton<ChrLoader>
	{
		/// <summary>
		/// Only models whose Initialize succeeded are added here, and the release methods act on
		/// this list alone.
		/// </summary>
		List<battle.CharaModel> m_chr_models = new List<battle.CharaModel>();

		/// <summary>
		/// 全解放する.
		/// </summary>
		public void Release()
		{
			ReleaseAllChrModels();

			delete();
		}

		/// <summary>
		/// モデルを解放する.
		/// </summary>
		/// <param name="model">解放したいモデル.</param>
		public void ReleaseChrModel(battle.CharaModel model)
		{
			if(model == null) return;
			// Every entry equal to the model is released and then removed; a model that is not in
			// the list is left untouched.
			m_chr_models.ForEach(element => {
				if(element == model) {
					element.Release();
				}
			});
			m_chr_models.RemoveAll(element => element == model);
		}

		/// <summary>
		/// すべてのモデルを解放する.
		/// </summary>
		public void ReleaseAllChrModels()
		{
			m_chr_models.ForEach(element => {
				element.Release();
			});
			m_chr_models.Clear();
		}

		/// <summary>
		/// すべてのモデルのアニメーションクリップを解放する.
		/// </summary>
		public void ReleaseAnimClips()
		{
			m_chr_models.ForEach(element => {
				// Only animation clips are cleared; the models stay tracked.
				element.control.ClearAnimeClip();
			});
		}

		/// <summary>
		/// リクエストにあるアーサーの常駐化リクエスト.
		/// </summary>
		public void LoadRequestResidentPlayerAll()
		{
		}

		/// <summary>
		/// キャラクターモデルを非同期読込.
		/// </summary>
		/// <param name="model_id">モデルID.</param>
		/// <param name="callback">コールバック.</param>
        public void LoadChrModelAsync(string model_id, Action<battle.CharaModel> callback)
		{
			// A null or empty id, or a missing Loader service below, is answered by calling back
			// with null synchronously, before any load starts.
			if (String.IsNullOrEmpty(model_id))
			{
				if (callback != null) callback(null);
				return;
			}

			if (ServiceLocator<Loader>.getInstance == null)
			{
				if (callback != null) callback(null);
				return;
			}

			//	パス名を取得
			string path = GetChrModelPath(model_id);

			ServiceLocator<Loader>.getInstance.getFileAsync(
				AssetBundleDef.RESOURCE_TYPE.Model, 
				model_id, 
				path,
				(resource, path_) => {
					if (resource == null)
					{
						Dbg.LogError("LoadCharModelAsync() Error! : " + path_);
						if (callback != null) callback(null);
						return;
					}

					//	チャラパーツ生成
					battle.CharaModel model = new battle.CharaModel();
					// A model whose Initialize fails is not tracked, and the caller receives null.
					if (model.Initialize(resource))
					{
						m_chr_models.Add(model);
						if (callback != null) callback(model);
					}
					else
					{
						if (callback != null) callback(null);
					}

					return;
				}, null, false);
		}

		/// <summary>
		/// プレイヤーモデルを非同期読込.
		/// </summary>
		/// <param name="arthur_type">アーサータイプ.</param>
		/// <param name="callback">コールバック.</param>
		public void LoadPlayerModelAsync(ARTHUR_TYPE arthur_type, int costume_id, Action<battle.CharaModel> callback)
		{
			// 使用するモデルIDを確定させる.
			if(arthur_type <= ARTHUR_TYPE.NULL || ARTHUR_TYPE.sizeof_ARTHUR_TYPE <= arthur_type)
			{
				// Types at or below NULL, or at or above sizeof_ARTHUR_TYPE, are rejected.
				if (callback != null) callback(null);
				return;
			}
			// costume_id から model_id を求める.
			int model_type = 0;
			// A costume id of 0, a missing container or unknown costume data leaves model_type at
			// 0, which selects the default model path below.
			if(costume_id != 0 && CostumeContainer.getInstance != null)
			{
				CostumeCsvData costume = CostumeContainer.getInstance.getData(costume_id);
				if(costume != null)
				{
					model_type = costume.model_id;
				}
			}
			if(model_type != 0)
			{
				ChrModelLoader.LoadAsync(null, model_type, delegate(GameObject obj)
				{
					//	チャラモデル生成
					battle.CharaModel model = new battle.CharaModel();
					if (model.Initialize(obj, arthur_type, model_type))
					{
						m_chr_models.Add(model);
						// The arthur type and costume id are stored on the animation event handler
						// of the loaded model.
						model.control.modelAnimation.event_call.arthur_type = arthur_type;
						model.control.modelAnimation.event_call.costume_id = costume_id;
						if (callback != null) callback(model);
					}
					else
					{
						if (callback != null) callback(null);
					}
					return;
				});
			}
			else
			{
				// D3 pads the type to three digits and "01" is appended; for example, type 3 gives
				// "pl_00301".
				string model_id = string.Format("pl_{0:D3}01", (int)arthur_type);
				//	モデル読み込み
				LoadChrModelAsync(model_id,delegate(battle.CharaModel model)
				{
					if(model == null)
					{
						if (callback != null) callback(null);
						return;
					}
					model.control.modelAnimation.event_call.arthur_type = arthur_type;
					model.control.modelAnimation.event_call.costume_id = 0;
                    if (callback != null) callback(model);
                    return;
				}
				);
			}
		}

		/// <summary>
		/// キャラクターモデルのパスを取得.
		/// </summary>
		/// <returns>The chr model path.</returns>
		/// <param name="model_id">モデルID.</param>
		private string GetChrModelPath(string model_id)
		{
			string model_base_path = String.Empty;

			//	モデルIDの先頭の文字列を取得し、パスの接続文字列を判断する
			char head = model_id[0];
			//	プレイヤー
			if (head == 'p')
			{
				// "pl_00301" keeps its first six characters, giving
				// "01_Character_Assets/player/pl_003/prefab/pl_00301_pack". Ids shorter than six
				// characters, or seven for enemies, throw from Substring.
				model_base_path = "player/" + model_id.Substring(0,6);
			}
			//	エネミー
			else
			{
				model_base_path = "enemy/" + model_id.Substring(0, 7);
			}

			return "01_Character_Assets/" + model_base_path + "/prefab/" + model_id + "_pack";
		}
	}
}
