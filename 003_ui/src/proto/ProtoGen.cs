/*
 * Converts between JSON text and typed data objects for a client-server protocol, with a send and
 * a receive method for each protocol method. A Send method builds a dictionary from its send data,
 * serializes it with MiniJSON and passes the string, the method id and the matching Receive method
 * to SendCall. A Receive method splits the reply into a header line and a body line, runs
 * CommonReceive on the header, fills a receive-data object from the body and hands it to a virtual
 * on-hook, whose return value it passes back. getFuncPtr maps a method id back to its Receive
 * method, and PROTO_METHOD_NAME holds method names as strings. In this class SendCall and the
 * hooks only return 0, so a derived class that overrides them provides the transport and the
 * reaction to each reply.
 */
namespace proto
{
    public partial class ProtoGen
    {
        public ProtoGen() {}
    
        /// <summary>
        /// Names are written in the same PascalCase as the Receive methods without their "Receive"
        /// suffix, for example "CardShow2" for CardShow2Receive.
        /// </summary>
        static public readonly string[] PROTO_METHOD_NAME = 
            {"Connect","Ping","HomeShow","UserCreate","UserSetName","UserSetComment","NaviSelect","CardShow","CardShow2","CardFusion","CardEvolution","CardSell","CardLock","CardUnlock","CardCollectionShow","CardDeckSet","ExploreStart","ExploreEnd","GachaShow","GachaPlay","GachaBoxReset","FriendSearch","FriendShow","FriendRequest","FriendAgree","FriendRemove","FriendReject","UserProfileShow","ItemShow","ItemUse","ItemExchange","ItemShopShow","ItemShopBuy","EventShopShow","EventShopBuy","TeamBattleSoloShow","TeamBattleSoloStart","TeamBattleSoloEnd","TeamBattleSoloContinue","TeamBattleMultiRoomCreate","TeamBattleMultiShow","TeamBattleMultiRoomSearch","TeamBattleMultiRoomSearchArthurType","TeamBattleMultiRoomSearchForStress","TeamBattleMultiRoomEnter","TeamBattleResult","StoryMainShow","StoryMainStart","StoryMainEnd","StorySubShow","StorySubStart","StorySubEnd","AppReview","UserBuffExec","MissionShow","MissionReward","TutorialProgress","AdminCmd","Test","Common","PurchaseCheck","AppStorePurchaseProductShow","AppStorePurchaseProductComplete","GooglePlayPurchaseProductShow","GooglePlayPurchaseProductComplete","GooglePlayPurchaseProductRestore","CoinUse","PurchaseLimitSetBirthDate","GalbeliaPurchaseProductShow","GalbeliaPurchaseProductComplete","PresentBoxShow","PresentBoxRecv","PresentBoxMultiRecv","ShowPushOption","UpdPushOption","InviteCodeEnter","SerialCodeEnter","PvpShow","PvpStart","DebugPvpStart","PvpEnd","CostumeShow","CostumeSet","AvatarPartsShow","AvatarPartsSet"};
    
        /// <summary>
        /// Returns the receive handler for a method id, so a caller holding only the id can
        /// dispatch a reply. Each call to a case builds a new delegate from the method group. An id
        /// with no case falls through to the null return, so callers must check for null before
        /// invoking.
        /// </summary>
        public ProtoRecvFunc getFuncPtr(PROTO_METHOD_DEF method)
        {
            switch( method )
            {
            case PROTO_METHOD_DEF.CONNECT:
                return ConnectReceive;
            case PROTO_METHOD_DEF.PING:
                return PingReceive;
            case PROTO_METHOD_DEF.HOMESHOW:
                return HomeShowReceive;
            case PROTO_METHOD_DEF.USERCREATE:
                return UserCreateReceive;
            case PROTO_METHOD_DEF.USERSETNAME:
                return UserSetNameReceive;
            case PROTO_METHOD_DEF.USERSETCOMMENT:
                return UserSetCommentReceive;
            case PROTO_METHOD_DEF.NAVISELECT:
                return NaviSelectReceive;
            case PROTO_METHOD_DEF.CARDSHOW:
                return CardShowReceive;
            case PROTO_METHOD_DEF.CARDSHOW2:
                return CardShow2Receive;
            case PROTO_METHOD_DEF.CARDFUSION:
                return CardFusionReceive;
            case PROTO_METHOD_DEF.CARDEVOLUTION:
                return CardEvolutionReceive;
            case PROTO_METHOD_DEF.CARDSELL:
                return CardSellReceive;
            case PROTO_METHOD_DEF.CARDLOCK:
                return CardLockReceive;
            case PROTO_METHOD_DEF.CARDUNLOCK:
                return CardUnlockReceive;
            case PROTO_METHOD_DEF.CARDCOLLECTIONSHOW:
                return CardCollectionShowReceive;
            case PROTO_METHOD_DEF.CARDDECKSET:
                return CardDeckSetReceive;
            case PROTO_METHOD_DEF.EXPLORESTART:
                return ExploreStartReceive;
            case PROTO_METHOD_DEF.EXPLOREEND:
                return ExploreEndReceive;
            case PROTO_METHOD_DEF.GACHASHOW:
                return GachaShowReceive;
            case PROTO_METHOD_DEF.GACHAPLAY:
                return GachaPlayReceive;
            case PROTO_METHOD_DEF.GACHABOXRESET:
                return GachaBoxResetReceive;
            case PROTO_METHOD_DEF.FRIENDSEARCH:
                return FriendSearchReceive;
            case PROTO_METHOD_DEF.FRIENDSHOW:
                return FriendShowReceive;
            case PROTO_METHOD_DEF.FRIENDREQUEST:
                return FriendRequestReceive;
            case PROTO_METHOD_DEF.FRIENDAGREE:
                return FriendAgreeReceive;
            case PROTO_METHOD_DEF.FRIENDREMOVE:
                return FriendRemoveReceive;
            case PROTO_METHOD_DEF.FRIENDREJECT:
                return FriendRejectReceive;
            case PROTO_METHOD_DEF.USERPROFILESHOW:
                return UserProfileShowReceive;
            case PROTO_METHOD_DEF.ITEMSHOW:
                return ItemShowReceive;
            case PROTO_METHOD_DEF.ITEMUSE:
                return ItemUseReceive;
            case PROTO_METHOD_DEF.ITEMEXCHANGE:
                return ItemExchangeReceive;
            case PROTO_METHOD_DEF.ITEMSHOPSHOW:
                return ItemShopShowReceive;
            case PROTO_METHOD_DEF.ITEMSHOPBUY:
                return ItemShopBuyReceive;
            case PROTO_METHOD_DEF.EVENTSHOPSHOW:
                return EventShopShowReceive;
            case PROTO_METHOD_DEF.EVENTSHOPBUY:
                return EventShopBuyReceive;
            case PROTO_METHOD_DEF.TEAMBATTLESOLOSHOW:
                return TeamBattleSoloShowReceive;
            case PROTO_METHOD_DEF.TEAMBATTLESOLOSTART:
                return TeamBattleSoloStartReceive;
            case PROTO_METHOD_DEF.TEAMBATTLESOLOEND:
                return TeamBattleSoloEndReceive;
            case PROTO_METHOD_DEF.TEAMBATTLESOLOCONTINUE:
                return TeamBattleSoloContinueReceive;
            case PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMCREATE:
                return TeamBattleMultiRoomCreateReceive;
            case PROTO_METHOD_DEF.TEAMBATTLEMULTISHOW:
                return TeamBattleMultiShowReceive;
            case PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCH:
                return TeamBattleMultiRoomSearchReceive;
            case PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCHARTHURTYPE:
                return TeamBattleMultiRoomSearchArthurTypeReceive;
            case PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMSEARCHFORSTRESS:
                return TeamBattleMultiRoomSearchForStressReceive;
            case PROTO_METHOD_DEF.TEAMBATTLEMULTIROOMENTER:
                return TeamBattleMultiRoomEnterReceive;
            case PROTO_METHOD_DEF.TEAMBATTLERESULT:
                return TeamBattleResultReceive;
            case PROTO_METHOD_DEF.STORYMAINSHOW:
                return StoryMainShowReceive;
            case PROTO_METHOD_DEF.STORYMAINSTART:
                return StoryMainStartReceive;
            case PROTO_METHOD_DEF.STORYMAINEND:
                return StoryMainEndReceive;
            case PROTO_METHOD_DEF.STORYSUBSHOW:
                return StorySubShowReceive;
            case PROTO_METHOD_DEF.STORYSUBSTART:
                return StorySubStartReceive;
            case PROTO_METHOD_DEF.STORYSUBEND:
                return StorySubEndReceive;
            case PROTO_METHOD_DEF.APPREVIEW:
                return AppReviewReceive;
            case PROTO_METHOD_DEF.USERBUFFEXEC:
                return UserBuffExecReceive;
            case PROTO_METHOD_DEF.MISSIONSHOW:
                return MissionShowReceive;
            case PROTO_METHOD_DEF.MISSIONREWARD:
                return MissionRewardReceive;
            case PROTO_METHOD_DEF.TUTORIALPROGRESS:
                return TutorialProgressReceive;
            case PROTO_METHOD_DEF.ADMINCMD:
                return AdminCmdReceive;
            case PROTO_METHOD_DEF.TEST:
                return TestReceive;
            case PROTO_METHOD_DEF.COMMON:
                return CommonReceive;
            case PROTO_METHOD_DEF.PURCHASECHECK:
                return PurchaseCheckReceive;
            case PROTO_METHOD_DEF.APPSTOREPURCHASEPRODUCTSHOW:
                return AppStorePurchaseProductShowReceive;
            case PROTO_METHOD_DEF.APPSTOREPURCHASEPRODUCTCOMPLETE:
                return AppStorePurchaseProductCompleteReceive;
            case PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTSHOW:
                return GooglePlayPurchaseProductShowReceive;
            case PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTCOMPLETE:
                return GooglePlayPurchaseProductCompleteReceive;
            case PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTRESTORE:
                return GooglePlayPurchaseProductRestoreReceive;
            case PROTO_METHOD_DEF.COINUSE:
                return CoinUseReceive;
            case PROTO_METHOD_DEF.PURCHASELIMITSETBIRTHDATE:
                return PurchaseLimitSetBirthDateReceive;
            case PROTO_METHOD_DEF.PRESENTBOXSHOW:
                return PresentBoxShowReceive;
            case PROTO_METHOD_DEF.PRESENTBOXRECV:
                return PresentBoxRecvReceive;
            case PROTO_METHOD_DEF.PRESENTBOXMULTIRECV:
                return PresentBoxMultiRecvReceive;
            case PROTO_METHOD_DEF.SHOWPUSHOPTION:
                return ShowPushOptionReceive;
            case PROTO_METHOD_DEF.UPDPUSHOPTION:
                return UpdPushOptionReceive;
            case PROTO_METHOD_DEF.INVITECODEENTER:
                return InviteCodeEnterReceive;
            case PROTO_METHOD_DEF.SERIALCODEENTER:
                return SerialCodeEnterReceive;
            case PROTO_METHOD_DEF.PVPSHOW:
                return PvpShowReceive;
            case PROTO_METHOD_DEF.PVPSTART:
                return PvpStartReceive;
            case PROTO_METHOD_DEF.DEBUGPVPSTART:
                return DebugPvpStartReceive;
            case PROTO_METHOD_DEF.PVPEND:
                return PvpEndReceive;
            case PROTO_METHOD_DEF.COSTUMESHOW:
                return CostumeShowReceive;
            case PROTO_METHOD_DEF.COSTUMESET:
                return CostumeSetReceive;
            case PROTO_METHOD_DEF.AVATARPARTSSHOW:
                return AvatarPartsShowReceive;
            case PROTO_METHOD_DEF.AVATARPARTSSET:
                return AvatarPartsSetReceive;
            }
            return null;
        }
        /// <summary>
        /// Takes the serialized request, the method id and the delegate that should parse the
        /// reply. Here it sends nothing and returns 0. Every Send method returns whatever this call
        /// returns, so an override decides what that int means.
        /// </summary>
        protected virtual int SendCall( string jsonstr, PROTO_METHOD_DEF id, ProtoRecvFunc func )
        { return 0; }
        /// <summary>
        /// jsonstr must not be null, or Split throws. The reply is expected as header, newline,
        /// body.
        /// </summary>
        public int ConnectReceive( string jsonstr )
        {
            // Only the first two lines are used; any further lines are ignored. For "H\nB\nX" the
            // header is "H" and the body is "B".
            string[] response = jsonstr.Split('\n');
            string header_str = response[0];
            // A reply with no newline, such as "H", gives a one-element array, so the body becomes
            // empty rather than an index error.
            string body_str   = ( response.Length <= 1 ? string.Empty : response[1] );
            //  ヘッダ
            ConnectReceiveData param = new ConnectReceiveData();
            // CommonReceive always runs on the header first; the body length is only checked when
            // it returns 0 or more. On a negative result or an empty body the hook still runs, but
            // with a ConnectReceiveData that holds only its constructor defaults, so the hook
            // cannot tell these cases apart by the data alone.
            if( CommonReceive( header_str ) < 0 || body_str.Length == 0 )
                return onConnect(param);

            //  ボディ
            //  MiniJSONに投げるとIntがLongで来る
            System.Collections.IDictionary deserialized = (System.Collections.IDictionary)MiniJSON.Json.Deserialize( body_str );
            //----start code_gen from database----
                param.is_user = System.Convert.ToSByte(deserialized["is_user"]);
                // The cast yields null if the value is not a dictionary, and the next line then
                // throws when it indexes push_option.
                System.Collections.IDictionary push_option = (System.Collections.IDictionary)deserialized["push_option"];
                // Convert.ToInt32 turns a null value into 0 and throws OverflowException for a
                // number outside the int range.
                param.push_option.enable_flag = System.Convert.ToInt32(push_option["enable_flag"]);
                System.Collections.IList revision = (System.Collections.IList)deserialized["revision"];
                // When the list is null or empty, param.revision is left as the constructor set
                // it. For two entries, a two-element array is made and filled in order.
                if( revision != null && revision.Count > 0 )
                {
                    param.revision = new RevisionInfo[revision.Count];
                    for( int i = 0; i < revision.Count; i++ )
                    {
                        // Each element gets a fresh RevisionInfo, because a newly created array
                        // holds only nulls.
                        param.revision[i] = new RevisionInfo();
                        System.Collections.IDictionary d= (System.Collections.IDictionary)revision[i];
                        param.revision[i].revision = System.Convert.ToInt32(d["revision"]);
                        // A direct cast, so a null value stays null while a non-string value
                        // throws InvalidCastException.
                        param.revision[i].branches = (string)d["branches"];
                    }
                }
                // Both flags are read as 64-bit, so every bit of a long sent by the server is
                // kept, where a 32-bit conversion would overflow.
                param.navi_unlock_flag = System.Convert.ToInt64(deserialized["navi_unlock_flag"]);
                param.cl_behavior_flag = System.Convert.ToInt64(deserialized["cl_behavior_flag"]);
            //----end code_gen from database------

            return onConnect(param);
        }
        /// <summary>
        /// Called exactly once per ConnectReceive, on both the early return and the full parse; its
        /// result is what ConnectReceive returns.
        /// </summary>
        protected virtual int onConnect(ConnectReceiveData data)
        { return 0; }
        /// <summary>
        /// The reply to this request is parsed by ConnectReceive, which is passed to SendCall as
        /// the callback.
        /// </summary>
        public int ConnectSend( ConnectSendData data )
        {
            // Connect has no fields to add, so the dictionary stays empty.
            System.Collections.Generic.Dictionary<string,object> dic=new System.Collections.Generic.Dictionary<string,object>();
            // JSON文字列にエンコード
            string jsonstr = null;
            // With null data the request body is the serialization of the empty dictionary.
            if( data == null )
            {
                jsonstr = MiniJSON.Json.Serialize( dic );
                return SendCall( jsonstr, PROTO_METHOD_DEF.CONNECT, ConnectReceive );
            }
            else
            {
                jsonstr = string.Empty;
                return SendCall( jsonstr, PROTO_METHOD_DEF.CONNECT, ConnectReceive );
            }
        }
        /// <summary>
        /// Follows the same header/body split and early-return rules as ConnectReceive, and jsonstr
        /// must likewise not be null.
        /// </summary>
        public int PingReceive( string jsonstr )
        {
            string[] response = jsonstr.Split('\n');
            string header_str = response[0];
            string body_str   = ( response.Length <= 1 ? string.Empty : response[1] );
            //  ヘッダ
            PingReceiveData param = new PingReceiveData();
            // On a negative CommonReceive result or an empty body, onPing receives a
            // PingReceiveData with only its constructor defaults, so stamp is not read from the
            // reply.
            if( CommonReceive( header_str ) < 0 || body_str.Length == 0 )
                return onPing(param);

            //  ボディ
            //  MiniJSONに投げるとIntがLongで来る
            System.Collections.IDictionary deserialized = (System.Collections.IDictionary)MiniJSON.Json.Deserialize( body_str );
            //----start code_gen from database----
                param.stamp = System.Convert.ToInt32(deserialized["stamp"]);
            //----end code_gen from database------

            return onPing(param);
        }
        /// <summary>
        /// Called once per PingReceive; its result is what PingReceive returns.
        /// </summary>
        protected virtual int onPing(PingReceiveData data)
        { return 0; }
        /// <summary>
        /// The reply to a ping is parsed by PingReceive, which is passed to SendCall as the
        /// callback.
        /// </summary>
        public int PingSend( PingSendData data )
        {
            // Starts empty, so the null-data path below sends a request with no fields.
            System.Collections.Generic.Dictionary<string,object> dic=new System.Collections.Generic.Dictionary<string,object>();
            string jsonstr = null;
            // With null data no stamp is sent, while non-null data adds its stamp as the only
            // field.
            if( data == null )
            {
                jsonstr = MiniJSON.Json.Serialize( dic );
                return SendCall( jsonstr, PROTO_METHOD_DEF.PING, PingReceive );
            }
            else
            {
                //----start code_gen from database----
                     dic.Add("stamp", data.stamp);
                //----end code_gen from database------
                jsonstr = MiniJSON.Json.Serialize( dic );
                // Both branches pass the same id and callback, so they differ only in whether
                // "stamp" is in the JSON.
                return SendCall( jsonstr, PROTO_METHOD_DEF.PING, PingReceive );
            }
        }
    }
}
