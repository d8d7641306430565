/*
 * Keeps, per equipment slot, the GameObjects built for an attached part, plus an optional base
 * part to fall back to. Attach builds those objects from a PartsProperty in one of two ways: new
 * SkinnedMeshRenderers rebound by bone name to this model's skeleton, or instances parented under
 * a named node. Detach destroys them, and Reset detaches a slot and reattaches its base part. The
 * locked flag makes Attach report success without building anything and turns Detach, DetachAll,
 * Reset and ResetAll into no-ops. Combine merges the skinned parts of chosen slots into one mesh
 * with a packed texture atlas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace chr 
{
	/// <summary>
	/// モデルの統制役のクラス.
	/// ※部品の装着・除去などはこちらで統制する.
	/// </summary>
	public class ChrModel : MonoBehaviour
	{
		// モデルタイプ.
		[SerializeField]
		int m_model_type;
		/// <summary>
		/// ChrEquipController reads this to pick the attribute file for each item.
		/// </summary>
		public int model_type
		{
			set { m_model_type = value; }
			get { return m_model_type; }
		}

		// 構築禁止フラグ.
		bool m_locked;
		public bool locked
		{
			set { m_locked = value; }
			get { return m_locked; }
		}

		// 最初から持っていると仮定する部位の情報.
		Dictionary<Slot, PartsProperty>		m_base_props = new Dictionary<Slot, PartsProperty>();

		// 着脱対象の箇所に対応したモデル情報.
		Dictionary<Slot, GameObject[]>		m_attached = new Dictionary<Slot, GameObject[]>();

		/// <summary>
		/// AWAKE.
		/// </summary>
		private void Awake()
		{
			// 初期化.
			for (int i = 0; i < (int)Slot.NumElements; i++) 
			{
				m_base_props[(Slot)i] = null;
				m_attached[(Slot)i] = null;
			}

			// Every base prop is still null here, so each Reset only runs Detach on empty slots
			// and Attach(null) returns false.
			ResetAll();
		}

		/// <summary>
		/// 最初から装着している状態を仮定する部位の登録依頼.
		/// </summary>
		/// <param name="prop">部品特性.</param>
		public bool SetBaseParts(Slot slot, PartsProperty prop)
		{
			if(!slot.IsValid()) return false;

			// Equals compares item_id alone, so a different prop with the same item id keeps the
			// stored instance. Nothing is attached until a Reset.
			if(m_base_props[slot] == null || !m_base_props[slot].Equals(prop)) {
				m_base_props[slot] = prop;
			}
			return true;
		}

		/// <summary>
		/// ベースとなるパーツをクリア.
		/// </summary>
		/// <param name="slot">スロット.</param>
		public void ClearBaseParts(Slot slot)
		{
			if(slot.IsValid()) m_base_props[slot] = null;
		}

		/// <summary>
		/// すべてのスロットベースパーツをクリア.
		/// </summary>
		public void ClearAllBaseParts()
		{
			for (int i = 0; i < (int)Slot.NumElements; i++) m_base_props[(Slot)i] = null;
		}

		/// <summary>
		/// 着脱対象にとある部品を装着する.
		/// </summary>
		/// <returns>true:成功.</returns>
		/// <param name="prop">部品特性.</param>
		public bool Attach(PartsProperty prop)
		{
			if(prop == null) return false;

			// All objects are stored under the lowest slot of the mask; the mask's other slots
			// stay null in m_attached.
			Slot target_slot = prop.slot_mask.GetTargetSlot();

			if(!target_slot.IsValid()) return false;

			// When locked, nothing is built, but callers still see success.
			if(m_locked) return true;

			if(m_attached[target_slot] != null) Detach(target_slot);

			List<GameObject> add_objects = new List<GameObject>();

			int num_of_elements = prop.elements.Count;

			for(int i = 0; i < num_of_elements; i++)
			{
				PartsElement element = prop.elements[i];

				// モデルデータが null の場合は生成しない.
				if(element.src_model == null) continue;
			
				// ベースとなるモデルのインスタンス生成.
				GameObject new_model = GameObject.Instantiate(element.src_model) as GameObject;
				if(new_model == null) 
				{
					Debug.LogError("ChrModel.Attach() > element[" + i + "] : Instantiate failed.");
					continue;
				}

				// 特にノード指定が無い場合は、そのままモデルの階層に付けて処理を終了.
				if(string.IsNullOrEmpty(element.node_name)) 
				{
					SkinnedMeshRenderer[] skins = new_model.GetComponentsInChildren<SkinnedMeshRenderer>();

					// テクスチャを指定されているが、メッシュが足りない場合.
					if(element.src_texture != null && skins.Length <= element.mesh_index)
					{
						Debug.LogError("ChrModel.Attach() > element[" + i + "] : Invalid mesh_index.");
						GameObject.DestroyImmediate(new_model);
						continue;
					}

					// パレット交換不要のため、ベースの新生成した部品を結合対象に加える.
					for(int ske_index = 0; ske_index < skins.Length; ske_index++)
					{
						SkinnedMeshRenderer ske = skins[ske_index];

						// 動的に生成する.
						GameObject new_attach = new GameObject(ske.name);
						SkinnedMeshRenderer new_skin = new_attach.AddComponent<SkinnedMeshRenderer>();

						// ルートに対する、ボーンへのパスを取得.
						List<Transform> bones_by_root  = new List<Transform>();
						for(int bone_index = 0; bone_index < ske.bones.Length; bone_index++) 
						{
							bones_by_root.Add(Extension.Find(this.gameObject, ske.bones[bone_index].name, true).transform);
						}

						new_attach.transform.parent = this.gameObject.transform;
						new_skin.sharedMesh = ske.sharedMesh;
						new_skin.sharedMaterials = ske.sharedMaterials;
						new_skin.bones = bones_by_root.ToArray();

						new_skin.quality = SkinQuality.Bone4;

						// テクスチャ指定されていて、該当するメッシュに到達した場合.
						if(element.src_texture != null && ske_index == element.mesh_index) 
						{
							// Reading .material gives this renderer its own material instance, so
							// the texture change does not touch the shared material.
							new_skin.material.mainTexture = element.src_texture;
						}

						// 追加対象部品として保持.
						add_objects.Add(new_attach);
					}

					GameObject.DestroyImmediate(new_model);	// 不要なので消しておく.
					// Continuing here skips the texture block below, which applies only to
					// node-attached instances.
					continue;
				}
				// 特にノード指定がある場合は、ノードを検索してそこに付ける.
				else
				{
					// Find checks direct children first, then searches depth-first.
					GameObject node = Extension.Find(this.gameObject, element.node_name, true);
					// 見つからない場合は、処理失敗.
					if(node == null) 
					{
						Debug.LogError("ChrModel.Attach() > " + element.node_name + " not found.");
						GameObject.DestroyImmediate(new_model);
						continue;
					}

					new_model.transform.parent = node.transform;
					new_model.transform.localPosition = element.offset;
					new_model.transform.localRotation = Quaternion.identity;
					new_model.transform.localScale = Vector3.one;

					SkinnedMeshRenderer[] skins = new_model.GetComponentsInChildren<SkinnedMeshRenderer>();
					for(int j = 0; j < skins.Length; j++)
					{
						skins[j].quality = SkinQuality.Bone4;
					}
				}

				// The texture goes to the renderer at mesh_index among MeshRenderers, and also
				// among SkinnedMeshRenderers. If either list is non-empty but too short, the whole
				// instance is destroyed; an empty list is simply skipped.
				if (element.src_texture != null) 
				{
					MeshRenderer[] others = new_model.GetComponentsInChildren<MeshRenderer>();
					if (others.Length != 0) 
					{
						if (element.mesh_index < others.Length)
						{
							others[element.mesh_index].material.mainTexture = element.src_texture;
						}
						else
						{
							Debug.LogError("ChrModel.Attach() > element[" + i + "] : Invalid mesh_index.");
							GameObject.DestroyImmediate(new_model);
							continue;
						}
					}
				
					SkinnedMeshRenderer[] skins = new_model.GetComponentsInChildren<SkinnedMeshRenderer>();
					if (skins.Length != 0) 
					{
						if (element.mesh_index < skins.Length) 
						{
							skins[element.mesh_index].material.mainTexture = element.src_texture;
						}
						else
						{
							Debug.LogError("ChrModel.Attach() > element[" + i + "] : Invalid mesh_index.");
							GameObject.DestroyImmediate(new_model);
							continue;
						}
					}
				}

				add_objects.Add(new_model);
			}

			// 保持する.
			m_attached[target_slot] = add_objects.ToArray();

			// アニメーションを再生しておく.
			PlayPartsAnimation(prop.slot_mask.GetTargetSlot(), "stand");

			return true;
		}

		/// <summary>
		/// 指定したスロットに装着されている部品を除去する.
		/// </summary>
		/// <param name="slot">スロット.</param>
		public void Detach(Slot slot)
		{
			// Empty slots return before the lock check.
			if(m_attached[slot] == null || m_attached[slot].Length == 0) return;

			if(m_locked) return;

			for (int i = 0, parts_num = m_attached[slot].Length; i < parts_num; i++)
			{
				GameObject.DestroyImmediate(m_attached[slot][i]);
				m_attached[slot][i] = null;
			}
			m_attached[slot] = null;
		}

		/// <summary>
		/// すべてのスロットの部品を除去する.
		/// </summary>
		public void DetachAll()
		{
			if(m_locked) return;

			for (int i = 0; i < (int)Slot.NumElements; i++)
			{
				Detach((Slot)i);
			}
		}

		/// <summary>
		/// 指定したスロットの部品をリセットする.
		/// </summary>
		/// <param name="slot">スロット.</param>
		public void Reset(Slot slot)
		{
			if(m_locked) return;

			PartsProperty prop = null;
			Detach(slot);
			// The key always exists because Awake fills it, so a null base prop just makes Attach
			// return false and leaves the slot empty.
			if(m_base_props.TryGetValue(slot, out prop)) Attach(prop);
		}

		/// <summary>
		/// すべてのスロットをリセットする.
		/// </summary>
		public void ResetAll()
		{
			if(m_locked) return;

			for (int i = 0; i < (int)Slot.NumElements; i++)
			{
				Reset((Slot)i);
			}
		}

		/// <summary>
		/// 指定したスロットに相当する部位をマージする.
		/// </summary>
		/// <param name="mask">スロットマスク.</param>
		/// <param name="material">結合後に指定するマテリアル.</param>
		public bool Combine(SlotMask mask, Material material)
		{
			// Only objects that carry a SkinnedMeshRenderer on themselves are merged; the rest are
			// kept attached.
			List<Transform> bones = new List<Transform>();
			List<BoneWeight> weights = new List<BoneWeight>();
			List<CombineInstance> combines = new List<CombineInstance>();
			List<Texture2D> textures = new List<Texture2D>();
			List<int> vertex_counts = new List<int>();
			int bone_count = 0;

			for (int i = 0; i < (int)Slot.NumElements; i++)
			{
				Slot slot = (Slot)i;

				// マスク情報に該当しない場合と装着物がない場合は無視.
				if(!mask.IsContain(slot) || m_attached[slot] == null) continue;

				List<GameObject> merged = new List<GameObject>();
				List<GameObject> kept = new List<GameObject>();
				for (int j = 0, n = m_attached[slot].Length; j < n; j++)
				{
					SkinnedMeshRenderer	skin = m_attached[slot][j].GetComponent<SkinnedMeshRenderer>();
					if(skin == null)	{ kept.Add(m_attached[slot][j]); continue; }

					// ボーンウェイトのオフセット値を設定した後、リストに追加しておく.
					BoneWeight[] bone_weights = skin.sharedMesh.boneWeights;
					for(int k = 0, num = bone_weights.Length; k < num; k++) 
					{
						BoneWeight weight = bone_weights[k];
						// Bone indices are shifted by the bones already gathered. For example, if
						// the first mesh has 20 bones, index 0 in the second mesh becomes 20,
						// matching its place in the concatenated bones list.
						weight.boneIndex0 += bone_count;
						weight.boneIndex1 += bone_count;
						weight.boneIndex2 += bone_count;
						weight.boneIndex3 += bone_count;
						weights.Add(weight);
					}
					// 先頭位置をオフセットする.
					bone_count += skin.bones.Length;

					// ボーンを数持っておく.
					foreach(Transform bone in skin.bones) {
						bones.Add(bone);
					}
					//	結合の都合上、テクスチャメモリの破棄をさせていないため、テクスチャの無いものは白の代替を使う
					Texture2D tex = skin.material.mainTexture as Texture2D;
					if (tex == null) 
					{
						tex = new Texture2D(1, 1);
						tex.SetPixel(0, 0, Color.white);
						tex.Apply();
					}
					textures.Add(tex);
					CombineInstance combine = new CombineInstance();
					combine.mesh = skin.sharedMesh;
					combine.transform = skin.transform.localToWorldMatrix;
					combines.Add(combine);
					// メッシュ内の頂点数を記録
					vertex_counts.Add(skin.sharedMesh.vertexCount);
					merged.Add(m_attached[slot][j]);
				}

				// 破棄する.
				GameObject[] all = m_attached[slot];
				// m_attached is swapped to only the merged objects so that Detach destroys just
				// those. If Detach did nothing, because the model is locked or nothing was merged,
				// the entry stays non-null and the full original array is restored. Otherwise any
				// kept objects remain.
				m_attached[slot] = merged.ToArray();
				Detach(slot);
				if (m_attached[slot] != null) m_attached[slot] = all;
				else if (kept.Count > 0) m_attached[slot] = kept.ToArray();
			}

			GameObject obj = new GameObject("(Combined)");
			SkinnedMeshRenderer combined_skin = obj.AddComponent<SkinnedMeshRenderer>();

			obj.transform.parent = this.gameObject.transform;
			combined_skin.sharedMesh = new Mesh();
			combined_skin.sharedMesh.CombineMeshes(combines.ToArray());
			Texture2D new_texture = new Texture2D(128, 128);
			// PackTextures returns one rect per texture in normalized UV space, in the same order
			// as the combine instances.
			Rect[] uv = new_texture.PackTextures(textures.ToArray(), 0);
			Vector2[] nuv = combined_skin.sharedMesh.uv;
			Vector2[] puv = new Vector2[nuv.Length];
			
			var parts = vertex_counts.ToArray();
			int index_x = 0;
			int value = 0;
			for (int i =0 ,l = puv.Length; i < l; i++ )
			{
				// The loop moves to the next atlas rect once i passes the running vertex total.
				// For example, with counts [100, 50], vertices 0–99 use rect 0, and at i = 100 the
				// total becomes 100, so vertices 100–149 use rect 1.
				if (value + parts[index_x] <= i)
				{
					value += parts[index_x];
					index_x++;
				}
				// Mathf.Lerp clamps its factor, so source UVs outside 0–1 are squeezed onto the
				// rect's edges.
				puv[i].x = Mathf.Lerp(uv[index_x].xMin, uv[index_x].xMax, nuv[i].x);
				puv[i].y = Mathf.Lerp(uv[index_x].yMin, uv[index_x].yMax, nuv[i].y);
			}
			// The atlas is assigned to the caller's material object itself.
			material.mainTexture = new_texture;
			combined_skin.sharedMesh.uv = puv;
			combined_skin.sharedMaterial = material;
			combined_skin.bones = bones.ToArray();
			combined_skin.sharedMesh.boneWeights = weights.ToArray();

			combined_skin.sharedMesh.RecalculateBounds();
			combined_skin.sharedMesh.Optimize();

			// The source meshes and textures of destroyed parts can be unloaded now that nothing
			// references them.
			Resources.UnloadUnusedAssets();
			return true;
		}

		/// <summary>
		/// 指定したスロットに指定したアニメーションを再生させる.
		/// </summary>
		/// <param name="slot">スロット.</param>
		/// <param name="name">アニメーション名.</param>
		public bool PlayPartsAnimation(Slot slot, string name)
		{
			// 未初期化ならスキップ.
			if(this.m_attached == null) return false;

			if(this.m_attached[slot] == null) return false;

			int num_of_objects = m_attached[slot].Length;
			for (int i = 0; i < num_of_objects; i++)
			{
				GameObject obj = m_attached[slot][i];
				Animation anim = obj.GetComponent<Animation>();
				if(anim != null) 
				{
					foreach(AnimationState anim_state in anim)
					{
						// For example, a name of "stand" matches a state called "x_stand"; only
						// the first match is played.
						if(anim_state.name.EndsWith(name))
						{
							anim.Play(anim_state.name);
							break;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 顔のマテリアル情報を取得.
		/// </summary>
		/// <returns>The face material.</returns>
		public Material GetFaceMaterial()
		{
			// Only the first SkinnedMeshRenderer found on this object or its children is searched,
			// and the face material is picked by a substring of its name.
			SkinnedMeshRenderer sm = base.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			if(sm == null) return null;
			if(sm.materials == null) return null;

			int num_of_objects = sm.materials.Length;
			for (int i = 0; i < num_of_objects; i++)
			{
				Material m = sm.materials[i];
				// 顔マテリアル名.
				if(m.name.Contains("00000_01")) return m;
			}

			return null;
		}
	}
}
