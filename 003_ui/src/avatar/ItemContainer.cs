/*
 * Builds an id-to-item table from a comma-separated resource when the component wakes. The table
 * gives each item a name, a slot bitmask made from 16 flag columns, a part id and an optional
 * attribute reference. GetAttributeFileName turns an item and a model type into an attribute file
 * path, following ref_attr to another item's id when it is set.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using chr;

namespace avatar
{
public class Item {
  public int id;
  public string name;
  public chr.SlotMask slot_mask;
  public int part_id;
  public int ref_attr;
}

/// <summary>
/// アバターのアイテム一覧を格納するクラス。
/// </summary>
public class ItemContainer : MonoBehaviour
{
  /// <summary>
  /// Column layout: 0 is the id and 1 the name, 5 through 20 are the 16 slot flags, 21 is the part
  /// id and 22 is the attribute reference.
  /// </summary>
  private const int IDX_ID = 0;
  private const int IDX_NAME = 1;
  private const int IDX_SLOT_BEGIN = 5;
  private const int IDX_PART_ID = 21;
  private const int IDX_REF_ATTR = 22;

  private readonly string LOAD_FILENAME = "item.csv";

  private Dictionary<int, Item> m_item_map = new Dictionary<int, Item>();

  private void Awake() {
    Load( null );
  }

  /// <summary>
  /// CSVを読み込む。
  /// 引数がnullまたは空の場合、既定のファイルを読み込む。
  /// </summary>
  /// <param name="fname">CSVファイル? 拡張子はいらないけど使用可能。</param>
  public void Load( string fname ) {
    if( string.IsNullOrEmpty( fname ) ) {
      fname = LOAD_FILENAME;
    }

    // Resources.Load takes the path without an extension.
    TextAsset textAsset = Resources.Load( fname ) as TextAsset;
    string[] lines = textAsset.text.Split( '\n' );

    for( int i = 0, lines_num = lines.Length; i < lines_num; i++ ) {
      // 行末にある余分な文字列を削除し、区切る。
      string[] tokens = lines[i].Trim().Split( ',' );
      // 中身がなかったらやめる。
      if( tokens.Length == 0 ) {
        continue;
      }
      // もし何かしらの理由で先頭文字列が空白だった場合、スキップする。
      if( tokens[0] == "" ) {
        continue;
      }
      // もし先頭文字列が#だった場合、コメント行なのでスキップする。
      if( tokens[0][0] == '#' ) {
        continue;
      }

      // リストに新規登録
      Item item = new Item();
      int slot = 0;
      // The id uses int.Parse, which throws on a non-numeric cell; the part and ref cells use
      // TryParse, which leaves 0 when parsing fails.
      item.id = int.Parse( tokens[IDX_ID] );
      item.name = tokens[IDX_NAME];
      int.TryParse( tokens[IDX_PART_ID], out item.part_id );
      int.TryParse( tokens[IDX_REF_ATTR], out item.ref_attr );

      // A cell holding exactly 1 sets bit slot_offset. Example: flags in columns 5 and 7 give slot
      // = 1 | 4 = 5.
      for( int slot_offset = 0; slot_offset < 16; slot_offset++ ) {
        int work = 0;
        // 値がなかったら続行する。
        if( string.IsNullOrEmpty( tokens[IDX_SLOT_BEGIN + slot_offset] ) ) {
          continue;
        }
        if( int.TryParse( tokens[IDX_SLOT_BEGIN + slot_offset], out work ) ) {
          if( work == 1 ) {
            slot |= (1 << ((int)slot_offset & 0xFF));
          }
        }
      }
      item.slot_mask = (chr.SlotMask)slot;

      // A part id of 0 is filled in from the slot mask.
      if ( item.part_id == 0 ) {
        item.part_id = chr.Extension.GetTargetSlot( item.slot_mask ).ToPartID();
      }

      Debug.Log( "ID = " + item.id + ", Name = " + item.name + ", PartID = " + item.part_id + ", RefAttr = " + item.ref_attr + ", Slot = " + item.slot_mask );

      // When an id appears twice, the first row is kept.
      if( !m_item_map.ContainsKey( item.id ) ) {
        m_item_map.Add( item.id, item );
      }
    }

    return;

  }

  public Item GetItem( int id ) {
    Item item = null;
    if( !m_item_map.TryGetValue( id, out item ) ) {
      return null;
    }
    return item;
  }

  public string GetAttributeFileName( int id, int model_type ) {
    return GetAttributeFileName( GetItem( id ), model_type );
  }

  public string GetAttributeFileName( Item item, int model_type ) {
    if( item == null ) {
      return null;
    }
    if( item.ref_attr != 0 ) {
      // The path is built from the referenced id instead. If that id is not in the table, GetItem
      // returns null and so does this call.
      return GetAttributeFileName( item.ref_attr, model_type );
    }

    // Example: model_type 1203, part 5, id 42 give avt 12, mdl 3 and
    // "avt_012/005/attributes/attr_012_03_005_0042".
    int avt = model_type / 100;
    int mdl = model_type % 100;
    return string.Format( "avt_{0:D3}/{2:D3}/attributes/attr_{0:D3}_{1:D2}_{2:D3}_{3:D4}",
                          avt, mdl, item.part_id, item.id );
  }

}
}
