/*
 * Script-side handles for UI windows. ScriptorVariableWindow creates a window prefab under a UI
 * anchor, then shows, hides and fills it with title and body text. ScriptorVariableMsgWindow adds
 * message-window creation, open/close and loading of story, NPC and tutorial talk data by id. Each
 * create command hands create2DObject a callback that calls onCreateObject and, when an object
 * arrives, holds it, marks it independent and deactivates it, so a later Show or Open is needed.
 * Commands a class doesn't handle fall through to its parent's execCommand, so the message window
 * also accepts every window command.
 */
using UnityEngine;
using System;

public class ScriptorVariableWindow : ScriptorVariableGameObject
{
	public int	m_result;
	
	//------------------------------------------
	/**	コンストラクタ
	*	@param	val	値
	*	@param	independence	独立
	*/
	public	ScriptorVariableWindow( GameObject val = null, bool independence = false ) : base( null, false )
	{
		// setGameObject is virtual, so for a ScriptorVariableMsgWindow this call runs that
		// subclass's override.
		setGameObject( val );
		m_independence = independence;
	}

	//------------------------------------------
	/**	型取得
	*	@return	型
	*/
	public override TYPE getType()
	{
		return TYPE.WINDOW;
	}
	
	//------------------------------------------
	/**	コマンド実行
	*	@param	scriptor	スクリプター
	*	@param	cmd			コマンド
	*	@return	成功
	*/
	public override bool execCommand( ScriptorBase scriptor, string cmd )
	{
		if ( cmd.CompareTo( "Create" ) == 0 )
		{
			//リソースファイル名
			ScriptorVariableString	filename = scriptor.popScriptValue<ScriptorVariableString>();
			if ( filename == null ) return false;
			
			// Create takes the prefab name from the script and uses anchor B; the other create
			// commands use fixed prefab names under anchor C.
			create2DObject( filename.getString(), Global.getAnchor( Global.ANCHOR.B ).transform, delegate( GameObject obj )
			{
				// onCreateObject runs even when no object was made; only a non-null object
				// replaces the held one.
				onCreateObject();
				if ( obj == null ) return;
				setGameObject( obj );
				m_independence = true;
				obj.SetActive( false );
			});
			return true;
		}
		//ボーナスウインドウ
		if ( cmd.CompareTo( "CreateBonus" ) == 0 )
		{
			create2DObject( "Cmn_WindowBonus", Global.getAnchor( Global.ANCHOR.C ).transform, delegate( GameObject obj )
			{
				onCreateObject();
				if ( obj == null ) return;
				setGameObject( obj );
				m_independence = true;
				obj.SetActive( false );
			});
			return true;
		}
		//入力ウインドウ
		if ( cmd.CompareTo( "CreateInput" ) == 0 )
		{
			create2DObject( "Cmn_WindowInput", Global.getAnchor( Global.ANCHOR.C ).transform, delegate( GameObject obj )
			{
				onCreateObject();
				if ( obj == null ) return;
				setGameObject( obj );
				m_independence = true;
				obj.SetActive( false );
			});
			return true;
		}
		//帯
		if ( cmd.CompareTo( "CreateBelt" ) == 0 )
		{
			create2DObject( "Cmn_Belt", Global.getAnchor( Global.ANCHOR.C ).transform, delegate( GameObject obj )
			{
				onCreateObject();
				if ( obj == null ) return;
				setGameObject( obj );
				m_independence = true;
				obj.SetActive( false );
			});
			return true;
		}
		//表示
		if ( cmd.CompareTo( "Show" ) == 0 )
		{
			// Show and Hide need a valid held object and only toggle its active state.
			if ( !isValid() ) return false;
			m_val.SetActive( true );
			return true;
		}
		//非表示
		if ( cmd.CompareTo( "Hide" ) == 0 )
		{
			if ( !isValid() ) return false;
			m_val.SetActive( false );
			return true;
		}
		//タイトル設定
		if ( cmd.CompareTo( "SetTitle" ) == 0 )
		{
			if ( !isValid() ) return false;
			
			ScriptorVariableString	val = scriptor.popScriptValue<ScriptorVariableString>();
			if ( val == null ) return false;
			
			// A ScriptorWindowBase takes precedence and a MessageWindowBase is only tried without
			// one; text passes through StrTable.convTag first. The command returns true even when
			// neither component or label is present.
			ScriptorWindowBase	win = m_val.GetComponent<ScriptorWindowBase>();
			if ( win != null )
			{
				var label = win.Label_Title == null ? null : win.Label_Title.GetComponent<UILabel>();
				if ( label != null ) label.text = StrTable.convTag( val.getString() );
			}
			else
			{
				//メッセージ枠
				var msgWindow = m_val.GetComponent<ui.common.MessageWindowBase>();
				if ( msgWindow != null ) msgWindow.setName( StrTable.convTag( val.getString() ) );
			}
			
			return true;
		}
		//テキスト設定
		if ( cmd.CompareTo( "SetText" ) == 0 )
		{
			if ( !isValid() ) return false;
			
			ScriptorVariableString	val = scriptor.popScriptValue<ScriptorVariableString>();
			if ( val == null ) return false;
			
			ScriptorWindowBase	win = m_val.GetComponent<ScriptorWindowBase>();
			if ( win != null )
			{
				// SetText mirrors SetTitle but writes the body label, or setMsg on a message
				// window.
				var label = win.Label_Text == null ? null : win.Label_Text.GetComponent<UILabel>();
				if ( label != null ) label.text = StrTable.convTag( val.getString() );
			}
			else
			{
				var msgWindow = m_val.GetComponent<ui.common.MessageWindowBase>();
				if ( msgWindow != null ) msgWindow.setMsg( StrTable.convTag( val.getString() ) );
			}
			
			return true;
		}
		// Unhandled commands go to the GameObject base class.
		return base.execCommand( scriptor, cmd );
	}
}

public class ScriptorVariableMsgWindow : ScriptorVariableWindow
{
	/// <summary>
	/// Cached by setGameObject; isValid requires it, so every message command needs the object to
	/// carry a MessageWindowBase.
	/// </summary>
	private ui.common.MessageWindowBase m_msg_window;
	//------------------------------------------
	/**	コンストラクタ
	*/
	public	ScriptorVariableMsgWindow() : base( null, false )
	{}
	
	public override  void setGameObject( GameObject val )
	{
		base.setGameObject( val );
		// The component is looked up only when the base object is valid.
		if ( ! (base.isValid()) ) return;
		m_msg_window = m_val.GetComponent<ui.common.MessageWindowBase>();
	}
	
	//------------------------------------------
	/**	有効かどうか
	*	@return	true = 有効
	*/
	public override bool isValid()
	{
		return ( base.isValid() && m_msg_window != null );
	}
	
	//------------------------------------------
	/**	コマンド実行
	*	@param	scriptor	スクリプター
	*	@param	cmd			コマンド
	*	@return	成功
	*/
	public override bool execCommand( ScriptorBase scriptor, string cmd )
	{
		//ストーリー用メッセージ
		if ( cmd.CompareTo( "CreateStory" ) == 0 )
		{
			// CreateStory uses anchor B and CreateNPC anchor C; the callback's setGameObject call
			// runs the override above and refreshes the cached message component.
			create2DObject( "Story_Msg", Global.getAnchor( Global.ANCHOR.B ).transform, delegate( GameObject obj )
			{
				onCreateObject();
				if ( obj == null ) return;
				setGameObject( obj );
				m_independence = true;
				obj.SetActive( false );
			});
			return true;
		}
		//NPC用会話
		if ( cmd.CompareTo( "CreateNPC" ) == 0 )
		{
			create2DObject( "Cmn_NaviWindow", Global.getAnchor( Global.ANCHOR.C ).transform, delegate( GameObject obj )
			{
				onCreateObject();
				if ( obj == null ) return;
				setGameObject( obj );
				m_independence = true;
				obj.SetActive( false );
			});
			return true;
		}
		//表示
		if ( cmd.CompareTo( "Open" ) == 0 )
		{
			if ( !isValid() ) return false;
			m_msg_window.open();
			return true;
		}
		//非表示
		if ( cmd.CompareTo( "Close" ) == 0 )
		{
			if ( !isValid() ) return false;
			m_msg_window.close();
			return true;
		}
		//ストーリー用会話を設定
		if ( cmd.CompareTo( "SetStoryTalk" ) == 0 )
		{
			if ( !isValid() ) return false;
			
			// The story component must sit on the same object as the message window; this check
			// comes before the id is popped, so a missing component leaves the id argument unread.
			var	window = m_msg_window.GetComponent<ui.story.StoryMessageWindow>();
			if ( window == null ) return false;
			
			ScriptorVariableNumber	id = scriptor.popScriptValue<ScriptorVariableNumber>();
			if ( id == null ) return false;
			
			// Talk data comes from the StoryMgr singleton by integer id; when none is returned the
			// command fails.
			StoryMgr.TalkCsvData	talkData = TSingleton<StoryMgr>.getInstance.getTalkCsvData( id.getInt() );
			if ( talkData == null ) return false;
			
			window.setTalkData( talkData );
			return true;
		}
		//NPC用会話を設定
		if ( cmd.CompareTo( "SetNPCTalk" ) == 0 )
		{
			if ( !isValid() ) return false;
			
			var	window = m_msg_window.GetComponent<ui.cmn.CmnWindowNavi>();
			if ( window == null ) return false;
			
			ScriptorVariableNumber	id = scriptor.popScriptValue<ScriptorVariableNumber>();
			if ( id == null ) return false;
			
			// NPC talk uses the same pattern with NPCEventMgr's table.
			NPCEventMgr.TalkCsvData	talkData = TSingleton<NPCEventMgr>.getInstance.getTalkCsvData( id.getInt() );
			if ( talkData == null ) return false;
			
			window.setTalkData( talkData );
			return true;
		}
		//チュートリアル用会話を設定
		if ( cmd.CompareTo( "SetTutorialTalk" ) == 0 )
		{
			if ( !isValid() ) return false;
			
			var	window = m_msg_window.GetComponent<ui.cmn.CmnWindowNavi>();
			if ( window == null ) return false;
			
			ScriptorVariableNumber	id = scriptor.popScriptValue<ScriptorVariableNumber>();
			if ( id == null ) return false;

			// Tutorial text is keyed by the tutorial kind currently set in TutorialMgr plus the
			// script's id, and only its textData is passed on.
			tutorial.TutorialTextCsvData	tutorialCsvData = tutorial.TutorialTextContainer.Instance.getTutorialTextCsvData( tutorial.TutorialMgr.Instance.currentTutorialKind, id.getInt() );
			if ( tutorialCsvData == null ) return false;
			window.setTalkData( tutorialCsvData.textData );
			return true;
		}
		//UIイベント受付設定
		if ( cmd.CompareTo( "EnableUIEvent" ) == 0 )
		{
			if ( !isValid() ) return false;
			ScriptorVariableNumber	val = scriptor.popScriptValue<ScriptorVariableNumber>();
			if ( val == null ) return false;
			// Any non-zero number enables UI events; zero disables them.
			m_msg_window.setEnableUIEvent( (val.getInt() != 0) );
			return true;
		}
		
		return base.execCommand( scriptor, cmd );
	}
	
	/**	待機終了待ち
	*	@return 待機終了待ち
	*/
	public override bool isWait()
	{
		// While invalid this reports no wait, so a script waiting on the window is not held up.
		if ( !isValid() ) return false;
		
		return m_msg_window.isWait();
	}
}
