/*
 * Holds a script-visible two-axis vector as two independent animatable float variables, so each
 * axis keeps its own validity, interpolation and wait state while scripts see one value. Commands
 * arrive through execCommand, which pops arguments from the scriptor and assigns a parsed
 * expression, scales, normalizes, or starts an interpolation through to. After an interpolation
 * starts, update must be called to advance both axes. Reads go through getVector, which rebuilds
 * the vector from the axes' current values. calcValue and calcBool consume operator tokens and
 * operands from the script to evaluate arithmetic and comparison expressions.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScriptorVariableVector2 : ScriptorVariableBase
{
    /// <summary>
    /// Each axis is a separate float variable, and the vector is valid only while both are valid.
    /// </summary>
    protected ScriptorVariableFloat m_x = new ScriptorVariableFloat( 0f );
    protected ScriptorVariableFloat m_y = new ScriptorVariableFloat( 0f );

    /// ---------------------------------------------------------------- ///
    /// コンストラクタ.
    /// ---------------------------------------------------------------- ///
    public ScriptorVariableVector2 ()
    {
        setVector( Vector2.zero );
    }

    public ScriptorVariableVector2 ( Vector2 val )
    {
        setVector( val ) ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// 有効.
    /// ---------------------------------------------------------------- ///
    public override bool isValid ()
    {
        // getValue and update check this first, so one invalid axis disables the whole vector.
        return ( m_x.isValid() && m_y.isValid() ) ? true : false ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// 更新.
    /// ---------------------------------------------------------------- ///
    public override void update ( float time )
    {
        // An invalid vector skips updating entirely, so neither axis advances, even one that is
        // still valid.
        if ( !isValid() )
        {
            return ;
        }
        
        m_x.update( time );
        m_y.update( time );
    }
    
    /// ---------------------------------------------------------------- ///
    /// タイプ取得.
    /// ---------------------------------------------------------------- ///
    public override TYPE getType ()
    {
        return TYPE.VECTOR2 ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// 値をboolで取得.
    /// ---------------------------------------------------------------- ///
    public override bool getBool ()
    {
        // Unity's vector == compares approximately, so a vector very close to zero also reads as
        // false.
        return ( getVector() != Vector2.zero ) ? true : false ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// 値をstringで取得.
    /// ---------------------------------------------------------------- ///
    public override string getString ()
    {
        // Each axis is formatted by its own getString and joined with a comma inside parentheses.
        return "(" + m_x.getString() + "," + m_y.getString() + ")" ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// ベクトルを取得.
    /// ---------------------------------------------------------------- ///
    public Vector2 getVector ()
    {
        // Built fresh from the axes on every call, so during an interpolation it gives the
        // in-between position rather than the target.
        return new Vector2( m_x.getFloat() , m_y.getFloat() ) ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// ベクトルを一括で設定.
    /// ---------------------------------------------------------------- ///
    public void setVector ( Vector2 v )
    {
        setVector( v.x , v.y ) ;
    }
    
    public void setVector ( float x , float y )
    {
        m_x.setFloat( x ) ;
        m_y.setFloat( y ) ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// publicメンバ取得.
    /// ---------------------------------------------------------------- ///
    public override ScriptorVariableBase getValue ( string name )
    {
        // "x" and "y" return the axis objects themselves, so a script that changes the returned
        // member changes this vector; the derived members below return new variables computed from
        // a snapshot.
        if ( name.CompareTo( "x" ) == 0 )
        {
            return isValid() ? m_x : null ;
        }
        else if ( name.CompareTo( "y" ) == 0 )
        {
            return isValid() ? m_y : null ;
        }
        else if ( name.CompareTo( "mag" ) == 0 )
        {
            // Each derived member returns null on an invalid vector, matching the axis members.
            if ( !isValid() )
            {
                return null ;
            }
            
            Vector2 v = getVector() ;
            return new ScriptorVariableFloat( v.magnitude ) ;
        }
        else if ( name.CompareTo( "sqrmag" ) == 0 )
        {
            if ( !isValid() )
            {
                return null ;
            }
            
            Vector2 v = getVector() ;
            return new ScriptorVariableFloat( v.sqrMagnitude ) ;
        }
        else if ( name.CompareTo( "inv" ) == 0 )
        {
            if ( !isValid() )
            {
                return null ;
            }
            
            // "inv" is the negation, e.g. (3,-4) gives (-3,4); this vector is left unchanged.
            return new ScriptorVariableVector2( -( getVector() ) ) ;
        }
        else if ( name.CompareTo( "normalize" ) == 0 )
        {
            if ( !isValid() )
            {
                return null ;
            }
            
            Vector2 v = getVector() ;
            // Unity's Normalize turns a vector too short to normalize into zero, so "normalize" of
            // (0,0) yields (0,0).
            v.Normalize() ;
            return new ScriptorVariableVector2( v ) ;
        }
        // Names not handled here fall through to the base class.
        return base.getValue( name ) ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// コマンド実行.
    /// @note   Scriptor参照.
    /// ---------------------------------------------------------------- ///
    public override bool execCommand ( ScriptorBase scriptor ,
                                      string cmd )
    {
        if ( cmd.CompareTo( "=" ) == 0 )
        {
            Vector2 v ;
            // "=" evaluates the whole expression that follows; on a parse failure the vector keeps
            // its old value.
            if ( !calcValue( out v , scriptor ) )
            {
                return false ;
            }
            setVector( v ) ;
            return true ;
        }
        else if ( cmd.CompareTo( "Scale" ) == 0 )
        {
            // Both axes are multiplied by the one number, e.g. (3,4) scaled by 2 becomes (6,8); a
            // missing number fails with no change.
            ScriptorVariableNumber scl = scriptor.popScriptValue<ScriptorVariableNumber>() ;
            if ( scl == null ) return false ;
            setVector( getVector() * scl.getFloat() ) ;
            return true ;
        }
        else if ( cmd.CompareTo( "Normalize" ) == 0 )
        {
            Vector2 v = getVector() ;
            v.Normalize() ;
            setVector( v ) ;
            return true ;
        }
        else if ( cmd.CompareTo( "To" ) == 0 )
        {
            // 補間(tgt,spd,mod).
            ScriptorVariableVector2 tgt = scriptor.popScriptValue<ScriptorVariableVector2>() ;
            // All three arguments are popped before tgt is checked, so they are consumed in this
            // order even when the command fails; speed and mode are optional.
            ScriptorVariableNumber spd = scriptor.popScriptValue<ScriptorVariableNumber>() ;
            ScriptorVariableString s_mod = scriptor.popScriptValue<ScriptorVariableString>() ;
            if ( tgt == null ) return false ;
            
            Vector2 v = tgt.getVector();
            // A missing speed becomes 0, and a missing or unparseable mode falls back to "ONCE",
            // the same default that to uses.
            float speed = ( spd != null ) ? spd.getFloat() : 0f;
            Lerp.MODE mode = (Lerp.MODE)(int)Global.parseEnum(typeof(Lerp.MODE),(s_mod!=null) ? s_mod.getString():"ONCE","ONCE");
            to( v , speed , mode ) ;
            return true ;
        }
        else if ( cmd.CompareTo( "ToAdd" ) == 0 )
        {
            // 補間加算(dif,spd,mod).
            ScriptorVariableVector2 dif = scriptor.popScriptValue<ScriptorVariableVector2>() ;
            ScriptorVariableNumber spd = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableString s_mod = scriptor.popScriptValue<ScriptorVariableString>();
            if ( dif == null ) return false ;
            
            // The target is relative to the current value, e.g. current (1,1) with dif (2,0) aims
            // at (3,1); if an interpolation is running, its in-between value is the base.
            Vector2 v = getVector() + dif.getVector();
            float speed = ( spd != null ) ? spd.getFloat() : 0f;
            Lerp.MODE mode = (Lerp.MODE)(int)Global.parseEnum(typeof(Lerp.MODE),(s_mod!=null) ? s_mod.getString():"ONCE","ONCE");
            to( v , speed , mode ) ;
            return true ;
        }
        return base.execCommand( scriptor , cmd ) ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// 挙動.
    /// ---------------------------------------------------------------- ///
    public override bool isAnim ()
    {
        // True while either axis animates, so anything waiting on this vector waits until both
        // axes finish.
        return (m_x.isAnim()||m_y.isAnim()) ? true : false ;
    }
    
    public override bool isWait ()
    {
        return (m_x.isWait()||m_y.isWait()) ? true : false ;
    }
    
    /// <summary>
    /// Both axes get the same time and mode, so they start and run in step.
    /// </summary>
    public void to ( Vector2 tgt , float time ,
                       Lerp.MODE mode=Lerp.MODE.ONCE )
    {
        m_x.to( tgt.x , time , mode );
        m_y.to( tgt.y , time , mode );
    }
    
    /// ---------------------------------------------------------------- ///
    /// 計算処理.
    /// ---------------------------------------------------------------- ///
    public override ScriptorVariableBase calcBool ( out bool o , ScriptorBase scriptor )
    {
        o = false ;
        
        ScriptorVariableBase.OPERATOR mark ;
        // The comparison token is read before the right-hand operand; an unknown token or a
        // missing operand returns null with o false.
        if ( !getBoolOperator( out mark , scriptor ) ) return null ;
        
        ScriptorVariableBase v_v = scriptor.popScriptValue();
        if ( v_v == null ) return null ;
        
        // == and != compare vectors only when the operand is also a VECTOR2; otherwise only && and
        // || are honoured, and == or != leave o false.
        if ( v_v.getType() == ScriptorVariableBase.TYPE.VECTOR2 )
        {
            switch ( mark )
            {
                case ScriptorVariableBase.OPERATOR.EQUAL    : o = ( getVector() == ((ScriptorVariableVector2)v_v).getVector() ) ? true : false ; break ;
                case ScriptorVariableBase.OPERATOR.NOT_EQUAL: o = ( getVector() != ((ScriptorVariableVector2)v_v).getVector() ) ? true : false ; break ;
                case ScriptorVariableBase.OPERATOR.LOGIC_AND: o = ( getBool()&&v_v.getBool()  ) ? true : false ; break ;
                case ScriptorVariableBase.OPERATOR.LOGIC_OR : o = ( getBool()||v_v.getBool()  ) ? true : false ; break ;
            }
        }
        else
        {
            switch ( mark )
            {
                case ScriptorVariableBase.OPERATOR.LOGIC_AND: o = ( getBool()&&v_v.getBool() ) ? true : false ; break ;
                case ScriptorVariableBase.OPERATOR.LOGIC_OR : o = ( getBool()||v_v.getBool() ) ? true : false ; break ;
            }
        }
        
        // The same result is also returned as an integer variable, 1 or 0.
        return ( new ScriptorVariableInt( (o) ? 1 : 0 ) ) ;
    }
    
    protected bool getOperator ( out ScriptorVariableBase.OPERATOR o , ScriptorBase scriptor )
    {
        o = OPERATOR.UNKNOWN ;

        // Consumes one token, with an empty string as the default, so a missing token falls to
        // default and fails.
        switch ( scriptor.script.popString( string.Empty ) )
        {
            case "*": o = OPERATOR.MULTI ; break ;
            case "/": o = OPERATOR.DIV   ; break ;
            case "+": o = OPERATOR.PLUS  ; break ;
            case "-": o = OPERATOR.MINUS ; break ;
            default : return false ;
        }
        
        return true ;
    }
    
    protected bool getBoolOperator ( out ScriptorVariableBase.OPERATOR o , ScriptorBase scriptor )
    {
        o = OPERATOR.UNKNOWN ;

        switch ( scriptor.script.popString( string.Empty ) )
        {
            case "==": o = OPERATOR.EQUAL     ; break;
            case "!=": o = OPERATOR.NOT_EQUAL ; break;
            case "&&": o = OPERATOR.LOGIC_AND ; break;
            case "||": o = OPERATOR.LOGIC_OR  ; break;
            default  : return false ;
        }
        
        return true ;
    }
    
    protected bool getParam ( out Vector2 o , ScriptorBase scriptor )
    {
        o = Vector2.zero ;
        
        // If popScriptValue gives no Vector2 variable, the result is null and the whole expression
        // fails.
        ScriptorVariableVector2 v = scriptor.popScriptValue<ScriptorVariableVector2>();
        if ( v == null )
        {
            return false;
        }
        
        o = v.getVector();
        
        return true ;
    }
    
    protected bool calcValue ( out Vector2 o , ScriptorBase scriptor )
    {
        o = Vector2.zero ;
        
        if ( !getParam( out o , scriptor ) ) return false ;
        // A single operand with no operator after it returns here without building the lists.
        if ( scriptor.script.isParamEnd() ) return true;
        
        Vector2                    a_val  = new Vector2();
        List<Vector2>              a_list = new List<Vector2>();
        List<ScriptorVariableBase.OPERATOR> a_mark = new List<ScriptorVariableBase.OPERATOR>();
        ScriptorVariableBase.OPERATOR mark;
        
        // a_list holds the operands and a_mark the operators between them, so a_list always has
        // one more entry than a_mark.
        a_list.Add( o ) ;
        while ( !scriptor.script.isParamEnd() )
        {
            // Any non-arithmetic token or non-vector operand aborts the expression; execCommand
            // then leaves the vector unchanged.
            if ( !getOperator( out mark , scriptor ) ) return false ;
            a_mark.Add( mark );
            if ( !getParam( out a_val , scriptor ) ) return false ;
            a_list.Add( a_val ) ;
        }
        
        while ( a_list.Count >= 2 )
        {
            // Chooses the operator to apply first: the earliest one with the lowest OPERATOR
            // value, and the scan stops as soon as the held candidate is MULTI. Example: for a*b+c
            // the marks are [MULTI,PLUS], so max stays 0 and a*b is formed. That leaves list
            // [ab,c] and marks [PLUS], and the next pass adds c.
            int max = 0 ;
            for ( int i = 1 ; i < a_mark.Count ; i++ )
            {
                if ( a_mark[max] == ScriptorVariableBase.OPERATOR.MULTI ) break ;
                if ( a_mark[i] < a_mark[max] )
                {
                    max = i ;
                }
            }
            switch ( a_mark[max] )
            {
                // Multiplication and division are per component, e.g. (2,3)*(4,5) is (8,15); a
                // zero divisor component gives an infinite or NaN component under float division
                // rather than an exception.
                case ScriptorVariableBase.OPERATOR.MULTI: a_val = new Vector2( a_list[max].x * a_list[max+1].x , a_list[max].y * a_list[max+1].y) ; break;
                case ScriptorVariableBase.OPERATOR.DIV  : a_val = new Vector2( a_list[max].x / a_list[max+1].x , a_list[max].y / a_list[max+1].y) ; break;
                case ScriptorVariableBase.OPERATOR.PLUS : a_val = a_list[max] + a_list[max+1] ; break;
                case ScriptorVariableBase.OPERATOR.MINUS: a_val = a_list[max] - a_list[max+1] ; break;
                default: return false ;
            }
            // Removing max+1 before max keeps the index max valid; the result then takes the left
            // operand's place, and its operator is dropped.
            a_list.RemoveAt( max+1 ) ;
            a_list.RemoveAt( max ) ;
            a_list.Insert( max , a_val ) ;
            a_mark.RemoveAt( max ) ;
        }
        
        // After the loop one operand is left, which is the value of the whole expression.
        o = a_list[0] ;
        
        return true ;
    }
} ;
