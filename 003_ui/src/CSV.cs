using System;
using System.Collections.Generic;
using UnityEngine;

/**
 *	@brief	CSVのデータを便利に扱うやつ
 */

public class CSV
{
	// コールバック用
	public delegate void onCsvParser( CSV data );

	// ライン位置
	private int m_line_pos = 0;
	public int line_pos { get { return m_line_pos; } }

	// パラメータ位置
	private int m_param_pos = 0;
	public int param_pos { get { return m_param_pos; } }

	// CSVデータ
	private List<string[]> m_params_list = new List<string[]>();

	/** コンストラクタ */
	public CSV(){}

	/**
	 *	@brief	パース
	 *	@param	textAsset	csvファイル
	 *	@param	onCallback	ラインが変わるたびに呼び出すやつ
	 *	@param	separate	デリミタ
	 */
	public static void parser( TextAsset textAsset,onCsvParser onCallback,char separator = ',' )
	{
		parser( textAsset.text,onCallback,separator );
	}

	/**
	 *	@brief	パース
	 *	@param	textAsset	文字列
	 *	@param	onCallback	ラインが変わるたびに呼び出すやつ
	 *	@param	separate	デリミタ
	 */
	public static void parser( string data,onCsvParser onCallback,char separator = ',' )
	{
		CSV csv = new CSV();
		// Each line is parsed into a fresh list (clear then addData), so the callback always sees
		// a one-line CSV. Empty lines are passed on too, because addData never returns false here.
		string[] lineDatas = data.Split( '\n' );
		for( int i=0;i<lineDatas.Length;i++ )
		{
			// Removes the CR left by CRLF text after splitting on LF.
			lineDatas[i] = lineDatas[i].TrimEnd( '\r' );//MacOSのバグ回避
			csv.clear();
			if( csv.addData( lineDatas[i],separator ) )
			{
				onCallback( csv );
			}
		}
	}

	/**
	 *	@brief	データのセット
	 *	@param	textAsset	csvファイル
	 *	@param	separate	デリミタ
	 *	@return	結果
	 */
	public bool setData( TextAsset textAsset,char separator = ',' )
	{
		return( setData( textAsset.text,separator ) );
	}

	/**
	 *	@brief	データのセット
	 *	@param	data	文字列
	 *	@param	separate	デリミタ
	 *	@return	結果
	 */
	public bool setData( string data,char separator = ',' )
	{
		// The first isValid re-creates the list after clear() nulled it, so the second check can
		// only fail if that allocation did not happen.
		if ( !isValid() ) m_params_list = new List<string[]>();
		if ( !isValid() ) return false;
		string[] lines = data.Split( '\n' );

		// いったんクリア
		m_params_list.Clear();
		for ( int i = 0; i < lines.Length; ++i ){
			lines[i] = lines[i].TrimEnd( '\r' );//MacOSのバグ回避
			m_params_list.Add( Global.splitString( lines[i], separator, '"' ) );
		}
		// 設定し終わったら位置を戻しておく
		resetPos();

		return true;
	}

	/**
	 *	@brief	データの追加
	 *	@param	data	文字列
	 *	@param	separate	デリミタ
	 *	@return	結果
	 */
	public bool addData( string data,char separator = ',',int indent_count = 0 )
	{
		// Appends after the last line; a null list counts as zero lines, and insertData then
		// allocates it.
		return ( insertData( m_params_list == null ? 0 : m_params_list.Count,data,separator,indent_count ) );
	}

	/**
	 *	@brief	データの挿入
	 *	@param	line	挿入位置
	 *	@param	data	文字列
	 *	@param	separate	デリミタ
	 *	@param	indent_count	インデント数
	 *	@return	結果
	 */
	public bool insertData( int line_pos,string data,char separator = ',',int indent_count = 0 )
	{
		if ( !isValid() ) m_params_list = new List<string[]>();
		if ( !isValid() ) return false;
		string[] lines = data.Split( '\n' );

		for ( int i = 0; i < lines.Length; ++i ){
			lines[i] = lines[i].TrimEnd( '\r' );//MacOSのバグ回避
			List<string> list = new List<string>( Global.splitString( lines[i],separator,'"' ) );
			for ( int j = 0; j < indent_count; j++ ){
				// Pads the front with empty fields. For example, indent 2 turns "a,b" into "", "",
				// "a", "b".
				list.Insert( 0, "" );
			}
			// A multi-line string keeps its order starting at line_pos; a line_pos past Count
			// throws.
			m_params_list.Insert( line_pos + i,list.ToArray() );
		}

		return true;
	}

	/**
	 *	@brief	行の削除
	 *	@param	line	削除位置
	 */
	public void deleteLine( int line_pos )
	{
		m_params_list.RemoveAt( line_pos );
	}

	/**
	 *	@brief	データを正常に扱えるかどうか
	 *	@return 判定
	 */
	public bool isValid()
	{
		return ( m_params_list != null );
	}

	/**
	 *	@brief	クリア
	 */
	public void clear()
	{
		m_params_list = null;
		resetPos();
	}

	/**
	 *	@brief	位置のリセット
	 */
	public void resetPos()
	{
		m_line_pos = 0;
		resetParamPos();
	}

	/**
	 *	@brief	パラメータ位置のリセット
	 */
	public void resetParamPos()
	{
		m_param_pos = 0;
	}

	/**
	 *	@brief	位置をセット
	 *	@param	_line_pos	ラインの位置
	 *	@param	_param_pos	パラメータ位置
	 */
	public void setPos( int _line_pos,int _param_pos )
	{
		m_line_pos = _line_pos;
		// Clamps into range. When there are no lines this gives -1 and then 0, so getParam on an
		// empty CSV still throws.
		if ( m_line_pos >= getLineCount() ) m_line_pos = getLineCount()-1;
		if ( m_line_pos < 0 ) m_line_pos = 0;
		setParamPos( _param_pos );
	}

	/**
	 *	@brief	パラメータ位置のセット
	 *	@param	_param_pos	パラメータ位置
	 */
	public void setParamPos( int _param_pos )
	{
		m_param_pos = _param_pos;
		if ( m_param_pos >= getParamCount() ) m_param_pos = getParamCount()-1;
		if ( m_param_pos < 0 ) m_param_pos = 0;
	}

	/**
	 *	@brief	パラメータを取得
	 *	@param	_line_pos	ラインの位置
	 *	@param	_param_pos	パラメータ位置
	 *	@return	パラメータ
	 */
	public string getParam( int _line_pos,int _param_pos )
	{
		// No bounds check; out-of-range positions throw.
		return ( m_params_list[_line_pos][ _param_pos ] );
	}

	/**
	 *	@brief	パラメータを取得
	 *	@param	_param_pos	パラメータ位置
	 *	@return	パラメータ
	 */
	public string getParam( int _param_pos )
	{
		return ( getParam( line_pos,_param_pos ) );
	}

	/**
	 *	@brief	現在位置のパラメータを取得
	 *	@return	パラメータ
	 */
	public string getParam()
	{
		return ( getParam( line_pos,param_pos ) );
	}
	
	/**
	 *	@brief	次のパラメータに移動
	 */
	public void nextParam()
	{
		if ( isParamEnd() ) return;
		m_param_pos++;
	}
	
	/**
	 *	@brief	次のラインに移動
	 */
	public void nextLine()
	{
		// Allows the position to reach Count (one past the last line), where isLineEnd becomes
		// true and getParamCount returns 0.
		if ( isLineEnd() ) return;
		m_line_pos++;
		m_param_pos = 0;
	}

	/**
	 *	@brief	行の最大数
	 *	@return	行の最大数
	 */
	public int getLineCount()
	{
		if ( m_params_list == null ) return 0;
		return ( m_params_list.Count );
	}
	
	/**
	 *	@brief	現在位置の行のパラメータの最大数
	 *	@return	現在位置のパラメータの最大数
	 */
	public int getParamCount()
	{
		if ( getLineCount() == 0 ) return 0;
		if ( line_pos >= getLineCount() ) return 0;
		return ( m_params_list[line_pos].Length );
	}

	/**
	 *	@brief	パラメータが空かどうか
	 *	@return	判定	true	パラメータが空
	 */
	public bool isParamEmpty()
	{
		// isParamEnd short-circuits first, so the index below is never read past the row end.
		return ( isParamEnd() || ( string.IsNullOrEmpty( m_params_list[line_pos][param_pos] ) ) );
	}
	
	/**
	 *	@brief	パラメータ位置が行の終端に達しているか
	 *	@return	行の終端	true	行の終端に達している
	 */
	public bool isParamEnd()
	{
		return ( param_pos >= getParamCount() );
	}

	/**
	 *	@brief	行が終端に達しているか
	 *	@return	行の終端	true	行の終端に達している
	 */
	public bool isLineEnd()
	{
		return ( line_pos >= getLineCount() );
	}

	/**
	 *	@brief	現在位置の文字列取得
	 *	@param	def	パラメータがなかった時の規定値
	 *	@return	現在位置の文字列
	 */
	public string getString( string def = "" )
	{
		if ( isParamEmpty() ) return def;
		return getParam();
	}

	/**
	 *	@brief	現在位置の整数取得
	 *	@param	def	パラメータがなかった時の規定値
	 *	@return	現在位置の整数
	 */
	public int getInt( int def = 0 )
	{
		if ( isParamEmpty() ) return def;
		return ( Global.parseInt( getParam(),def ) );
	}

	/**
	 *	@brief	現在位置の符号なし整数取得
	 *	@param	def	パラメータがなかった時の規定値
	 *	@return	現在位置の符号なし整数
	 */
	public UInt32 getUInt( UInt32 def = 0 )
	{
		if ( isParamEmpty() ) return def;
		return ( Global.parseUInt( getParam(),def ) );
	}

	/**
	 *	@brief	現在位置の浮動小数取得
	 *	@param	def	パラメータがなかった時の規定値
	 *	@return	現在位置の浮動小数
	 */
	public float getFloat( float def = 0.0f )
	{
		if ( isParamEmpty() ) return def;
		return ( Global.parseFloat( getParam(),def ) );
	}

	/**
	 *	@brief	次の文字列取得
	 *	@param	def	パラメータがなかった時の規定値
	 *	@return	次の文字列
	 */
	public string popString( string def = "" )
	{
		string ret = getString( def );
		nextParam();
		return( ret );
	}

	/**
	 *	@brief	次の整数取得
	 *	@param	def	パラメータがなかった時の規定値
	 *	@return	次の整数
	 */
	public int popInt( int def = 0 )
	{
		int ret = getInt( def );
		nextParam();
		return( ret );
	}

	/**
	 *	@brief	次の符号なし整数取得
	 *	@param	def	パラメータがなかった時の規定値
	 *	@return	次の符号なし整数
	 */
	public UInt32 popUInt( UInt32 def = 0 )
	{
		UInt32 ret = getUInt( def );
		nextParam();
		return( ret );
	}

	/**
	 *	@brief	次の浮動小数取得
	 *	@param	def	パラメータがなかった時の規定値
	 *	@return	次の浮動小数
	 */
	public float popFloat( float def = 0.0f )
	{
		float ret = getFloat( def );
		nextParam();
		return( ret );
	}

	/**
	 *	@brief	次の真偽取得
	 *	@param	def	パラメータがなかった時の規定値
	 *	@return	次の真偽
	 */
	public bool popBool( bool def = true )
	{
		// Any non-zero integer is true; an empty field yields def.
		bool ret = ( getInt( def ? 1 : 0 ) != 0 );
		nextParam();
		return( ret );
	}

	/**
	 *	@brief	現在位置の色取得
	 *	@return	色
	 */
	public Color popColor()
	{
		// Channels are read as 0–255 and clamped. For example, 128 → 0.502 and 300 → 1.0. Missing
		// fields read 0, so a short row gives a transparent colour.
		float r = Mathf.Clamp( popFloat()/255.0f,0.0f,1.0f );
		float g = Mathf.Clamp( popFloat()/255.0f,0.0f,1.0f );
		float b = Mathf.Clamp( popFloat()/255.0f,0.0f,1.0f );
		float a = Mathf.Clamp( popFloat()/255.0f,0.0f,1.0f );
		return new Color( r,g,b,a );
	}

	/**
	 *	@brief	現在位置の色取得
	 *	@return	色
	 */
	public Color popColorRGB()
	{
		float r = Mathf.Clamp( popFloat()/255.0f,0.0f,1.0f );
		float g = Mathf.Clamp( popFloat()/255.0f,0.0f,1.0f );
		float b = Mathf.Clamp( popFloat()/255.0f,0.0f,1.0f );
		return new Color( r,g,b,1.0f );
	}
}
