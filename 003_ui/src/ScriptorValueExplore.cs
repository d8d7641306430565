/*
 * Binds map-exploration UI objects to script variables so that script commands can drive them: an
 * NPC talk window, a treasure chest, card and item reward popups, and a gained-amount counter.
 * Each class wraps a GameObject and looks up, or adds, its controller component in the
 * constructor, and most hide the object until a Show command. execCommand matches the command
 * name, pops any argument from the calling scriptor's stack, and hands unknown names to the base
 * class; true means the command ran. The talk and treasure classes also override isWait, so a
 * script blocks until the message is read or the entry animation has played.
 */
using System;
using UnityEngine;
using Explore;


/// <summary>
/// Gathers a speaker's icon, name, voice and text through separate commands and sends them to the
/// window together only on Show or ShowWait.
/// </summary>
public class ScriptorVariableExploreTalk : ScriptorVariableGameObject
{	
	private		int							m_card_id = 0;
	private		Explore_NPCMsgWindow		m_npc_window = null;

	private		string						m_image		= string.Empty;
	private		string						m_name		= string.Empty;
	private		string						m_text		= string.Empty;
	private		int							m_voice_id	= -1;

	/// <summary>
	/// The base is built with no object, then the given object and independence flag are applied
	/// here; an invalid object leaves the window reference null.
	/// </summary>
	public ScriptorVariableExploreTalk( GameObject val = null , bool independence = true ) : base( null , false )
	{
		setGameObject( val );
		m_independence = independence;
		if( !isValid() ) return;

		m_npc_window = m_val.GetComponent<Explore_NPCMsgWindow>();
	}

	public override TYPE getType()
	{
		return TYPE.EXPLORE_TALK;
	}
	
	public override bool execCommand( ScriptorBase scriptor , string cmd )
	{
		// Set looks up the card by id and takes the icon name and display name from its data; an
		// unknown id returns false, but the id has already been stored.
		if( cmd.CompareTo("Set") == 0 )
		{
			if( !isValid() ) return false;
			ScriptorVariableInt var = scriptor.popScriptValue<ScriptorVariableInt>();
			if( var == null )  return false;

			m_card_id = var.getInt();
			CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData( m_card_id );
			if( card_data == null ) return false;
			m_image = TextureMgr.getCardIconName( card_data , 20 , false );
			m_name = card_data.name;
		}
		else
		if( cmd.CompareTo("SetText") == 0 )
		{
			if( !isValid() ) return false;
			ScriptorVariableString var = scriptor.popScriptValue<ScriptorVariableString>();
			if( var == null )  return false;
			
			m_text = var.getString();
		}
		else
		if( cmd.CompareTo("SetVoice") == 0 )
		{
			if( !isValid() ) return false;
			ScriptorVariableInt var = scriptor.popScriptValue<ScriptorVariableInt>();
			if( var == null )  return false;
			
			m_voice_id = var.getInt();
		}
		else
		if( cmd.CompareTo("SetWait") == 0 )
		{
			if( !isValid() ) return false;
			ScriptorVariableInt var = scriptor.popScriptValue<ScriptorVariableInt>();
			if( var == null )  return false;

			m_npc_window.SetWait( var.getBool() );
		}
		else
		if( cmd.CompareTo("Show") == 0 )
		{
			if( !isValid() ) return false;

			m_npc_window.setMessage( m_image , m_name , m_voice_id , m_text );
			// Show also wires the window's own click handler as the message callback, while
			// ShowWait sets the message without it.
			m_npc_window.SetMessageCallback( m_npc_window.onClick );
		}
		else
		if( cmd.CompareTo("ShowWait") == 0 )
		{
			if( !isValid() ) return false;

			m_npc_window.setMessage( m_image , m_name , m_voice_id , m_text );
		}
		else
		if( cmd.CompareTo("Close") == 0 )
		{
			if( !isValid() ) return false;

			m_npc_window.close();
		}
		else
		if( cmd.CompareTo("Destroy") == 0 )
		{
			// Destroy releases the variable without first checking that it is valid.
			release();
		}
		else
		{
			return base.execCommand( scriptor , cmd );
		}
		
		return true;
	}

	public override bool isWait()
	{
		if( base.isWait() ) return true;

		// メッセージ表示が途中なら処理
		if( m_npc_window == null )						return true;
		if( m_npc_window.isMsgEmpty() )				return false;
		// When the window is idle and input is pressed, the click is forwarded so the message
		// advances; waiting ends only once the window reports an empty message.
		if( m_npc_window.is_idle && TSingleton<InputMgr>.Instance.isPress() )
		{
			m_npc_window.onClick();
		}
		return true;
	}
}

public class ScriptorVariableExploreTreasure : ScriptorVariableGameObject
{
	/// <summary>
	/// Holds the animation last requested; AnimationCallback returns it to Wait when an animation
	/// ends, and isWait reads it.
	/// </summary>
	private		EXPLORE_TREASURE_ANIM 		m_anim;
	private		Explore_Treasure			m_treasure	= null;

	public ScriptorVariableExploreTreasure( GameObject val = null , bool independence = true ) : base( null , false )
	{
		setGameObject( val );
		m_independence = independence;
		if( !isValid() ) return;

		m_treasure = m_val.GetComponent<Explore_Treasure>();
		m_val.SetActive( false );
	}

	public override TYPE getType()
	{
		return TYPE.EXPLORE_TREASURE;
	}
	
	public override bool execCommand( ScriptorBase scriptor , string cmd )
	{
		if( cmd.CompareTo("Show") == 0 )
		{
			if( !isValid() ) return false;

			m_val.SetActive( true );
			// The callback chains Entry into Wait, and after Open or Close the state goes to
			// Wait.
			m_treasure.ChangeAnimation( EXPLORE_TREASURE_ANIM.Entry , AnimationCallback , 0.0f );
			m_anim = EXPLORE_TREASURE_ANIM.Entry;
		}
		else
		if( cmd.CompareTo("Open") == 0 )
		{
			if( !isValid() ) return false;

			m_treasure.StopAnimation();
			m_treasure.ChangeAnimation( EXPLORE_TREASURE_ANIM.Open , AnimationCallback , 0.0f );
			m_anim = EXPLORE_TREASURE_ANIM.Open;
		}
		else
		if( cmd.CompareTo("Close") == 0 )
		{
			if( !isValid() ) return false;

			m_treasure.StopAnimation();
			m_treasure.ChangeAnimation( EXPLORE_TREASURE_ANIM.Close , AnimationCallback , 0.0f );
			m_anim = EXPLORE_TREASURE_ANIM.Close;
		}
		else
		{
			return base.execCommand( scriptor , cmd );
		}
		
		return true;
	}
	
	public override bool isWait()
	{
		if( base.isWait() ) return true;

		// アニメーション中なら処理
		switch( m_anim )
		{
		// Scripts wait only during Entry.
		case EXPLORE_TREASURE_ANIM.Wait:
		case EXPLORE_TREASURE_ANIM.Open:
		case EXPLORE_TREASURE_ANIM.Close:
			break;
		default:
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Runs when a treasure animation completes, and does nothing once the variable is invalid or
	/// has no treasure component.
	/// </summary>
	public void AnimationCallback()
	{
		if( !isValid() ) return;
		if( m_treasure == null ) return;

		// アニメーション状態
		switch( m_anim )
		{
		case EXPLORE_TREASURE_ANIM.Entry:
			m_anim = EXPLORE_TREASURE_ANIM.Wait;
			// After Entry, the Wait animation is started with this same callback.
			m_treasure.ChangeAnimation( m_anim , AnimationCallback , 0.0f );
			break;
		case EXPLORE_TREASURE_ANIM.Open:
			m_treasure.StopAnimation();
			m_anim = EXPLORE_TREASURE_ANIM.Wait;
			break;
		case EXPLORE_TREASURE_ANIM.Close:
			m_treasure.StopAnimation();
			m_anim = EXPLORE_TREASURE_ANIM.Wait;
			break;
		}
	}
}

public class ScriptorVariableExploreCardGet : ScriptorVariableGameObject
{
	private		Explore_CardGet		m_cardget	= null;
	/// <summary>
	/// This id is used by Set and Show until a number is popped.
	/// </summary>
	private		int					m_card_id	= 10000001;

	public ScriptorVariableExploreCardGet( GameObject val = null , bool independence = true ) : base( null , false )
	{
		setGameObject( val );
		m_independence = independence;
		if( !isValid() ) return;

		m_cardget = m_val.GetComponent<Explore_CardGet>();
		if( m_cardget == null )
		{
			m_cardget = m_val.AddComponent<Explore_CardGet>();
		}
		// The card icon component is taken from the same object; Set writes the card data through
		// it.
		m_cardget.card_icon = m_val.GetComponent<ui.common.CardIcon10_00>();
		m_val.SetActive( false );
	}

	public override TYPE getType()
	{
		return TYPE.EXPLORE_CARDGET;
	}
	
	public override bool execCommand( ScriptorBase scriptor , string cmd )
	{
		if( cmd.CompareTo("Set") == 0 )
		{
			if( !isValid() ) return false;

			// With no number on the stack, Set keeps the previous id and still refreshes the icon.
			ScriptorVariableNumber card_id = scriptor.popScriptValue<ScriptorVariableNumber>();
			if( card_id != null )
			{
				m_card_id = card_id.getInt();
			}
			m_cardget.card_icon.setDataFromID( m_card_id );
		}
		else
		if( cmd.CompareTo("Show") == 0 )
		{
			if( !isValid() ) return false;

			m_val.SetActive( true );
			m_cardget.CardGet( m_card_id );
		}
		else
		if( cmd.CompareTo("Close") == 0 )
		{
			if( !isValid() ) return false;
			
			m_cardget.CardClose();
		}
		else
		{
			return base.execCommand( scriptor , cmd );
		}
		
		return true;
	}
}

public class ScriptorVariableExploreItemGet : ScriptorVariableGameObject
{
	/// <summary>
	/// These picture ids are shown as plain images instead of being looked up as items.
	/// </summary>
	private		enum TREASURE_PICT_ID
	{
		GOLD			= 10030,
		COIN			= 10050,
	}
	
	private		int					m_item_id	= 0;
	private		int					m_item_num	= 0;
	private		Explore_ItemGet		m_itemget	= null;

	public ScriptorVariableExploreItemGet( GameObject val = null , bool independence = true ) : base( null , false )
	{
		setGameObject( val );
		m_independence = independence;
		if( !isValid() ) return;
		
		m_itemget = m_val.GetComponent<Explore_ItemGet>();
		if( m_itemget == null )
		{
			m_itemget = m_val.AddComponent<Explore_ItemGet>();
		}
		m_itemget.item_icon = m_val.GetComponent<ui.common.ItemIcon10_00>();
		m_val.SetActive( false );
	}

	public override TYPE getType()
	{
		return TYPE.EXPLORE_ITEMGET;
	}
	
	public override bool execCommand( ScriptorBase scriptor , string cmd )
	{
		if( cmd.CompareTo("Set") == 0 )
		{
			if( !isValid() ) return false;

			ScriptorVariableNumber item_id = scriptor.popScriptValue<ScriptorVariableNumber>();
			if( item_id != null )
			{
				m_item_id = item_id.getInt();
			}

			// Set plays a pickup sound chosen by id: GOLD uses the gold sound, an item whose data
			// marks it as an event point uses the event-point sound, and anything else, including
			// ids with no item data, uses the generic item sound.
			switch ((TREASURE_PICT_ID)m_item_id)
			{
			case TREASURE_PICT_ID.GOLD:
				Sound.onShotSE(Sound.SE_ID.GOLD_GET00, 1.0f);
				break;
			default:
				{
					ItemCsvData item_data = TSingleton<ItemDataContainer>.getInstance.getItemCsvData(m_item_id);
					if (item_data == null) {
						Sound.onShotSE(Sound.SE_ID.ITEM_GET00, 1.0f);
					} else {
						switch (item_data.item_type) {
						case ITEM_TYPE.EVENT_POINT:
							Sound.onShotSE(Sound.SE_ID.EVENT_POINT_GET00, 1.0f);
							break;
						default:
							Sound.onShotSE(Sound.SE_ID.ITEM_GET00, 1.0f);
							break;
						}
					}
				}
				break;
			}

			// GOLD and COIN set the icon picture directly; any other id loads item data into the
			// icon.
			switch( (TREASURE_PICT_ID)m_item_id )
			{
			case TREASURE_PICT_ID.GOLD:		// ゴールド
			case TREASURE_PICT_ID.COIN:		// RPOイベントポイント
				m_itemget.item_icon.setImageFromPictID( m_item_id );
				break;
			default:
				m_itemget.item_icon.setDataFromID( m_item_id );
				break;
			}
		}
		else
		if( cmd.CompareTo("Num") == 0 )
		{
			if( !isValid() ) return false;
			
			ScriptorVariableNumber item_num = scriptor.popScriptValue<ScriptorVariableNumber>();
			if( item_num != null )
			{
				m_item_num = item_num.getInt();
			}
			// If Num pops no number, it re-applies the last count, which starts at 0.
			m_itemget.item_icon.setNum( m_item_num );
		}
		else
		if( cmd.CompareTo("Show") == 0 )
		{
			if( !isValid() ) return false;
			
			m_val.SetActive( true );
			m_itemget.ItemGet( m_item_id );
		}
		else
		if( cmd.CompareTo("Close") == 0 )
		{
			if( !isValid() ) return false;
			
			m_itemget.ItemClose();
		}
		else
		{
			return base.execCommand( scriptor , cmd );
		}
		
		return true;
	}
}


public class ScriptorVariableExploreGetItemNum : ScriptorVariableGameObject
{
    private ui.common.NumberTipSpriteLong	m_number_ctrl	= null;
	private	UISprite						m_type_sprite	= null;

	public ScriptorVariableExploreGetItemNum( GameObject val = null , bool independence = true ) : base( null , false )
	{
		setGameObject( val );
		m_independence = independence;
		if( !isValid() ) return;

		// Takes the first number control and the first sprite found on the object or its children,
		// so the sprite that Type changes depends on hierarchy order.
		m_number_ctrl = m_val.GetComponentInChildren<ui.common.NumberTipSpriteLong>();
		m_type_sprite = m_val.GetComponentInChildren<UISprite>();
		m_val.SetActive( false );
	}

	public override TYPE getType()
	{
		return TYPE.EXPLORE_ITEMGETNUM;
	}

	public override bool execCommand( ScriptorBase scriptor , string cmd )
	{
		if( cmd.CompareTo("Set") == 0 )
		{
			if( !isValid() ) return false;

			ScriptorVariableNumber number = scriptor.popScriptValue<ScriptorVariableNumber>();
			if( number != null && m_number_ctrl != null )
			{
				// Set makes the object visible only when a number was popped and the control
				// exists.
				m_val.SetActive( true );
				m_number_ctrl.paramNum = number.getInt();
			}
		}
		else
		if( cmd.CompareTo("Type") == 0 )
		{
			if( !isValid() ) return false;

			ScriptorVariableNumber number = scriptor.popScriptValue<ScriptorVariableNumber>();
			if( number != null && m_type_sprite != null )
			{
				REWARD_TYPE rewardType = (REWARD_TYPE)number.getInt();
				// Only COIN, 0 and BP change the sprite; any other reward type leaves the current
				// sprite in place.
				switch( rewardType )
				{
					case REWARD_TYPE.COIN:
					{
						m_type_sprite.spriteName = "Explore_GetType01";
					}
					break;
				
					case 0:
					{
						m_type_sprite.spriteName = "Explore_GetType02";
					}
					break;
				
					case REWARD_TYPE.BP:
					{
						m_type_sprite.spriteName = "Explore_GetType03";
					}
					break;
				}
			}
		}
		else
		if( cmd.CompareTo("Show") == 0 )
		{
			if( !isValid() ) return false;

			m_val.SetActive( true );
			// Show replays the display animation each time, while Close only hides the object.
			m_val.animation.Play( "Explore_GetItemNum_Disp_00" );
		}
		else
		if( cmd.CompareTo("Close") == 0 )
		{
			if( !isValid() ) return false;
			
			m_val.SetActive( false );
		}
		else
		{
			return base.execCommand( scriptor , cmd );
		}
		
		return true;
	}
}
