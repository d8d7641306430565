/*
 * Holds serialized attachment settings, one comma-separated line per attached model, and turns
 * each line into an Info object in Awake. attach_list stays null until Awake has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModelAttachData : MonoBehaviour
{
	public class Info
	{
		public string model_name;

		public string attach_name;

		public bool is_active;

		public bool explore_active;

		/// <summary>
		/// Fields are model name, attach node, active flag and explore flag; only 1 counts as true,
		/// and int.Parse throws on text that is not a number. Empty fields are dropped, so later
		/// values shift left. With fewer than four fields, explore_active copies is_active, so
		/// "a,b,1" sets both flags true.
		/// </summary>
		public Info(string settings_data)
		{
			string value = ",";
			string[] array = settings_data.Replace("\r", string.Empty).Split(value.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			int i = 0;
			int num = array.Length;
			while (i < num)
			{
				switch (i)
				{
				case 0:
					this.model_name = array[i];
					break;
				case 1:
					this.attach_name = array[i];
					break;
				case 2:
					this.is_active = (int.Parse(array[i]) == 1);
					break;
				case 3:
					this.explore_active = (int.Parse(array[i]) == 1);
					break;
				}
				i++;
			}
			if (array.Length < 4)
			{
				this.explore_active = this.is_active;
			}
		}
	}

	[SerializeField]
	private string m_load_path = string.Empty;

	[SerializeField]
	private List<string> m_setings_list = new List<string>();

	public string load_path
	{
		get
		{
			return this.m_load_path;
		}
	}

	public List<ModelAttachData.Info> attach_list { get; private set; }

	private void Awake()
	{
		this.attach_list = new List<ModelAttachData.Info>();
		using (List<string>.Enumerator enumerator = this.m_setings_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string current = enumerator.Current;
				this.attach_list.Add(new ModelAttachData.Info(current));
			}
		}
	}
}
