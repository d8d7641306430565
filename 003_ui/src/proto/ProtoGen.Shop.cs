/*
 * Builds JSON requests for the item exchange, item shop, event shop and solo team battle calls,
 * and parses their replies into typed result objects. Each Send method hands a body string to
 * SendCall together with a PROTO_METHOD_DEF code and the matching Receive method, which acts as
 * the reply callback. Each Receive method splits the reply into a header line, checked by
 * CommonReceive, and a body line holding the JSON payload. It copies that payload field by field
 * into a new result object and passes the object to a protected virtual on-handler. The handlers
 * here only return 0, so a subclass overrides them to use the data, and the handler's return value
 * becomes the Receive method's return value.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;

namespace proto
{
    public partial class ProtoGen
    {
        /*
         @brief 商品交換要求

         例) {
              "itemid": 1
         }
     */
        public int ItemExchangeSend( ItemExchangeSendData data )
        {
            // The dictionary is created before the null check, so a null request still goes out as
            // a serialized empty JSON object rather than with no body.
            Dictionary<string, object> dic = new Dictionary<string, object>();

            string sbuff = null;
            // When data is null, no itemid is added. SendCall still registers ItemExchangeReceive
            // to handle the reply.
            if( data == null )
            {
                sbuff = Json.Serialize(dic);
                return this.SendCall(sbuff, PROTO_METHOD_DEF.ITEMEXCHANGE, ItemExchangeReceive );
            }

            // itemid is the only parameter sent. It is boxed into the dictionary and written out
            // by MiniJSON's serializer under that key.
            dic.Add("itemid", data.itemid);
            sbuff = Json.Serialize(dic);
            // The int returned is SendCall's result, not the reply's. The reply is handled by the
            // callback passed here, not through this return value.
            return this.SendCall(sbuff, PROTO_METHOD_DEF.ITEMEXCHANGE, ItemExchangeReceive );
        }

        /*
         @brief アイテムショップ情報返答

         例) {
              "lineup" : [
                {
                  "item_shop_lineupid" :  100,
                  "pictid": 100,
                  "lineup_name": "减少QP体力恢复时间",
                  "price": 2000,
                  "stock_num": 10,
                  "stock_remain_num": 10,
                  "stock_type": 0,
                  "appear_end": 1234567890,
                  "is_set_item": 0,
                  "note": "",
                  "item_num": 1
                }
              ]
         }
     */
        /**
         * @brief itemShopShowReceive
         *@return 0=success, 0以外 = failed 失敗の場合はresult.header.resCodeにエラーコードが入っている
         */
        public int ItemShopShowReceive(string jsonstr)
        {
            // The reply is a header line and a body line separated by '\n'. Split on a non-null
            // string always yields at least one element, so sarray[0] exists. A reply with no
            // newline gives an empty body, and text after a second newline is ignored. jsonstr
            // must not be null, because Split is called on it directly.
            string[] sarray = jsonstr.Split('\n');
            string hbuff = sarray[0];
            string cbuff = (sarray.Length <= 1)? string.Empty: sarray[1];

            // The result is created before the header check so that the handler is reached on both
            // paths. On failure it gets an object whose fields are left as the constructor set
            // them.
            ItemShopShowReceiveData result = new ItemShopShowReceiveData();
            // A negative CommonReceive result or an empty body skips all parsing. For example, a
            // reply of only a header line gives cbuff empty, and onItemShopShow receives the
            // unfilled result.
            if (this.CommonReceive (hbuff) < 0 || cbuff.Length == 0)
            {
                return this.onItemShopShow(result);
            }
            else
            {

                // The as-cast yields null when the body is not a JSON object, such as an array or
                // a bare number. The body must therefore be an object for the indexing below to
                // work.
                IDictionary dict = Json.Deserialize (cbuff) as IDictionary;

                IList  list;
                IDictionary unit;
              
                list = (IList)dict["lineup"];
                // A null lineup or an empty array skips the loop and leaves result.lineup as the
                // constructor set it. Code reading result.lineup must allow for that case.
                if( list != null && 0 < list.Count)
                {
                    // The array is sized to the reply's entry count, so result.lineup[n]
                    // corresponds one to one with lineup[n] in the JSON.
                    result.lineup = new ItemShopLineupInfo[list.Count];
                    for (int n = 0; n < list.Count; n++)
                    {
                        result.lineup[n] = new ItemShopLineupInfo ();
                        unit = (IDictionary)list[n];
                        // MiniJSON yields whole numbers as long and fractional ones as double, and
                        // Convert.ToInt32 narrows both. It throws OverflowException outside the
                        // int range and rounds doubles to the nearest integer, with halves going
                        // to the even one (2.5 becomes 2). A null value becomes 0.
                        result.lineup[n].item_shop_lineupid = Convert.ToInt32(unit["item_shop_lineupid"]);
                        result.lineup[n].pictid = Convert.ToInt32(unit["pictid"]);
                        // Strings are taken with a direct cast. A null value stays null, and a
                        // non-string value such as a number throws InvalidCastException.
                        result.lineup[n].lineup_name = (string)unit["lineup_name"];
                        result.lineup[n].price = Convert.ToInt32(unit["price"]);
                        result.lineup[n].stock_num = Convert.ToInt32(unit["stock_num"]);
                        result.lineup[n].stock_remain_num = Convert.ToInt32(unit["stock_remain_num"]);
                        // stock_type is narrowed to sbyte, which accepts -128 to 127. The
                        // example's 0 passes, but a value such as 200 would throw
                        // OverflowException out of this method, and the handler would never be
                        // called.
                        result.lineup[n].stock_type = Convert.ToSByte(unit["stock_type"]);
                        // The example's appear_end of 1234567890 fits in Int32. Any value above
                        // 2147483647 would throw instead of being stored.
                        result.lineup[n].appear_end = Convert.ToInt32(unit["appear_end"]);
                        result.lineup[n].note = (string)unit["note"];
                        result.lineup[n].item_num = Convert.ToInt32(unit["item_num"]);
                        // is_set_item is read last even though it comes before note in the
                        // example. Key order in the JSON object does not matter, because each
                        // field is looked up by name.
                        result.lineup[n].is_set_item = Convert.ToSByte(unit["is_set_item"]);
                    }
                }

                // Whatever the override returns is passed back to the caller of this callback.
                return this.onItemShopShow(result);
            }
        }

        /// <summary>
        /// Default handler for the item shop listing. It ignores data and returns 0, so without an
        /// override the parsed reply is dropped.
        /// </summary>
        protected virtual int onItemShopShow(ItemShopShowReceiveData data)
        {
            return 0;
        }
        /*
         @brief アイテムショップ情報要求
     */
        public int ItemShopShowSend( ItemShopShowSendData data )
        {
            // As in the other Send methods, a null data sends an empty JSON object.
            Dictionary<string, object> dic = new Dictionary<string, object>();

            string sbuff = null;
            if( data == null )
            {
                sbuff = Json.Serialize(dic);
                return this.SendCall(sbuff, PROTO_METHOD_DEF.ITEMSHOPSHOW, ItemShopShowReceive );
            }

            // When data is supplied, the body is an empty string rather than a serialized object,
            // and no field of data is read. The null and non-null branches therefore send
            // different bodies for the same method code.
            sbuff = string.Empty;
            return this.SendCall(sbuff, PROTO_METHOD_DEF.ITEMSHOPSHOW, ItemShopShowReceive );
        }

        /*
         @brief アイテムショップ購入返答

         例) {
              "items" : [
                {
                  "itemid": 100,
                  "num":    1,
                  "limit_time" :3600,
                  "exchange" : {
                    "eventid" : 0,
                    "reward" :{
                      "type" : 100,
                      "num" : 1,
                      "reward_typeid" : 10
                    }
                  }
                }
              ],
              "is_item_in_present_box" : 0,
              "coin" : 200,
               "coin_free" : 100
         }
     */
        /**
         * @brief itemShopBuyReceive
         *@return 0=success, 0以外 = failed 失敗の場合はresult.header.resCodeにエラーコードが入っている
         */
        public int ItemShopBuyReceive(string jsonstr)
        {
            // Same header and body split as the other Receive methods: line one goes to
            // CommonReceive, and only line two is parsed.
            string[] sarray = jsonstr.Split('\n');
            string hbuff = sarray[0];
            string cbuff = (sarray.Length <= 1)? string.Empty: sarray[1];

            ItemShopBuyReceiveData result = new ItemShopBuyReceiveData();
            // A failed header or an empty body hands onItemShopBuy a result with no items and with
            // the coin fields left at their constructor values.
            if (this.CommonReceive (hbuff) < 0 || cbuff.Length == 0)
            {
                return this.onItemShopBuy(result);
            }
            else
            {

                IDictionary dict = Json.Deserialize (cbuff) as IDictionary;

                IList  list;
                IDictionary unit;
              
                list = (IList)dict["items"];
                // A null or empty items array leaves result.items unassigned, but the top-level
                // coin fields below are still read.
                if( list != null && 0 < list.Count)
                {
                    result.items = new ItemInfo[list.Count];
                    for (int n = 0; n < list.Count; n++)
                    {
                        result.items[n] = new ItemInfo ();
                        unit = (IDictionary)list[n];
                        result.items[n].itemid = Convert.ToInt32(unit["itemid"]);
                        result.items[n].num = Convert.ToInt32(unit["num"]);
                        result.items[n].limit_time = Convert.ToInt32(unit["limit_time"]);

                        // exchange and reward are nested objects read without a null check, unlike
                        // the items list. Every entry must carry both as JSON objects, or the
                        // indexer on a null reference throws. Their values are written into the
                        // exchange member the new ItemInfo already holds, not into newly created
                        // objects.
                        IDictionary unit2 = (IDictionary)unit["exchange"];
                        result.items[n].exchange.eventid = Convert.ToInt32(unit2["eventid"]);
                      
                        IDictionary item4 = (IDictionary)unit2["reward"];
                        // Traced with the example, reward type 100, num 1 and reward_typeid 10 end
                        // up in result.items[0].exchange.reward.
                        result.items[n].exchange.reward.type = Convert.ToInt32(item4["type"]);
                        result.items[n].exchange.reward.num = Convert.ToInt32(item4["num"]);
                        result.items[n].exchange.reward.reward_typeid = Convert.ToInt32(item4["reward_typeid"]);
                    }
                }

                // These top-level fields are read whether or not items was present.
                // is_item_in_present_box goes through sbyte, so it must lie within -128 to 127.
                // coin and coin_free, 200 and 100 in the example, are stored separately.
                result.is_item_in_present_box = Convert.ToSByte(dict["is_item_in_present_box"]);
                result.coin = Convert.ToInt32(dict["coin"]);
                result.coin_free = Convert.ToInt32(dict["coin_free"]);

                return this.onItemShopBuy(result);
            }
        }

        /// <summary>
        /// Default purchase handler. It returns 0 and does nothing with the parsed coins or items.
        /// </summary>
        protected virtual int onItemShopBuy(ItemShopBuyReceiveData data)
        {
            return 0;
        }
        /*
         @brief アイテムショップ購入要求

         例)  {
              "item_shop_lineupid" : 100
         }
     */
        public int ItemShopBuySend( ItemShopBuySendData data )
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            string sbuff = null;
            // A null request sends an empty object with no item_shop_lineupid.
            if( data == null )
            {
                sbuff = Json.Serialize(dic);
                return this.SendCall(sbuff, PROTO_METHOD_DEF.ITEMSHOPBUY, ItemShopBuyReceive );
            }

            // The key matches the one ItemShopShowReceive reads per entry, so
            // result.lineup[n].item_shop_lineupid can be passed through here unchanged.
            dic.Add("item_shop_lineupid", data.item_shop_lineupid);
            sbuff = Json.Serialize(dic);
            return this.SendCall(sbuff, PROTO_METHOD_DEF.ITEMSHOPBUY, ItemShopBuyReceive );
        }

        /*
         @brief イベントショップ情報返答

         例) {
              "shops" : [
                {
                  "eventid": 100,
                  "point_itemid": 2000,
                  "point_item_num": 1234,
                  "lineups" : [
                    {
                      "event_shop_lineupid" : 100,
                      "lineup_name": "丸太",
                      "image_url": "shop/prize_01.jpg",
                      "price": 2000,
                      "stock_num": 10,
                      "stock_remain_num": 10,
                      "stock_type": 0,
                      "is_feature": 0,
                    }
                  ]
                }
              ]
         }
     */
        /**
         * @brief eventShopShowReceive
         *@return 0=success, 0以外 = failed 失敗の場合はresult.header.resCodeにエラーコードが入っている
         */
        public int EventShopShowReceive(string jsonstr)
        {
            // Same two-line split: the header is checked first, and the second line holds the
            // shops payload.
            string[] sarray = jsonstr.Split('\n');
            string hbuff = sarray[0];
            string cbuff = (sarray.Length <= 1)? string.Empty: sarray[1];

            EventShopShowReceiveData result = new EventShopShowReceiveData();
            // On a failed header or an empty body, onEventShopShow receives a result whose shops
            // field was never filled.
            if (this.CommonReceive (hbuff) < 0 || cbuff.Length == 0)
            {
                return this.onEventShopShow(result);
            }
            else
            {

                IDictionary dict = Json.Deserialize (cbuff) as IDictionary;

                IList  list;
                IDictionary unit;
              
                list = (IList)dict["shops"];
                // Each shop entry is parsed in an outer loop, with its lineups parsed in a nested
                // loop.
                if( list != null && 0 < list.Count)
                {
                    result.shops = new EventShopInfo[list.Count];
                    for (int n = 0; n < list.Count; n++)
                    {
                        result.shops[n] = new EventShopInfo ();
                        unit = (IDictionary)list[n];
                        result.shops[n].eventid = Convert.ToInt32(unit["eventid"]);
                        result.shops[n].point_itemid = Convert.ToInt32(unit["point_itemid"]);
                        result.shops[n].point_item_num = Convert.ToInt32(unit["point_item_num"]);

                        // A shop whose lineups is null or empty keeps lineups as EventShopInfo's
                        // constructor set it. The remaining shops are still parsed normally.
                        IList unit2 = (IList)unit["lineups"];
                        if( unit2 != null && 0 < unit2.Count)
                        {
                            result.shops[n].lineups = new EventShopLineupInfo[unit2.Count];
                            for (int m = 0; m < unit2.Count; m++)
                            {
                                result.shops[n].lineups[m] = new EventShopLineupInfo ();
                                IDictionary item3 = (IDictionary)unit2[m];
                                result.shops[n].lineups[m].event_shop_lineupid = Convert.ToInt32(item3["event_shop_lineupid"]);
                                result.shops[n].lineups[m].lineup_name = (string)item3["lineup_name"];
                                result.shops[n].lineups[m].image_url = (string)item3["image_url"];
                                result.shops[n].lineups[m].price = Convert.ToInt32(item3["price"]);
                                result.shops[n].lineups[m].stock_num = Convert.ToInt32(item3["stock_num"]);
                                result.shops[n].lineups[m].stock_remain_num = Convert.ToInt32(item3["stock_remain_num"]);
                                // stock_type and is_feature are narrowed to sbyte and must lie
                                // within -128 to 127. A value outside that range throws and
                                // abandons the whole reply.
                                result.shops[n].lineups[m].stock_type = Convert.ToSByte(item3["stock_type"]);
                                result.shops[n].lineups[m].is_feature = Convert.ToSByte(item3["is_feature"]);
                            }
                        }
                    }
                }

                // The fully built result, possibly with some shops that have no lineups, goes to
                // the overridable handler.
                return this.onEventShopShow(result);
            }
        }

        /// <summary>
        /// Default handler for the event shop listing. It returns 0 and discards the data.
        /// </summary>
        protected virtual int onEventShopShow(EventShopShowReceiveData data)
        {
            return 0;
        }
        /*
         @brief イベントショップ情報要求
     */
        public int EventShopShowSend( EventShopShowSendData data )
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            string sbuff = null;
            // With null data no eventid is sent, only an empty object.
            if( data == null )
            {
                sbuff = Json.Serialize(dic);
                return this.SendCall(sbuff, PROTO_METHOD_DEF.EVENTSHOPSHOW, EventShopShowReceive );
            }

            // eventid is the only parameter serialized for this request.
            dic.Add("eventid", data.eventid);
            sbuff = Json.Serialize(dic);
            return this.SendCall(sbuff, PROTO_METHOD_DEF.EVENTSHOPSHOW, EventShopShowReceive );
        }

        /*
         @brief イベントショップ購入返答

         例) {
              "res_code": 0,
              "res_str": "",
              "use_item": {
                "itemid": 100,
                "num":    1,
                "limit_time" :3600,
                "exchange" : {
                  "eventid" : 0,
                  "reward" :{
                    "type" : 100,
                    "num" : 1,
                    "reward_typeid" : 10
                  }
                }
              },
              "buy_lineup_name" : "丸太",
              "buy_price":2000,
              "shops" : [
                {
                  "eventid": 100,
                  "point_itemid": 2000,
                  "point_item_num": 1234,
                  "lineups" : [
                    {
                      "event_shop_lineupid" : 100,
                      "lineup_name": "丸太",
                      "image_url": "shop/prize_01.jpg",
                      "price": 2000,
                      "stock_num": 10,
                      "stock_remain_num": 10,
                      "stock_type": 0,
                      "is_feature": 0,
                    }
                  ]
                }
              ]
         }
     */
        /**
         * @brief eventShopBuyReceive
         *@return 0=success, 0以外 = failed 失敗の場合はresult.header.resCodeにエラーコードが入っている
         */
        public int EventShopBuyReceive(string jsonstr)
        {
            // Same header and body split as the other Receive methods. This reply nests deeper, so
            // the body must be a complete JSON object on a single line.
            string[] sarray = jsonstr.Split('\n');
            string hbuff = sarray[0];
            string cbuff = (sarray.Length <= 1)? string.Empty: sarray[1];

            EventShopBuyReceiveData result = new EventShopBuyReceiveData();
            // A failed header or an empty body skips parsing, including the res_code and res_str
            // inside the body.
            if (this.CommonReceive (hbuff) < 0 || cbuff.Length == 0)
            {
                return this.onEventShopBuy(result);
            }
            else
            {

                IDictionary dict = Json.Deserialize (cbuff) as IDictionary;

                IList  list;
                IDictionary unit;
              
                // This body carries its own res_code and res_str, separate from the header line
                // checked by CommonReceive. They are copied as they are, and parsing continues
                // whatever res_code holds.
                result.res_code = Convert.ToInt32(dict["res_code"]);
                result.res_str = (string)dict["res_str"];

                // use_item, its exchange and its reward are single nested objects read without
                // null checks, so each must be present as a JSON object. The values are written
                // into members that result.use_item already holds.
                IDictionary item2 = (IDictionary)dict["use_item"];
                result.use_item.itemid = Convert.ToInt32(item2["itemid"]);
                result.use_item.num = Convert.ToInt32(item2["num"]);
                result.use_item.limit_time = Convert.ToInt32(item2["limit_time"]);

                IDictionary unit3 = (IDictionary)item2["exchange"];
                result.use_item.exchange.eventid = Convert.ToInt32(unit3["eventid"]);
              
                IDictionary item4 = (IDictionary)unit3["reward"];
                result.use_item.exchange.reward.type = Convert.ToInt32(item4["type"]);
                result.use_item.exchange.reward.num = Convert.ToInt32(item4["num"]);
                // Traced with the example, use_item.exchange.reward ends up as type 100, num 1 and
                // reward_typeid 10.
                result.use_item.exchange.reward.reward_typeid = Convert.ToInt32(item4["reward_typeid"]);

                // buy_lineup_name and buy_price come from the top level of the body, not from the
                // shops list.
                result.buy_lineup_name = (string)dict["buy_lineup_name"];
                result.buy_price = Convert.ToInt32(dict["buy_price"]);
              
                // shops repeats the structure and parsing of EventShopShowReceive with an
                // identical nested loop. A change to the lineup fields in one method has to be
                // made in the other to keep the two results consistent.
                list = (IList)dict["shops"];
                if( list != null && 0 < list.Count)
                {
                    result.shops = new EventShopInfo[list.Count];
                    for (int n = 0; n < list.Count; n++)
                    {
                        result.shops[n] = new EventShopInfo ();
                        unit = (IDictionary)list[n];
                        result.shops[n].eventid = Convert.ToInt32(unit["eventid"]);
                        result.shops[n].point_itemid = Convert.ToInt32(unit["point_itemid"]);
                        result.shops[n].point_item_num = Convert.ToInt32(unit["point_item_num"]);

                        IList unit2 = (IList)unit["lineups"];
                        // As in the listing reply, a null or empty lineups array leaves that
                        // shop's lineups unset.
                        if( unit2 != null && 0 < unit2.Count)
                        {
                            result.shops[n].lineups = new EventShopLineupInfo[unit2.Count];
                            for (int m = 0; m < unit2.Count; m++)
                            {
                                result.shops[n].lineups[m] = new EventShopLineupInfo ();
                                IDictionary item3 = (IDictionary)unit2[m];
                                result.shops[n].lineups[m].event_shop_lineupid = Convert.ToInt32(item3["event_shop_lineupid"]);
                                result.shops[n].lineups[m].lineup_name = (string)item3["lineup_name"];
                                result.shops[n].lineups[m].image_url = (string)item3["image_url"];
                                result.shops[n].lineups[m].price = Convert.ToInt32(item3["price"]);
                                result.shops[n].lineups[m].stock_num = Convert.ToInt32(item3["stock_num"]);
                                result.shops[n].lineups[m].stock_remain_num = Convert.ToInt32(item3["stock_remain_num"]);
                                result.shops[n].lineups[m].stock_type = Convert.ToSByte(item3["stock_type"]);
                                result.shops[n].lineups[m].is_feature = Convert.ToSByte(item3["is_feature"]);
                            }
                        }
                    }
                }

                // The handler receives both the purchase details and the shop list from the same
                // reply.
                return this.onEventShopBuy(result);
            }
        }

        /// <summary>
        /// Default purchase handler for event shops. It returns 0 and ignores the data.
        /// </summary>
        protected virtual int onEventShopBuy(EventShopBuyReceiveData data)
        {
            return 0;
        }
        /*
         @brief イベントショップ購入要求

         例) {
              "event_shop_lineupid" : 100
         }
     */
        public int EventShopBuySend( EventShopBuySendData data )
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            string sbuff = null;
            // A null request sends an empty object with no event_shop_lineupid.
            if( data == null )
            {
                sbuff = Json.Serialize(dic);
                return this.SendCall(sbuff, PROTO_METHOD_DEF.EVENTSHOPBUY, EventShopBuyReceive );
            }

            // The key is the same one the event shop parsers read per lineup, so an id from
            // result.shops[n].lineups[m] can be sent back directly.
            dic.Add("event_shop_lineupid", data.event_shop_lineupid);
            sbuff = Json.Serialize(dic);
            return this.SendCall(sbuff, PROTO_METHOD_DEF.EVENTSHOPBUY, EventShopBuyReceive );
        }

        /*
         @brief Team Battle Solo戦情報返答
     */
        public int TeamBattleSoloShowReceive(string jsonstr)
        {
            // Same header and body split. The body here holds three independent top-level lists.
            string[] sarray = jsonstr.Split('\n');
            string hbuff = sarray[0];
            string cbuff = (sarray.Length <= 1)? string.Empty: sarray[1];

            TeamBattleSoloShowReceiveData result = new TeamBattleSoloShowReceiveData();
            // On a failed header or an empty body, none of normal_groups, event_groups or arthurs
            // is filled.
            if (this.CommonReceive (hbuff) < 0 || cbuff.Length == 0)
            {
                return this.onTeamBattleSoloShow(result);
            }
            else
            {

                IDictionary dict = Json.Deserialize (cbuff) as IDictionary;

                IList  list;
                IDictionary unit;
              
                // normal_groups and event_groups both produce TeamBattleBossGroupInfo and are
                // parsed by two copies of the same nested loops that differ only in local names.
                // Any edit to the boss fields must be mirrored in both.
                list = (IList)dict["normal_groups"];
                if( list != null && 0 < list.Count)
                {
                    result.normal_groups = new TeamBattleBossGroupInfo[list.Count];
                    for (int n = 0; n < list.Count; n++)
                    {
                        result.normal_groups[n] = new TeamBattleBossGroupInfo ();
                        unit = (IDictionary)list[n];
                        result.normal_groups[n].boss_groupid = Convert.ToInt32(unit["boss_groupid"]);
                        // stage_type is narrowed to sbyte. The flag-like boss fields below,
                        // is_only_my_deck, arthur_limit and is_continue, are narrowed the same
                        // way.
                        result.normal_groups[n].stage_type = Convert.ToSByte(unit["stage_type"]);
                        result.normal_groups[n].name = (string)unit["name"];
                        result.normal_groups[n].appear_end = Convert.ToInt32(unit["appear_end"]);

                        // Each group's bosses array is parsed in a nested loop. A null or empty
                        // bosses leaves that group's bosses unset.
                        IList unit2 = (IList)unit["bosses"];
                        if( unit2 != null && 0 < unit2.Count)
                        {
                            result.normal_groups[n].bosses = new TeamBattleBossInfo[unit2.Count];
                            for (int m = 0; m < unit2.Count; m++)
                            {
                                result.normal_groups[n].bosses[m] = new TeamBattleBossInfo ();
                                IDictionary item3 = (IDictionary)unit2[m];
                                result.normal_groups[n].bosses[m].bossid = Convert.ToInt32(item3["bossid"]);
                                result.normal_groups[n].bosses[m].is_only_my_deck = Convert.ToSByte(item3["is_only_my_deck"]);
                                result.normal_groups[n].bosses[m].arthur_limit = Convert.ToSByte(item3["arthur_limit"]);
                                result.normal_groups[n].bosses[m].difficulty = (string)item3["difficulty"];
                                result.normal_groups[n].bosses[m].bp_use = Convert.ToInt32(item3["bp_use"]);
                                result.normal_groups[n].bosses[m].is_continue = Convert.ToSByte(item3["is_continue"]);
                                result.normal_groups[n].bosses[m].bg_num = Convert.ToInt32(item3["bg_num"]);
                                result.normal_groups[n].bosses[m].pictid = Convert.ToInt32(item3["pictid"]);
                                result.normal_groups[n].bosses[m].state = Convert.ToInt32(item3["state"]);
                                result.normal_groups[n].bosses[m].hint = (string)item3["hint"];

                                // reward_cardids, user_buff_id and pickup_cardid are each copied
                                // element by element into new int arrays and left unset when null
                                // or empty. For example, reward_cardids [3,5] becomes an int[2]
                                // holding 3 and 5.
                                IList item4 = (IList)item3["reward_cardids"];
                                if( item4 != null && 0 < item4.Count)
                                {
                                    result.normal_groups[n].bosses[m].reward_cardids = new int[item4.Count];
                                    for (int l = 0; l < item4.Count; l++)
                                    {
                                        result.normal_groups[n].bosses[m].reward_cardids[l] = Convert.ToInt32(item4[l]);
                                    }
                                }
                                result.normal_groups[n].bosses[m].is_model = Convert.ToInt32(item3["is_model"]);

                                IList item5 = (IList)item3["user_buff_id"];
                                if( item5 != null && 0 < item5.Count)
                                {
                                    result.normal_groups[n].bosses[m].user_buff_id = new int[item5.Count];
                                    for (int k = 0; k < item5.Count; k++)
                                    {
                                        result.normal_groups[n].bosses[m].user_buff_id[k] = Convert.ToInt32(item5[k]);
                                    }
                                }
                                // unlock_expire_time and enemy_partyid are plain Int32
                                // conversions, and a null value becomes 0.
                                result.normal_groups[n].bosses[m].unlock_expire_time = Convert.ToInt32(item3["unlock_expire_time"]);
                                result.normal_groups[n].bosses[m].enemy_partyid = Convert.ToInt32(item3["enemy_partyid"]);

                                IList item6 = (IList)item3["pickup_cardid"];
                                if( item6 != null && 0 < item6.Count)
                                {
                                    result.normal_groups[n].bosses[m].pickup_cardid = new int[item6.Count];
                                    for (int j = 0; j < item6.Count; j++)
                                    {
                                        result.normal_groups[n].bosses[m].pickup_cardid[j] = Convert.ToInt32(item6[j]);
                                    }
                                }
                            }
                        }
                    }
                }

                // The list variable is reused. event_groups is parsed exactly like normal_groups
                // into its own array.
                list = (IList)dict["event_groups"];
                if( list != null && 0 < list.Count)
                {
                    result.event_groups = new TeamBattleBossGroupInfo[list.Count];
                    for (int n = 0; n < list.Count; n++)
                    {
                        result.event_groups[n] = new TeamBattleBossGroupInfo ();
                        unit = (IDictionary)list[n];
                        result.event_groups[n].boss_groupid = Convert.ToInt32(unit["boss_groupid"]);
                        result.event_groups[n].stage_type = Convert.ToSByte(unit["stage_type"]);
                        result.event_groups[n].name = (string)unit["name"];
                        result.event_groups[n].appear_end = Convert.ToInt32(unit["appear_end"]);

                        // As above, bosses is optional per group, and each boss's three int lists
                        // are optional as well.
                        IList unit2 = (IList)unit["bosses"];
                        if( unit2 != null && 0 < unit2.Count)
                        {
                            result.event_groups[n].bosses = new TeamBattleBossInfo[unit2.Count];
                            for (int m = 0; m < unit2.Count; m++)
                            {
                                result.event_groups[n].bosses[m] = new TeamBattleBossInfo ();
                                IDictionary item5 = (IDictionary)unit2[m];
                                result.event_groups[n].bosses[m].bossid = Convert.ToInt32(item5["bossid"]);
                                result.event_groups[n].bosses[m].is_only_my_deck = Convert.ToSByte(item5["is_only_my_deck"]);
                                result.event_groups[n].bosses[m].arthur_limit = Convert.ToSByte(item5["arthur_limit"]);
                                result.event_groups[n].bosses[m].difficulty = (string)item5["difficulty"];
                                result.event_groups[n].bosses[m].bp_use = Convert.ToInt32(item5["bp_use"]);
                                result.event_groups[n].bosses[m].is_continue = Convert.ToSByte(item5["is_continue"]);
                                result.event_groups[n].bosses[m].bg_num = Convert.ToInt32(item5["bg_num"]);
                                result.event_groups[n].bosses[m].pictid = Convert.ToInt32(item5["pictid"]);
                                result.event_groups[n].bosses[m].state = Convert.ToInt32(item5["state"]);
                                result.event_groups[n].bosses[m].hint = (string)item5["hint"];

                                IList item6 = (IList)item5["reward_cardids"];
                                if( item6 != null && 0 < item6.Count)
                                {
                                    result.event_groups[n].bosses[m].reward_cardids = new int[item6.Count];
                                    for (int l = 0; l < item6.Count; l++)
                                    {
                                        result.event_groups[n].bosses[m].reward_cardids[l] = Convert.ToInt32(item6[l]);
                                    }
                                }
                                result.event_groups[n].bosses[m].is_model = Convert.ToInt32(item5["is_model"]);

                                IList item7 = (IList)item5["user_buff_id"];
                                if( item7 != null && 0 < item7.Count)
                                {
                                    result.event_groups[n].bosses[m].user_buff_id = new int[item7.Count];
                                    for (int k = 0; k < item7.Count; k++)
                                    {
                                        result.event_groups[n].bosses[m].user_buff_id[k] = Convert.ToInt32(item7[k]);
                                    }
                                }
                                result.event_groups[n].bosses[m].unlock_expire_time = Convert.ToInt32(item5["unlock_expire_time"]);
                                result.event_groups[n].bosses[m].enemy_partyid = Convert.ToInt32(item5["enemy_partyid"]);

                                IList item8 = (IList)item5["pickup_cardid"];
                                if( item8 != null && 0 < item8.Count)
                                {
                                    result.event_groups[n].bosses[m].pickup_cardid = new int[item8.Count];
                                    for (int j = 0; j < item8.Count; j++)
                                    {
                                        result.event_groups[n].bosses[m].pickup_cardid[j] = Convert.ToInt32(item8[j]);
                                    }
                                }
                            }
                        }
                    }
                }

                // Each arthurs entry holds a partners list and an arthur_type.
                list = (IList)dict["arthurs"];
                if( list != null && 0 < list.Count)
                {
                    result.arthurs = new ArthurPartnerInfo[list.Count];
                    for (int n = 0; n < list.Count; n++)
                    {
                        result.arthurs[n] = new ArthurPartnerInfo ();
                        unit = (IDictionary)list[n];

                        IList unit2 = (IList)unit["partners"];
                        // A null or empty partners array leaves partners unset, but arthur_type
                        // below is still read for that entry.
                        if( unit2 != null && 0 < unit2.Count)
                        {
                            result.arthurs[n].partners = new PartnerInfo[unit2.Count];
                            for (int m = 0; m < unit2.Count; m++)
                            {
                                result.arthurs[n].partners[m] = new PartnerInfo ();
                                IDictionary item3 = (IDictionary)unit2[m];
                                result.arthurs[n].partners[m].userid = Convert.ToInt32(item3["userid"]);
                                result.arthurs[n].partners[m].name = (string)item3["name"];
                                result.arthurs[n].partners[m].lv = Convert.ToInt32(item3["lv"]);
                                // arthur_type, job_type and deck_rank are narrowed to sbyte. hp,
                                // atkp, intp and mndp are Int32.
                                result.arthurs[n].partners[m].arthur_type = Convert.ToSByte(item3["arthur_type"]);
                                result.arthurs[n].partners[m].job_type = Convert.ToSByte(item3["job_type"]);
                                result.arthurs[n].partners[m].hp = Convert.ToInt32(item3["hp"]);
                                result.arthurs[n].partners[m].atkp = Convert.ToInt32(item3["atkp"]);
                                result.arthurs[n].partners[m].intp = Convert.ToInt32(item3["intp"]);
                                result.arthurs[n].partners[m].mndp = Convert.ToInt32(item3["mndp"]);
                                result.arthurs[n].partners[m].deck_rank = Convert.ToSByte(item3["deck_rank"]);

                                // leader_card is a nested object read without a null check. Its
                                // cardid, lv, skill_lv and love are written into the leader_card
                                // member the PartnerInfo already holds.
                                IDictionary item4 = (IDictionary)item3["leader_card"];
                                result.arthurs[n].partners[m].leader_card.cardid = Convert.ToInt32(item4["cardid"]);
                                result.arthurs[n].partners[m].leader_card.lv = Convert.ToInt32(item4["lv"]);

                                // skill_lv is converted with Convert.ToInt16, so each level must
                                // lie within -32768 to 32767. A null or empty list leaves skill_lv
                                // unset.
                                IList item5 = (IList)item4["skill_lv"];
                                if( item5 != null && 0 < item5.Count)
                                {
                                    result.arthurs[n].partners[m].leader_card.skill_lv = new short[item5.Count];
                                    for (int k = 0; k < item5.Count; k++)
                                    {
                                        result.arthurs[n].partners[m].leader_card.skill_lv[k] = Convert.ToInt16(item5[k]);
                                    }
                                }
                                result.arthurs[n].partners[m].leader_card.love = Convert.ToInt32(item4["love"]);
                                // get_fp, comment and is_friend are read from the partner object,
                                // not from leader_card.
                                result.arthurs[n].partners[m].get_fp = Convert.ToInt32(item3["get_fp"]);
                                result.arthurs[n].partners[m].comment = (string)item3["comment"];
                                result.arthurs[n].partners[m].is_friend = Convert.ToInt32(item3["is_friend"]);
                            }
                        }
                        // arthur_type is read after the partners loop. This ordering has no
                        // effect, because every value is looked up by key.
                        result.arthurs[n].arthur_type = Convert.ToSByte(unit["arthur_type"]);
                    }
                }

                // The handler receives all three lists. Any of them may be unset if the reply
                // omitted it or sent it empty.
                return this.onTeamBattleSoloShow(result);
            }
        }

        /// <summary>
        /// Default handler for the solo team battle listing. It returns 0 and discards the data.
        /// </summary>
        protected virtual int onTeamBattleSoloShow(TeamBattleSoloShowReceiveData data)
        {
            return 0;
        }
        /*
         @brief Team Battle Solo戦情報要求
     */
        public int TeamBattleSoloShowSend( TeamBattleSoloShowSendData data )
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            string sbuff = null;
            // A null request sends an empty JSON object.
            if( data == null )
            {
                sbuff = Json.Serialize(dic);
                return this.SendCall(sbuff, PROTO_METHOD_DEF.TEAMBATTLESOLOSHOW, TeamBattleSoloShowReceive );
            }

            // As in ItemShopShowSend, supplied data produces an empty-string body, and none of its
            // fields are read.
            sbuff = string.Empty;
            return this.SendCall(sbuff, PROTO_METHOD_DEF.TEAMBATTLESOLOSHOW, TeamBattleSoloShowReceive );
        }

    }
}
