using UnityEngine;

namespace chr
{
	/// <summary>
	/// Extension Method.
	/// </summary>
	public static class Extension
	{
		/// <summary>
		/// スロットが有効値かどうかを調べる.
		/// </summary>
		/// <param name="obj">Self.</param>
		/// <returns>true:有効値, false:無効値.</returns>
		public static bool IsValid(this Slot obj)
		{
			// NumElements is the count sentinel, not a real slot, so it is rejected along with
			// Invalid.
			return (obj != Slot.Invalid && obj != Slot.NumElements);
		}

		/// <summary>
		/// スロット値をマスク化する.
		/// </summary>
		/// <param name="obj">Self.</param>
		/// <returns>スロットマスク.</returns>
		public static int ToBitMask(this Slot obj)
		{
			// Invalid slots give 0, so IsContain on them is always false. Example: slot 3 gives 1
			// << 3 = 8.
			return IsValid(obj) ? (1 << (int)obj) : 0;
		}

		/// <summary>
		/// スロットからパーツのIDを生成する.
		/// </summary>
		/// <param name="obj">Self.</param>
		/// <returns>The part ID.</returns>
		public static int ToPartID(this Slot obj)
		{
			switch(obj) {
			case Slot.Face:			return 10;
			case Slot.Head:			return 20;
			case Slot.UpperBody:	return 30;
			case Slot.LowerBody:	return 40;
			case Slot.Weapon:		return 50;
			case Slot.AccHead:		return 60;
			case Slot.AccBack:		return 70;
			case Slot.AccHip:		return 80;
			// Any slot outside the eight listed, including Invalid, maps to 999.
			default:				return 999;
			}
		}

		/// <summary>
		/// スロットマスクに指定したスロットが含まれているかどうかを調べる.
		/// </summary>
		/// <param name="obj">Self.</param>
		/// <param name="slot">Slot.</param>
		/// <returns>true:含まれている, false:含まれていない.</returns>
		public static bool IsContain(this SlotMask obj, Slot slot)
		{
			return ((int)obj & slot.ToBitMask()) != 0;
		}

		/// <summary>
		/// スロットマスク情報から１つのスロットを取得.
		/// </summary>
		/// <param name="obj">Self.</param>
		/// <returns>スロット情報.</returns>
		public static Slot GetTargetSlot(this SlotMask obj)
		{
			// Returns the lowest-numbered slot in the mask, so a multi-slot item is keyed by its
			// first slot.
			for (int i = 0; i < (int)Slot.NumElements; i++)
			{
				if (obj.IsContain((Slot)i)) return (Slot)i;
			}
			return Slot.Invalid;
		}

		/// <summary>
		/// Depth-first search: a direct child with the name wins over deeper matches, and null is
		/// returned when nothing matches.
		/// </summary>
		public static GameObject Find(this GameObject obj, string name, bool recursive)
		{
			Transform result = obj.transform.FindChild(name);

			if (result != null)
			{
				return result.gameObject;
			}

			if(recursive)
			{
				foreach(Transform t in obj.transform)
				{
					GameObject sub = t.gameObject.Find(name, recursive);
					if (sub != null)
					{
						return sub;
					}
				}
				return null;
			}

			return null;
		}
	}
}
