/*
 * Maps a quest's feature bit flag to a FEATURE_TYPE, giving success with the first matching type,
 * or failure with ARTHUR_MERCENARY.
 */
using System;
using CSharpExtension;
using UnityEngine;
using proto;

/// <summary>
/// クエストの便利な処理を纏めたユーティリティクラス
/// </summary>
public static class QuestUtility
{
    /// <summary>
    /// フィーチャータイプを返却
    /// </summary>
    /// <param name="feature_flag">フィーチャーフラグ</param>
    /// <returns>タプル（取得結果,フィーチャータイプ） IsTupleは取得の成否,Item1は取得したタイプ　&を使っているのにも関わらず取れなかった時はfalse、Item1はArthur,MercenaryのみのQuestにする</returns>
    public static CSharpExtension.Tuple<bool, FEATURE_TYPE> GetFeatureType(long feature_flag)
    {
        // 0だった場合は例外としてArthur,Mercenaryのみのタプルを返す
        if (feature_flag == 0)
        {
            return new CSharpExtension.Tuple<bool, FEATURE_TYPE>(false,FEATURE_TYPE.ARTHUR_MERCENARY);
        }

        // Enum.GetValues yields members sorted by value, so the lowest-valued member whose bit is
        // set wins. Flag 6 sets bits 1 and 2, so a member with value 1 is returned if one exists.
        foreach (var feature_type in Enum.GetValues(typeof(FEATURE_TYPE)))
        {
            long check_flag = 1;
            if ((check_flag << (int)feature_type & feature_flag) != 0)
            {
                return new CSharpExtension.Tuple<bool, FEATURE_TYPE>(true,(FEATURE_TYPE) feature_type);
            }
        }

        // 取れなかったよてへぺろー(・ω<)
        return new CSharpExtension.Tuple<bool,FEATURE_TYPE>(false,FEATURE_TYPE.ARTHUR_MERCENARY);
    }
}
