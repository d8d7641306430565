/*
 * Loads the Profile scene alongside this one and opens it for the chosen user once
 * PvPRankContainer has initialized. Back notifications are forwarded to Profile.onClickBack.
 */
using UnityEngine;
using ui;

namespace profile {
public class ProfileBG : SceneBaseBehaviour
{
	protected override void registAddScenes()
	{
		base.registAddScenes();
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("Profile", true));
	}
	
	protected override void Start()
	{
		base.Start();
		
		TSingleton<PvPRankContainer>.Instance.initialize((res_ex) => {
			proto.UserInfo user_info = TSingleton<GameMgr>.getInstance.user_info;
			int		prev_scene_id = TSingleton<scene.SimpleSceneMgr>.Instance.now_page_id;

			Profile.USER    user_type;
			int				user_id;
            // A page id of 0 opens the player's own profile with their user id. Any other page id
            // opens Others_SearchMenu, and that page id itself is passed as the user id.
            switch (prev_scene_id)
            {
                case 0:
                    user_type = Profile.USER.Player;
                    user_id = user_info.userid;
                    break;
                default:
                    user_type = Profile.USER.Others_SearchMenu;
                    user_id = prev_scene_id;
                    break;
            }

			TSceneBaseBehaviourSingleton<Profile>.Instance.Open(user_type, user_id);
		});
	}

	public override void notifyBack()
	{
		TSceneBaseBehaviourSingleton<Profile>.Instance.onClickBack();
	}
}
}
