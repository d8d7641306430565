/*
 * A singleton that loads stage models asynchronously through the Loader service. It keeps every
 * model it creates, so they can be found by map id and released together. A field map loads a
 * second "_filter" asset before its FieldMapModel is built; a plain map skips that step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace battle
{
	public class MapLoader : TSingleton<MapLoader>
	{
		private List<MapModel> m_map_models = new List<MapModel>();

		public MapLoader()
		{
		}

		public void Release()
		{
			this.ReleaseAllMapModels();
			TSingleton<MapLoader>.delete();
		}

		public void ReleaseMapModel(MapModel model)
		{
			if (model == null)
			{
				return;
			}
			// Releases and then removes every entry that is this exact instance; other entries
			// with the same map id stay.
			this.m_map_models.ForEach(delegate(MapModel element)
			{
				if (element == model)
				{
					element.Release();
				}
			});
			this.m_map_models.RemoveAll((MapModel element) => element == model);
		}

		public void ReleaseAllMapModels()
		{
			this.m_map_models.ForEach(delegate(MapModel element)
			{
				element.Release();
			});
			this.m_map_models.Clear();
		}

		public MapModel GetMapModel(int map_id)
		{
			// Returns the first model with this id, or null if there is none. Nothing prevents two
			// loads of the same id.
			return this.m_map_models.Find((MapModel element) => element.map_id == map_id);
		}

		public void LoadMapModelAsync(int map_id, Action<MapModel> callback)
		{
			string mapModelPath = this.GetMapModelPath(map_id, false);
			this.LoadMapModelObjAsync(mapModelPath, delegate(UnityEngine.Object obj)
			{
				if (obj == null)
				{
					if (callback != null)
					{
						callback(null);
					}
					return;
				}
				MapModel mapModel = new MapModel();
				mapModel.Initialize(map_id, obj);
				this.m_map_models.Add(mapModel);
				if (callback != null)
				{
					callback(mapModel);
				}
			});
		}

		public void LoadFieldMapModelAsync(int map_id, Action<FieldMapModel> callback)
		{
			string path = this.GetMapModelPath(map_id, true);
			this.LoadMapModelObjAsync(path, delegate(UnityEngine.Object obj)
			{
				if (obj == null)
				{
					if (callback != null)
					{
						callback(null);
					}
					return;
				}
				string path_ = path + "_filter";
				// The filter result is passed on even when it is null; FieldMapModel then skips
				// the filter.
				ServiceLocator<Loader>.getInstance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Model, path_, path_, delegate(UnityEngine.Object filter_obj, string path__)
				{
					FieldMapModel fieldMapModel = new FieldMapModel();
					fieldMapModel.Initialize(map_id, obj, filter_obj);
					this.m_map_models.Add(fieldMapModel);
					if (callback != null)
					{
						callback(fieldMapModel);
					}
				}, null, false);
			});
		}

		/// <summary>
		/// An empty path or a missing Loader answers null at once, without loading anything.
		/// </summary>
		private void LoadMapModelObjAsync(string path, Action<UnityEngine.Object> callback)
		{
			if (string.IsNullOrEmpty(path))
			{
				if (callback != null)
				{
					callback(null);
				}
				return;
			}
			if (ServiceLocator<Loader>.getInstance == null)
			{
				if (callback != null)
				{
					callback(null);
				}
				return;
			}
			ServiceLocator<Loader>.getInstance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Model, path, path, delegate(UnityEngine.Object resource, string path_)
			{
				if (callback != null)
				{
					callback(resource);
				}
			}, this, false);
		}

		/// <summary>
		/// For map 7 this gives "02_Map_Assets/Stage/Stage_00007/sb_00007", or a path ending in
		/// "sf_00007" for a field map.
		/// </summary>
		private string GetMapModelPath(int map_id, bool is_field)
		{
			string text = string.Format("02_Map_Assets/Stage/Stage_{0:d5}/", map_id);
			string arg = string.Format("{0}_{1:d5}", (!is_field) ? "sb" : "sf", map_id);
			return text + arg;
		}
	}
}
