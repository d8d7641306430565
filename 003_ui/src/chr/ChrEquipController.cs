/*
 * Queues equip and remove requests for the ChrModel on the same GameObject and applies them one at
 * a time, because part loading is asynchronous. The public Request methods update m_equip_state,
 * the logical item per slot, at once and append a Request. ExecRequest drains the queue until an
 * Equip starts a load; m_loading then pauses draining until OnLoadComplete attaches the parts,
 * records them in m_equip_parts and resumes. Update calls ExecRequest every frame, so requests
 * left waiting are picked up later. Start also runs a timed coroutine that equips and then removes
 * fixed item ids.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace chr
{
	[RequireComponent(typeof(ChrModel))]
	public class ChrEquipController : MonoBehaviour
	{
		/// <summary>
		/// リクエスト.
		/// </summary>
		private class Request
		{
			public enum Type
			{
				Equip,	// 装着.
				Remove,	// 除去.
			}

			public Type type;
			public int item_id;
			public Slot slot = Slot.Invalid;

			/// <summary>
			/// ctor, 装備用.
			/// </summary>
			/// <param name="item_id">アイテムID.</param>
			public Request(int item_id)
			{
				this.type = Type.Equip;
				this.item_id = item_id;
			}

			/// <summary>
			/// ctor, 除去用.
			/// </summary>
			/// <param name="slot">スロット.</param>
			public Request(Slot slot)
			{
				this.type = Type.Remove;
				this.slot = slot;
			}
		}
		
		// アイテムコンテナ.
		avatar.ItemContainer	m_container;

		// 対象モデル.
		ChrModel m_target;

		// モデルの装備状態.
		Dictionary<Slot, avatar.Item> m_equip_state = new Dictionary<Slot, avatar.Item>();

		// ロード、または装着されている部位.
		Dictionary<Slot, PartsProperty> m_equip_parts = new Dictionary<Slot, PartsProperty>();

		// 処理待ち中のリクエスト.
		LinkedList<Request> m_req_list = new LinkedList<Request>();

		// パーツロード中フラグ.
		bool m_loading;

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Awake()
		{
			// Every slot key is filled with null up front so later lookups by slot index find a
			// key instead of throwing.
			for (int i = 0; i < (int)Slot.NumElements; i++) 
			{
				m_equip_state[(Slot)i] = null;
				m_equip_parts[(Slot)i] = null;
			}
			m_container = gameObject.AddComponent<avatar.ItemContainer>();
		}

		/// <summary>
		/// スタート.
		/// </summary>
		private void Start()
		{
			SetTarget(GetComponent<ChrModel>());
			// The coroutine requests item 300 after 2 seconds, 200 one second later, 100 three
			// seconds after that, and removes everything five seconds later.
			StartCoroutine("LoadParts");
		}

		// 更新.
		void Update()
		{
			ExecRequest();
		}

		// パーツロードテスト用
		IEnumerator LoadParts()
		{
			yield return new WaitForSeconds (2);
			RequestEquip(300);
			yield return new WaitForSeconds (1);
			RequestEquip(200);
			yield return new WaitForSeconds (3);
			RequestEquip(100);
			yield return new WaitForSeconds (5);
			RequestRemoveAll();
		}

		/// <summary>
		/// 対象を指定.
		/// </summary>
		/// <param name="target">Target.</param>
		public void SetTarget(ChrModel target)
		{
			// Only a real change of target resets the new model to its base parts and re-queues an
			// Equip for every occupied slot; an item covering several slots is queued once per
			// slot it occupies.
			if (m_target != target)
			{
				m_target = target;
				m_target.ResetAll();
				for (int index = 0; index < (int)Slot.NumElements; index++) {
					Slot slot = (Slot)index;
					if (m_equip_state[slot] != null) m_req_list.AddLast(new Request(m_equip_state[slot].id));
				}
			}
		}

		/// <summary>
		/// 装備中アイテムを取得.
		/// </summary>
		/// <returns>装備中のアイテム.</returns>
		/// <param name="slot">Slot.</param>
		public avatar.Item GetEquipItem(Slot slot)
		{
			return slot.IsValid() ? m_equip_state[slot] : null;
		}

		/// <summary>
		/// 指定したアイテムを装備.
		/// </summary>
		/// <returns>失敗:false, リクエスト成功:true.</returns>
		/// <param name="item_id">アイテムID.</param>
		public bool RequestEquip(int item_id)
		{
			// Item id 0 is rejected before any lookup.
			if(item_id == 0) return false;

			// 未指定の場合.
			if(m_target == null) return false;

			// 新しいアイテムを取得する.
			avatar.Item	new_item = m_container.GetItem(item_id);
			if (new_item == null) return false;
			// GetTargetSlot gives the lowest-numbered slot in the mask, which serves as the key
			// for the already-equipped check below.
			Slot new_slot = new_item.slot_mask.GetTargetSlot();

			// 同じものを既に装着中なら、何もしなくてよい.
			if (m_equip_state[new_slot] != null && item_id == m_equip_state[new_slot].id) return true;

			// 装着アイテムを更新する.
			for (int i = 0; i < (int)Slot.NumElements; i++)
			{
				// For each slot the new item covers, the item already there is cleared from every
				// slot it held. For example, an old item on UpperBody and LowerBody that is
				// displaced by a new UpperBody-only item leaves LowerBody empty as well.
				if (new_item.slot_mask.IsContain((Slot)i))
				{
					avatar.Item old_item = m_equip_state[(Slot)i];
					if (old_item != null)
					{
						for (int j = 0; j < (int)Slot.NumElements; j++)
						{
							if (m_equip_state[(Slot)j] == old_item) m_equip_state[(Slot)j] = null;
						}
					}
					m_equip_state[(Slot)i] = new_item;
				}
			}

			// リクエストを追加.
			m_req_list.AddLast(new Request(item_id));
			return true;
		}

		/// <summary>
		/// 指定したIDの装着部位を除去する.
		/// </summary>
		/// <returns>true:成功.</returns>
		/// <param name="slot">スロット.</param>
		public bool RequestRemove(Slot slot)
		{
			if (!slot.IsValid()) return false;

			// 未指定の場合.
			if(m_target == null) return false;

			// One Remove request is queued for each slot in the old item's mask, and those state
			// entries are cleared at once. If a load is in progress, the ExecRequest call below
			// returns immediately and the removals run after that load.
			avatar.Item old_item = m_equip_state[slot];
			if(old_item != null) 
			{
				for (int i = 0; i < (int)Slot.NumElements; i++)
				{
					if (old_item.slot_mask.IsContain((Slot)i))
					{
						m_equip_state[(Slot)i] = null;
						m_req_list.AddLast(new Request((Slot)i));
					}
				}

				// 処理を実行して直ちにアイテムデータを削除.
				ExecRequest();
			}
			// An empty slot still counts as success.
			return true;
		}

		/// <summary>
		/// すべてのスロットの装着部位を除去する.
		/// </summary>
		/// <returns>true:成功.</returns>
		public bool RequestRemoveAll()
		{
			// 未指定の場合.
			if(m_target == null) return false;

			// An item spanning several slots gets one Remove per slot. After the first one has
			// cleared m_equip_parts for all of its slots, the later ones find null and return.
			for (int i = 0; i < (int)Slot.NumElements; i++)
			{
				Slot slot = (Slot)i;
				avatar.Item item = m_equip_state[slot];
				if(item != null) {
					m_req_list.AddLast(new Request(slot));
					m_equip_state[slot] = null;
				}
			}

			// 処理を実行して直ちにアイテムデータを削除.
			ExecRequest();
			return true;
		}

		/// <summary>
		/// リクエスト処理.
		/// </summary>
		void ExecRequest()
		{
			// Remove is synchronous, so several can run in one pass, but an Equip that starts a
			// load sets m_loading and stops the loop. An Equip whose item is unknown returns
			// without loading, and the loop continues.
			while(!m_loading && m_req_list.Count != 0)
			{
				Request request = m_req_list.First.Value;
				// The request is dequeued before it runs, so anything queued while it runs goes to
				// the back.
				m_req_list.RemoveFirst();
				switch(request.type)
				{
				case Request.Type.Equip:
					Equip(request.item_id);
				break;
				case Request.Type.Remove:
					Remove(request.slot);
				break;
				}
			}
		}

		/// <summary>
		/// 指定したアイテムを装備.
		/// </summary>
		/// <param name="item_id">アイテムID.</param>
		void Equip(int item_id)
		{
			if(m_target == null) return;

			avatar.Item	new_item = m_container.GetItem(item_id);
			if (new_item == null) return;

			// 部品特性を生成して、モデル側に登録してもらう.
			PartsProperty prop = new PartsProperty();
			prop.item_id = new_item.id;
			prop.slot_mask = new_item.slot_mask;
			// The file name comes from the item's attribute entry for the target's model type and
			// is then placed under the player asset folder.
			string file_name = m_container.GetAttributeFileName(item_id, m_target.model_type);
			file_name = "01_Character_Assets/player/" + file_name;

			// 読み込み中.
			m_loading = true;

			// パーツを読み込む.
			ChrPartsLoader.LoadAsync(gameObject, prop, file_name, OnLoadComplete); 
		}

		/// <summary>
		/// 指定したスロットの装備を除去.
		/// </summary>
		/// <param name="slot">スロット.</param>
		void Remove(Slot slot)
		{
			if(!slot.IsValid()) return;

			if(m_target == null) return;

			// Removal follows the recorded parts rather than m_equip_state, which the Request
			// methods have usually cleared already.
			PartsProperty prop = m_equip_parts[slot];
			if(prop == null) return;

			for (int i = 0; i < (int)Slot.NumElements; i++) 
			{
				if(prop.slot_mask.IsContain((Slot)i)) {
					// Reset detaches the slot and reattaches the model's base part for it, if one
					// is registered.
					m_target.Reset((Slot)i);
					m_equip_parts[(Slot)i] = null;
				}
			}
		}
		
		/// <summary>
		/// パーツ読み込み完了処理.
		/// </summary>
		/// <param name="prop">部品特性.</param>
		void OnLoadComplete(PartsProperty prop)
		{
			// The flag is cleared before the early returns, so requests still queued after a
			// failed or abandoned load are picked up by the next Update.
			m_loading = false;
			if(m_target == null) return;

			// 失敗した場合は、リトライしない.
			if(prop == null) return;

			// 元の装着中アイテムを除去する.
			for (int i = 0; i < (int)Slot.NumElements; i++) 
			{
				// Remove restores base parts across the previous prop's whole mask. Detach then
				// strips those base parts from the slots the new prop needs, so Attach starts from
				// empty slots.
				if(prop.slot_mask.IsContain((Slot)i)) 
				{
					Remove((Slot)i);
					m_target.Detach((Slot)i);
				}
			}

			// 装着する.
			if(!m_target.Attach(prop)) return;

			for (int i = 0; i < (int)Slot.NumElements; i++) 
			{
				if(prop.slot_mask.IsContain((Slot)i)) 
				{
					// The same prop is recorded under every slot it covers, so a later Remove from
					// any of those slots sees the full mask.
					m_equip_parts[(Slot)i] = prop;
				}
			}

			// Draining resumes right away instead of waiting for the next Update.
			ExecRequest();
		}
	}
}
