/*
 * Declares eighty Unity components in the eel namespace. Each one subclasses
 * weltador.zenderiaFXBinary and adds only an Add Component menu entry and a GetName override.
 * Checked class by class, the menu label after "EeL/", the class name and the string GetName
 * returns are the same text. No class holds fields, state or logic of its own, so any behaviour
 * comes from the base class, and the only thing that sets one apart is the name it reports. None
 * of the classes calls another, and they need no order of calls among themselves.
 */
using UnityEngine;

namespace eel
{
	/// <summary>
	/// AddComponentMenu is Unity's attribute for listing a script at a chosen path in the Add
	/// Component menu. The "EeL/" part makes a submenu, and the rest is the entry label. Changing
	/// this string moves or renames the menu entry only; it has no effect on the class name or on
	/// GetName.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Emt003Sp_02")]
	public class EeL_Btl_3D_Emt003Sp_02 : weltador.zenderiaFXBinary
	{
		/// <summary>
		/// The body is empty, but C# still runs zenderiaFXBinary's parameterless constructor first.
		/// Whatever set-up the base class does therefore happens exactly as it would for the base
		/// type.
		/// </summary>
		public EeL_Btl_3D_Emt003Sp_02()
		{
		}
		
		/// <summary>
		/// This uses override, so the base class must declare GetName as virtual or abstract with
		/// this exact signature: public, returning string, taking no parameters. A caller holding a
		/// zenderiaFXBinary reference still reaches this version through virtual dispatch.
		/// </summary>
		public override string GetName()
		{
			// The value is a hand-typed literal, so renaming the class does not change it. The
			// class name, this string and the menu label stay equal only if all three are edited
			// together.
			return "EeL_Btl_3D_Emt003Sp_02";
		}
		
	}
	
	/// <summary>
	/// Same pattern as the class above. Only the trailing number changes, from _02 to _03, and it
	/// changes in the attribute, the class name and the returned string alike.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Emt003Sp_03")]
	public class EeL_Btl_3D_Emt003Sp_03 : weltador.zenderiaFXBinary
	{
		/// <summary>
		/// Again an empty body that defers all construction work to the base class's parameterless
		/// constructor.
		/// </summary>
		public EeL_Btl_3D_Emt003Sp_03()
		{
		}
		
		public override string GetName()
		{
			// The runtime interns string literals, so each call returns the same string instance
			// instead of building a new one. Calling this often costs nothing beyond the virtual
			// call.
			return "EeL_Btl_3D_Emt003Sp_03";
		}
		
	}
	
	/// <summary>
	/// Last of the three Sp classes here, whose suffixes run _02, _03, _04. Each suffix is part of
	/// the reported name, so the three report distinct strings.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Emt003Sp_04")]
	public class EeL_Btl_3D_Emt003Sp_04 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Emt003Sp_04()
		{
		}
		
		/// <summary>
		/// It reads no instance state and takes no argument, so every instance of this class
		/// returns the same value at any time.
		/// </summary>
		public override string GetName()
		{
			return "EeL_Btl_3D_Emt003Sp_04";
		}
		
	}
	
	/// <summary>
	/// First of three Steam classes, numbered 01 to 03 with no underscore before the number, unlike
	/// the Sp classes just above.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Emt003Steam01")]
	public class EeL_Btl_3D_Emt003Steam01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Emt003Steam01()
		{
		}
		
		public override string GetName()
		{
			// The underscore-free numbering is copied exactly into the returned text. Any
			// comparison made against this value must use "Steam01", not "Steam_01".
			return "EeL_Btl_3D_Emt003Steam01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Emt003Steam02")]
	public class EeL_Btl_3D_Emt003Steam02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Emt003Steam02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Emt003Steam02";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Emt003Steam03")]
	public class EeL_Btl_3D_Emt003Steam03 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Emt003Steam03()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Emt003Steam03";
		}
		
	}
	
	/// <summary>
	/// The EnemySkillSet classes carry suffixes _00, _01 and _02. Because these suffixes appear in
	/// the returned names, classes that differ only by suffix still report different strings.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_EnemySkillSet_00")]
	public class EeL_Btl_3D_EnemySkillSet_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_EnemySkillSet_00()
		{
		}
		
		public override string GetName()
		{
			// C# forbids two classes with the same name in one namespace, and each string here
			// equals its own class name. As a result, no two classes in this namespace return the
			// same value.
			return "EeL_Btl_3D_EnemySkillSet_00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_EnemySkillSet_01")]
	public class EeL_Btl_3D_EnemySkillSet_01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_EnemySkillSet_01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_EnemySkillSet_01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_EnemySkillSet_02")]
	public class EeL_Btl_3D_EnemySkillSet_02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_EnemySkillSet_02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_EnemySkillSet_02";
		}
		
	}
	
	/// <summary>
	/// HolylaHit and the next class, HolylaShot, share a prefix. Their reported names differ only
	/// in the final word.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_HolylaHit")]
	public class EeL_Btl_3D_HolylaHit : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_HolylaHit()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_HolylaHit";
		}
		
	}
	
	/// <summary>
	/// Like every class here, it holds no serialized fields, so a Unity inspector shows nothing of
	/// its own beyond what the base class exposes.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_HolylaShot")]
	public class EeL_Btl_3D_HolylaShot : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_HolylaShot()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_HolylaShot";
		}
		
	}
	
	/// <summary>
	/// Named with only a trailing number and no underscore suffix. The returned text keeps that
	/// exact form.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_MRSkillAtk03")]
	public class EeL_Btl_3D_MRSkillAtk03 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_MRSkillAtk03()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_MRSkillAtk03";
		}
		
	}
	
	/// <summary>
	/// Starts the MRSlashAttack series: five classes numbered 01 to 05, each with the same _00
	/// suffix. The first number is the part that varies.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_MRSlashAttack01_00")]
	public class EeL_Btl_3D_MRSlashAttack01_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_MRSlashAttack01_00()
		{
		}
		
		public override string GetName()
		{
			// Matches the menu label and class name character for character, including the _00
			// suffix.
			return "EeL_Btl_3D_MRSlashAttack01_00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_MRSlashAttack02_00")]
	public class EeL_Btl_3D_MRSlashAttack02_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_MRSlashAttack02_00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_MRSlashAttack02_00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_MRSlashAttack03_00")]
	public class EeL_Btl_3D_MRSlashAttack03_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_MRSlashAttack03_00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_MRSlashAttack03_00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_MRSlashAttack04_00")]
	public class EeL_Btl_3D_MRSlashAttack04_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_MRSlashAttack04_00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_MRSlashAttack04_00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_MRSlashAttack05_00")]
	public class EeL_Btl_3D_MRSlashAttack05_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_MRSlashAttack05_00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_MRSlashAttack05_00";
		}
		
	}
	
	/// <summary>
	/// The first Pl1Exc class. The Pl1, Pl2, Pl3 and Pl4 prefixes that follow are ordinary parts of
	/// the names and of the reported strings.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1ExcCharaAura00")]
	public class EeL_Btl_3D_Pl1ExcCharaAura00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1ExcCharaAura00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1ExcCharaAura00";
		}
		
	}
	
	/// <summary>
	/// As in the other classes, the menu path, the class name and the string are kept in step by
	/// hand. Nothing in the code links them.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1ExcEnvironLight00")]
	public class EeL_Btl_3D_Pl1ExcEnvironLight00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1ExcEnvironLight00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1ExcEnvironLight00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1ExcStoneBreake00")]
	public class EeL_Btl_3D_Pl1ExcStoneBreake00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1ExcStoneBreake00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1ExcStoneBreake00";
		}
		
	}
	
	/// <summary>
	/// SwordAtk00 and SwordAtk01 differ only by their last digit. Both must keep that digit in all
	/// three places, or two entries would report the wrong name.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1ExcSwordAtk00")]
	public class EeL_Btl_3D_Pl1ExcSwordAtk00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1ExcSwordAtk00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1ExcSwordAtk00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1ExcSwordAtk01")]
	public class EeL_Btl_3D_Pl1ExcSwordAtk01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1ExcSwordAtk01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1ExcSwordAtk01";
		}
		
	}
	
	/// <summary>
	/// Three SwordLight classes follow, numbered 00, 01 and 02.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1ExcSwordLight00")]
	public class EeL_Btl_3D_Pl1ExcSwordLight00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1ExcSwordLight00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1ExcSwordLight00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1ExcSwordLight01")]
	public class EeL_Btl_3D_Pl1ExcSwordLight01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1ExcSwordLight01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1ExcSwordLight01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1ExcSwordLight02")]
	public class EeL_Btl_3D_Pl1ExcSwordLight02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1ExcSwordLight02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1ExcSwordLight02";
		}
		
	}
	
	/// <summary>
	/// Pl1MRSlashAttackStart comes in pairs: for each of 01, 02 and 03 there is an _00 class and an
	/// _01 class, six in all.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1MRSlashAttackStart01_00")]
	public class EeL_Btl_3D_Pl1MRSlashAttackStart01_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1MRSlashAttackStart01_00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1MRSlashAttackStart01_00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1MRSlashAttackStart01_01")]
	public class EeL_Btl_3D_Pl1MRSlashAttackStart01_01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1MRSlashAttackStart01_01()
		{
		}
		
		public override string GetName()
		{
			// The _01 suffix here sets this class apart from the Start01_00 class just before it.
			// Both suffix parts of the name are carried into the returned value.
			return "EeL_Btl_3D_Pl1MRSlashAttackStart01_01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1MRSlashAttackStart02_00")]
	public class EeL_Btl_3D_Pl1MRSlashAttackStart02_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1MRSlashAttackStart02_00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1MRSlashAttackStart02_00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1MRSlashAttackStart02_01")]
	public class EeL_Btl_3D_Pl1MRSlashAttackStart02_01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1MRSlashAttackStart02_01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1MRSlashAttackStart02_01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1MRSlashAttackStart03_00")]
	public class EeL_Btl_3D_Pl1MRSlashAttackStart03_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1MRSlashAttackStart03_00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1MRSlashAttackStart03_00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl1MRSlashAttackStart03_01")]
	public class EeL_Btl_3D_Pl1MRSlashAttackStart03_01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl1MRSlashAttackStart03_01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl1MRSlashAttackStart03_01";
		}
		
	}
	
	/// <summary>
	/// BackLight has no trailing number, unlike most of its Pl2Exc neighbours. Its reported name
	/// ends at "BackLight".
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2ExcBackLight")]
	public class EeL_Btl_3D_Pl2ExcBackLight : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2ExcBackLight()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2ExcBackLight";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2ExcCharaAura00")]
	public class EeL_Btl_3D_Pl2ExcCharaAura00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2ExcCharaAura00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2ExcCharaAura00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2ExcLightning00")]
	public class EeL_Btl_3D_Pl2ExcLightning00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2ExcLightning00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2ExcLightning00";
		}
		
	}
	
	/// <summary>
	/// Three Monocle classes, numbered 00 to 02, follow the same single-digit-pair scheme.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2ExcMonocle00")]
	public class EeL_Btl_3D_Pl2ExcMonocle00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2ExcMonocle00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2ExcMonocle00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2ExcMonocle01")]
	public class EeL_Btl_3D_Pl2ExcMonocle01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2ExcMonocle01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2ExcMonocle01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2ExcMonocle02")]
	public class EeL_Btl_3D_Pl2ExcMonocle02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2ExcMonocle02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2ExcMonocle02";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2ExcSlash00")]
	public class EeL_Btl_3D_Pl2ExcSlash00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2ExcSlash00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2ExcSlash00";
		}
		
	}
	
	/// <summary>
	/// The SwordLightning 00 and 01 pair, followed by SwordLine00. The returned strings keep these
	/// exact spellings.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2ExcSwordLightning00")]
	public class EeL_Btl_3D_Pl2ExcSwordLightning00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2ExcSwordLightning00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2ExcSwordLightning00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2ExcSwordLightning01")]
	public class EeL_Btl_3D_Pl2ExcSwordLightning01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2ExcSwordLightning01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2ExcSwordLightning01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2ExcSwordLine00")]
	public class EeL_Btl_3D_Pl2ExcSwordLine00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2ExcSwordLine00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2ExcSwordLine00";
		}
		
	}
	
	/// <summary>
	/// The Pl2MRSlashAttackStart classes take numbers 04 and 05. The Pl1 classes above used 01 to
	/// 03, so across both prefixes each number from 01 to 05 appears once, each with _00 and _01
	/// forms.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2MRSlashAttackStart04_00")]
	public class EeL_Btl_3D_Pl2MRSlashAttackStart04_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2MRSlashAttackStart04_00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2MRSlashAttackStart04_00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2MRSlashAttackStart04_01")]
	public class EeL_Btl_3D_Pl2MRSlashAttackStart04_01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2MRSlashAttackStart04_01()
		{
		}
		
		public override string GetName()
		{
			// Returns the name with its _01 suffix. The constructor above it, like all the others,
			// only triggers the base constructor.
			return "EeL_Btl_3D_Pl2MRSlashAttackStart04_01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2MRSlashAttackStart05_00")]
	public class EeL_Btl_3D_Pl2MRSlashAttackStart05_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2MRSlashAttackStart05_00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2MRSlashAttackStart05_00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl2MRSlashAttackStart05_01")]
	public class EeL_Btl_3D_Pl2MRSlashAttackStart05_01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl2MRSlashAttackStart05_01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl2MRSlashAttackStart05_01";
		}
		
	}
	
	/// <summary>
	/// Pl3 uses EnvironLight00, the same number as Pl1's EnvironLight00. The different prefix still
	/// keeps the two reported names distinct.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl3ExcEnvironLight00")]
	public class EeL_Btl_3D_Pl3ExcEnvironLight00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl3ExcEnvironLight00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl3ExcEnvironLight00";
		}
		
	}
	
	/// <summary>
	/// The LeaveKnife, LoopInjection and LoopKnifeLight classes each have a single 00 variant.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl3ExcLeaveKnife00")]
	public class EeL_Btl_3D_Pl3ExcLeaveKnife00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl3ExcLeaveKnife00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl3ExcLeaveKnife00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl3ExcLoopInjection00")]
	public class EeL_Btl_3D_Pl3ExcLoopInjection00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl3ExcLoopInjection00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl3ExcLoopInjection00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl3ExcLoopKnifeLight00")]
	public class EeL_Btl_3D_Pl3ExcLoopKnifeLight00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl3ExcLoopKnifeLight00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl3ExcLoopKnifeLight00";
		}
		
	}
	
	/// <summary>
	/// Slash00 and Slash01 under Pl3 are separate from Pl2's Slash00. The prefix is part of each
	/// reported name, so all three are distinct.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl3ExcSlash00")]
	public class EeL_Btl_3D_Pl3ExcSlash00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl3ExcSlash00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl3ExcSlash00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl3ExcSlash01")]
	public class EeL_Btl_3D_Pl3ExcSlash01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl3ExcSlash01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl3ExcSlash01";
		}
		
	}
	
	/// <summary>
	/// "2D" sits inside the class name. The returned string and the menu label contain it in the
	/// same place.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl4Exc2DHeartAtk00")]
	public class EeL_Btl_3D_Pl4Exc2DHeartAtk00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl4Exc2DHeartAtk00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl4Exc2DHeartAtk00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl4Exc2DHeartAtk01")]
	public class EeL_Btl_3D_Pl4Exc2DHeartAtk01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl4Exc2DHeartAtk01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl4Exc2DHeartAtk01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl4Exc2DNote00")]
	public class EeL_Btl_3D_Pl4Exc2DNote00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl4Exc2DNote00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl4Exc2DNote00";
		}
		
	}
	
	/// <summary>
	/// Numbered 01 rather than 00, unlike the EnvironLight classes for Pl1 and Pl3. The returned
	/// string uses 01 too.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl4ExcEnvironLight01")]
	public class EeL_Btl_3D_Pl4ExcEnvironLight01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl4ExcEnvironLight01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl4ExcEnvironLight01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl4ExcGuitarLight00")]
	public class EeL_Btl_3D_Pl4ExcGuitarLight00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl4ExcGuitarLight00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl4ExcGuitarLight00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl4ExcNote00")]
	public class EeL_Btl_3D_Pl4ExcNote00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl4ExcNote00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl4ExcNote00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl4ExcNote01")]
	public class EeL_Btl_3D_Pl4ExcNote01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl4ExcNote01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl4ExcNote01";
		}
		
	}
	
	/// <summary>
	/// Four PicLight classes, numbered 00 to 03.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl4ExcPicLight00")]
	public class EeL_Btl_3D_Pl4ExcPicLight00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl4ExcPicLight00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl4ExcPicLight00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl4ExcPicLight01")]
	public class EeL_Btl_3D_Pl4ExcPicLight01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl4ExcPicLight01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl4ExcPicLight01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl4ExcPicLight02")]
	public class EeL_Btl_3D_Pl4ExcPicLight02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl4ExcPicLight02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl4ExcPicLight02";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl4ExcPicLight03")]
	public class EeL_Btl_3D_Pl4ExcPicLight03 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl4ExcPicLight03()
		{
		}
		
		public override string GetName()
		{
			// Ends the PicLight run. Its value differs from the three before it only in the final
			// digit.
			return "EeL_Btl_3D_Pl4ExcPicLight03";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_Pl4ExcSwordLight00")]
	public class EeL_Btl_3D_Pl4ExcSwordLight00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Pl4ExcSwordLight00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Pl4ExcSwordLight00";
		}
		
	}
	
	/// <summary>
	/// Regeneration has no player prefix and no number. It reports exactly
	/// "EeL_Btl_3D_Regeneration".
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_Regeneration")]
	public class EeL_Btl_3D_Regeneration : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_Regeneration()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_Regeneration";
		}
		
	}
	
	/// <summary>
	/// Starts the SkillAttackS series. Most carry an _02 suffix, but number 03 has both an _01 and
	/// an _02 class.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillAttackS01_02")]
	public class EeL_Btl_3D_SkillAttackS01_02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillAttackS01_02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillAttackS01_02";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillAttackS02_02")]
	public class EeL_Btl_3D_SkillAttackS02_02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillAttackS02_02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillAttackS02_02";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillAttackS03_01")]
	public class EeL_Btl_3D_SkillAttackS03_01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillAttackS03_01()
		{
		}
		
		/// <summary>
		/// Returns the 03_01 variant. The next class reports 03_02, so the two differ only in the
		/// final digit.
		/// </summary>
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillAttackS03_01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillAttackS03_02")]
	public class EeL_Btl_3D_SkillAttackS03_02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillAttackS03_02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillAttackS03_02";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillAttackS04_02")]
	public class EeL_Btl_3D_SkillAttackS04_02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillAttackS04_02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillAttackS04_02";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillAttackS05_02")]
	public class EeL_Btl_3D_SkillAttackS05_02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillAttackS05_02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillAttackS05_02";
		}
		
	}
	
	/// <summary>
	/// The SkillAttackSStart numbering matches the SkillAttackS classes exactly: 01_02, 02_02,
	/// 03_01, 03_02, 04_02 and 05_02.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillAttackSStart01_02")]
	public class EeL_Btl_3D_SkillAttackSStart01_02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillAttackSStart01_02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillAttackSStart01_02";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillAttackSStart02_02")]
	public class EeL_Btl_3D_SkillAttackSStart02_02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillAttackSStart02_02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillAttackSStart02_02";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillAttackSStart03_01")]
	public class EeL_Btl_3D_SkillAttackSStart03_01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillAttackSStart03_01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillAttackSStart03_01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillAttackSStart03_02")]
	public class EeL_Btl_3D_SkillAttackSStart03_02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillAttackSStart03_02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillAttackSStart03_02";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillAttackSStart04_02")]
	public class EeL_Btl_3D_SkillAttackSStart04_02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillAttackSStart04_02()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillAttackSStart04_02";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillAttackSStart05_02")]
	public class EeL_Btl_3D_SkillAttackSStart05_02 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillAttackSStart05_02()
		{
		}
		
		public override string GetName()
		{
			// The last of the SStart series. As everywhere else, the hand-typed literal must be
			// changed whenever the class is renamed.
			return "EeL_Btl_3D_SkillAttackSStart05_02";
		}
		
	}
	
	/// <summary>
	/// SkillBuff00 comes with _00 and _01 suffixes, and SkillBuff01 only with _01. Each of these is
	/// a separate component type.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillBuff00_00")]
	public class EeL_Btl_3D_SkillBuff00_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillBuff00_00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillBuff00_00";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillBuff00_01")]
	public class EeL_Btl_3D_SkillBuff00_01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillBuff00_01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillBuff00_01";
		}
		
	}
	
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillBuff01_01")]
	public class EeL_Btl_3D_SkillBuff01_01 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillBuff01_01()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillBuff01_01";
		}
		
	}
	
	/// <summary>
	/// The last class in the namespace block. It follows the same attribute, empty constructor and
	/// literal-returning GetName pattern as all eighty classes.
	/// </summary>
	[AddComponentMenu("EeL/EeL_Btl_3D_SkillBuffStart00_00")]
	public class EeL_Btl_3D_SkillBuffStart00_00 : weltador.zenderiaFXBinary
	{
		public EeL_Btl_3D_SkillBuffStart00_00()
		{
		}
		
		public override string GetName()
		{
			return "EeL_Btl_3D_SkillBuffStart00_00";
		}
		
	}
	
}
