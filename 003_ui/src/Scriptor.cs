/*
 * Extends the base script interpreter with game-side commands for screen touch objects, battle UI
 * panels, fades and filters, input holes and walls, touch-region waits, sound playback, time
 * scales and movie players, plus a message-window variable type. execFunctionCommand and
 * execValueCommand first give the base class the command and only try their own names when it
 * returns 0. The Touch command stores a rectangle in m_touch_area and raises m_wait_touch, which
 * isWait then checks each call until a click lands inside it. Sounds started by script are kept in
 * two lists so clearSound can release them together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲーム用スクリプター
/// </summary>
public class Scriptor : ScriptorBase
{
	/// <summary>
	/// Set by the Touch command and cleared in isWait once a click falls inside m_touch_area, or by
	/// clear.
	/// </summary>
	protected bool m_wait_touch = false;
	/// <summary>
	/// Handles from the SE and Jingle commands, held so clearSound can release them.
	/// </summary>
	protected List<SoundData2D> m_se_list = new List<SoundData2D>();
	/// <summary>
	/// Handles from the Voice and ArthurVoice commands, released together with the SE list in
	/// clearSound.
	/// </summary>
	protected List<SoundData2D> m_voice_list = new List<SoundData2D>();
	/// <summary>
	/// Touch rectangle as x = left, y = top, z = right, w = bottom; w is below y, so w is the
	/// smaller value.
	/// </summary>
	protected Vector4 m_touch_area = Vector4.zero;

	/**	コンストラクタ	*/
	public Scriptor()
	{
	}

	/**	クリア	*/
	public override void clear()
	{
		// The base state is reset first, then the touch wait, so a cleared scriptor never stays
		// blocked on an old touch region.
		base.clear();
		m_wait_touch = false;
		m_touch_area = Vector4.zero;
	}

	/**	音をクリア	*/
	public void clearSound()
	{
		// Each handle is released before it leaves the list, taking the front entry until the list
		// is empty; SE handles go before voice handles.
		while( 0 < m_se_list.Count )
		{
			m_se_list[0].release();
			m_se_list.RemoveAt(0);
		}
		while( 0 < m_voice_list.Count )
		{
			m_voice_list[0].release();
			m_voice_list.RemoveAt(0);
		}
	}

	/**	待ち判定	*/
	public override bool isWait()
	{
		// Any base wait takes priority, and the touch region is not tested while the base is
		// waiting.
		if( base.isWait() )
		{
			return true;
		}

		if( m_wait_touch )
		{
			// Only a click is tested; position 0 is read just when one occurred.
			if( TSingleton<InputMgr>.getInstance.isClick() )
			{
				Vector3 pos = TSingleton<InputMgr>.getInstance.getPos(0);
				// Example: area x=15, y=-20, z=115, w=-70 accepts a click at (50, -40) since
				// 15<=50<=115 and -20>=-40>=-70; a click at (50, -10) is above the top and
				// ignored.
				if( m_touch_area.x <= pos.x && pos.x <= m_touch_area.z && m_touch_area.y >= pos.y && pos.y >= m_touch_area.w )
				{
					m_wait_touch = false;
				}
			}
			// Still returns true on the call that clears the flag, so the script resumes on the
			// next check rather than this one.
			return true;
		}

		return false;
	}

	/**	指定したスクリプトから型に該当する変数を生成する	*/
	protected override bool createScriptValue( Type type )
	{
		//引き数の終わり
		if( m_script.isParamEnd() )
		{
			// With no argument left, nothing is created and the caller gets false before the base
			// is tried.
			return false;
		}

		// 基本システムによる処理
		if( base.createScriptValue(type) )
		{
			return true;
		}

		// ゲーム側で定義した変数を生成する
		ScriptorVariableBase value = null;
		// ScriptorVariableMsgWindow is the only type added here; any other type the base rejects
		// ends in false.
		if( type == typeof(ScriptorVariableMsgWindow) )
		{
			value = new ScriptorVariableMsgWindow();
		}

		if( value == null )
		{
			return false;
		}
		else // この先共通処理
		{
			// The first string argument is the variable name the new value is stored under; a
			// failed store aborts before any command runs.
			if( !setValue( m_script.popString(string.Empty),value ) )
			{
				return false;
			}

			// An optional second string is run as a command on the new variable with this scriptor
			// as context; its failure makes the whole creation fail.
			if( !m_script.isParamEnd() )
			{
				if( !value.execCommand( this, m_script.popString(string.Empty) ) )
				{
					return false;
				}
			}
		}

		return true;
	}


	/**	コマンド実行	*/
	protected override int execFunctionCommand( string cmd )
	{
		// A nonzero base result is passed through unchanged, so a base command of the same name
		// overrides the ones below.
		int ret = base.execFunctionCommand(cmd);
		if( ret != 0 )
		{
			return ret;
		}

		// 基本コマンド
		if ( cmd.CompareTo("TouchScreen") == 0 )
		{
			string name = m_script.popString(string.Empty);
			if( name == null )
			{
				return -1;
			}


			// The optional string picks the object name to create; without it "Cmn_TouchScreen" is
			// used. Both branches attach under the RB anchor.
			ScriptorVariableString capture_folder_name = popScriptValue<ScriptorVariableString>();
			if( capture_folder_name == null )
			{
				create2DObject(
					"Cmn_TouchScreen",
					Global.getAnchor( Global.ANCHOR.RB ).transform,
					(obj) => {
						// onCreateObject runs even when creation yields null; the named variable
						// is only assigned when an object exists.
						onCreateObject();
						if (obj == null) {
							return;
						}
						setValue( name, new ScriptorVariableTouchScreen( obj ,true ) );
					});
			}
			else
			{
				create2DObject(
					capture_folder_name.getString(),
					Global.getAnchor( Global.ANCHOR.RB ).transform,
					(obj) => {
						onCreateObject();
						if (obj == null) {
							return;
						}
						setValue( name, new ScriptorVariableTouchScreen( obj ,true ) );
 					});
			}

			// Returns 2, as Touch does, while the other handled commands here return 1.
			return 2;
		}
		else if( cmd.CompareTo("ArthurPanel") == 0 ) {
			// Without the panel set singleton the command fails before its argument is popped.
			if (TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance == null) {
				return -1;
			}
			string arg = m_script.popString(string.Empty);
			switch (arg)
			{
			case "In": {
				// "In" and "Out" call inout on every panel in the set; any other argument falls
				// through to -1.
				for (int ii = 0; ii < TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.arthurpanels.Length; ii++) {
					ui.battle.ArthurPanelBase arthurpanel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.arthurpanels[ii];
					arthurpanel.inout(true);
				}
				return 1;
			}
			case "Out": {
				for (int ii = 0; ii < TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.arthurpanels.Length; ii++) {
					ui.battle.ArthurPanelBase arthurpanel = TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.arthurpanels[ii];
					arthurpanel.inout(false);
				}
				return 1;
			}
			}
			return -1;
		}
		else if( cmd.CompareTo("GetItem") == 0 ) {
			// Same pattern as ArthurPanel: missing singleton or unknown argument gives -1; In, Out
			// and Update each make one call on the set.
			if (TMonoBehaviourSingleton<ui.battle.GetItemSet>.Instance == null) {
				return -1;
			}
			string arg = m_script.popString(string.Empty);
			switch (arg)
			{
			case "In": {
				TMonoBehaviourSingleton<ui.battle.GetItemSet>.Instance.uiInOut(true);
				return 1;
			}
			case "Out": {
				TMonoBehaviourSingleton<ui.battle.GetItemSet>.Instance.uiInOut(false);
				return 1;
			}
			case "Update": {
				TMonoBehaviourSingleton<ui.battle.GetItemSet>.Instance.update(true);
				return 1;
			}
			}
			return -1;
		}
		else if( cmd.CompareTo("Fade") == 0 )
		{
			// Start and end colours are required; time and hold layer are optional.
			ScriptorVariableVector4 start_vec = popScriptValue<ScriptorVariableVector4>();
			ScriptorVariableVector4 end_vec = popScriptValue<ScriptorVariableVector4>();
			if( start_vec == null || end_vec == null )
			{
				return -1;
			}

			ScriptorVariableNumber time = popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableString hold = popScriptValue<ScriptorVariableString>();

			// Components are given as 0 to 255 and scaled to 0 to 1; (255, 128, 0, 255) becomes
			// about (1, 0.502, 0, 1).
			Color start = start_vec.getVector() / 255.0f;
			Color end = end_vec.getVector() / 255.0f;
			float time_f = ( time == null ? 0.5f : time.getFloat() );
			// Layer defaults to FADE when absent; the same name is also passed as parseEnum's
			// fallback.
			Global.LAYER hold_layer = (Global.LAYER)Global.parseEnum( typeof(Global.LAYER), ( hold == null ? "FADE" : hold.getString() ), "FADE" );

			TSingleton<ScreenEffectMgr>.getInstance.fade( start, end, time_f, hold_layer, false, true );

			return 1;
		}
		else if( cmd.CompareTo("Filter") == 0 )
		{
			ScriptorVariableVector4 color_vec = popScriptValue<ScriptorVariableVector4>();
			if( color_vec == null )
			{
				return -1;
			}

			ScriptorVariableString layer = popScriptValue<ScriptorVariableString>();

			Color color = color_vec.getVector() / 255.0f;
			Global.LAYER layer_e = (Global.LAYER)Global.parseEnum( typeof(Global.LAYER), ( layer == null ? "FADE" : layer.getString() ), "FADE" );

			TSingleton<ScreenEffectMgr>.getInstance.filterOn( color, layer_e );

			return 1;
		}
		else if( cmd.CompareTo("FilterOff") == 0 )
		{
			ScriptorVariableVector4 color_vec = popScriptValue<ScriptorVariableVector4>();
			if( color_vec == null )
			{
				return -1;
			}

			ScriptorVariableString layer = popScriptValue<ScriptorVariableString>();
			ScriptorVariableNumber add = popScriptValue<ScriptorVariableNumber>();

			Color color = color_vec.getVector() / 255.0f;
			Global.LAYER layer_e = (Global.LAYER)Global.parseEnum( typeof(Global.LAYER), ( layer == null ? "FADE" : layer.getString() ), "FADE" );
			// The add flag is false unless a number argument is present and reads true.
			bool add_b = ( add != null && add.getBool() );

			TSingleton<ScreenEffectMgr>.getInstance.filterOff( color, layer_e, add_b );

			return 1;
		}
		else if( cmd.CompareTo("Hole") == 0 )
		{
			ScriptorVariableVector4 color_vec = popScriptValue<ScriptorVariableVector4>();
			if( color_vec == null )
			{
				return -1;
			}

			ScriptorVariableString anchor = popScriptValue<ScriptorVariableString>();
			ScriptorVariableVector2 size = popScriptValue<ScriptorVariableVector2>();
			ScriptorVariableVector2 pos = popScriptValue<ScriptorVariableVector2>();

			Color color = color_vec.getVector() / 255.0f;
			// Defaults: anchor LT, size the full UI screen, position zero.
			Global.ANCHOR anchor_e = (Global.ANCHOR)Global.parseEnum( typeof(Global.ANCHOR), ( anchor == null ? "LT" : anchor.getString() ),"LT");
			Vector2 size_v = ( size == null ? new Vector2( Global.UISCREEN_W, Global.UISCREEN_H) : size.getVector() );
			Vector2 pos_v = ( pos == null ? Vector2.zero : pos.getVector() );

			TSingleton<ScreenEffectMgr>.getInstance.hole( anchor_e, color, size_v, pos_v);
			return 1;
		}
		else if( cmd.CompareTo("ClearHole") == 0 )
		{
			TSingleton<ScreenEffectMgr>.getInstance.clearHole();
			return 1;
		}
		else if( cmd.CompareTo("Wall") == 0 )
		{
			ScriptorVariableVector2 size = popScriptValue<ScriptorVariableVector2>();
			ScriptorVariableVector2 pos = popScriptValue<ScriptorVariableVector2>();

			// Same size and position defaults as Hole, without colour or anchor.
			Vector2 size_v = ( size == null ? new Vector2( Global.UISCREEN_W, Global.UISCREEN_H ) : size.getVector() );
			Vector2 pos_v = ( pos == null ? Vector2.zero : pos.getVector() );

			TSingleton<ScreenEffectMgr>.getInstance.wall( size_v, pos_v );

			return 1;
		}
		else if( cmd.CompareTo("ClearWall") == 0 )
		{
			TSingleton<ScreenEffectMgr>.getInstance.clearWall();
			return 1;
		}
		else if( cmd.CompareTo("Touch") == 0 )
		{
			ScriptorVariableString anchor = popScriptValue<ScriptorVariableString>();
			ScriptorVariableVector2 size = popScriptValue<ScriptorVariableVector2>();
			ScriptorVariableVector2 pos = popScriptValue<ScriptorVariableVector2>();

			Global.ANCHOR anchor_e = (Global.ANCHOR)Global.parseEnum( typeof(Global.ANCHOR), ( anchor == null ? "LT" : anchor.getString() ), "LT" );
			Vector2 size_v = ( size == null ? new Vector2( Global.UISCREEN_W,Global.UISCREEN_H ) : size.getVector() );
			Vector2 pos_v = ( pos == null ? Vector2.zero : pos.getVector() );

			// A zero size is rejected before any touch state changes, so an empty request cannot
			// start a wait.
			if( size_v == Vector2.zero )
			{
				return -1;
			}

			GameObject tmpAnchor = Global.getAnchor( anchor_e );
			// The chosen anchor's world position is converted into LT-anchored 2D coordinates so
			// all regions share one origin.
			Vector3 fixedPos = Global.convPos3DToRoot2DAnchor( tmpAnchor.transform.position, Global.ANCHOR.LT );

			// Example: fixedPos (10, -20), pos (5, 0), size (100, 50) gives x=15, y=-20, z=115,
			// w=-70; height is subtracted because the area extends downward from y.
			m_touch_area.x = fixedPos.x + pos_v.x;
			m_touch_area.y = fixedPos.y + pos_v.y;
			m_touch_area.z = m_touch_area.x + size_v.x;
			m_touch_area.w = m_touch_area.y + (-size_v.y);

			m_wait_touch = true;

			return 2;
		}
		else if( cmd.CompareTo("BGM") == 0 )
		{
			ScriptorVariableNumber kind = popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber fade = popScriptValue<ScriptorVariableNumber>();

			if( kind == null )
			{
				return -1;
			}

			int kind_i = kind.getInt();
			// Fade time defaults to 2.0 when not given; a false result from changeBGM makes the
			// command fail.
			float fade_f = ( fade == null ? 2.0f : fade.getFloat() );

			if( !Sound.changeBGM( kind_i,fade_f ) )
			{
				return -1;
			}

			return 1;
		}
		else if( cmd.CompareTo("SE") == 0 )
		{
			ScriptorVariableNumber kind = popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber volume = popScriptValue<ScriptorVariableNumber>();

			if( kind == null )
			{
				return -1;
			}

			int kind_i = kind.getInt();
			float volume_f = ( volume == null ? 1.0f : volume.getFloat() );

			// A null handle fails the command; otherwise it is kept for clearSound.
			SoundData2D se = Sound.onShotSE( kind_i,volume_f );
			if( se == null )
			{
				return -1;
			}

			m_se_list.Add( se );

			return 1;
		}
		else if( cmd.CompareTo("Voice") == 0 )
		{

			ScriptorVariableNumber kind = popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber volume = popScriptValue<ScriptorVariableNumber>();

			if( kind == null )
			{
				return -1;
			}

			int kind_i = kind.getInt();
			float volume_f = ( volume == null ? 1.0f : volume.getFloat() );

			SoundData2D voice = Sound.onShotVoice( kind_i,volume_f );
			if( voice == null )
			{
				return -1;
			}

			m_voice_list.Add( voice );

			return 1;
		}
		else if( cmd.CompareTo("ArthurVoice") == 0 )
		{

			ScriptorVariableString scene = popScriptValue<ScriptorVariableString>();
			ScriptorVariableNumber arthurType = popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber volume = popScriptValue<ScriptorVariableNumber>();

			string scene_s = ( scene == null ? "" : scene.getString() );
			// Every argument is optional; a missing type becomes enum value 0 and volume defaults
			// to 1.0.
			ARTHUR_TYPE arthurType_e = (ARTHUR_TYPE)( arthurType == null ? 0 : arthurType.getInt() );
			float volume_f = ( volume == null ? 1.0f : volume.getFloat() );

			SoundData2D voice = Sound.onShotArthurVoice( scene_s, arthurType_e,0, volume_f );
			if( voice == null )
			{
				return -1;
			}

			m_voice_list.Add( voice );

			return 1;
		}
		else if( cmd.CompareTo("Jingle") == 0 )
		{
			ScriptorVariableNumber kind = popScriptValue<ScriptorVariableNumber>();
			ScriptorVariableNumber volume = popScriptValue<ScriptorVariableNumber>();

			if( kind == null )
			{
				return -1;
			}

			int kind_i = kind.getInt();
			float volume_f = ( volume == null ? 1.0f : volume.getFloat() );

			// Jingle handles share the SE list, so clearSound releases them with the effects.
			SoundData2D se = Sound.onShotJingle( kind_i,volume_f );
			if( se == null )
			{
				return -1;
			}

			m_se_list.Add( se );

			return 1;
		}
		else if( cmd.CompareTo("ClearSound") == 0 )
		{
			clearSound();

			return 1;
		}
		else if ( cmd.CompareTo("SystemTimeScale") == 0 ) {
			ScriptorVariableBase value= popScriptValue();
			if (value != null) {
				// INT and FLOAT values are both read as ScriptorVariableNumber; a number sets
				// Time.timeScale directly.
				if (value.getType() == ScriptorVariableBase.TYPE.INT || value.getType() == ScriptorVariableBase.TYPE.FLOAT) {
					ScriptorVariableNumber number = (ScriptorVariableNumber)value;
					Time.timeScale = number.getFloat();
					return 1;
				}
				else if (value.getType() == ScriptorVariableBase.TYPE.STRING) {
					ScriptorVariableString str = (ScriptorVariableString)value;
					// Named presets: Default is 1, Stop is 0, Slow is 0.5, GameTimeScale copies
					// App's game scale. Other names or types return -1.
					if (str.getString().CompareTo("Default") == 0) {
						Time.timeScale = 1.0f;
						return 1;
					}
					else if (str.getString().CompareTo("Stop") == 0) {
						Time.timeScale = 0.0f;
						return 1;
					}
					else if (str.getString().CompareTo("Slow") == 0) {
						Time.timeScale = 0.5f;
						return 1;
					}
					else if (str.getString().CompareTo("GameTimeScale") == 0) {
						Time.timeScale = TMonoBehaviourSingleton<App>.Instance.timescale_game;
						return 1;
					}
				}
			}
			return -1;
		}
		else if ( cmd.CompareTo("GameTimeScale") == 0 ) {
			ScriptorVariableBase value= popScriptValue();
			if (value != null) {
				// Mirrors SystemTimeScale but writes App.timescale_game; "SystemTimeScale" copies
				// the current Time.timeScale into it.
				if (value.getType() == ScriptorVariableBase.TYPE.INT || value.getType() == ScriptorVariableBase.TYPE.FLOAT) {
					ScriptorVariableNumber number = (ScriptorVariableNumber)value;
					TMonoBehaviourSingleton<App>.Instance.timescale_game = number.getFloat();
					return 1;
				}
				else if (value.getType() == ScriptorVariableBase.TYPE.STRING) {
					ScriptorVariableString str = (ScriptorVariableString)value;
					if (str.getString().CompareTo("Default") == 0) {
						TMonoBehaviourSingleton<App>.Instance.timescale_game = 1.0f;
						return 1;
					}
					else if (str.getString().CompareTo("SystemTimeScale") == 0) {
						TMonoBehaviourSingleton<App>.Instance.timescale_game = Time.timeScale;
						return 1;
					}
				}
			}
			return -1;
		}
		else if( cmd.CompareTo("MoviePlayer") == 0 )
		{
			string va = m_script.popString(string.Empty);
			if( va == null )
			{
				return -1;
			}

			// A bare GameObject is created and wrapped; the name argument is the variable it is
			// stored under.
			GameObject obj = new GameObject("MoviePlayer");
			if( !setValue( va,new ScriptorVariableMovie(obj,true) ) )
			{
				return -1;
			}

			return 1;
		}

		// Returns 0 when no name here matched.
		return 0;
	}

	/**	コマンド実行	*/
	protected override int execValueCommand( string cmd )
	{
		// As with function commands, base value commands are tried first.
		int ret = base.execValueCommand(cmd);
		if( ret != 0 )
		{
			return ret;
		}

		// 一時変数
		if( cmd.CompareTo("MsgWindow") == 0 )
		{
			// The variable name and optional command are popped inside createScriptValue; any
			// failure there gives -1.
			if( !createScriptValue( typeof(ScriptorVariableMsgWindow) ) )
			{
				return -1;
			}
			return 1;
		}

		// Returns 0 when the command is not MsgWindow.
		return 0;
	}



}
