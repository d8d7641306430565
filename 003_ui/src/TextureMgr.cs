/*
 * Builds texture and sprite names from numeric ids, sizes and variants, and loads textures by
 * those names through the service-located Loader. Public getters return bare sprite names or full
 * asset paths. load and load_EffectImage return a texture only if the loader fires its callback
 * before returning. The async loaders end in loadAsync, which hands a callback and an owner object
 * to the loader and returns its WeakReference. Wrappers that take a card, navi or item id, CSV row
 * or proto card info resolve the row from a singleton container first; a null row makes them call
 * the callback with null instead of loading.
 */
using UnityEngine;
using System;

//-----------------------------------------------
// テクスチャ管理クラス
//-----------------------------------------------
public class TextureMgr
{
	//-----------------------------------------------
	// 定義
	//-----------------------------------------------
	enum PICT_ID
	{
		/// <summary>
		/// Picture ids handed out by getRewardPictID; card rewards map to one of the three
		/// rarity-rank pictures, the others to one fixed picture per reward type.
		/// </summary>
		CARD_RARERITYRANK_BRONZE	= 10040,
		CARD_RARERITYRANK_SILVER	= 10041,
		CARD_RARERITYRANK_GOLD		= 10042,

		REWARD_ITEM					= 10010,
		REWARD_GOLD					= 10030,
		REWARD_POINT				= 10050,
		REWARD_NAVI_CHARACTER		= 30010,
	};

	/// <summary>
	/// Lowest pict id that _getCardIconName accepts; any id from here up has at least eight digits,
	/// so the topic and id digits it cuts out always exist.
	/// </summary>
	const int VALID_CARD_ID	= 10000000;
	/// <summary>
	/// Common prefix of every path built by the private name helpers.
	/// </summary>
	static readonly string IMAGE_ASSETS_PATH = "05_Image_Assets/";

	/********************************************************************/
	//NGUI用
	/********************************************************************/
	public static string getCardIconName(int id, int size, bool is_max = false)
	{
		// The lookup result goes to the CSV overload, which returns null when it gets no row.
		CardDataContainer data = TSingleton<CardDataContainer>.getInstance;
		return getCardIconName(data.getCardCsvData(id), size, is_max);
	}

	public static string getCardIconName(CardCsvData card_data, int size, bool is_max = false)
	{
		if (card_data == null)
		{
			return null;
		}

		// is_max selects the card's max picture id instead of its normal one; the result is "" if
		// that id is below VALID_CARD_ID.
		if (is_max)
		{
			return _getCardIconName(size, card_data.pict_id.max);
		}
		else
		{
			return _getCardIconName(size, card_data.pict_id.normal);
		}
	}

	public static string getCardIconPictIDName(int pict_id, int size, bool is_max = false)
	{
		// is_max plays no part here; the pict id is used as given, with no pict kind suffix.
		return _getCardIconName(size, pict_id);
	}

	public static string getEmblemIconName(ATTR attr, int size)
	{
		// Example: size 2, attr 3 gives "Card02_Emblem_03".
		return string.Format("Card{0:d2}_Emblem_{1:d2}", size, (int)attr);
	}

	public static string getTypeIconName(ATTR attr, int size)
	{
		// The attribute is shifted down by one. Example: size 4, attr 1 gives "type40_000_0".
		return string.Format("type{0:d1}0_{1:d3}_0", size, (int)attr - 1);
	}

	public static string getCardFrameIconName(RARITY rarity, int size)
	{
		return string.Format("Card{0:d2}_Frame_{1:d2}", size, (int)rarity);
	}

	public static string getCardRarityIconName(RARITY rarity, int size)
	{
		return string.Format("Card{0:d2}_Rarity_{1:d2}", size, (int)rarity);
	}

	public static string getSkillKindIconName(SKILL_KIND skill_kind, int size)
	{
		return string.Format("Card{0:d2}_Skill_{1:d2}", size, (int)skill_kind);
	}

	public static string getSkillArthurIconName(ARTHUR_TYPE arthur_type, int size)
	{
		// A NULL job type uses job number 99 instead of its enum value.
		if(arthur_type == ARTHUR_TYPE.NULL)
		{
			return string.Format("Card{0:d2}_Job_{1:d2}", size, 99);
		}
		return string.Format("Card{0:d2}_Job_{1:d2}", size, (int)arthur_type);
	}

	public static string getArthurRankIconName(int rank, int size)
	{
		// Example: size 2, rank 5 gives "rank02_005_0".
		return string.Format("rank0{0:d1}_{1:d3}_0", size, rank);
	}

	public static string getItemIconName(int id, int size, int ver)
	{
		ItemDataContainer data = TSingleton<ItemDataContainer>.getInstance;
		return getItemIconName(data.getItemCsvData(id), size, ver);
	}

	public static string getItemIconName(ItemCsvData item_data, int size, int ver)
	{
		if (item_data == null)
		{
			return null;
		}

		return _getItemIconName(size, ver, item_data.pict_id);
	}

	/// <summary>
	/// reward_typeid means a rarity for card rewards and a costume id for costumes, and is ignored
	/// otherwise. Returns -1 for a rarity outside bronze, silver and gold, for a missing costume
	/// container or row, and for any reward type not listed.
	/// </summary>
	public static int getRewardPictID(REWARD_TYPE reward_type, int reward_typeid)
	{
		switch (reward_type)
		{
		case REWARD_TYPE.CARD:
		case REWARD_TYPE.CARD_STACK:				// カードスタック
			{
				// The rarity is first reduced to a rank, so several rarities can share one
				// picture.
				var rarity = CardMgr.convRarity2RarityRank((RARITY)reward_typeid);
				switch (rarity)
				{
				case CARD_RARITYRANK.BRONZE:	return (int)PICT_ID.CARD_RARERITYRANK_BRONZE;
				case CARD_RARITYRANK.SILVER:	return (int)PICT_ID.CARD_RARERITYRANK_SILVER;
				case CARD_RARITYRANK.GOLD:		return (int)PICT_ID.CARD_RARERITYRANK_GOLD;
				}
			}
			break;
		case REWARD_TYPE.ITEM:							return (int)PICT_ID.REWARD_ITEM;
		case REWARD_TYPE.GOLD:							return (int)PICT_ID.REWARD_GOLD;
		case REWARD_TYPE.FP:
		// FP and COIN share the point picture; COMPLETE_ITEM reuses the gold picture.
		case REWARD_TYPE.COIN:							return (int)PICT_ID.REWARD_POINT;
		case REWARD_TYPE.COMPLETE_ITEM:					return (int)PICT_ID.REWARD_GOLD;
		case REWARD_TYPE.NAVI_CHARACTER:				return (int)PICT_ID.REWARD_NAVI_CHARACTER;
		case REWARD_TYPE.COSTUME:
			// The container instance is checked before use, so a missing container falls through
			// to -1.
			if (TSingleton<CostumeContainer>.getInstance != null)
			{
				CostumeCsvData costume = TSingleton<CostumeContainer>.getInstance.getData(reward_typeid);
				if (costume != null)
				{
					return costume.pict_id;
				}
			}
			break;
		}
		return -1;
	}

	/// <summary>
	/// The callback only stores the object in a local. If getFile calls it before returning, the
	/// texture comes back; otherwise, or if the object is not a Texture2D, null does.
	/// </summary>
	public static Texture2D load(string name)
	{
		UnityEngine.Object _tex_obj = null;
		ServiceLocator<Loader>.Instance.getFile(
			AssetBundleDef.RESOURCE_TYPE.Texture, name, name, (UnityEngine.Object tex_obj, string path) =>
			{
				_tex_obj = tex_obj;
			}, false);
		return _tex_obj as Texture2D;
	}
	/// <summary>
	/// Same pattern as load, but through the loader's effect-file call.
	/// </summary>
	public static Texture2D load_EffectImage(string name)
	{
		UnityEngine.Object _tex_obj = null;
		ServiceLocator<Loader>.Instance.getFileEffect(
			AssetBundleDef.RESOURCE_TYPE.Texture, name, name, (UnityEngine.Object tex_obj, string path) =>
			{
				_tex_obj = tex_obj;
			});
		return _tex_obj as Texture2D;
	}
	/// <summary>
	/// The loader's result is cast to Texture2D, so a non-texture object reaches the callback as
	/// null. A null callback still starts the load.
	/// </summary>
	public static WeakReference loadAsync(string name, System.Action<Texture2D> on_load_func, object obj)
	{
		return ServiceLocator<Loader>.Instance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Texture, name, name, (UnityEngine.Object tex_obj, string path) =>
		{
			if (on_load_func != null)
			{
				on_load_func(tex_obj as Texture2D);
			}
		}, obj, false);
	}

	/********************************************************************/
	public static void loadCardIconPictIDAsync(int pict_id, int size, int pict_kind, System.Action<Texture2D> on_load_func, object obj)
	{
		loadAsync(_getCardIconName(size, pict_id, pict_kind), on_load_func, obj);
	}

	/// <summary>
	/// A null card row reports null to the callback and loads nothing.
	/// </summary>
	public static void loadCardIconAsync(CardCsvData card_data, int size, bool is_max, System.Action<Texture2D> on_load_func, object obj)
	{
		if (card_data == null)
		{
			if (on_load_func != null)
			{
				on_load_func(null);
			}
			return;
		}

		if (is_max)
		{
			// Pict kind -1 means the name has no "_NN" suffix.
			loadCardIconPictIDAsync(card_data.pict_id.max, size, -1, on_load_func, obj);
		}
		else
		{
			loadCardIconPictIDAsync(card_data.pict_id.normal, size, -1, on_load_func, obj);
		}
	}

	public static void loadCardIconAsync(int id, int size, bool is_max, System.Action<Texture2D> on_load_func, object obj)
	{
		CardDataContainer data = TSingleton<CardDataContainer>.getInstance;
		loadCardIconAsync(data.getCardCsvData(id), size, is_max, on_load_func, obj);
	}

	public static void loadCardIconAsync(proto.CardInfo card_info, int size, System.Action<Texture2D> on_load_func, object obj)
	{
		if (card_info == null)
		{
			if (on_load_func != null)
			{
				on_load_func(null);
			}
			return;
		}

		CardDataContainer card_data = TSingleton<CardDataContainer>.getInstance;
		CardCsvData card = card_data.getCardCsvData(card_info.cardid);
		if (card == null)
		{
			if (on_load_func != null)
			{
				on_load_func(null);
			}
			return;
		}

		// The max picture is used only when the card is both at max level and at max love;
		// otherwise the normal one.
		bool is_max = CardMgr.isLvMax(card_info) && CardMgr.isLoveMax(card_info, card);
		loadCardIconAsync(card, size, is_max, on_load_func, obj);
	}

	/// <summary>
	/// Example: size 2, rarity 3 loads "05_Image_Assets/chrbg/02/chrbg02_03".
	/// </summary>
	public static void loadCardBGAsync(int size, int rarity, System.Action<Texture2D> on_load_func, object obj)
	{
		loadAsync(_getCardBGName(size, rarity), on_load_func, obj);
	}

	public static void loadCardBGAsync(CardCsvData card_data, int size, System.Action<Texture2D> on_load_func, object obj)
	{
		if (card_data == null)
		{
			if (on_load_func != null)
			{
				on_load_func(null);
			}
			return;
		}

		loadCardBGAsync(size, card_data.rarity, on_load_func, obj);
	}

	public static void loadCardBGAsync(proto.CardInfo card_info, int size, System.Action<Texture2D> on_load_func, object obj)
	{
		if (card_info == null)
		{
			if (on_load_func != null)
			{
				on_load_func(null);
			}
			return;
		}

		// A missing row comes back through the CSV overload as a null callback.
		CardDataContainer data = TSingleton<CardDataContainer>.getInstance;
		loadCardBGAsync(data.getCardCsvData(card_info.cardid), size, on_load_func, obj);
	}

	public static void loadCardFrameAsync(int size, int rarity, System.Action<Texture2D> on_load_func, object obj)
	{
		// Same name shape as getCardFrameIconName, but with the frame folder in front.
		loadAsync(_getCardFrameName(size, rarity), on_load_func, obj);
	}

	public static void loadCardFrameAsync(CardCsvData card_data, int size, System.Action<Texture2D> on_load_func, object obj)
	{
		if (card_data == null)
		{
			if (on_load_func != null)
			{
				on_load_func(null);
			}
			return;
		}

		loadCardFrameAsync(size, card_data.rarity, on_load_func, obj);
	}

	public static void loadCardFrameAsync(proto.CardInfo card_info, int size, System.Action<Texture2D> on_load_func, object obj)
	{
		if (card_info == null)
		{
			if (on_load_func != null)
			{
				on_load_func(null);
			}
			return;
		}

		CardDataContainer data = TSingleton<CardDataContainer>.getInstance;
		loadCardFrameAsync(data.getCardCsvData(card_info.cardid), size, on_load_func, obj);
	}

	public static WeakReference loadCharIconAsync(int size, int topic, int char_id, int pose, int pict_kind, System.Action<Texture2D> on_load_func, object obj)
	{
		// The returned WeakReference comes from loadAsync.
		return loadAsync(_getCharIconName(size, topic, char_id, pose, pict_kind), on_load_func, obj);
	}

	public static string loadCharIconName(int size, int topic, int char_id, int pose, int pict_kind)
	{
		return _getCharIconName(size, topic, char_id, pose, pict_kind);
	}

	public static void loadAsyncNaviIcon(NaviCsvData navi_data, int size, System.Action<Texture2D> on_load_func, object obj)
	{
		if (navi_data == null)
		{
			if (on_load_func != null)
			{
				on_load_func(null);
			}
			return;
		}

		// Navi icons are loaded with no pict kind suffix.
		loadAsync(_getNaviIconName(size, navi_data.pict_id, -1), on_load_func, obj);
	}

	public static void loadAsyncNaviIcon(int id, int size, System.Action<Texture2D> on_load_func, object obj)
	{
		NaviDataContainer data = TSingleton<NaviDataContainer>.getInstance;
		loadAsyncNaviIcon(data.getNaviCsvData(id), size, on_load_func, obj);
	}

	public static void loadEnemyIconAsync(int size, int topic, int ver, int kind, System.Action<Texture2D> on_load_func, object obj)
	{
		loadAsync(_getEnemyIconName(size, topic, ver, kind), on_load_func, obj);
	}

	public static void loadEnemyIconAsync(EnemyCsvData enemy_data, int size, System.Action<Texture2D> on_load_func, object obj)
	{
		if (enemy_data == null)
		{
			if (on_load_func != null)
			{
				on_load_func(null);
			}
			return;
		}

		// The enemy's image_id is used directly as the eight-digit picture id.
		loadAsync(_getEnemyIconName(size, enemy_data.image_id), on_load_func, obj);
	}

	public static void loadItemIconAsync(ItemCsvData item_data, int size, int ver, System.Action<Texture2D> on_load_func, object obj)
	{
		if (item_data == null)
		{
			if (on_load_func != null)
			{
				on_load_func(null);
			}
			return;
		}

		loadAsync(_getItemIconName(size, ver, item_data.pict_id), on_load_func, obj);
	}

	public static void loadItemIconAsyncFromPictID(int pict_id, int size, int ver, System.Action<Texture2D> on_load_func, object obj)
	{
		// The pict id is used directly, with no item row lookup.
		loadAsync(_getItemIconName(size, ver, pict_id), on_load_func, obj);
	}

	public static WeakReference loadAvatarIconAsync(int size, int topic, int char_id, int pose, int pict_kind, System.Action<Texture2D> on_load_func, object obj)
	{
		// Same path shape as loadCharIconAsync.
		return loadAsync(_getAvatarIconName(size, topic, char_id, pose, pict_kind), on_load_func, obj);
	}

	public static string loadAvatarIconName(int size, int topic, int char_id, int pose, int pict_kind)
	{
		return _getAvatarIconName(size, topic, char_id, pose, pict_kind);
	}

	public static WeakReference loadCmnAsync(string name, System.Action<Texture2D> on_load_func, object obj)
	{
		return loadAsync(_getCmnName(name), on_load_func, obj);
	}

	public static void loadAsyncSceneBg(string name, string bg_name, object obj)
	{
		// If no object has this name, nothing is loaded. A found object without a UITexture is
		// dropped by the overload's null check.
		GameObject bg = GameObject.Find(bg_name);
		if (bg == null)
		{
			return;
		}
		
		loadAsyncSceneBg(name, bg.GetComponent<UITexture>(), obj);
	}

	public static void loadAsyncSceneBg(string name, UITexture bg_texture, object obj)
	{
		// A null UITexture skips the load entirely.
		if (bg_texture == null)
		{
			return;
		}

		loadAsync(name, (Texture2D texture) => {
			// A failed load leaves the current texture in place.
			if (texture == null)
			{
				return;
			}
			
			// texture をセットすると UITexture 本体である点に注意
			bg_texture.mainTexture = texture;
			// Clears the NotEditable, DontSave and HideInHierarchy bits on the material's
			// hideFlags and keeps every other bit as it was.
			bg_texture.material.hideFlags &= ~HideFlags.NotEditable & ~HideFlags.DontSave & ~HideFlags.HideInHierarchy;
		} , obj);
	}

	//-----------------------------------------------
	// 内部関数
	//-----------------------------------------------
	static string _getCardIconName(int size, int pict_id, int pict_kind = -1)
	{
		// Too-short ids return an empty string, not null, so callers get a path that loads
		// nothing.
		if (pict_id < VALID_CARD_ID)
		{
			return "";
		}
		string tmp = pict_id.ToString();
		// The first two digits are the folder topic and the next three the folder id.
		int topic = Global.parseInt(tmp.Substring(0, 2));
		int id = Global.parseInt(tmp.Substring(2, 3));

		string fullpath = IMAGE_ASSETS_PATH + string.Format("chr{0:d2}/{1:d2}/{2:d3}/", size, topic, id);

		// pict_kind
		string pictKindStr = (pict_kind == -1) ? ("") : (string.Format("_{0:d2}", pict_kind));
		// Example: size 1, pict 10203004, kind 2 gives
		// "05_Image_Assets/chr01/10/203/chr01_10203004_02".
		return fullpath + string.Format("chr{0:d2}_{1:d8}", size, pict_id) + pictKindStr;
	}

	static string _getCardBGName(int size, int rarity)
	{
		string bgPath = IMAGE_ASSETS_PATH + string.Format("chrbg/{0:d2}/", size);
		string bgName = string.Format("chrbg{0:d2}_{1:d2}", size, rarity);
		return bgPath + bgName;
	}
	
	static string _getCardFrameName(int size, int rarity)
	{
		string framePath = IMAGE_ASSETS_PATH + string.Format("chrframe{0:d2}/", size);
		// Example: size 3, rarity 4 gives "05_Image_Assets/chrframe03/Card03_Frame_04".
		string frameName = string.Format("Card{0:d2}_Frame_{1:d2}", size, rarity);

		return framePath + frameName;
	}

	static string _getCharIconName(int size, int topic, int char_id, int pose, int pict_kind)
	{
		string fullpath = IMAGE_ASSETS_PATH + string.Format("chr{0:d2}/{1:d2}/{2:d3}/", size, topic, char_id);
		string pictKindStr = (pict_kind == -1) ? ("") : (string.Format("_{0:d2}", pict_kind));
		// The file name packs topic, character and pose into eight digits. Example: size 1, topic
		// 10, char 203, pose 4 gives "chr01_10203004", the same shape as a card icon name.
		return fullpath + string.Format("chr{0:d2}_{1:d2}{2:d3}{3:d3}", size, topic, char_id, pose) + pictKindStr;
	}

	static string _getNaviIconName(int size, int pict_id, int pict_kind)
	{
		// Unlike the card version there is no length check: the id must be at least five
		// characters long as a string, or Substring throws.
		string tmp = pict_id.ToString();
		int topic = Global.parseInt(tmp.Substring(0, 2));
		int id = Global.parseInt(tmp.Substring(2, 3));

		string fullpath = IMAGE_ASSETS_PATH + string.Format("chr{0:d2}/{1:d2}/{2:d3}/", size, topic, id);
		string pictKindStr = (pict_kind == -1) ? ("") : (string.Format("_{0:d2}", pict_kind));
		// Navi ids are padded to seven digits. Example: size 1, pict 1020304 gives
		// "05_Image_Assets/chr01/10/203/chr01_1020304".
		return fullpath + string.Format("chr{0:d2}_{1:d7}", size, pict_id) + pictKindStr;
	}

	static string _getEnemyIconName(int size, int pict_id)
	{
		// Same digit split as the card version, also with no length check, and always without a
		// pict kind suffix.
		string tmp = pict_id.ToString();
		int topic = Global.parseInt(tmp.Substring(0, 2));
		int id = Global.parseInt(tmp.Substring(2, 3));

		string fullpath = IMAGE_ASSETS_PATH + string.Format("chr{0:d2}/{1:d2}/{2:d3}/", size, topic, id);
		return fullpath + string.Format("chr{0:d2}_{1:d8}", size, pict_id);
	}

	static string _getEnemyIconName(int size, int topic, int ver, int kind)
	{
		// Topic, version and kind are formatted as "TTVVVKKK", parsed back to an id, then split
		// again by the overload. Example: topic 20, ver 1, kind 5 gives "20001005".
		return _getEnemyIconName(size, Global.parseInt(string.Format("{0:d2}{1:d3}{2:d3}", topic, ver, kind)));
	}

	static string _getItemIconName(int size, int ver, int pict_id)
	{
		// Example: size 1, ver 2, pict 35 gives "05_Image_Assets/item12/item12_00035".
		string path = IMAGE_ASSETS_PATH + string.Format ("item{0:d1}{1:d1}/", size, ver);
		return path + string.Format("item{0:d1}{1:d1}_{2:d5}", size, ver, pict_id);
	}

	static string _getAvatarIconName(int size, int topic, int char_id, int pose, int pict_kind)
	{
		// Builds the same path as _getCharIconName.
		string fullpath = IMAGE_ASSETS_PATH + string.Format("chr{0:d2}/{1:d2}/{2:d3}/", size, topic, char_id);
		string pictKindStr = (pict_kind == -1) ? ("") : (string.Format("_{0:d2}", pict_kind));
		return fullpath+string.Format("chr{0:d2}_{1:d2}{2:d3}{3:d3}", size, topic, char_id, pose)+pictKindStr;
	}

	static string _getCmnName(string name)
	{
		// Example: "abc" gives "05_Image_Assets/cmn/cmn_abc".
		return IMAGE_ASSETS_PATH + string.Format ("cmn/cmn_{0}", name);
	}
}
