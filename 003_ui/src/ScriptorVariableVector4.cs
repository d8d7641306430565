/*
 * Exposes a four-component vector to the script interpreter. Each component is stored as its own
 * ScriptorVariableFloat, so validity, per-frame update, animation, waiting and timed interpolation
 * are all handed to those four floats. Scripts read components or derived values through getValue,
 * change the vector through execCommand, and compare it through calcBool. Assignment reads an
 * operand/operator sequence from the scriptor's arguments in calcValue, which alternates getParam
 * and getOperator and then folds the lists by precedence. The two operator tables are static,
 * built on first use and shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;

//===============================================================
//ベクトル変数[4個]
//===============================================================
public class ScriptorVariableVector4 : ScriptorVariableBase
{
	//演算用データ
	static private	Dictionary<string,int>	ms_mul_dic = null;
	/// <summary>
	/// Both tables stay null until the first getOperator or getBoolOperator call fills them; being
	/// static, they are filled once and reused by all instances.
	/// </summary>
	static private	Dictionary<string,int>	ms_logic_dic = null;
	
	//------------------------------------------
	//実データ
	protected	ScriptorVariableFloat	m_x = new ScriptorVariableFloat( 0 );
	protected	ScriptorVariableFloat	m_y = new ScriptorVariableFloat( 0 );
	protected	ScriptorVariableFloat	m_z = new ScriptorVariableFloat( 0 );
	protected	ScriptorVariableFloat	m_w = new ScriptorVariableFloat( 0 );
	
	//------------------------------------------
	/**	コンストラクタ
	*/
	public	ScriptorVariableVector4()
	{
		setVector( Vector4.zero );
	}
	/**	コンストラクタ
	*	@param	val
	*/
	public	ScriptorVariableVector4( Vector4 val )
	{
		setVector( val );
	}
	
	//------------------------------------------
	/**	有効かどうか
	*	@return	true = 有効
	*/
	public override bool isValid()
	{
		// Valid only when all four components are valid; update and every getValue branch check
		// this first.
		if ( !m_x.isValid() || !m_y.isValid() || !m_z.isValid() || !m_w.isValid() ) return false;
		return true;
	}
	//------------------------------------------
	/**	更新
	*	@param	time	経過時間（ms）
	*/
	public override void update( float time )
	{
		// One invalid component stops updates for all four, so the components never advance
		// partly.
		if ( !isValid() ) return;
		
		m_x.update( time );
		m_y.update( time );
		m_z.update( time );
		m_w.update( time );
	}
	//------------------------------------------
	/**	型取得
	*	@return	型
	*/
	public override TYPE getType()
	{
		return TYPE.VECTOR4;
	}

	//------------------------------------------
	/**	ブール値として取得
	*	@return	値
	*/
	public override bool getBool()
	{
		// True for any non-zero vector, e.g. (0,0,0.5,0) is true and only (0,0,0,0) is false.
		return getVector() != Vector4.zero;
	}
	/**	文字列として取得
	*	@return	値
	*/
	public override string getString()
	{
		// Each component formats itself, so the number text inside (x,y,z,w) follows
		// ScriptorVariableFloat.getString.
		return "" +
			"(" + m_x.getString() +
			"," + m_y.getString() +
			"," + m_z.getString() +
			"," + m_w.getString() +
			")";
	}
	
	//------------------------------------------
	/**	Vector4として取得
	*	@return	値
	*/
	public Vector4 getVector()
	{
		// Builds a new Vector4 from the components' current floats; Vector4 is a struct, so
		// callers get a copy, not the live storage.
		return new Vector4( m_x.getFloat(), m_y.getFloat(), m_z.getFloat(), m_w.getFloat() );
	}
	/**	Vector4を設定
	*	@param	v	値
	*/
	public void setVector( Vector4 v ){ setVector( v.x, v.y, v.z, v.w ); }
	/**	Vector4を設定
	*	@param	x	値
	*	@param	y	値
	*	@param	z	値
	*	@param	w	値
	*/
	public void setVector( float x, float y, float z, float w )
	{
		m_x.setFloat( x );
		m_y.setFloat( y );
		m_z.setFloat( z );
		m_w.setFloat( w );
	}

	//------------------------------------------
	/**	値取得
	*	@param	name	名前
	*	@return	値
	*/
	public override ScriptorVariableBase getValue( string name )
	{
		// Component names return the stored component objects themselves, so a script writing
		// through them changes this vector; an invalid vector yields null.
		if ( name.CompareTo( "x" ) == 0 ) return isValid() ? m_x : null;
		if ( name.CompareTo( "y" ) == 0 ) return isValid() ? m_y : null;
		if ( name.CompareTo( "z" ) == 0 ) return isValid() ? m_z : null;
		if ( name.CompareTo( "w" ) == 0 ) return isValid() ? m_w : null;
		
		// Derived names compute from the current value and return new, detached variables, e.g.
		// mag of (3,4,0,0) is 5 and sqrmag is 25; inv negates every component.
		if ( name.CompareTo( "mag" ) == 0 )			{ if ( !isValid() ) return null;	return new ScriptorVariableFloat( getVector().magnitude ); }
		if ( name.CompareTo( "sqrmag" ) == 0 )		{ if ( !isValid() ) return null;	return new ScriptorVariableFloat( getVector().sqrMagnitude ); }
		if ( name.CompareTo( "inv" ) == 0 )			{ if ( !isValid() ) return null; 	return new ScriptorVariableVector4(  -getVector() ); }
		if ( name.CompareTo( "normalize" ) == 0 )	{ if ( !isValid() ) return null;	return new ScriptorVariableVector4( getVector().normalized ); }
		
		// Any other name falls through to the base class.
		return base.getValue( null );
	}
	
	//------------------------------------------
	/**	コマンド実行
	*	@param	scriptor	スクリプター
	*	@param	cmd			コマンド
	*	@return	true = 成功
	*/
	public override bool execCommand( ScriptorBase scriptor, string cmd )
	{
		//代入 Vector4 = Vector4;//Vector4 = Vector4 * 定数;
		if ( cmd.CompareTo( "=" ) == 0 )
		{
			//値を演算して取得
			Vector4 val;
			// Assignment accepts a whole expression such as a + b * c, evaluated by calcValue; on
			// a parse failure the current value is left untouched.
			if ( !calcValue( out val, scriptor ) ) return false;
			setVector( val );
			return true;
		}
		//拡縮 Vector4.Scale( 定数 );
		if ( cmd.CompareTo( "Scale" ) == 0 )
		{
			// Uniform scaling by one number, e.g. (1,2,3,4) scaled by 2 gives (2,4,6,8); without a
			// number argument the command fails.
			ScriptorVariableNumber	num = scriptor.popScriptValue<ScriptorVariableNumber>();
			if ( num == null ) return false;
			setVector( getVector() * num.getFloat() );
			return true;
		}
		//正規化 Vector4.Normalize();
		if ( cmd.CompareTo( "Normalize" ) == 0 )
		{
			setVector( getVector().normalized );
			return true;
		}
		//目標値設定 Vector4.To( 目標値[, 時間[, モード]] )
		if ( cmd.CompareTo( "To" ) == 0 )
		{
			// All three arguments are popped, in the order target, time, mode, before the target
			// is checked; time and mode are optional.
			ScriptorVariableVector4	val		= scriptor.popScriptValue<ScriptorVariableVector4>();//目標値
			ScriptorVariableNumber	time	= scriptor.popScriptValue<ScriptorVariableNumber>();//時間
			ScriptorVariableString	mode	= scriptor.popScriptValue<ScriptorVariableString>();//モード
			//エラーチェック
			if ( val == null ) return false;
			//パラメータ
			Vector4		tgt  = val.getVector();
			// A missing time becomes 0 and a missing mode becomes ONCE; a given mode string is
			// parsed into Lerp.MODE.
			float		tm   = time	== null ? 0 : time.getFloat();
			Lerp.MODE	mod  = (Lerp.MODE)Global.parseEnum( typeof( Lerp.MODE ), mode == null ? "ONCE" : mode.getString(), "ONCE" );
			
			//目標値
			to( tgt, tm, mod );
			return true;
		}
		//目標値設定 Vector4.ToAdd( 加算値[, 時間[, モード]] )
		if ( cmd.CompareTo( "ToAdd" ) == 0 )
		{
			// ToAdd reads the same arguments as To, but the target is the current value plus the
			// first argument, e.g. (1,1,0,0) with (2,0,0,0) moves toward (3,1,0,0).
			ScriptorVariableVector4	val		= scriptor.popScriptValue<ScriptorVariableVector4>();//加算値
			ScriptorVariableNumber	time	= scriptor.popScriptValue<ScriptorVariableNumber>();//時間
			ScriptorVariableString	mode	= scriptor.popScriptValue<ScriptorVariableString>();//モード
			//エラーチェック
			if ( val == null ) return false;
			//パラメータ
			Vector4		tgt  = getVector() + val.getVector();
			float		tm   = time	== null ? 0 : time.getFloat();
			Lerp.MODE	mod  = (Lerp.MODE)Global.parseEnum( typeof( Lerp.MODE ), mode == null ? "ONCE" : mode.getString(), "ONCE" );
			
			//目標値
			to( tgt, tm, mod );
			return true;
		}
		
		// Unrecognised commands go to the base class.
		return base.execCommand( scriptor, cmd );
	}
	
	/**	アニメ中かどうか
	*	@return	true = アニメ中
	*/
	public override bool isAnim(){ return ( m_x.isAnim() || m_y.isAnim() || m_z.isAnim() || m_w.isAnim() ); }
	/**	待機終了待ち
	*	@return 待機終了待ち
	*/
	public override bool isWait(){ return ( m_x.isWait() || m_y.isWait() || m_z.isWait() || m_w.isWait() ); }
	/**	目標値を設定
	*	@param	tgt		目標値
	*	@param	time	時間
	*	@param	mode	モード
	*/
	public void to( Vector4 tgt, float time, Lerp.MODE mode = Lerp.MODE.ONCE )
	{
		// Each component starts its own interpolation with the same time and mode; isAnim and
		// isWait report true while any one of them still does.
		m_x.to( tgt.x, time, mode );
		m_y.to( tgt.y, time, mode );
		m_z.to( tgt.z, time, mode );
		m_w.to( tgt.w, time, mode );
	}
	
	/**	ブール値として演算を呼び出す（ブール値としてスクリプトから値が取られる場合に呼ばれる）
	*	@param	o			結果
	*	@param	scriptor	スクリプター
	*/
	public override ScriptorVariableBase calcBool( out bool o, ScriptorBase scriptor )
	{
		// Starts false, so an operator that does not apply to the popped type, such as == against
		// a non-vector, yields 0.
		o = false;
		
		OPERATOR	opr;
		// The operator is read first, then its right-hand operand; if either is missing, null is
		// returned and o stays false.
		if ( !getBoolOperator( out opr, scriptor ) ) return null;	
		
		ScriptorVariableBase tgt = scriptor.popScriptValue();
		if ( tgt == null ) return null;
		
		switch ( tgt.getType() )
		{
		case TYPE.VECTOR4:
			switch ( opr )
			{
			// Equality and inequality are only defined between two vectors; && and || use getBool
			// truthiness on both sides.
			case OPERATOR.EQUAL:			o = getVector() == ((ScriptorVariableVector4)tgt).getVector();	break;
			case OPERATOR.NOT_EQUAL:		o = getVector() != ((ScriptorVariableVector4)tgt).getVector();	break;
			case OPERATOR.LOGIC_AND:		o = getBool() && tgt.getBool();									break;
			case OPERATOR.LOGIC_OR:			o = getBool() || tgt.getBool();									break;
			}
			break;
			
		default:
			switch ( opr )
			{
			case OPERATOR.LOGIC_AND:		o = getBool() && tgt.getBool();									break;
			case OPERATOR.LOGIC_OR:			o = getBool() || tgt.getBool();									break;
			}
			break;
		}
		// The boolean result is also returned as an int variable, 1 for true and 0 for false.
		return new ScriptorVariableInt( (o==true) ? 1 : 0 );
	}
	
	/**	演算子取得
	*	@param	o			結果
	*	@param	scriptor	スクリプター 
	*/
	protected bool getOperator( out OPERATOR o, ScriptorBase scriptor )
	{
		//演算子
		o = OPERATOR.UNKNOWN;
		
		//文字列で取得
		string opr = scriptor.script.popString( "" );
		if ( opr == null ) return false;
		
		//辞書から検索
		if ( ms_mul_dic == null )
		{
			//初期化
			ms_mul_dic = new Dictionary<string,int>(4);
			ms_mul_dic.Add( "*"		, (int)OPERATOR.MULTI );
			ms_mul_dic.Add( "/"		, (int)OPERATOR.DIV );
			ms_mul_dic.Add( "+"		, (int)OPERATOR.PLUS );
			ms_mul_dic.Add( "-"		, (int)OPERATOR.MINUS );
		}
		int	cmd;
		// Only the four arithmetic symbols are accepted; any other token returns false with o
		// still UNKNOWN, which aborts calcValue.
		if ( ms_mul_dic.TryGetValue( opr, out cmd ) )
		{
			switch ( (OPERATOR)cmd )
			{
			//乗算
			case OPERATOR.MULTI:	o = OPERATOR.MULTI;	break;
			case OPERATOR.DIV:		o = OPERATOR.DIV;	break;
				//加減算
			case OPERATOR.PLUS:		o = OPERATOR.PLUS;	break;
			case OPERATOR.MINUS:	o = OPERATOR.MINUS;	break;
			}
		}
		else return false;
		return true;
	}
	/*	ブール値演算子取得
	*	@param	o			結果
	*	@param	scriptor	スクリプター 
	*/
	protected bool getBoolOperator( out OPERATOR o, ScriptorBase scriptor )
	{
		//演算子
		o = OPERATOR.UNKNOWN;
		
		//文字列で取得
		string opr = scriptor.script.popString( "" );
		if ( opr == null ) return false;
		//辞書から検索
		if ( ms_logic_dic == null )
		{
			//初期化
			ms_logic_dic = new Dictionary<string,int>(4);
			ms_logic_dic.Add( "=="	, (int)OPERATOR.EQUAL );
			ms_logic_dic.Add( "!="	, (int)OPERATOR.NOT_EQUAL );
			ms_logic_dic.Add( "&&"	, (int)OPERATOR.LOGIC_AND );
			ms_logic_dic.Add( "||"	, (int)OPERATOR.LOGIC_OR );
		}
		int	cmd;
		// Only ==, !=, && and || are accepted; any other token returns false and makes calcBool
		// return null.
		if ( ms_logic_dic.TryGetValue( opr, out cmd ) )
		{
			switch ( (OPERATOR)cmd )
			{
			case OPERATOR.EQUAL:		o = OPERATOR.EQUAL;		break;
			case OPERATOR.NOT_EQUAL:	o = OPERATOR.NOT_EQUAL;	break;
			case OPERATOR.LOGIC_AND:	o = OPERATOR.LOGIC_AND;	break;
			case OPERATOR.LOGIC_OR:		o = OPERATOR.LOGIC_OR;	break;
			}
		}
		else return false;
		return true;
	}
	/**	パラメータ取得
	*	@param	o			結果
	*	@param	scriptor	スクリプター
	*/
	protected bool getParam( out Vector4 o, ScriptorBase scriptor )
	{
		o = Vector4.zero;
		
		//数値を取得
		ScriptorVariableVector4 num = scriptor.popScriptValue<ScriptorVariableVector4>();
		// Every operand must be a vector variable; when none is obtained, the whole expression
		// fails.
		if ( num == null ) return false;
		
		//変数を取得
		o = num.getVector();
		return true;
	}
	/**	値を取得（演算対応）
	*	@param	o			結果
	*	@param	scriptor	スクリプター
	*/
	protected bool calcValue( out Vector4 o, ScriptorBase scriptor )
	{
		o = Vector4.zero;
		
		//基準となる値を取得
		if ( !getParam( out o, scriptor ) ) return false;
		//パラメータが終わりなら
		if ( scriptor.script.isParamEnd() ) return true;

		//パラメータとオペレータを取得
		List<Vector4>	param_list = new List<Vector4>();
		List<OPERATOR>	op_list = new List<OPERATOR>();
		// The expression is gathered as n operands and n-1 operators in alternating order, e.g.
		// a*b+c gives operands [a,b,c] and operators [MULTI,PLUS].
		param_list.Add( o );
		while ( !scriptor.script.isParamEnd() )
		{
			//オペレータ
			OPERATOR	op;
			// A missing or unknown operator, or a missing operand after it, aborts the whole
			// evaluation.
			if ( !getOperator( out op, scriptor ) ) return false;
			op_list.Add( op );
			//パラメータ
			Vector4 val;
			if ( !getParam( out val,scriptor ) ) return false;
			param_list.Add( val );
		}
		
		//計算
		while ( param_list.Count >= 2 )
		{
			// Each pass picks one operator: the scan stops once the chosen one is MULTI, otherwise
			// it keeps the smallest OPERATOR value, leftmost on ties, so precedence follows the
			// enum's numeric order. For [MULTI,PLUS] a*b is folded first; for [PLUS,PLUS] a+b is
			// folded, then (a+b)+c.
			int	index = 0;
			//乗算優先で対象を決定する
			for ( int i = 1; i < op_list.Count; ++i )
			{
				//乗算があれば抜ける
				if ( op_list[index] == OPERATOR.MULTI ) break;
				//自分が対象よりも値が小さければ入れ替える
				if ( op_list[i] < op_list[index] ) index = i;
			}
			
			//新しい値
			switch ( op_list[index] )
			{
			// MULTI and DIV work per component, e.g. (2,4,6,8)/(2,2,3,4) is (1,2,2,2); dividing by
			// a zero component gives an infinite or NaN float, not an exception.
			case OPERATOR.MULTI:	o = new Vector4( param_list[index].x * param_list[index+1].x, param_list[index].y * param_list[index+1].y, param_list[index].z * param_list[index+1].z, param_list[index].w * param_list[index+1].w );	break;
			case OPERATOR.DIV:		o = new Vector4( param_list[index].x / param_list[index+1].x, param_list[index].y / param_list[index+1].y, param_list[index].z / param_list[index+1].z, param_list[index].w / param_list[index+1].w );	break;
			case OPERATOR.PLUS:		o = param_list[index] + param_list[index+1];	break;
			case OPERATOR.MINUS:	o = param_list[index] - param_list[index+1];	break;
			default:	return false;
			}
			
			//リストの要素を削除
			param_list.RemoveAt( index + 1 );
			param_list.RemoveAt( index );
			param_list.Insert( index, o );
			
			//演算子は対象のものを削除
			op_list.RemoveAt( index );
		}
		
		// The single remaining operand is the result; an expression with no operators already
		// returned earlier.
		o = param_list[0];
		
		return true;
	}
}
