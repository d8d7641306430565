/*
 * Adds story commands and skip handling to the script interpreter. isWait drops any pending wait
 * while the skip button reports skipping. execFunctionCommand returns -1 on a missing parameter or
 * failed step, 1 once a story command ran, and passes unknown names to the base.
 */
using UnityEngine;
using System;

public class StoryScriptor : Scriptor {

	public StoryScriptor()
	{
	}

	public override bool isWait()
	{
		if(TMonoBehaviourSingleton<ui.story.StorySkipBtn>.Instance != null && TMonoBehaviourSingleton<ui.story.StorySkipBtn>.Instance.is_skip){
			m_wait_time = 0;
		}
		return base.isWait();
	}

	protected override int execFunctionCommand(string cmd)
	{
		if(cmd.CompareTo("AllChrCmd") == 0){
			string chr_cmd = m_script.popString(string.Empty);
			if(chr_cmd.Length <= 0){
				return -1;
			}
			// Each image reads its parameters from this saved position, restored after every run,
			// so all images get the same arguments.
			int param_pos = m_script.param_pos;
			for(int i = 0; i < m_value_list.Count; i++)
			{
				ScriptorVariableCharacterImage chr_img = m_value_list[i].val as ScriptorVariableCharacterImage;
				if(chr_img == null){ continue; }
				// A failure stops the loop, so later images are not run.
				if(chr_img.execCommand(this, chr_cmd) == false){
					return -1;
				}
				m_script.setParamPos(param_pos);
			}
		}
		else if(cmd.CompareTo("StoryChangePart") == 0){
			ScriptorVariableNumber num = popScriptValue<ScriptorVariableNumber>();
			if(num == null){
				return -1;
			}
			StoryMgr mgr = TSingleton<StoryMgr>.getInstance;
			mgr.part_id = num.getInt();
			mgr.changeStoryScript();
		}
		else if(cmd.CompareTo("StoryBattle") == 0)
		{
			ScriptorVariableNumber num = popScriptValue<ScriptorVariableNumber>();
			if(num == null){
				return -1;
			}
			StoryMgr mgr = TSingleton<StoryMgr>.getInstance;
			mgr.startStoryBattle(num.getInt());
		}
		else if(cmd.CompareTo("StoryEnd") == 0)
		{
			StoryMgr mgr = TSingleton<StoryMgr>.getInstance;
			mgr.endStoryScript();
		}
		else{
			return base.execFunctionCommand(cmd);
		}
		return 1;
	}
}
