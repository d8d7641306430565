/*
 * Back button that asks the TeamSlPl scene, when present, to return.
 */
using UnityEngine;

public class TeamSlPlBackBtn : UI_InOutObject
{
	private void onClickBack()
	{

		if( TSceneBaseBehaviourSingleton<TeamSlPl>.Instance != null )
		{
            TSceneBaseBehaviourSingleton<TeamSlPl>.Instance.onReturn();
		}
	}

}
