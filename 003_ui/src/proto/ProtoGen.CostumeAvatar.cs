/*
 * Generated proto client code. Each Send method turns a typed data object into a JSON dictionary
 * with MiniJSON and passes it to SendCall, together with a method id and the matching Receive
 * method as the reply callback. Each Receive method splits the reply into a first line, checked by
 * CommonReceive, and an optional second line holding the JSON result. It then hands a typed value
 * to a protected virtual on* hook, and the hook's return value becomes the Receive method's
 * return. When CommonReceive returns a negative value or no result line exists, the hook still
 * runs, given a data value with no parsed fields.
 */
namespace proto
{
    public partial class ProtoGen
    {
        /// <summary>
        /// Signature shared by every Receive method here: raw reply text in, status code out. An
        /// instance is passed to SendCall as the reply callback.
        /// </summary>
        public delegate int ProtoRecvFunc(string jsonstr);

        /// <summary>
        /// Null data sends an empty JSON object instead of failing. Otherwise type is always
        /// written, and each deck array becomes a list of per-entry dictionaries.
        /// </summary>
        public int DebugPvpStartSend(DebugPvpStartSendData data)
        {
            System.Collections.Generic.Dictionary<string, object> senddata = new System.Collections.Generic.Dictionary<string, object>();
            string textData = null;
            if (data == null)
            {
                textData = MiniJSON.Json.Serialize(senddata);
                return SendCall(textData, PROTO_METHOD_DEF.DEBUGPVPSTART, new ProtoRecvFunc(DebugPvpStartReceive));
            }
            senddata.Add("type", data.type);
            // A null or empty deck array is left out of the JSON entirely rather than written as
            // an empty list.
            if (data.pvp_my_deck != null && data.pvp_my_deck.Length > 0)
            {
                // The list is presized to the source length and filled in index order, so deck
                // order in the JSON matches the array.
                var array = new System.Collections.Generic.List<object>(data.pvp_my_deck.Length);
                senddata.Add("pvp_my_deck", array);
                for (int i = 0; i < data.pvp_my_deck.Length; ++i)
                {
                    var typedata = new System.Collections.Generic.Dictionary<string, object>();
                    array.Add(typedata);
                    typedata.Add("arthur_type", data.pvp_my_deck[i].arthur_type);
                    typedata.Add("job_type", data.pvp_my_deck[i].job_type);
                    typedata.Add("deck_idx", data.pvp_my_deck[i].deck_idx);
                    typedata.Add("leader_card_idx", data.pvp_my_deck[i].leader_card_idx);
                    if (data.pvp_my_deck[i].card_uniqid != null && data.pvp_my_deck[i].card_uniqid.Length > 0)
                    {
                        // Card ids stay long. Example: card_uniqid {5, 9} serializes as
                        // "card_uniqid":[5,9], and a null or empty array omits the key.
                        var array2 = new System.Collections.Generic.List<long>(data.pvp_my_deck[i].card_uniqid.Length);
                        typedata.Add("card_uniqid", array2);
                        for (int i2 = 0; i2 < data.pvp_my_deck[i].card_uniqid.Length; ++i2)
                        {
                            array2.Add(data.pvp_my_deck[i].card_uniqid[i2]);
                        }
                    }
                }
            }
            // The enemy deck uses exactly the same entry layout as pvp_my_deck, so a change to one
            // entry format has to be repeated here.
            if (data.pvp_enemy_deck != null && data.pvp_enemy_deck.Length > 0)
            {
                var array = new System.Collections.Generic.List<object>(data.pvp_enemy_deck.Length);
                senddata.Add("pvp_enemy_deck", array);
                for (int i = 0; i < data.pvp_enemy_deck.Length; ++i)
                {
                    var typedata = new System.Collections.Generic.Dictionary<string, object>();
                    array.Add(typedata);
                    typedata.Add("arthur_type", data.pvp_enemy_deck[i].arthur_type);
                    typedata.Add("job_type", data.pvp_enemy_deck[i].job_type);
                    typedata.Add("deck_idx", data.pvp_enemy_deck[i].deck_idx);
                    typedata.Add("leader_card_idx", data.pvp_enemy_deck[i].leader_card_idx);
                    if (data.pvp_enemy_deck[i].card_uniqid != null && data.pvp_enemy_deck[i].card_uniqid.Length > 0)
                    {
                        var array2 = new System.Collections.Generic.List<long>(data.pvp_enemy_deck[i].card_uniqid.Length);
                        typedata.Add("card_uniqid", array2);
                        for (int i2 = 0; i2 < data.pvp_enemy_deck[i].card_uniqid.Length; ++i2)
                        {
                            array2.Add(data.pvp_enemy_deck[i].card_uniqid[i2]);
                        }
                    }
                }
            }
            textData = MiniJSON.Json.Serialize(senddata);
            return SendCall(textData, PROTO_METHOD_DEF.DEBUGPVPSTART, new ProtoRecvFunc(DebugPvpStartReceive));
        }

        public int PvpEndReceive(string jsonstr)
        {
            // Example: "E\n{...}" gives errorData "E" and the JSON line as resultData. Text with
            // no newline gives an empty resultData, and lines after the second are ignored.
            var recDatas = jsonstr.Split('\n');
            string errorData = recDatas[0];
            string resultData = (recDatas.Length <= 1) ? string.Empty : recDatas[1];
            PvpEndReceiveData data = new PvpEndReceiveData();
            int ret = CommonReceive(errorData);
            // The hook runs on failure too, with every PvpEndReceiveData field left at its
            // default, so the fields alone cannot tell success from failure.
            if (ret < 0 || resultData.Length == 0)
            {
                return onPvpEnd(data);
            }
            var recvObj = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(resultData);
            // Each value goes through Convert.ToInt32, so a number outside the int range throws
            // OverflowException instead of wrapping.
            data.result = System.Convert.ToInt32(recvObj["result"]);
            data.bf_pvp_point = System.Convert.ToInt32(recvObj["bf_pvp_point"]);
            data.af_pvp_point = System.Convert.ToInt32(recvObj["af_pvp_point"]);
            data.challenge = System.Convert.ToInt32(recvObj["challenge"]);
            return onPvpEnd(data);
        }

        /// <summary>
        /// The base hook returns 0. A subclass can override it to use the parsed data, and its
        /// return becomes PvpEndReceive's result.
        /// </summary>
        protected virtual int onPvpEnd(PvpEndReceiveData data)
        {
            return 0;
        }

        /// <summary>
        /// btluid and is_win are always sent. input_cmd strings are copied into a list in order and
        /// left out when the array is null or empty; for example, {"a","b"} gives
        /// "input_cmd":["a","b"].
        /// </summary>
        public int PvpEndSend(PvpEndSendData data)
        {
            System.Collections.Generic.Dictionary<string, object> senddata = new System.Collections.Generic.Dictionary<string, object>();
            string textData = null;
            if (data == null)
            {
                textData = MiniJSON.Json.Serialize(senddata);
                return SendCall(textData, PROTO_METHOD_DEF.PVPEND, new ProtoRecvFunc(PvpEndReceive));
            }
            senddata.Add("btluid", data.btluid);
            senddata.Add("is_win", data.is_win);
            if (data.input_cmd != null && data.input_cmd.Length > 0)
            {
                var array = new System.Collections.Generic.List<string>(data.input_cmd.Length);
                senddata.Add("input_cmd", array);
                for (int i = 0; i < data.input_cmd.Length; ++i)
                {
                    array.Add(data.input_cmd[i]);
                }
            }
            textData = MiniJSON.Json.Serialize(senddata);
            return SendCall(textData, PROTO_METHOD_DEF.PVPEND, new ProtoRecvFunc(PvpEndReceive));
        }

        public int CostumeShowReceive(string jsonstr)
        {
            var recDatas = jsonstr.Split('\n');
            string errorData = recDatas[0];
            string resultData = (recDatas.Length <= 1) ? string.Empty : recDatas[1];
            CostumeShowReceiveData data = new CostumeShowReceiveData();
            int ret = CommonReceive(errorData);
            if (ret < 0 || resultData.Length == 0)
            {
                return onCostumeShow(data);
            }
            var recvObj = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(resultData);
            {
                // costumeids stays null unless the result holds a non-empty costumeids list; each
                // element is converted to int in list order.
                var array = (System.Collections.IList)recvObj["costumeids"];
                if (array != null && array.Count > 0)
                {
                    data.costumeids = new int[array.Count];
                    for (int i = 0; i < array.Count; ++i)
                    {
                        data.costumeids[i] = System.Convert.ToInt32(array[i]);
                    }
                }
            }
            return onCostumeShow(data);
        }

        protected virtual int onCostumeShow(CostumeShowReceiveData data)
        {
            return 0;
        }

        /// <summary>
        /// Sends COSTUMESHOW with CostumeShowReceive as the reply callback; no field of data is
        /// read.
        /// </summary>
        public int CostumeShowSend(CostumeShowSendData data)
        {
            System.Collections.Generic.Dictionary<string, object> senddata = new System.Collections.Generic.Dictionary<string, object>();
            string textData = null;
            if (data == null)
            {
                textData = MiniJSON.Json.Serialize(senddata);
                return SendCall(textData, PROTO_METHOD_DEF.COSTUMESHOW, new ProtoRecvFunc(CostumeShowReceive));
            }
            textData = string.Empty;
            return SendCall(textData, PROTO_METHOD_DEF.COSTUMESHOW, new ProtoRecvFunc(CostumeShowReceive));
        }

        public int CostumeSetReceive(string jsonstr)
        {
            var recDatas = jsonstr.Split('\n');
            string errorData = recDatas[0];
            string resultData = (recDatas.Length <= 1) ? string.Empty : recDatas[1];
            CostumeSetReceiveData data = new CostumeSetReceiveData();
            int ret = CommonReceive(errorData);
            if (ret < 0 || resultData.Length == 0)
            {
                return onCostumeSet(data);
            }
            var recvObj = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(resultData);
            // Convert.ToSByte accepts only -128 to 127 and throws OverflowException for anything
            // else, before costumeid is read.
            data.arthur_type = System.Convert.ToSByte(recvObj["arthur_type"]);
            data.costumeid = System.Convert.ToInt32(recvObj["costumeid"]);
            return onCostumeSet(data);
        }

        protected virtual int onCostumeSet(CostumeSetReceiveData data)
        {
            return 0;
        }

        /// <summary>
        /// A non-null request carries only the keys arthur_type and costumeid, for example with
        /// values 2 and 15.
        /// </summary>
        public int CostumeSetSend(CostumeSetSendData data)
        {
            System.Collections.Generic.Dictionary<string, object> senddata = new System.Collections.Generic.Dictionary<string, object>();
            string textData = null;
            if (data == null)
            {
                textData = MiniJSON.Json.Serialize(senddata);
                return SendCall(textData, PROTO_METHOD_DEF.COSTUMESET, new ProtoRecvFunc(CostumeSetReceive));
            }
            senddata.Add("arthur_type", data.arthur_type);
            senddata.Add("costumeid", data.costumeid);
            textData = MiniJSON.Json.Serialize(senddata);
            return SendCall(textData, PROTO_METHOD_DEF.COSTUMESET, new ProtoRecvFunc(CostumeSetReceive));
        }

        public int AvatarPartsShowReceive(string jsonstr)
        {
            var recDatas = jsonstr.Split('\n');
            string errorData = recDatas[0];
            string resultData = (recDatas.Length <= 1) ? string.Empty : recDatas[1];
            AvatarPartsShowReceiveData data = new AvatarPartsShowReceiveData();
            int ret = CommonReceive(errorData);
            if (ret < 0 || resultData.Length == 0)
            {
                return onAvatarPartsShow(data);
            }
            var recvObj = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(resultData);
            {
                // Same pattern as costumeids: the array is filled only from a non-empty
                // avatar_partsids list and otherwise stays null.
                var array = (System.Collections.IList)recvObj["avatar_partsids"];
                if (array != null && array.Count > 0)
                {
                    data.avatar_partsids = new int[array.Count];
                    for (int i = 0; i < array.Count; ++i)
                    {
                        data.avatar_partsids[i] = System.Convert.ToInt32(array[i]);
                    }
                }
            }
            return onAvatarPartsShow(data);
        }

        protected virtual int onAvatarPartsShow(AvatarPartsShowReceiveData data)
        {
            return 0;
        }

        public int AvatarPartsShowSend(AvatarPartsShowSendData data)
        {
            System.Collections.Generic.Dictionary<string, object> senddata = new System.Collections.Generic.Dictionary<string, object>();
            string textData = null;
            if (data == null)
            {
                textData = MiniJSON.Json.Serialize(senddata);
                return SendCall(textData, PROTO_METHOD_DEF.AVATARPARTSSHOW, new ProtoRecvFunc(AvatarPartsShowReceive));
            }
            textData = string.Empty;
            return SendCall(textData, PROTO_METHOD_DEF.AVATARPARTSSHOW, new ProtoRecvFunc(AvatarPartsShowReceive));
        }

        public int AvatarPartsSetReceive(string jsonstr)
        {
            var recDatas = jsonstr.Split('\n');
            string errorData = recDatas[0];
            string resultData = (recDatas.Length <= 1) ? string.Empty : recDatas[1];
            AvatarPartsSetReceiveData data = null;
            // CommonReceive still processes the error line before the hook is called.
            int ret = CommonReceive(errorData);
            if (ret < 0 || resultData.Length == 0)
            {
                return onAvatarPartsSet(data);
            }
            return onAvatarPartsSet(data);
        }

        protected virtual int onAvatarPartsSet(AvatarPartsSetReceiveData data)
        {
            return 0;
        }

        /// <summary>
        /// Each avatar_parts entry becomes a dictionary in which arthur_type and deck_idx are
        /// always present and avatar_partsids appears only when non-empty. When avatar_parts itself
        /// is null or empty, the payload is an empty JSON object, the same as for null data.
        /// </summary>
        public int AvatarPartsSetSend(AvatarPartsSetSendData data)
        {
            System.Collections.Generic.Dictionary<string, object> senddata = new System.Collections.Generic.Dictionary<string, object>();
            string textData = null;
            if (data == null)
            {
                textData = MiniJSON.Json.Serialize(senddata);
                return SendCall(textData, PROTO_METHOD_DEF.AVATARPARTSSET, new ProtoRecvFunc(AvatarPartsSetReceive));
            }
            if (data.avatar_parts != null && data.avatar_parts.Length > 0)
            {
                var array = new System.Collections.Generic.List<object>(data.avatar_parts.Length);
                senddata.Add("avatar_parts", array);
                for (int i = 0; i < data.avatar_parts.Length; ++i)
                {
                    var typedata = new System.Collections.Generic.Dictionary<string, object>();
                    array.Add(typedata);
                    typedata.Add("arthur_type", data.avatar_parts[i].arthur_type);
                    typedata.Add("deck_idx", data.avatar_parts[i].deck_idx);
                    if (data.avatar_parts[i].avatar_partsids != null && data.avatar_parts[i].avatar_partsids.Length > 0)
                    {
                        var array2 = new System.Collections.Generic.List<int>(data.avatar_parts[i].avatar_partsids.Length);
                        typedata.Add("avatar_partsids", array2);
                        for (int i2 = 0; i2 < data.avatar_parts[i].avatar_partsids.Length; ++i2)
                        {
                            array2.Add(data.avatar_parts[i].avatar_partsids[i2]);
                        }
                    }
                }
            }
            textData = MiniJSON.Json.Serialize(senddata);
            return SendCall(textData, PROTO_METHOD_DEF.AVATARPARTSSET, new ProtoRecvFunc(AvatarPartsSetReceive));
        }
    }
} // namespace proto
