using System;
using System.Collections.Generic;
using UnityEngine;

namespace chr
{
	/// <summary>
	/// 部品要素.
	/// </summary>
	[Serializable]
	public class PartsElement
	{
		/// <summary>
		/// ベースとなるモデル
		/// </summary>
		public GameObject src_model;

		/// <summary>
		/// 装着する箇所の名前
		/// </summary>
		public string node_name;

		/// <summary>
		/// メッシュ番号（同一モデルが2つ以上存在する場合があるためこちらで指定する）
		/// </summary>
		public int mesh_index;

		/// <summary>
		/// ベースとなるテクスチャ
		/// </summary>
		public Texture2D	src_texture;

		/// <summary>
		/// 装着時の位置補正量.
		/// </summary>
		public Vector3 offset = Vector3.zero;
	}

	/// <summary>
	/// 部品特性.
	/// ※これ自体はIDとしての機能と、スロット情報を保持しているだけなので、装着物や装着対象への機能はない.
	/// </summary>
	[Serializable]
	public class PartsProperty
	{
		/// <summary>
		/// アイテムID.
		/// </summary>
		public int item_id;

		/// <summary>
		/// 装着スロットフラグ.
		/// </summary>
		public SlotMask slot_mask;

		/// <summary>
		/// 部品の構成要素のリスト.
		/// </summary>
		public List<PartsElement> elements = new List<PartsElement>();

		/// <summary>
		/// 比較
		/// </summary>
		public override bool Equals(object obj) 
		{
			// Equality and hashing use item_id alone, so two properties with different slots or
			// elements but the same ID count as equal.
			PartsProperty prop = obj as PartsProperty;
			if(prop == null) {
				return false;
			}
			return item_id == prop.item_id;
		}

		public override int GetHashCode() 
		{
			return this.item_id;
		}
	}
}
