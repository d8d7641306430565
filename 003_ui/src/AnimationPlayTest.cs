/*
 * Debug viewer that gathers every Animation component under this object and every clip state name
 * they hold. It draws three buttons: the middle one plays the current name, and PREV and NEXT step
 * through the list with wraparound. Playing a name starts it on the components that have that clip
 * and stops the rest.
 */
using UnityEngine;
using System.Collections.Generic;


public class AnimationPlayTest : INSMonoBehaviour 
{
	string now_anim;
	List<Animation> script_list = new List<Animation>();

	List<string> animation_list = new List<string>();
	public bool update_list = true;
	void Start () 
	{}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateList();
	}
	void UpdateList()
	{
		// While update_list is true this runs every frame and only appends new components and
		// names, so the list keeps discovery order and the first name found becomes the initial
		// selection.
		if(update_list == false)
		{
			return;
		}
		Animation[] animations = gameObject.GetComponentsInChildren<Animation>();
		foreach(Animation animation in animations)
		{			
			//初登場の中身を登録
			if(false == script_list.Contains(animation))
			{
				script_list.Add(animation);
			}

			//アニメーションの中身を登録
			foreach (AnimationState state in animation) 
			{
				if(false == animation_list.Contains(state.name))
				{
					animation_list.Add(state.name);
					update_list = true;
				}
			}
		}
		
		//初期アニメーション
		if(now_anim == null && animation_list.Count > 0)
		{
			now_anim = animation_list[0];
			Debug.Log("UpdateList " + now_anim);
		}
		
	}
	void PlayAnim(string name)
	{
		if(false == string.IsNullOrEmpty(name))
		{
			foreach(Animation script in script_list)
			{
				// Components lacking the clip are stopped, so only the matching ones play.
				if(script.GetClip(name) == null)
				{
					script.Stop();
				}
				else
				{
					script.Play(name);
				}
			}
		}
	}

	void ChangePrevAnim()
	{
		now_anim = GetPrevAnim();
	}

	void ChangeNextAnim()
	{
		now_anim = GetNextAnim();
	}

	string GetPrevAnim()
	{
		if(animation_list.Count > 0)
		{
			//存在する
			if(string.IsNullOrEmpty(now_anim) == false
			   && animation_list.Contains(now_anim) == true
			   )
			{
				// Example with [a, b, c]: from a this returns c, and from b it returns a. An empty
				// or unknown current name gives the first entry, and only an empty list gives
				// null.
				if(animation_list[0].CompareTo(now_anim) == 0)
				{
					return animation_list[animation_list.Count-1];
				}

				for(int ii = 1; ii < animation_list.Count; ++ii)
				{
					if(animation_list[ii].CompareTo(now_anim) == 0)
					{
						return animation_list[ii-1];
					}
				}
			}
			return animation_list[0];
		}
		return null;
	}

	string GetNextAnim()
	{
		if(animation_list.Count > 0)
		{
			//存在する
			if(string.IsNullOrEmpty(now_anim) == false
			   && animation_list.Contains(now_anim) == true
			   )
			{
				// From the last name this wraps to the first, so c goes to a; with a single name
				// both this branch and the fallback return that name.
				if(animation_list.Count > 1 &&
				   animation_list[animation_list.Count-1].CompareTo(now_anim) == 0)
				{
					return animation_list[0];
				}
				for(int ii = 0; ii < animation_list.Count - 1; ++ii)
				{
					if(animation_list[ii].CompareTo(now_anim) == 0)
					{
						return animation_list[ii+1];
					}
				}
			}
			return animation_list[0];
		}
		return null;
	}

	void OnGUI()
	{
		if(now_anim == null)
		{
			return;
		}
		// The buttons sit at the top of the screen: the play button is 30% of the width and 10% of
		// the height, with 100 px PREV and NEXT buttons on either side.
		Vector2 center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		Vector2 scale = new Vector2(Screen.width * 0.3f, Screen.height * 0.1f);

		Rect rect = new Rect(center.x - scale.x * 0.5f, 10, scale.x, scale.y);
		if(GUI.Button(rect, now_anim))
		{
			PlayAnim(now_anim);
		}
		rect = new Rect(center.x - scale.x - 50, 10, 100, scale.y);
		if(GUI.Button(rect, "PREV"))
		{
			ChangePrevAnim();
		}
		rect = new Rect(center.x + scale.x - 50, 10, 100, scale.y);
		if(GUI.Button(rect, "NEXT"))
		{
			ChangeNextAnim();
		}
		
	}
}
