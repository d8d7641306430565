/// <summary>
/// Defines the default behaviour every script variable starts from: an invalid value of type NONE
/// that reports false, an empty string and null lookups, ignores commands and never waits.
/// Subclasses override only what they support, so an unsupported command or query falls through to
/// these defaults; for example, execCommand returns false. TYPE identifies each subclass kind, from
/// plain numbers and vectors to the exploration UI types, and OPERATOR names the operators
/// available to subclasses.
/// </summary>
public class ScriptorVariableBase
{
	public enum TYPE
	{
		NONE,
		INT,				// 整数
		FLOAT,				// 小数
		STRING,				// 文字列
		VECTOR2,			// ベクトル2
		VECTOR3,			// ベクトル3
		VECTOR4,			// ベクトル4
		GAMEOBJECT,			// ゲームオブジェクト
		MODEL,				// モデル
		FX,					// エフェクト
		IMAGE,				// 画像
		LABEL,				// ラベル
		COUNTER,			// カウンター
		WINDOW,				// ウィンドウ
		TOUCH_SCREEN,		// タッチスクリーン
		CHARCTER,			// キャラクター
		MOVIE,				// ムービー
		EXPLORE_TALK,		// マップ探索：会話
		EXPLORE_TREASURE,	// マップ探索：宝箱
		EXPLORE_CARDGET,	// マップ探索：カード獲得
		EXPLORE_ITEMGET,	// マップ探索：アイテム獲得
		EXPLORE_ITEMGETNUM,	// マップ探索：獲得数
		EXPLORE_MEETWINDOW,	// マップ探索：メイト会話
		EXPLORE_LOVE,		// マップ探索：ラブ演出表示
		RESULTCMD,			// リザルトカットイン表示
	};
	
	protected enum OPERATOR
	{
		UNKNOWN		= 0,			// 不明
		MULTI,						// *
		DIV,						// /
		SURPLUS,					// %
		PLUS,						// +
		MINUS,						// -
		LESS,						// <
		GREATER,					// >
		LESS_EQUAL,					// <=
		GREATER_EQUAL,				// >=
		EQUAL,						// ==
		NOT_EQUAL,					// !=
		AND,						// &=
		NOR,						// ~
		OR,							// |
		LOGIC_AND,					// &=
		LOGIC_OR,					// |
	};
	
	public ScriptorVariableBase()
	{
	}

	public virtual void release()
	{
	}

	public virtual bool isValid()
	{
		return false;
	}
	
	public virtual void update( float time )
	{
	}

	public virtual TYPE getType()
	{
		return TYPE.NONE;
	}

	public virtual bool getBool()
	{
		return false;
	}
	
	public virtual string getString()
	{
		return string.Empty;
	}

	public virtual ScriptorVariableBase getValue( string name )
	{
		return null;
	}

	public virtual bool execCommand( ScriptorBase scriptor , string cmd )
	{
		return false;
	}

	public virtual ScriptorVariableBase calcBool( out bool o , ScriptorBase scriptor )
	{
		o = false;
		return null;
	}

	public virtual bool isAnim()
	{
		return false;
	}

	public virtual bool isWait()
	{
		return false;
	}

	public virtual bool isWaitAsync()
	{
		return false;
	}
}
