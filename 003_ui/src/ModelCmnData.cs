/*
 * Stores a model's serialized name and an action tag; only the tag can change at runtime, through
 * SetActionTag.
 */
using UnityEngine;

public class ModelCmnData : MonoBehaviour
{
	[SerializeField]
	private string m_model_name = string.Empty;

	[SerializeField]
	private string m_action_tag = string.Empty;

	public string model_name
	{
		get
		{
			return this.m_model_name;
		}
	}

	public string action_tag
	{
		get
		{
			return this.m_action_tag;
		}
	}

	public void SetActionTag(string tag)
	{
		this.m_action_tag = tag;
	}
}
