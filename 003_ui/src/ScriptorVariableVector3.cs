/*
 * Holds a script-visible three-axis vector as three independent animatable float variables, so x,
 * y and z each keep their own validity, interpolation and wait state while scripts treat them as
 * one value. execCommand pops arguments from the scriptor for commands that assign a parsed
 * expression, scale, normalize, or start an interpolation through to. Once an interpolation
 * starts, update has to be called to advance the three axes. getVector rebuilds the vector from
 * the axes' current values on every read. calcValue and calcBool read operator tokens and operands
 * from the script to evaluate arithmetic and comparison expressions.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScriptorVariableVector3 : ScriptorVariableBase
{
    /// <summary>
    /// Each axis is its own float variable; the vector counts as valid only while all three are
    /// valid.
    /// </summary>
    protected ScriptorVariableFloat m_x = new ScriptorVariableFloat( 0f );
    protected ScriptorVariableFloat m_y = new ScriptorVariableFloat( 0f );
    protected ScriptorVariableFloat m_z = new ScriptorVariableFloat( 0f );

    /// ---------------------------------------------------------------- ///
    /// コンストラクタ.
    /// ---------------------------------------------------------------- ///
    public ScriptorVariableVector3 ()
    {
        setVector( Vector3.zero );
    }

    public ScriptorVariableVector3 ( Vector3 val )
    {
        setVector( val ) ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// 有効.
    /// ---------------------------------------------------------------- ///
    public override bool isValid ()
    {
        // One invalid axis makes the whole vector invalid, which blocks update and every getValue
        // member.
        return ( m_x.isValid() && m_y.isValid() && m_z.isValid() ) ? true : false ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// 更新.
    /// ---------------------------------------------------------------- ///
    public override void update ( float time )
    {
        // With any axis invalid, none of the three is updated, so valid axes also stop advancing.
        if ( !isValid() )
        {
            return ;
        }
        
        m_x.update( time );
        m_y.update( time );
        m_z.update( time );
    }
    
    /// ---------------------------------------------------------------- ///
    /// タイプ取得.
    /// ---------------------------------------------------------------- ///
    public override TYPE getType ()
    {
        return TYPE.VECTOR3 ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// 値をboolで取得.
    /// ---------------------------------------------------------------- ///
    public override bool getBool ()
    {
        // Unity's vector == is approximate, so a vector whose length is very close to zero also
        // reads as false.
        return ( getVector() != Vector3.zero ) ? true : false ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// 値をstringで取得.
    /// ---------------------------------------------------------------- ///
    public override string getString ()
    {
        // The three axis strings are joined with commas inside parentheses.
        return "(" + m_x.getString() + "," + m_y.getString() + "," + m_z.getString() + ")" ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// ベクトルを取得.
    /// ---------------------------------------------------------------- ///
    public Vector3 getVector ()
    {
        // Rebuilt on each call from the axes' current values, so during an interpolation it
        // returns the in-between position.
        return new Vector3( m_x.getFloat() , m_y.getFloat() , m_z.getFloat() ) ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// ベクトルを一括で設定.
    /// ---------------------------------------------------------------- ///
    public void setVector ( Vector3 v )
    {
        setVector( v.x , v.y , v.z ) ;
    }
    
    public void setVector ( float x , float y , float z )
    {
        m_x.setFloat( x ) ;
        m_y.setFloat( y ) ;
        m_z.setFloat( z ) ;
    }
    
    /// ---------------------------------------------------------------- ///
    /// publicメンバ取得.
    /// ---------------------------------------------------------------- ///
    public override ScriptorVariableBase getValue ( string name )
    {
        // "x", "y" and "z" hand out the axis objects themselves, so changing the returned member
        // changes this vector; "mag", "sqrmag", "inv" and "normalize" return new variables built
        // from a snapshot.
        if ( name.CompareTo( "x" ) == 0 )
        {
            return isValid() ? m_x : null ;
        }
        else if ( name.CompareTo( "y" ) == 0 )
        {
            return isValid() ? m_y : null ;
        }
        else if ( name.CompareTo( "z" ) == 0 )
        {
            return isValid() ? m_z : null ;
        }
        else if ( name.CompareTo( "mag" ) == 0 )
        {
            // Each derived member gives null on an invalid vector, like the axis members.
            if ( !isValid() )
            {
                return null ;
            }
            
            Vector3 v = getVector() ;
            // For (1,2,2), "mag" is 3 and "sqrmag" is 9.
            return new ScriptorVariableFloat( v.magnitude ) ;
        }
        else if ( name.CompareTo( "sqrmag" ) == 0 )
        {
            if ( !isValid() )
            {
                return null ;
            }
            
            Vector3 v = getVector() ;
            return new ScriptorVariableFloat( v.sqrMagnitude ) ;
        }
        else if ( name.CompareTo( "inv" ) == 0 )
        {
            if ( !isValid() )
            {
                return null ;
            }
            
            // "inv" negates every axis, e.g. (1,-2,3) gives (-1,2,-3), without changing this
            // vector.
            return new ScriptorVariableVector3( -( getVector() ) ) ;
        }
        else if ( name.CompareTo( "normalize" ) == 0 )
        {
            if ( !isValid() )
            {
                return null ;
            }
            
            Vector3 v = getVector() ;
            // Unity's Normalize sets a vector too short to normalize to zero, so a zero vector
            // stays zero.
            v.Normalize() ;
            return new ScriptorVariableVector3( v ) ;
        }
        // Names not handled here are passed to the base class.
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
            Vector3 v ;
            // "=" evaluates the full expression after it; if parsing fails, the old value stays.
            if ( !calcValue( out v , scriptor ) )
            {
                return false ;
            }
            setVector( v ) ;
            return true ;
        }
        else if ( cmd.CompareTo( "Scale" ) == 0 )
        {
            // One number scales all three axes, e.g. (1,2,3) by 2 gives (2,4,6); without a number
            // the command fails and nothing changes.
            ScriptorVariableNumber scl = scriptor.popScriptValue<ScriptorVariableNumber>() ;
            if ( scl == null ) return false ;
            setVector( getVector() * scl.getFloat() ) ;
            return true ;
        }
        else if ( cmd.CompareTo( "Normalize" ) == 0 )
        {
            Vector3 v = getVector() ;
            v.Normalize() ;
            setVector( v ) ;
            return true ;
        }
        else if ( cmd.CompareTo( "To" ) == 0 )
        {
            // 補間(tgt,spd,mod).
            ScriptorVariableVector3 tgt = scriptor.popScriptValue<ScriptorVariableVector3>() ;
            // tgt, speed and mode are all popped before tgt is tested, so these three arguments
            // are consumed in this order even when the command fails.
            ScriptorVariableNumber spd = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableString s_mod = scriptor.popScriptValue<ScriptorVariableString>();
            if ( tgt == null ) return false ;
            
            Vector3 v = tgt.getVector();
            // Without a speed argument the time is 0, and without a parseable mode "ONCE" is used,
            // as in to.
            float speed = ( spd != null ) ? spd.getFloat() : 0f;
            Lerp.MODE mode = (Lerp.MODE)(int)Global.parseEnum(typeof(Lerp.MODE),(s_mod!=null) ? s_mod.getString():"ONCE","ONCE");
            to( v , speed , mode ) ;
            return true ;
        }
        else if ( cmd.CompareTo( "ToAdd" ) == 0 )
        {
            // 補間加算(dif,spd,mod).
            ScriptorVariableVector3 dif = scriptor.popScriptValue<ScriptorVariableVector3>() ;
            ScriptorVariableNumber spd = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableString s_mod = scriptor.popScriptValue<ScriptorVariableString>();
            if ( dif == null ) return false ;
            
            // The target is the current value plus dif, e.g. (0,1,0) plus (1,0,2) aims at (1,1,2);
            // during a running interpolation the in-between value is the base.
            Vector3 v = getVector() + dif.getVector();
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
        // True while any axis animates, so waiting on the vector waits for the slowest axis.
        return (m_x.isAnim()||m_y.isAnim()||m_z.isAnim()) ? true : false ;
    }
    
    public override bool isWait ()
    {
        return (m_x.isWait()||m_y.isWait()||m_z.isWait()) ? true : false ;
    }
    
    public void to ( Vector3 tgt , float time ,
                       Lerp.MODE mode=Lerp.MODE.ONCE )
    {
        // The same time and mode go to each axis, so the three interpolations run in step.
        m_x.to( tgt.x , time , mode );
        m_y.to( tgt.y , time , mode );
        m_z.to( tgt.z , time , mode );
    }
    
    /// ---------------------------------------------------------------- ///
    /// 計算処理.
    /// ---------------------------------------------------------------- ///
    public override ScriptorVariableBase calcBool ( out bool o , ScriptorBase scriptor )
    {
        o = false ;
        
        ScriptorVariableBase.OPERATOR mark ;
        // The comparison token comes off the script first, then the operand; an unknown token or
        // missing operand returns null with o false.
        if ( !getBoolOperator( out mark , scriptor ) ) return null ;
        
        ScriptorVariableBase v_v = scriptor.popScriptValue();
        if ( v_v == null ) return null ;
        
        // Vectors are compared with == and != only against another VECTOR3; against other types
        // only && and || set o, and == or != leave it false.
        if ( v_v.getType() == ScriptorVariableBase.TYPE.VECTOR3 )
        {
            switch ( mark )
            {
                case ScriptorVariableBase.OPERATOR.EQUAL    : o = ( getVector() == ((ScriptorVariableVector3)v_v).getVector() ) ? true : false ; break ;
                case ScriptorVariableBase.OPERATOR.NOT_EQUAL: o = ( getVector() != ((ScriptorVariableVector3)v_v).getVector() ) ? true : false ; break ;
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
        
        // The result also comes back as an integer variable holding 1 or 0.
        return ( new ScriptorVariableInt( (o) ? 1 : 0 ) ) ;
    }

    protected bool getOperator ( out ScriptorVariableBase.OPERATOR o , ScriptorBase scriptor )
    {
        o = OPERATOR.UNKNOWN ;

        // One token is consumed; a missing token reads as the empty default and is rejected.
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
    
    protected bool getParam ( out Vector3 o , ScriptorBase scriptor )
    {
        o = Vector3.zero ;
        
        // A missing operand, or one popScriptValue does not return as a Vector3 variable, comes
        // back null and fails the expression.
        ScriptorVariableVector3 v = scriptor.popScriptValue<ScriptorVariableVector3>();
        if ( v == null )
        {
            return false;
        }
        
        o = v.getVector();
        
        return true ;
    }
    
    protected bool calcValue ( out Vector3 o , ScriptorBase scriptor )
    {
        o = Vector3.zero ;
        
        if ( !getParam( out o , scriptor ) ) return false ;
        // The usual case of a lone operand returns here.
        if ( scriptor.script.isParamEnd() ) return true;
        
        Vector3                    a_val  = new Vector3();
        List<Vector3>              a_list = new List<Vector3>();
        List<ScriptorVariableBase.OPERATOR> a_mark = new List<ScriptorVariableBase.OPERATOR>();
        ScriptorVariableBase.OPERATOR mark;
        
        // Operands go in a_list and the operators between them in a_mark, so a_list is always one
        // longer than a_mark.
        a_list.Add( o ) ;
        while ( !scriptor.script.isParamEnd() )
        {
            // A bad operator token or operand stops evaluation with false, and execCommand then
            // keeps the old vector.
            if ( !getOperator( out mark , scriptor ) ) return false ;
            a_mark.Add( mark );
            if ( !getParam( out a_val , scriptor ) ) return false ;
            a_list.Add( a_val ) ;
        }
        
        while ( a_list.Count >= 2 )
        {
            // The operator applied next is the earliest one with the lowest OPERATOR value, and
            // the scan stops once the held candidate is MULTI. For a*b-c the marks are
            // [MULTI,MINUS], so max is 0 and a*b comes first, leaving [ab,c] and [MINUS] for the
            // next pass.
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
                // Multiplication and division work per axis, e.g. (1,2,3)*(2,2,2) is (2,4,6);
                // dividing by a zero axis gives an infinite or NaN axis under float rules, not an
                // exception.
                case ScriptorVariableBase.OPERATOR.MULTI: a_val = new Vector3( a_list[max].x * a_list[max+1].x , a_list[max].y * a_list[max+1].y , a_list[max].z * a_list[max+1].z ) ; break;
                case ScriptorVariableBase.OPERATOR.DIV  : a_val = new Vector3( a_list[max].x / a_list[max+1].x , a_list[max].y / a_list[max+1].y , a_list[max].z / a_list[max+1].z ) ; break;
                case ScriptorVariableBase.OPERATOR.PLUS : a_val = a_list[max] + a_list[max+1] ; break;
                case ScriptorVariableBase.OPERATOR.MINUS: a_val = a_list[max] - a_list[max+1] ; break;
                default: return false ;
            }
            // The right operand is removed before the left so that max still points at the left
            // one; the result is inserted in its place and the applied operator is removed.
            a_list.RemoveAt( max+1 ) ;
            a_list.RemoveAt( max ) ;
            a_list.Insert( max , a_val ) ;
            a_mark.RemoveAt( max ) ;
        }
        
        // When one operand remains, it is the value of the whole expression.
        o = a_list[0] ;
        
        return true ;
    }
} ;
