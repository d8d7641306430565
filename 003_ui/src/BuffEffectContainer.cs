/*
 * Plain field holders for effect settings. Each class pairs a match key (attribute, buff, value,
 * remaining count, or flag masks) with a BUFF_EFFECT_POS and an fx_name that starts as an empty
 * string.
 */
using UnityEngine;

public class DamageFxCsvData {
  public int attr;
  /// <summary>
  /// val starts at -1 until set; HealFxCsvData uses the same default.
  /// </summary>
  public int val = -1;
  public BUFF_EFFECT_POS effect_pos;
  public string fx_name = string.Empty;
}

public class HealFxCsvData {
  public int val = -1;
  public BUFF_EFFECT_POS effect_pos;
  public string fx_name = string.Empty;
}

public class BuffFxCsvData {
  public BATTLE_BUFF buff;
  public int param;
  public int attr;
  public BUFF_EFFECT_POS effect_pos;
  public string fx_name = string.Empty;
}
public class BuffReleaseFxCsvData {
  /// <summary>
  /// Each flag mask comes with a bool beside it; the release classes carry separate buff and debuff
  /// pairs.
  /// </summary>
  public uint buff_flags;
  public bool is_buff_flags;
  public uint debuff_flags;
  public bool is_debuff_flags;
  public BUFF_EFFECT_POS effect_pos;
  public string fx_name = string.Empty;
}
public class BuffEffectFxCsvData {
  public BATTLE_BUFF buff;
  public int param;
  public int attr;
  public BUFF_EFFECT_POS effect_pos;
  public string fx_name = string.Empty;
}
public class BuffEffectCountFxCsvData {
  public BATTLE_BUFF buff;
  /// <summary>
  /// Remaining count that this effect entry is keyed on, together with buff and val.
  /// </summary>
  public int rest_count;
  public int val;
  public BUFF_EFFECT_POS effect_pos;
  public string fx_name = string.Empty;
}
