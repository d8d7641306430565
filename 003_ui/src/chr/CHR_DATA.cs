/*
 * Names sixteen character slots by index and gives each a matching bit in a flags mask, so that
 * sets of slots can be combined in one int.
 */
using System;
							namespace chr
							{
								public enum Slot : int
								{
									Face = 0,
									Head,
									UpperBody,
									LowerBody,
									Weapon,
									AccHead,
									AccBack,
									AccHip,
									Universal_00,
									Universal_01,
									Universal_02,
									Universal_03,
									Internal_00,
									Internal_01,
									Internal_02,
									Internal_03,
									/// <summary>
									/// NumElements comes right after Internal_03, so it equals 16,
									/// the slot count, while Invalid sits outside the range at -1.
									/// </summary>
									NumElements,
									Invalid = -1
								}
								/// <summary>
								/// Each mask is 1 shifted left by its slot's index: Weapon is slot
								/// 4, so its mask is 16, and All is 65535, the low sixteen bits.
								/// </summary>
								[Flags]
								public enum SlotMask : int
								{
									Face = 1,
									Head = 2,
									UpperBody = 4,
									LowerBody = 8,
									Weapon = 16,
									AccHead = 32,
									AccBack = 64,
									AccHip = 128,
									Universal_00 = 256,
									Universal_01 = 512,
									Universal_02 = 1024,
									Universal_03 = 2048,
									Internal_00 = 4096,
									Internal_01 = 8192,
									Internal_02 = 16384,
									Internal_03 = 32768,
									None = 0,
									All = 65535
								}
							}
