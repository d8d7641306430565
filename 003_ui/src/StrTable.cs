/*
 * Loads a CSV of localized strings into a three-level table keyed by main, sub and string id, and
 * serves raw or formatted text from it. initialize stores the language, which selects the text
 * column, and starts an async load through the Loader. Lookups made before the load callback has
 * run find nothing and return an empty string. format passes the found text through convTag, which
 * turns <br> and four colour tags into newlines and bracketed colour codes, and then through
 * string.Format. All state is static, so every caller shares one table and one language.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 文字列テーブル
/// </summary>
public class StrTable
{
	// 文字列CSVファイル名
	private const string STR_TABLE_CSV_FILE_PATH = "settings/str_table.csv";

    // メイングループ（アセットバンドル単位で指定できる）
    public enum MAIN_ID
    {
        /// <summary>
        /// Values must match the first CSV column, because both lookup overloads cast the enum to
        /// int before searching.
        /// </summary>
        SYSTEM = 0,
        LOGIN = 10,
        SAVEDATA = 11,
        PROTO_ERR = 99,
        COMMON = 100,
        CMN = 101,
        HOME = 110,
        STORY = 111,
        BATTLE = 112,
        EXPLORE = 115,
        TEAM_BATTLE = 200,
        RESULT = 209,
        CARD_FUSION = 210,
        GACHA = 211,
        FRIEND = 212,
        CARD_INFO = 213,
        OPTION = 214,
        SHOP = 215,
        PRESENT_BOX = 216,
        MENU = 217,
        ITEM_INVENTORY = 219,
        DECK = 220,
        CARD_SELL = 221,
        CARD_COMMON = 222,
        TITLE = 230,
        PVP = 240,
        MISSION = 250,
        ARTHUR = 300,
        WEB = 400,
        INTRO = 500,
        TUTORIAL = 501,
    }

    // PROTO_ERR sub 0 の文字列ID (0:通信エラー, 1:タイムアウト, 2:書き込み失敗, 3:容量不足)
    public enum PROTOERR_ID
    {
        FILE_WRITE = 2,
        NO_DATASIZE = 3,
    }

    // HOME のサブID
    public enum HOME_SUB_ID
    {
        HOME_SUB_LOGIN_BONUS = 10,
    }

    // HOME_SUB_LOGIN_BONUS の文字列ID
    public enum LOGIN_BONUS_SUB_ID
    {
        TOTAL_LOGIN_COUNT = 0,
        BEGINNER_INDEX = 1,
        BEGINNER_REMAINING_DAY = 2,
    }

    // PVP のサブID (文字列IDはエラー番号)
    public enum PVP_SUB_ID
    {
        SHOW_01 = 10,
        START_01 = 11,
    }

    /// 文字列情報構造体
    private class Table
    {
        /// <summary>
        /// Each level is a plain list searched linearly by id, and load keeps ids unique at the
        /// main and sub levels.
        /// </summary>
        public class Str
        {
            public int id;
            public string fmt;
        }

        public class Sub
        {
            public int id;
            public List<Str> list = new List<Str>();
        }

        public class Main
        {
            public int id;
            public List<Sub> list = new List<Sub>();
        }

        public List<Main> list = new List<Main>();
    }

    // テーブル
    static private Table m_table = new Table();

    // 言語
    static private Global.LANGUAGE m_language = Global.LANGUAGE.JP;

    #region public

    // 初期化
    static public void initialize(Global.LANGUAGE language, System.Action<bool> end_callback)
    {
        // Must be set before load, because load reads m_language to decide how many columns to
        // skip.
        m_language = language;

        load(end_callback);
    }

    // 文字列取得
    static public string getString(MAIN_ID main_id, int sub_id = 0, int str_id = 0, params object[] args)
    {
        // Returns the stored text as it is: args is not used here, and tags are converted only by
        // format.
        return getString((int)main_id, sub_id, str_id);
    }

    // 文字列取得
    static public string getString(int main_id, int sub_id, int str_id = 0)
    {
        string fmt = find(main_id, sub_id, str_id);
        return fmt;
    }

    // 整形された文字列取得
    static public string format(MAIN_ID main_id, int sub_id, int str_id = 0, params object[] args)
    {
        return format((int)main_id, sub_id, str_id, args);
    }

    // 整形された文字列取得
    static public string format(int main_id, int sub_id, int str_id, params object[] args)
    {
        // Tags are converted before formatting. For example, "<color red>{0}</color>" with
        // argument 5 becomes "[ff0000]{0}[-]" and then "[ff0000]5[-]".
        return string.Format(convTag(getString(main_id, sub_id, str_id)), args);
    }

    static public string convTag(string fmt)
    {
        string result = string.Empty;
        // Consumes fmt from the front, one character or one whole tag at a time. A '<' that starts
        // no recognized tag is copied as a literal character, so every pass shortens fmt and the
        // loop ends.
        while (fmt.Length > 0)
        {
            string tmp = null;
            if (fmt[0] == '<')
            {
                tmp = analyzeTag(ref fmt);

                if (tmp == null)
                {
                    tmp = fmt[0].ToString();
                    fmt = fmt.Remove(0, 1);
                }
            }
            else
            {
                tmp = fmt[0].ToString();
                fmt = fmt.Remove(0, 1);
            }

            result += tmp;
        }
        return result;
    }
    #endregion

    #region private
    // ロード
    static private void load(System.Action<bool> end_callback)
    {
        // Clearing before the async read leaves the table empty until the callback runs, and
        // calling initialize again drops the earlier entries.
        m_table.list.Clear();

        ServiceLocator<Loader>.getInstance.getFileAsync(
            STR_TABLE_CSV_FILE_PATH,
            (UnityEngine.Object text_obj, string path) =>
            {
                UnityEngine.TextAsset text_file = text_obj as UnityEngine.TextAsset;
                if ( text_file == null )
                {
                    Dbg.LogError("StrMgr::load: not found! file_name=" + path);
                    if (end_callback != null) end_callback(false);
                    return;
                }

                CSV csv = new CSV();
                csv.setData(text_file, ',');
                while (!csv.isLineEnd())
                {
                    string top_string = csv.popString(string.Empty);   // 行の先頭文字

                    // #で始まる文字列なら読み飛ばす
                    if (top_string.CompareTo(string.Empty) == 0 || top_string[0] == '#')
                    {
                        // 次の行へ
                        csv.nextLine();
                        continue;
                    }

                    Table.Main main = null;
                    Table.Sub sub = null;
                    Table.Str str = null;

                    int main_id = Global.parseInt(top_string, 0);
                    int sub_id = csv.popInt(0);
                    int str_id = csv.popInt(0);

                    string fmt = string.Empty;
                    {
                        // After the three id columns, one column is skipped per step of the
                        // language's enum value. For example, a language with value 2 skips two
                        // columns and reads the third text column.
                        for (int i = 0, max = (int)m_language; i < max; ++i)
                        {
                            csv.nextParam();
                        }
                        fmt = csv.popString(string.Empty);
                    }

                    // メイングループ
                    {
                        // Find-or-create for the main group, so each main id appears once, in the
                        // order it was first seen.
                        for (int j = 0, count = m_table.list.Count; j < count; ++j)
                        {
                            Table.Main item = m_table.list[j];
                            if (item.id == main_id)
                            {
                                main = item;
                                break;
                            }
                        }

                        if (main == null)
                        {
                            main = new Table.Main();
                            main.id = main_id;
                            main.list.Clear();
                            m_table.list.Add(main);
                        }
                    }

                    // サブグループ
                    {
                        // The same find-or-create within the main group, so each sub id is unique
                        // inside its main.
                        for (int j = 0, count = main.list.Count; j < count; ++j)
                        {
                            Table.Sub item = main.list[j];
                            if (item.id == sub_id)
                            {
                                sub = item;
                                break;
                            }
                        }

                        if (sub == null)
                        {
                            sub = new Table.Sub();
                            sub.id = sub_id;
                            sub.list.Clear();
                            main.list.Add(sub);
                        }
                    }

                    // 文字列
                    {
                        for (int j = 0, count = sub.list.Count; j < count; ++j)
                        {
                            Table.Str item = sub.list[j];
                            if ( item.id == str_id )
                            {
                                Dbg.LogError("str_table : error registed! <" + main_id + "," + sub_id + "," + str_id + ">");
                                break;
                            }
                        }

                        if (str == null)
                        {
                            str = new Table.Str();
                            str.id = str_id;
                            str.fmt = fmt;
                            sub.list.Add(str);
                        }
                    }

                    csv.nextLine();
                }
                // Reports true once all rows are processed, even if every row was skipped as blank
                // or commented.
                if (end_callback != null) end_callback(true);
            }
        );
    }

    // データ検索
    static private string find(int main_id, int sub_id, int str_id)
    {
        // メイン
        for (int i = 0, i_max = m_table.list.Count; i < i_max; ++i)
        {
            // Returns empty as soon as the matching main lacks the sub or string id, without
            // scanning further. Load keeps main and sub ids unique, so no later entry could match.
            Table.Main main = m_table.list[i];
            if (main.id != main_id) continue;

            // サブ
            for (int j = 0, j_max = main.list.Count; j < j_max; ++j)
            {
                Table.Sub sub = main.list[j];
                if (sub.id != sub_id) continue;

                // 文字列
                for (int k = 0, k_max = sub.list.Count; k < k_max; ++k)
                {
                    Table.Str str = sub.list[k];
                    if (str.id != str_id) continue;

                    return str.fmt;
                }

                return string.Empty;
            }

            return string.Empty;
        }

        return string.Empty;
    }

	// 文字列解析
	static private string analyzeTag(ref string fmt)
	{
		// IndexOf(...) == 0 accepts a tag only at the very start of fmt, and the match ignores
		// case, so "<BR>" works too.
		if (fmt.IndexOf("<br>", StringComparison.OrdinalIgnoreCase) == 0)
		{
			fmt = fmt.Remove(0, "<br>".Length);
			return Environment.NewLine;
		}
        //色付きテキスト対応　4色限定
        if (fmt.IndexOf("<color ", StringComparison.OrdinalIgnoreCase) == 0)
        {
            string str_tmp = string.Empty;

            #region 色属性解析

            // 次の終了タグが色属性の終り。色属性は文字列なので、全文検索
            int find = 0;
            // Only red, green, blue and yellow are recognized. Any other "<color " returns null,
            // and convTag then copies the '<' literally.
            if (fmt.IndexOf("<color red>", StringComparison.OrdinalIgnoreCase) == 0)
            {
                str_tmp += "[ff0000]";
                find += "<color red>".Length;
            }
            else if (fmt.IndexOf("<color green>", StringComparison.OrdinalIgnoreCase) == 0)
            {
                str_tmp += "[00ff00]";
                find += "<color green>".Length;
            }
            else if (fmt.IndexOf("<color blue>", StringComparison.OrdinalIgnoreCase) == 0)
            {
                str_tmp += "[0000ff]";
                find += "<color blue>".Length;
            }
            else if (fmt.IndexOf("<color yellow>", StringComparison.OrdinalIgnoreCase) == 0)
            {
                str_tmp += "[ffff00]";
                find += "<color yellow>".Length;
            }
            else
            {
                return null;
            }

            #endregion

            // color終了タグを検索
            int index = fmt.IndexOf("</color>", StringComparison.OrdinalIgnoreCase);
            // The first "</color>" in fmt closes the span, so nested colour tags are not paired.
            // With no closing tag, the opener is copied literally.
            if (index < 0)
            {
                return null;
            }


            // For example, with "<color red>Hi</color>!", find is 11 and index is 13, so "Hi" is
            // taken. fmt is then cut by 13 + 8 = 21 characters, leaving "!", and the result is
            // "[ff0000]Hi[-]".
            str_tmp += fmt.Substring(find, index - find);	// 色属性で囲まれている中のテキスト
            find = index;
            str_tmp += "[-]";
            find += "</color>".Length;

            // 解析が終了した文字列を削る
            fmt = fmt.Remove(0, find);
            return str_tmp;
        }

		return null;
	}
    #endregion
}
