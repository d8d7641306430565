/*
 * Wraps one character GameObject with its ModelCmnData, its ModelAttachData and an added
 * ModelControlBase. Each Initialize overload sets the object up and destroys it on failure.
 * BattleSetup or ExploreSetup then configures events on the control and loads every attachment
 * listed in ModelAttachData asynchronously. The end callback runs once every load has answered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace battle
{
	public class CharaModel
	{
		public enum SettingType
		{
			Battle,
			Explore
		}

		private GameObject m_model;

		private ModelCmnData m_cmn_data;

		private ModelAttachData m_attach_data;

		private ModelControlBase m_control;

		public GameObject model
		{
			get
			{
				return this.m_model;
			}
		}

		public Transform transform
		{
			get
			{
				return this.m_model.transform;
			}
		}

		public ModelControlBase control
		{
			get
			{
				return this.m_control;
			}
		}

		public string action_tag
		{
			get
			{
				return (!(this.m_cmn_data != null)) ? string.Empty : this.m_cmn_data.action_tag;
			}
		}

		public bool Initialize(UnityEngine.Object obj)
		{
			this.m_model = (UnityEngine.Object.Instantiate(obj) as GameObject);
			this.m_cmn_data = this.m_model.GetComponent<ModelCmnData>();
			this.m_attach_data = this.m_model.GetComponent<ModelAttachData>();
			this.m_control = this.m_model.AddComponent<ModelControlBase>();
			if (this.m_control == null)
			{
				UnityEngine.Object.Destroy(this.m_model);
				return false;
			}
			// Passes the source object's name minus its last five characters, so "abcde12345"
			// gives "abcde". A name shorter than five characters throws.
			if (!this.m_control.initialize(obj.name.Substring(0, obj.name.Length - 5)))
			{
				UnityEngine.Object.Destroy(this.m_model);
				return false;
			}
			return true;
		}

		public bool Initialize(GameObject model, ARTHUR_TYPE arthur_type, int model_type)
		{
			// Splits model_type into its hundreds and the remainder, so 1203 becomes
			// "mdl_012_03_000".
			model.name = string.Format("mdl_{0:D3}_{1:D2}_000", model_type / 100, model_type % 100);
			this.m_model = model;
			// This overload never looks up ModelAttachData, so LoadAttachItem finishes at once
			// unless that field was set earlier.
			this.m_cmn_data = this.m_model.AddComponent<ModelCmnData>();
			if (this.m_cmn_data == null)
			{
				UnityEngine.Object.Destroy(this.m_model);
				return false;
			}
			// Type 0 takes its tag from arthur_type; other types use the hundreds part, so 1203
			// gives "avt_012".
			if (model_type == 0)
			{
				this.m_cmn_data.SetActionTag(string.Format("pl_{0:D3}", (int)arthur_type));
			}
			else
			{
				this.m_cmn_data.SetActionTag(string.Format("avt_{0:D3}", model_type / 100));
			}
			this.m_control = this.m_model.AddComponent<ModelControlBase>();
			if (this.m_control == null)
			{
				UnityEngine.Object.Destroy(this.m_model);
				return false;
			}
			if (!this.m_control.initialize(model.name))
			{
				UnityEngine.Object.Destroy(this.m_model);
				return false;
			}
			return true;
		}

		public void Release()
		{
			if (this.m_model != null)
			{
				UnityEngine.Object.Destroy(this.m_model);
				this.m_model = null;
			}
		}

		public void BattleSetup(BATTLE5_MEMBER_TYPE type, Action end_callback)
		{
			// Without a control, setup ends at once and still calls back.
			if (this.m_control == null)
			{
				if (end_callback != null)
				{
					end_callback();
				}
				return;
			}
			this.m_control.SetBattleEvent(type, this.action_tag);
			this.LoadAttachItem(CharaModel.SettingType.Battle, delegate
			{
				if (end_callback != null)
				{
					end_callback();
				}
			});
		}

		public void ExploreSetup(Action end_callback)
		{
			if (this.m_control == null)
			{
				if (end_callback != null)
				{
					end_callback();
				}
				return;
			}
			this.m_control.SetExploreEvent();
			this.LoadAttachItem(CharaModel.SettingType.Explore, delegate
			{
				if (end_callback != null)
				{
					end_callback();
				}
			});
		}

		public void LoadAttachItem(CharaModel.SettingType type, Action end_callback)
		{
			if (this.m_attach_data == null)
			{
				if (end_callback != null)
				{
					end_callback();
				}
				return;
			}
			// Counts outstanding loads. Each load callback decrements the count whether or not an
			// object arrived, and the last one finishes the setup.
			int load_count = this.m_attach_data.attach_list.Count;
			if (load_count <= 0)
			{
				if (end_callback != null)
				{
					end_callback();
				}
				return;
			}
			using (List<ModelAttachData.Info>.Enumerator enumerator = this.m_attach_data.attach_list.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ModelAttachData.Info current = enumerator.Current;
					string model_name = current.model_name;
					string path = this.m_attach_data.load_path + model_name;
					// These locals are declared inside the loop, so each load callback captures
					// its own node and flag.
					string attach_node = current.attach_name;
					bool is_active = ((type != CharaModel.SettingType.Explore) ? current.is_active : current.explore_active);
					ServiceLocator<Loader>.getInstance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Model, model_name, path, delegate(UnityEngine.Object attach_obj, string attach_list_path)
					{
						if (this.m_control.attach_control != null && attach_obj != null)
						{
							GameObject gameObject = UnityEngine.Object.Instantiate(attach_obj) as GameObject;
							// The outline control is removed from each attachment instance before
							// it is attached.
							ToonOutlineControl component = gameObject.GetComponent<ToonOutlineControl>();
							if (component != null)
							{
								UnityEngine.Object.Destroy(component);
							}
							this.m_control.attach_control.AddAttach(attach_node, gameObject, is_active);
						}
						load_count--;
						if (load_count <= 0)
						{
							// The node list is rebuilt once all attachments are in place, so their
							// nodes can be looked up.
							if (this.m_control.modelAnimation.model_nodelist != null)
							{
								this.m_control.modelAnimation.model_nodelist.SetNodeList();
							}
							if (end_callback != null)
							{
								end_callback();
							}
						}
					}, null, false);
				}
			}
		}
	}
}
