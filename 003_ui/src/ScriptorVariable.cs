/*
 * Script variables of int, float and string type, read and changed by a script interpreter
 * (ScriptorBase). Arguments are pulled in order from scriptor.popScriptValue and
 * scriptor.script.popString, so the order of the pops in each method fixes the script syntax. The
 * number types keep a stored value and add a shake offset to it on every read. update(time) moves
 * a running lerp into the stored value and advances or clears the shake. execCommand handles
 * assignment, "To"/"ToAdd" lerps, "Shake" and string formatting. calcBool reads one comparison
 * operator and one operand and returns a ScriptorVariableInt holding 1 or 0.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 数値変数基底クラス
/// Lerp変数やシェイク付き変数を加えている
/// </summary>
public class ScriptorVariableNumber : ScriptorVariableBase
{
    /// <summary>
    /// LERP処理
    /// </summary>
    protected Lerp m_lerp;

    /// <summary>
    /// シェイク処理
    /// </summary>
    protected Shake m_shake;

    /// <summary>
    /// 値の有効取得
    /// </summary>
    public override bool isValid()
    {
        // Numbers always report valid at this level, so the isValid checks in getValue and update
        // only take effect in a subclass that overrides this.
        return true;
    }

    /// <summary>
    /// 値取得
    /// </summary>
    public virtual int getInt()
    {
        // Base value is 0; ScriptorVariableInt and ScriptorVariableFloat override this to return
        // the stored value plus the shake offset.
        return 0;
    }

    /// <summary>
    /// 値セット
    /// </summary>
    public virtual void setInt(int val)
    {
    }

    /// <summary>
    /// 値取得
    /// </summary>
    public virtual float getFloat()
    {
        // Same as getInt: 0 here, overridden by the concrete number types.
        return 0;
    }

    /// <summary>
    /// 値セット
    /// </summary>
    public virtual void setFloat(float val)
    {
    }

    /// <summary>
    /// アニメーション中か
    /// </summary>
    public override bool isAnim()
    {
        // LERPが終了したか
        if (m_lerp.isEnd() == false)
        {
            // A lerp that has not ended counts as animation whether or not a shake is running.
            return true;
        }
        // シェイクが終了したか
        if (m_shake.isValid() && m_shake.isEnd() == false)
        {
            // A shake counts only after it has been started (isValid) and while it has not ended,
            // so a shake cleared by reset is ignored.
            return true;
        }
        return false;
    }

    /// <summary>
    /// 繰り返し動作中か
    /// </summary>
    public override bool isWait()
    {
        // アニメーション中
        if (isAnim())
        {
            // LERPがループか
            if (m_lerp.isLoop() == false && m_lerp.isEnd() == false)
            {
                // Only a non-looping lerp that is still running returns true, so a looping lerp on
                // its own makes isWait false even though isAnim is true.
                return true;
            }
            // シェイクがループか
            if (m_shake.isLoop() == false && m_shake.isEnd() == false)
            {
                // Same rule for the shake: a non-looping, unfinished shake returns true and a
                // looping one does not.
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 数値を取得
    /// </summary>
    /// <param name="name">数式の名前</param>
    public override ScriptorVariableBase getValue(string name)
    {
        // Each name applies a one-argument math function to getFloat(), so the shake offset is
        // included. The result is always a new ScriptorVariableFloat, even for an int variable.
        if (name.CompareTo("sqrt") == 0)
        {
            if (isValid() == false)
            {
                return null;
            }
            // Example: a value of 9 with "sqrt" gives a float of 3; a negative value gives NaN
            // under Mathf.Sqrt.
            return new ScriptorVariableFloat(Mathf.Sqrt(getFloat()));
        }
        else if (name.CompareTo("sin") == 0)
        {
            if (isValid() == false)
            {
                return null;
            }
            // Mathf.Sin, Cos and Tan take radians, so a value of 0 gives sin 0 and cos 1.
            return new ScriptorVariableFloat(Mathf.Sin(getFloat()));
        }
        else if (name.CompareTo("cos") == 0)
        {
            if (isValid() == false)
            {
                return null;
            }
            return new ScriptorVariableFloat(Mathf.Cos(getFloat()));
        }
        else if (name.CompareTo("tan") == 0)
        {
            if (isValid() == false)
            {
                return null;
            }
            return new ScriptorVariableFloat(Mathf.Tan(getFloat()));
        }
        else if (name.CompareTo("inv") == 0)
        {
            if (isValid() == false)
            {
                return null;
            }
            // "inv" negates the value: 3 becomes -3.0.
            return new ScriptorVariableFloat(-getFloat());
        }
        else if (name.CompareTo("abs") == 0)
        {
            if (isValid() == false)
            {
                return null;
            }
            return new ScriptorVariableFloat(Mathf.Abs(getFloat()));
        }
        // Names that match none of the functions are passed to the base class unchanged.
        return base.getValue(name);
    }

    /// <summary>
    /// LERPを開始
    /// </summary>
    public void to(float tgt, float time, Lerp.MODE mode = Lerp.MODE.ONCE)
    {
        // 時間があるとき
        if (time > 0)
        {
            // LERPを開始
            m_lerp.init(getFloat(), tgt, time, 0, mode);
        }
        else
        {
            // 値セット
            setFloat(tgt);
        }
    }

    /// <summary>
    /// 論理値へ計算
    /// </summary>
    public override ScriptorVariableBase calcBool(out bool o, ScriptorBase scriptor)
    {
        // o stays false on every early return. A null return tells the caller that no operator or
        // no operand could be read.
        o = false;

        // 計算引数
        ScriptorVariableBase.OPERATOR ope;
        // The operator string is read before the operand, so the syntax is "<op> <value>" after
        // this variable.
        if (getBoolOperator(out ope, scriptor) == false)
        {
            return null;
        }
        // The operand may be of any type; the branches below choose what can be done with it.
        ScriptorVariableBase val = scriptor.popScriptValue();
        if (val == null)
        {
            return null;
        }

        // 指定引数が数値なら
        if (val.getType() == ScriptorVariableBase.TYPE.INT
            || val.getType() == ScriptorVariableBase.TYPE.FLOAT)
        {
            // Comparisons run in float for both int and float operands, so an int 3 equals a float
            // 3.0.
            switch (ope)
            {
            case ScriptorVariableBase.OPERATOR.LESS:
                o = getFloat() < ((ScriptorVariableNumber)val).getFloat();
                break;
            case ScriptorVariableBase.OPERATOR.GREATER:
                o = getFloat() > ((ScriptorVariableNumber)val).getFloat();
                break;
            case ScriptorVariableBase.OPERATOR.LESS_EQUAL:
                o = getFloat() <= ((ScriptorVariableNumber)val).getFloat();
                break;
            case ScriptorVariableBase.OPERATOR.GREATER_EQUAL:
                o = getFloat() >= ((ScriptorVariableNumber)val).getFloat();
                break;
            case ScriptorVariableBase.OPERATOR.EQUAL:
                // Equality is exact float equality with the shake offset included; a shaking value
                // equals its stored value only while the offset reads 0.
                o = getFloat() == ((ScriptorVariableNumber)val).getFloat();
                break;
            case ScriptorVariableBase.OPERATOR.NOT_EQUAL:
                o = getFloat() != ((ScriptorVariableNumber)val).getFloat();
                break;
            case ScriptorVariableBase.OPERATOR.LOGIC_AND:
                // Logical operators use getBool on both sides, where any nonzero number is true.
                o = getBool() && val.getBool();
                break;
            case ScriptorVariableBase.OPERATOR.LOGIC_OR:
                o = getBool() || val.getBool();
                break;
            // getBoolOperator only returns the eight operators handled above, so this default
            // branch receives none of them.
            default:
                break;
            }
        }
        // 指定引数が数値以外なら
        else
        {
            // For a non-numeric operand, only && and || are evaluated; a comparison leaves o false
            // and the result is 0.
            switch (ope)
            {
            case ScriptorVariableBase.OPERATOR.LOGIC_AND:
                // When the operand is a string, its getBool parses the text with bool.Parse.
                o = getBool() && val.getBool();
                break;
            case ScriptorVariableBase.OPERATOR.LOGIC_OR:
                o = getBool() || val.getBool();
                break;
            default:
                break;
            }
        }
        // The bool is wrapped as an int (1 or 0), so the result can feed further numeric
        // evaluation.
        return new ScriptorVariableInt(((o == true) ? 1 : 0));
    }

    /// <summary>
    /// 論理演算子を取得
    /// </summary>
    protected bool getBoolOperator(out ScriptorVariableBase.OPERATOR o, ScriptorBase scriptor)
    {
        // The operator token is consumed from the script even when it is not recognised.
        o = ScriptorVariableBase.OPERATOR.UNKNOWN;

        // 演算子文字列を取得
        string val = scriptor.script.popString(string.Empty);
        // 演算子特定
        switch (val)
        {
        case "<":
            o = ScriptorVariableBase.OPERATOR.LESS;
            break;
        case ">":
            o = ScriptorVariableBase.OPERATOR.GREATER;
            break;
        case "<=":
            o = ScriptorVariableBase.OPERATOR.LESS_EQUAL;
            break;
        case ">=":
            o = ScriptorVariableBase.OPERATOR.GREATER_EQUAL;
            break;
        case "==":
            o = ScriptorVariableBase.OPERATOR.EQUAL;
            break;
        case "!=":
            o = ScriptorVariableBase.OPERATOR.NOT_EQUAL;
            break;
        case "&&":
            o = ScriptorVariableBase.OPERATOR.LOGIC_AND;
            break;
        case "||":
            o = ScriptorVariableBase.OPERATOR.LOGIC_OR;
            break;
        // Any other token makes this return false with o left at UNKNOWN.
        default:
            return false;
        }
        return true;
    }

    /// <summary>
    /// 演算子の優先順位を取得
    /// </summary>
    protected static int getRank(OPERATOR o)
    {
        // A lower rank binds tighter: * / % are 0, + - are 1, & is 2, ^ is 3, | is 4, and anything
        // else is 5. Example: 1 + 2 & 3 runs the addition first, (1+2)&3 = 3.
        switch (o)
        {
        case OPERATOR.MULTI:
        case OPERATOR.DIV:
        case OPERATOR.SURPLUS:
            return 0;
        case OPERATOR.PLUS:
        case OPERATOR.MINUS:
            return 1;
        case OPERATOR.AND:
            return 2;
        case OPERATOR.NOR:
            return 3;
        case OPERATOR.OR:
            return 4;
        default:
            return 5;
        }
    }
}

/// <summary>
/// スクリプト数値変数
/// </summary>
public class ScriptorVariableInt : ScriptorVariableNumber
{
    /// <summary>
    /// m_val holds the stored value, written by setInt or by the lerp in update; the shake offset
    /// is never stored here and is added only on read.
    /// </summary>
    protected int m_val;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ScriptorVariableInt(int val = 0)
    {
        // 値を初期化
        setInt(val);
        // シェイクを初期化
        m_shake.reset();
    }

    /// <summary>
    /// フレームを更新
    /// </summary>
    public override void update(float time)
    {
        // 値を参照できないなら処理しない
        if (isValid() == false)
        {
            // Numbers always report valid here, so this early return does not fire in this class.
            return;
        }

        // Lerpが再生中なら
        if (m_lerp.isEnd() == false)
        {
            // Lerpの再生を継続
            m_lerp.update(time);
            // Lerpによる現在値取得
            m_val = (int)m_lerp.getValue();
        }
        // Shakeが有効なら
        if (m_shake.isValid())
        {
            // An ended shake is reset on the next update after the one in which it finished, so
            // its last offset stays visible for one frame.
            if (m_shake.isEnd() == false)
            {
                // Shakeの再生を継続
                m_shake.update(time);
            }
            else
            {
                // Shakeの再生終了
                m_shake.reset();
            }
        }
    }

    /// <summary>
    /// 変数タイプを取得
    /// </summary>
    public override ScriptorVariableBase.TYPE getType()
    {
        return ScriptorVariableBase.TYPE.INT;
    }

    /// <summary>
    /// 値を取得
    /// </summary>
    public override bool getBool()
    {
        // Uses getInt, so a truncated shake offset counts: a stored 0 with an offset of 2.4 reads
        // as 2 and is true.
        return ((getInt() == 0) ? false : true);
    }

    /// <summary>
    /// 値を取得
    /// </summary>
    public override string getString()
    {
        // The text includes the shake offset, because it comes from getInt.
        return getInt().ToString();
    }

    /// <summary>
    /// 値を取得
    /// </summary>
    public override int getInt()
    {
        // Lerpの現在値に、Shakeの加算値を指定
        return m_val + (int)m_shake.getValue();
    }

    /// <summary>
    /// 値をセット
    /// </summary>
    public override void setInt(int val)
    {
        // A direct assignment replaces the stored value and resets the lerp, which stops any tween
        // in progress. update writes m_val itself and does not call this, so a running lerp does
        // not cancel itself.
        m_val = val;
        m_lerp.reset();
    }

    /// <summary>
    /// 値を取得
    /// </summary>
    public override float getFloat()
    {
        // The float view of an int variable has no fractional part.
        return getInt();
    }

    /// <summary>
    /// 値をセット
    /// </summary>
    public override void setFloat(float val)
    {
        // The cast truncates toward zero: 2.9 is stored as 2 and -2.9 as -2.
        setInt((int)val);
    }

    /// <summary>
    /// スクリプトコマンドを実行
    /// </summary>
    /// <returns>スクリプト継続か</returns>
    public override bool execCommand(ScriptorBase scriptor, string cmd)
    {
        // 代入処理
        if (cmd.CompareTo("=") == 0)
        {
            // 引数を計算
            int val;
            // "=" evaluates a whole infix expression; on failure it returns false and the variable
            // keeps its old value.
            if (calcValue(out val, scriptor) == false)
            {
                return false;
            }
            // 変数に代入
            setInt(val);
            // The returned bool tells the caller whether the script goes on.
            return true;
        }
        // LERPを開始
        else if (cmd.CompareTo("To") == 0)
        {
            // 計算引数
            ScriptorVariableNumber target = scriptor.popScriptValue<ScriptorVariableNumber>();
            // The arguments are popped in the order target, time, mode. Time and mode are
            // optional: with no time, to() sets the target at once, and with no mode the lerp runs
            // ONCE.
            ScriptorVariableNumber time = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableString mode = scriptor.popScriptValue<ScriptorVariableString>();
            if (target == null)
            {
                // Only a missing target aborts, and by then time and mode have already been
                // popped.
                return false;
            }
            // LERPを開始
            to
            (
                target.getFloat(),
                time == null ? 0 : time.getFloat(),
                (Lerp.MODE)Global.parseEnum(typeof(Lerp.MODE), mode == null ? "ONCE" : mode.getString(), "ONCE")
            );
            // Unrecognised mode text falls back to ONCE through the default passed to
            // Global.parseEnum.
            return true;
        }
        // 現在値からの加算先設定でLERPを開始
        else if (cmd.CompareTo("ToAdd") == 0)
        {
            // 計算引数
            ScriptorVariableNumber target = scriptor.popScriptValue<ScriptorVariableNumber>();
            // ToAdd aims at the current value plus the argument, shake included: a value of 10
            // with ToAdd 5 over 2 lerps from 10 to 15.
            ScriptorVariableNumber time = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableString mode = scriptor.popScriptValue<ScriptorVariableString>();
            if (target == null)
            {
                return false;
            }
            // LERPを開始
            to
            (
                getFloat() + target.getFloat(),
                time == null ? 0 : time.getFloat(),
                (Lerp.MODE)Global.parseEnum(typeof(Lerp.MODE), mode == null ? "ONCE" : mode.getString(), "ONCE")
            );
            return true;
        }
        // シェイク開始
        else if (cmd.CompareTo("Shake") == 0)
        {
            // 計算引数
            ScriptorVariableNumber range = scriptor.popScriptValue<ScriptorVariableNumber>();
            // Shake pops range, speed, time and an optional mode, in that order; all three numbers
            // are required.
            ScriptorVariableNumber speed = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableNumber time = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableString mode = scriptor.popScriptValue<ScriptorVariableString>();
            if (range == null
                || speed == null
                || time == null
            )
            {
                // If any of the three numbers is missing, this returns false without starting a
                // shake.
                return false;
            }
            // シェイク開始
            m_shake.init(range.getFloat(), speed.getFloat(), time.getFloat(), 0e-1f, (Shake.MODE)Global.parseEnum(typeof(Shake.MODE), mode == null ? "ONCE" : mode.getString(), "ONCE"));
            // The 0e-1f argument equals 0.
            return true;
        }
        // Commands not matched above go to the base class.
        return base.execCommand(scriptor, cmd);
    }

    /// <summary>
    /// 演算子を取得
    /// </summary>
    protected bool getOperator(out ScriptorVariableBase.OPERATOR o, ScriptorBase scriptor)
    {
        // The integer grammar accepts * / % + - & ^ |.
        o = ScriptorVariableBase.OPERATOR.UNKNOWN;

        // 演算子文字列を取得
        string val = scriptor.script.popString(string.Empty);
        // 演算子特定
        switch (val)
        {
        case "*":
            o = ScriptorVariableBase.OPERATOR.MULTI;
            break;
        case "/":
            o = ScriptorVariableBase.OPERATOR.DIV;
            break;
        case "%":
            o = ScriptorVariableBase.OPERATOR.SURPLUS;
            break;
        case "+":
            o = ScriptorVariableBase.OPERATOR.PLUS;
            break;
        case "-":
            o = ScriptorVariableBase.OPERATOR.MINUS;
            break;
        case "&":
            o = ScriptorVariableBase.OPERATOR.AND;
            break;
        // "^" is stored as NOR, and calcValue evaluates it with the C# ^ operator.
        case "^":
            o = ScriptorVariableBase.OPERATOR.NOR;
            break;
        case "|":
            o = ScriptorVariableBase.OPERATOR.OR;
            break;
        default:
            return false;
        }
        return true;
    }

    /// <summary>
    /// 計算引数を取得
    /// </summary>
    protected bool getParam(out int o, ScriptorBase scriptor)
    {
        // Any number type is accepted as an operand.
        o = 0;

        // 値を取得
        ScriptorVariableNumber val = scriptor.popScriptValue<ScriptorVariableNumber>();
        if (val == null)
        {
            return false;
        }
        // Float operands are truncated by getInt: 2.7 becomes 2 before any arithmetic.
        o = val.getInt();
        return true;
    }

    /// <summary>
    /// 値の計算式を計算
    /// </summary>
    protected bool calcValue(out int o, ScriptorBase scriptor)
    {
        // The expression alternates operand, operator, operand until isParamEnd. With a single
        // operand, that operand is the result.
        o = 0;

        // 引数を取得
        if (getParam(out o, scriptor) == false)
        {
            return false;
        }
        // 引数が残っていないなら
        if (scriptor.script.isParamEnd())
        {
            // 現在値で終了
            return true;
        }
        // 引数と演算子
        List<int> param = new List<int>();
        List<OPERATOR> ope = new List<OPERATOR>();
        // param always holds one more entry than ope; that pairing is what lets ope[i] join
        // param[i] and param[i+1].
        param.Add(o);
        int nparam;
        // 残っている引数を全て取得
        while (scriptor.script.isParamEnd() == false)
        {
            // 演算子を取得
            OPERATOR nope;
            // An unknown operator token aborts the whole assignment, and nothing is written.
            if (getOperator(out nope, scriptor) == false)
            {
                return false;
            }
            ope.Add(nope);
            // 次の引数を取得
            if (getParam(out nparam, scriptor) == false)
            {
                return false;
            }
            param.Add(nparam);
        }
        // 結果が出るまで処理
        while (param.Count >= 2)
        {
            // 先頭から1級演算子を探す
            int calc = 0;
            // The operator with the highest rank is picked, and the first one wins a tie, so
            // operators of equal rank run left to right.
            for (int i = 1; i < ope.Count; ++i)
            {
                // 高優先度演算子発見
                if (getRank(ope[calc]) == 0)
                {
                    // Once the current pick has rank 0, no operator can outrank it, so the scan
                    // stops and the leftmost rank-0 operator is kept.
                    break;
                }
                // より高優先度演算子を優先
                if (getRank(ope[i]) < getRank(ope[calc]))
                {
                    // Trace of 2 + 3 * 4: ope is [PLUS, MULTI]; MULTI has the lower rank, so 3*4
                    // runs first, leaving [2, 12], and then 2+12 = 14.
                    calc = i;
                }
            }
            // 演算子種別で分岐
            switch (ope[calc])
            {
            case ScriptorVariableBase.OPERATOR.MULTI:
                nparam = param[calc] * param[calc + 1];
                break;
            case ScriptorVariableBase.OPERATOR.DIV:
                // Integer division truncates toward zero (7 / 2 is 3), and a zero divisor throws
                // DivideByZeroException.
                nparam = param[calc] / param[calc + 1];
                break;
            case ScriptorVariableBase.OPERATOR.SURPLUS:
                // The remainder takes the sign of the dividend: -7 % 3 is -1.
                nparam = param[calc] % param[calc + 1];
                break;
            case ScriptorVariableBase.OPERATOR.PLUS:
                nparam = param[calc] + param[calc + 1];
                break;
            case ScriptorVariableBase.OPERATOR.MINUS:
                nparam = param[calc] - param[calc + 1];
                break;
            case ScriptorVariableBase.OPERATOR.AND:
                nparam = param[calc] & param[calc + 1];
                break;
            case ScriptorVariableBase.OPERATOR.NOR:
                nparam = param[calc] ^ param[calc + 1];
                break;
            case ScriptorVariableBase.OPERATOR.OR:
                nparam = param[calc] | param[calc + 1];
                break;
            default:
                // 演算子エラー
                return false;
            }
            // The right operand is removed before the left one so that the index calc still points
            // at the left one. The result goes back in its place and its operator is dropped, so
            // each pass shrinks both lists by one.
            param.RemoveAt(calc + 1);
            param.RemoveAt(calc);
            param.Insert(calc, nparam);
            ope.RemoveAt(calc);
        }
        // 演算終了
        o = param[0];
        // Once the loop ends, one value is left and it becomes the result.
        return true;
    }
}

/// <summary>
/// スクリプト数値変数
/// </summary>
public class ScriptorVariableFloat : ScriptorVariableNumber
{
    /// <summary>
    /// Same role as in the int variable: the stored or lerped value, without the shake offset.
    /// </summary>
    protected float m_val;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ScriptorVariableFloat(float val = 0)
    {
        // 値を初期化
        setFloat(val);
        // シェイクを初期化
        m_shake.reset();
    }

    /// <summary>
    /// フレームを更新
    /// </summary>
    public override void update(float time)
    {
        // 値を参照できないなら処理しない
        if (isValid() == false)
        {
            // Numbers always report valid here, so update always continues.
            return;
        }

        // Lerpが再生中なら
        if (m_lerp.isEnd() == false)
        {
            // Lerpの再生を継続
            m_lerp.update(time);
            // Lerpによる現在値取得
            m_val = m_lerp.getValue();
        }
        // Shakeが有効なら
        if (m_shake.isValid())
        {
            // As for int, an ended shake is cleared on the following update.
            if (m_shake.isEnd() == false)
            {
                // Shakeの再生を継続
                m_shake.update(time);
            }
            else
            {
                // Shakeの再生終了
                m_shake.reset();
            }
        }
    }

    /// <summary>
    /// 変数タイプを取得
    /// </summary>
    public override ScriptorVariableBase.TYPE getType()
    {
        return ScriptorVariableBase.TYPE.FLOAT;
    }

    /// <summary>
    /// 値を取得
    /// </summary>
    public override bool getBool()
    {
        // Exact comparison with 0, shake included, so any nonzero offset makes the value true.
        return ((getFloat() == 0.0F) ? false : true);
    }

    /// <summary>
    /// 値を取得
    /// </summary>
    public override string getString()
    {
        // float.ToString uses the current culture, so the decimal separator can differ by locale.
        return getFloat().ToString();
    }

    /// <summary>
    /// 値を取得
    /// </summary>
    public override int getInt()
    {
        // The cast truncates toward zero: -1.7 gives -1.
        return (int)getFloat();
    }

    /// <summary>
    /// 値をセット
    /// </summary>
    public override void setInt(int val)
    {
        // Ints are widened to float and stored through setFloat, which also resets the lerp.
        setFloat(val);
    }

    /// <summary>
    /// 値を取得
    /// </summary>
    public override float getFloat()
    {
        // Lerpの現在値に、Shakeの加算値を指定
        return m_val + m_shake.getValue();
    }

    /// <summary>
    /// 値をセット
    /// </summary>
    public override void setFloat(float val)
    {
        // Assigning directly resets the lerp; update writes m_val itself, so a running lerp keeps
        // going.
        m_val = val;
        m_lerp.reset();
    }

    /// <summary>
    /// スクリプトコマンドを実行
    /// </summary>
    /// <returns>スクリプト継続か</returns>
    public override bool execCommand(ScriptorBase scriptor, string cmd)
    {
        // 代入処理
        if (cmd.CompareTo("=") == 0)
        {
            // 引数を計算
            float val;
            // The expression is evaluated in float with the restricted float operator set.
            if (calcValue(out val, scriptor) == false)
            {
                return false;
            }
            // 変数に代入
            setFloat(val);
            return true;
        }
        // LERPを開始
        else if (cmd.CompareTo("To") == 0)
        {
            // 計算引数
            ScriptorVariableNumber target = scriptor.popScriptValue<ScriptorVariableNumber>();
            // The argument rules are the same as for int: only target is required, with time
            // defaulting to 0 (set at once) and mode to ONCE.
            ScriptorVariableNumber time = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableString mode = scriptor.popScriptValue<ScriptorVariableString>();
            if (target == null)
            {
                return false;
            }
            // LERPを開始
            to
            (
                target.getFloat(),
                time == null ? 0 : time.getFloat(),
                (Lerp.MODE)Global.parseEnum(typeof(Lerp.MODE), mode == null ? "ONCE" : mode.getString(), "ONCE")
            );
            return true;
        }
        // 現在値からの加算先設定でLERPを開始
        else if (cmd.CompareTo("ToAdd") == 0)
        {
            // 計算引数
            ScriptorVariableNumber target = scriptor.popScriptValue<ScriptorVariableNumber>();
            // The target is relative to the current value read with its shake offset: 1.5 with
            // ToAdd 0.5 lerps to 2.0.
            ScriptorVariableNumber time = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableString mode = scriptor.popScriptValue<ScriptorVariableString>();
            if (target == null)
            {
                return false;
            }
            // LERPを開始
            to
            (
                getFloat() + target.getFloat(),
                time == null ? 0 : time.getFloat(),
                (Lerp.MODE)Global.parseEnum(typeof(Lerp.MODE), mode == null ? "ONCE" : mode.getString(), "ONCE")
            );
            return true;
        }
        // シェイク開始
        else if (cmd.CompareTo("Shake") == 0)
        {
            // 計算引数
            ScriptorVariableNumber range = scriptor.popScriptValue<ScriptorVariableNumber>();
            // range, speed and time are all required; mode is optional.
            ScriptorVariableNumber speed = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableNumber time = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableString mode = scriptor.popScriptValue<ScriptorVariableString>();
            if (range == null
                || speed == null
                || time == null
            )
            {
                return false;
            }
            // シェイク開始
            m_shake.init(range.getFloat(), speed.getFloat(), time.getFloat(), 0e-1f, (Shake.MODE)Global.parseEnum(typeof(Shake.MODE), mode == null ? "ONCE" : mode.getString(), "ONCE"));
            // The shake offset is added in getFloat and is not stored into m_val.
            return true;
        }
        return base.execCommand(scriptor, cmd);
    }

    /// <summary>
    /// 演算子を取得
    /// </summary>
    protected bool getOperator(out ScriptorVariableBase.OPERATOR o, ScriptorBase scriptor)
    {
        // Float expressions accept only * / + -. %, &, ^ and | fail here, so "=" returns false.
        o = ScriptorVariableBase.OPERATOR.UNKNOWN;

        // 演算子文字列を取得
        string val = scriptor.script.popString(string.Empty);
        // 演算子特定
        switch (val)
        {
        case "*":
            o = ScriptorVariableBase.OPERATOR.MULTI;
            break;
        case "/":
            o = ScriptorVariableBase.OPERATOR.DIV;
            break;
        case "+":
            o = ScriptorVariableBase.OPERATOR.PLUS;
            break;
        case "-":
            o = ScriptorVariableBase.OPERATOR.MINUS;
            break;
        default:
            return false;
        }
        return true;
    }

    /// <summary>
    /// 計算引数を取得
    /// </summary>
    protected bool getParam(out float o, ScriptorBase scriptor)
    {
        o = 0;

        // 値を取得
        ScriptorVariableNumber val = scriptor.popScriptValue<ScriptorVariableNumber>();
        if (val == null)
        {
            return false;
        }
        // Int operands are widened with getFloat, so mixed int and float expressions are evaluated
        // in float.
        o = val.getFloat();
        return true;
    }

    /// <summary>
    /// 値の計算式を計算
    /// </summary>
    protected bool calcValue(out float o, ScriptorBase scriptor)
    {
        // Precedence and the reduction steps match the integer calcValue, but only ranks 0 and 1
        // can occur.
        o = 0;

        // 引数を取得
        if (getParam(out o, scriptor) == false)
        {
            return false;
        }
        // 引数が残っていないなら
        if (scriptor.script.isParamEnd())
        {
            // 現在値で終了
            return true;
        }
        // 引数と演算子
        List<float> param = new List<float>();
        List<OPERATOR> ope = new List<OPERATOR>();
        param.Add(o);
        float nparam;
        // 残っている引数を全て取得
        while (scriptor.script.isParamEnd() == false)
        {
            // 演算子を取得
            OPERATOR nope;
            if (getOperator(out nope, scriptor) == false)
            {
                return false;
            }
            ope.Add(nope);
            // 次の引数を取得
            if (getParam(out nparam, scriptor) == false)
            {
                return false;
            }
            param.Add(nparam);
        }
        // 結果が出るまで処理
        while (param.Count >= 2)
        {
            // 先頭から1級演算子を探す
            int calc = 0;
            // Precedence follows the operator rank, with the first one winning a
            // tie; the rule is the same as for int.
            for (int i = 1; i < ope.Count; ++i)
            {
                // 高優先度演算子発見
                if (getRank(ope[calc]) == 0)
                {
                    break;
                }
                // より高優先度演算子を優先
                if (getRank(ope[i]) < getRank(ope[calc]))
                {
                    calc = i;
                }
            }
            // 演算子種別で分岐
            switch (ope[calc])
            {
            case ScriptorVariableBase.OPERATOR.MULTI:
                nparam = param[calc] * param[calc + 1];
                break;
            case ScriptorVariableBase.OPERATOR.DIV:
                // Float division by zero does not throw; it gives positive or negative infinity,
                // or NaN for 0/0.
                nparam = param[calc] / param[calc + 1];
                break;
            case ScriptorVariableBase.OPERATOR.PLUS:
                nparam = param[calc] + param[calc + 1];
                break;
            case ScriptorVariableBase.OPERATOR.MINUS:
                nparam = param[calc] - param[calc + 1];
                break;
            default:
                // 演算子エラー
                return false;
            }
            // Same reduction as for int: both lists shrink by one until a single value is left.
            param.RemoveAt(calc + 1);
            param.RemoveAt(calc);
            param.Insert(calc, nparam);
            ope.RemoveAt(calc);
        }
        // 演算終了
        o = param[0];
        return true;
    }
}

/// <summary>
/// スクリプト文字列
/// </summary>
public class ScriptorVariableString : ScriptorVariableBase
{
    /// <summary>
    /// The raw text, with no lerp or shake layered on it.
    /// </summary>
    protected string m_val;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ScriptorVariableString(string val = "")
    {
        // 値を初期化
        setString(val);
    }

    /// <summary>
    /// 値の有効取得
    /// </summary>
    public override bool isValid()
    {
        // Strings always report valid.
        return true;
    }

    /// <summary>
    /// 変数タイプを取得
    /// </summary>
    public override ScriptorVariableBase.TYPE getType()
    {
        return ScriptorVariableBase.TYPE.STRING;
    }

    /// <summary>
    /// 値を取得
    /// </summary>
    public override bool getBool()
    {
        // bool.Parse accepts only "true" or "false" (case-insensitive, surrounding whitespace
        // allowed); other text throws FormatException and null throws ArgumentNullException.
        return bool.Parse(m_val);
    }

    /// <summary>
    /// 値を取得
    /// </summary>
    public override string getString()
    {
        return m_val;
    }

    /// <summary>
    /// 値をセット
    /// </summary>
    public void setString(string val)
    {
        // The constructor default is an empty string.
        m_val = val;
    }

    /// <summary>
    /// スクリプトコマンドを実行
    /// </summary>
    /// <returns>スクリプト継続か</returns>
    public override bool execCommand(ScriptorBase scriptor, string cmd)
    {
        // 代入処理
        if (cmd.CompareTo("=") == 0)
        {
            // 引数を計算
            string val;
            // "=" concatenates operands joined by + and converts each operand to text.
            if (calcValue(out val, scriptor) == false)
            {
                return false;
            }
            // 変数に代入
            setString(val);
            return true;
        }
        // フォーマット処理
        else if (cmd.CompareTo("Table") == 0)
        {
            // 書式の値の取得
            ScriptorVariableNumber type = scriptor.popScriptValue<ScriptorVariableNumber>();
            // Table pops three required numbers in the order type, digit, val; the rest of the
            // arguments become the format values.
            ScriptorVariableNumber digit = scriptor.popScriptValue<ScriptorVariableNumber>();
            ScriptorVariableNumber val = scriptor.popScriptValue<ScriptorVariableNumber>();
            if (type == null
                || digit == null
                || val == null
            )
            {
                return false;
            }
            // Tableの値の取得
            List<object> param = new List<object>();
            // The loop ends only when popScriptValue returns null, so every remaining argument is
            // taken.
            while (true)
            {
                // Tableの値を取得
                ScriptorVariableBase tgt = scriptor.popScriptValue();
                if (tgt == null)
                {
                    break;
                }
                // 数値型
                if (tgt.getType() == ScriptorVariableBase.TYPE.INT)
                {
                    // Ints and floats are boxed as their own types, so numeric format specifiers
                    // apply to them; every other type is passed as its text.
                    param.Add(((ScriptorVariableNumber)tgt).getInt());
                }
                // 実数型
                else if (tgt.getType() == ScriptorVariableBase.TYPE.FLOAT)
                {
                    param.Add(((ScriptorVariableNumber)tgt).getFloat());
                }
                // 文字列
                else
                {
                    param.Add(tgt.getString());
                }
            }
            // フォーマットを取得
            setString(StrTable.format(type.getInt(), digit.getInt(), val.getInt(), param.ToArray()));
            // The string formatted by StrTable.format replaces the current value.
            return true;
        }
        // フォーマット処理
        else if (cmd.CompareTo("Fmt") == 0)
        {
            // Fmtの値の取得
            ScriptorVariableString fmt = scriptor.popScriptValue<ScriptorVariableString>();
            // The format string is required; with none, nothing is changed.
            if (fmt == null)
            {
                return false;
            }
            // Fmtの値の取得
            List<object> param = new List<object>();
            while (true)
            {
                // Fmtの値を取得
                ScriptorVariableBase tgt = scriptor.popScriptValue();
                if (tgt == null)
                {
                    // string.Format throws FormatException when a {n} placeholder has no matching
                    // collected value.
                    break;
                }
                // 数値型
                if (tgt.getType() == ScriptorVariableBase.TYPE.INT)
                {
                    param.Add(((ScriptorVariableNumber)tgt).getInt());
                }
                // 実数型
                else if (tgt.getType() == ScriptorVariableBase.TYPE.FLOAT)
                {
                    param.Add(((ScriptorVariableNumber)tgt).getFloat());
                }
                // 文字列
                else
                {
                    param.Add(tgt.getString());
                }
            }
            // フォーマットを取得
            setString(string.Format(fmt.getString(), param.ToArray()));
            // The formatted result replaces the variable's text.
            return true;
        }
        return base.execCommand(scriptor, cmd);
    }

    /// <summary>
    /// 論理値へ計算
    /// </summary>
    public override ScriptorVariableBase calcBool(out bool o, ScriptorBase scriptor)
    {
        // As in the number version, o is false on every early return, and null means the operator
        // or operand was missing.
        o = false;

        // 計算引数
        ScriptorVariableBase.OPERATOR ope;
        // The syntax is the same: the operator is read first, then one operand.
        if (getBoolOperator(out ope, scriptor) == false)
        {
            return null;
        }
        ScriptorVariableBase val = scriptor.popScriptValue();
        if (val == null)
        {
            return null;
        }

        // 指定引数が文字列なら
        if (val.getType() == ScriptorVariableBase.TYPE.STRING)
        {
            // Ordering uses string.CompareTo, which is culture-sensitive: "apple" < "banana" is
            // true.
            switch (ope)
            {
            case ScriptorVariableBase.OPERATOR.LESS:
                o = getString().CompareTo(val.getString()) < 0;
                break;
            case ScriptorVariableBase.OPERATOR.GREATER:
                o = getString().CompareTo(val.getString()) > 0;
                break;
            case ScriptorVariableBase.OPERATOR.LESS_EQUAL:
                o = getString().CompareTo(val.getString()) <= 0;
                break;
            case ScriptorVariableBase.OPERATOR.GREATER_EQUAL:
                o = getString().CompareTo(val.getString()) >= 0;
                break;
            case ScriptorVariableBase.OPERATOR.EQUAL:
                o = getString().CompareTo(val.getString()) == 0;
                break;
            case ScriptorVariableBase.OPERATOR.NOT_EQUAL:
                o = getString().CompareTo(val.getString()) != 0;
                break;
            // For two strings, && and || parse both texts with bool.Parse, so "true" && "false"
            // gives 0.
            case ScriptorVariableBase.OPERATOR.LOGIC_AND:
                o = getBool() && val.getBool();
                break;
            case ScriptorVariableBase.OPERATOR.LOGIC_OR:
                o = getBool() || val.getBool();
                break;
            default:
                break;
            }
        }
        // 指定引数が文字列以外なら
        else
        {
            // A non-string operand allows only && and ||; comparing a string with a number leaves
            // o false.
            switch (ope)
            {
            case ScriptorVariableBase.OPERATOR.LOGIC_AND:
                o = getBool() && val.getBool();
                break;
            case ScriptorVariableBase.OPERATOR.LOGIC_OR:
                o = getBool() || val.getBool();
                break;
            default:
                break;
            }
        }
        // The result is returned as an int (1 or 0), matching the number version.
        return new ScriptorVariableInt(((o == true) ? 1 : 0));
    }

    /// <summary>
    /// 演算子を取得
    /// </summary>
    protected bool getOperator(out ScriptorVariableBase.OPERATOR o, ScriptorBase scriptor)
    {
        // The only string operator is "+"; any other token fails, and the assignment is abandoned.
        o = ScriptorVariableBase.OPERATOR.UNKNOWN;

        // 演算子文字列を取得
        string val = scriptor.script.popString(string.Empty);
        // 演算子特定
        switch (val)
        {
        case "+":
            o = ScriptorVariableBase.OPERATOR.PLUS;
            break;
        default:
            return false;
        }
        return true;
    }

    /// <summary>
    /// 論理演算子を取得
    /// </summary>
    protected bool getBoolOperator(out ScriptorVariableBase.OPERATOR o, ScriptorBase scriptor)
    {
        // Same token table as the number version, so the script syntax for comparisons is the same
        // for every type.
        o = ScriptorVariableBase.OPERATOR.UNKNOWN;

        // 演算子文字列を取得
        string val = scriptor.script.popString(string.Empty);
        // 演算子特定
        switch (val)
        {
        case "<":
            o = ScriptorVariableBase.OPERATOR.LESS;
            break;
        case ">":
            o = ScriptorVariableBase.OPERATOR.GREATER;
            break;
        case "<=":
            o = ScriptorVariableBase.OPERATOR.LESS_EQUAL;
            break;
        case ">=":
            o = ScriptorVariableBase.OPERATOR.GREATER_EQUAL;
            break;
        case "==":
            o = ScriptorVariableBase.OPERATOR.EQUAL;
            break;
        case "!=":
            o = ScriptorVariableBase.OPERATOR.NOT_EQUAL;
            break;
        case "&&":
            o = ScriptorVariableBase.OPERATOR.LOGIC_AND;
            break;
        case "||":
            o = ScriptorVariableBase.OPERATOR.LOGIC_OR;
            break;
        default:
            return false;
        }
        return true;
    }

    /// <summary>
    /// 計算引数を取得
    /// </summary>
    protected bool getParam(out string o, ScriptorBase scriptor)
    {
        // An operand of any type is accepted and turned into text with getString: an int 5 becomes
        // "5".
        o = string.Empty;

        // 値を取得
        ScriptorVariableBase val = scriptor.popScriptValue();
        if (val == null)
        {
            return false;
        }
        // A float operand is written with the current culture's float.ToString.
        o = val.getString();
        return true;
    }

    /// <summary>
    /// 値の計算式を計算
    /// </summary>
    protected bool calcValue(out string o, ScriptorBase scriptor)
    {
        // Concatenation of operands joined by "+"; with a single operand, its text is the result.
        o = string.Empty;

        // 引数を取得
        if (getParam(out o, scriptor) == false)
        {
            return false;
        }
        // 引数が残っていないなら
        if (scriptor.script.isParamEnd())
        {
            // 現在値で終了
            return true;
        }
        // 引数と演算子
        List<string> param = new List<string>();
        List<OPERATOR> ope = new List<OPERATOR>();
        param.Add(o);
        string nparam;
        // 残っている引数を全て取得
        while (scriptor.script.isParamEnd() == false)
        {
            // 演算子を取得
            OPERATOR nope;
            if (getOperator(out nope, scriptor) == false)
            {
                return false;
            }
            ope.Add(nope);
            // 次の引数を取得
            if (getParam(out nparam, scriptor) == false)
            {
                return false;
            }
            param.Add(nparam);
        }
        // 結果が出るまで処理
        while (param.Count >= 2)
        {
            // 先頭から1級演算子を探す
            int calc = 0;
            // Operators are compared by enum value rather than by getRank. Since getOperator only
            // yields PLUS, calc stays 0 and the joins run left to right.
            for (int i = 1; i < ope.Count; ++i)
            {
                // 高優先度演算子発見
                if (ope[calc] == OPERATOR.MULTI)
                {
                    // MULTI never reaches this list, so this break never fires.
                    break;
                }
                // より高優先度演算子を優先
                if (ope[i] < ope[calc])
                {
                    calc = i;
                }
            }
            // 演算子種別で分岐
            switch (ope[calc])
            {
            case ScriptorVariableBase.OPERATOR.PLUS:
                // Example: "a" + 1 + "b" joins "a" and "1" first, then "a1" and "b", giving "a1b".
                nparam = param[calc] + param[calc + 1];
                break;
            default:
                // 演算子エラー
                return false;
            }
            // Same reduction as for the number types: remove the right operand, replace the left
            // one with the join, and drop the operator.
            param.RemoveAt(calc + 1);
            param.RemoveAt(calc);
            param.Insert(calc, nparam);
            ope.RemoveAt(calc);
        }
        // 演算終了
        o = param[0];
        // The single remaining string is the result of the assignment.
        return true;
    }
}
