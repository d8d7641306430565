/*
 * Keeps up to ten attached models (weapons) in slots chosen from each model's name, hangs them on
 * a named node of the character, and lets callers show, hide or animate them. AddAttach resolves
 * the slot, stores the model, reparents it through SetAttach and then sets its active state.
 * ChangeActive and ChangeAnimation find the slot again from a name, so a model must keep its slot
 * tag in its name. Slots hold references only: ReleaseAttach clears a slot without destroying the
 * object.
 */
using System;
using UnityEngine;

public class AttachControl : MonoBehaviour
{
	public enum ATTACH_TYPE
	{
		weapon00,
		weapon01,
		weapon02,
		weapon03,
		weapon04,
		weapon05,
		weapon06,
		weapon07,
		weapon08,
		weapon09,
		none
	}

	/// <summary>
	/// One entry per ATTACH_TYPE from weapon00 to weapon09, indexed by the enum's integer value.
	/// </summary>
	private GameObject[] m_attachList = new GameObject[10];

	public AttachControl()
	{
	}

	public bool AddAttach(string attach_name, GameObject model, bool is_active = true)
	{
		if (model == null)
		{
			return false;
		}
		// The slot comes from the model's own name; attach_name only names the node the model
		// hangs on.
		AttachControl.ATTACH_TYPE attach_type = this.ConvertName2Type(model.name);
		if (attach_type == AttachControl.ATTACH_TYPE.none)
		{
			return false;
		}
		this.m_attachList[(int)attach_type] = model;
		if (!this.SetAttach(ref model, attach_name))
		{
			UnityEngine.Object.Destroy(model);
			return false;
		}
		this.ChangeActive(model.name, is_active);
		return true;
	}

	public void ReleaseAttach(AttachControl.ATTACH_TYPE attach_type)
	{
		if ((int)attach_type < 10)
		{
			this.m_attachList[(int)attach_type] = null;
		}
	}

	public GameObject GetAttach(AttachControl.ATTACH_TYPE attach_type)
	{
		if (this.m_attachList != null && (int)attach_type < 10)
		{
			return this.m_attachList[(int)attach_type];
		}
		return null;
	}

	public bool ChangeActive(string attach_name, bool is_active)
	{
		AttachControl.ATTACH_TYPE attach_type = this.ConvertName2Type(attach_name);
		if (attach_type == AttachControl.ATTACH_TYPE.none)
		{
			return false;
		}
		GameObject attach = this.GetAttach(attach_type);
		if (attach != null)
		{
			// The legacy animation is stopped only when an attachment that is currently active is
			// being hidden.
			if (is_active != attach.activeSelf && attach.animation != null && !is_active)
			{
				attach.animation.Stop();
			}
			attach.SetActive(is_active);
		}
		return true;
	}

	public bool ChangeAnimation(string attach_name, string anim_name)
	{
		if (string.IsNullOrEmpty(anim_name))
		{
			return false;
		}
		AttachControl.ATTACH_TYPE attach_type = this.ConvertName2Type(attach_name);
		if (attach_type == AttachControl.ATTACH_TYPE.none)
		{
			return false;
		}
		GameObject attach = this.GetAttach(attach_type);
		if (attach != null && attach.animation != null && attach.animation.GetClip(anim_name) != null)
		{
			attach.animation.Play(anim_name);
		}
		return true;
	}

	/// <summary>
	/// Reparents the model under a node from the node list of the first ModelDraw in this object's
	/// children; if that node is missing, it uses this transform instead.
	/// </summary>
	private bool SetAttach(ref GameObject model, string attach_name)
	{
		ModelDraw componentInChildren = base.transform.GetComponentInChildren<ModelDraw>();
		ModelNodeList modelNodeList = (!(componentInChildren != null)) ? null : componentInChildren.model_nodelist;
		if (modelNodeList == null)
		{
			return false;
		}
		Transform nodeTransform = modelNodeList.GetNodeTransform(attach_name);
		if (nodeTransform == null)
		{
			nodeTransform = base.transform;
		}
		// Setting transform.parent keeps the world transform and rewrites local scale, so the
		// original local scale is saved and restored after the model is snapped to the node's
		// origin.
		Vector3 localScale = model.transform.localScale;
		model.transform.parent = nodeTransform;
		model.transform.localPosition = Vector3.zero;
		model.transform.localRotation = Quaternion.identity;
		model.transform.localScale = localScale;
		return true;
	}

	/// <summary>
	/// Checks weapon00 through weapon09 in order and returns the first whose text appears in the
	/// name, so "mdl_weapon03" gives weapon03. A null, empty or unmatched name falls through to
	/// weapon00.
	/// </summary>
	private AttachControl.ATTACH_TYPE ConvertName2Type(string name)
	{
		if (!string.IsNullOrEmpty(name))
		{
			for (int i = 0; i < 10; i++)
			{
				AttachControl.ATTACH_TYPE attach_TYPE = (AttachControl.ATTACH_TYPE)i;
				if (name.Contains(attach_TYPE.ToString()))
				{
					return attach_TYPE;
				}
			}
		}
		return AttachControl.ATTACH_TYPE.weapon00;
	}
}
