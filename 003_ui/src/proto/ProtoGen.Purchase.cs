/*
 * Builds the JSON request bodies for mission rewards, tutorial progress, admin commands, a test
 * call, the common status call and the App Store and Google Play purchase calls, and parses their
 * replies into typed data objects. Each XxxSend turns its data object into a dictionary,
 * serializes it with MiniJSON and hands it to SendCall along with the matching XxxReceive method.
 * Each XxxReceive expects the reply as two newline-separated JSON texts. CommonReceive parses the
 * first text, and the second holds the call-specific payload. The parsed object, or a default one
 * when the common part fails or the payload is empty, goes to a protected virtual onXxx hook. The
 * base hooks return 0, so a subclass that overrides them decides what each return value means.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

namespace proto{
public partial class ProtoGen {
/// <summary>
/// Copies missionids into a List&lt;int&gt; so MiniJSON writes a JSON array: for {3, 5} the body is
/// {"missionids":[3,5]}. A null or empty array leaves the key out, which gives {}, the same body a
/// null data argument produces.
/// </summary>
public int MissionRewardSend(MissionRewardSendData data){
Dictionary<string, object> postData = new Dictionary<string, object>();
string jsonstr = null;
if(data == null){
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.MISSIONREWARD, MissionRewardReceive);
}
if(data.missionids != null && data.missionids.Length > 0) {
	List<int> ret = new List<int>(data.missionids.Length);
	postData.Add("missionids",ret );
	for(int i=0; i<data.missionids.Length; ++i) {
		ret.Add(data.missionids[i]);
	}
}
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.MISSIONREWARD, MissionRewardReceive);
}
/// <summary>
/// Only the common line is handled here, and data stays null on both paths, so onTutorialProgress
/// always receives null and any payload line goes unread. CommonReceive still runs first, so its
/// onCommon hook sees the status.
/// </summary>
public int TutorialProgressReceive(string jsonstr){
// For "A\nB" the split gives ["A","B"]. A reply with no newline gives one element, so jsondata
// becomes empty. Lines after the second are ignored.
string[] result 	= jsonstr.Split('\n');
string jsoncommon   = result[0];
string jsondata		= result.Length > 1 ? result[1] : string.Empty;

TutorialProgressReceiveData data = null;
// A negative result from CommonReceive, which is whatever onCommon returned, or an empty payload
// line skips the payload step.
if(CommonReceive(jsoncommon) < 0 || jsondata.Length == 0) {
	return onTutorialProgress(data);
}

return onTutorialProgress(data);
}
protected virtual int onTutorialProgress(TutorialProgressReceiveData data) {
	return 0 ;
}
/// <summary>
/// Sends stepid and model as top-level keys, {"stepid":…,"model":…}. A null argument sends {}
/// instead.
/// </summary>
public int TutorialProgressSend(TutorialProgressSendData data){
Dictionary<string, object> postData = new Dictionary<string, object>();
string jsonstr = null;
if(data == null){
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.TUTORIALPROGRESS, TutorialProgressReceive);
}
postData.Add("stepid",data.stepid);
postData.Add("model",data.model);
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.TUTORIALPROGRESS, TutorialProgressReceive);
}
/// <summary>
/// Like the tutorial reply, onAdminCmd always receives null, and only the common line is consumed.
/// </summary>
public int AdminCmdReceive(string jsonstr){
string[] result 	= jsonstr.Split('\n');
string jsoncommon   = result[0];
string jsondata		= result.Length > 1 ? result[1] : string.Empty;

AdminCmdReceiveData data = null;
if(CommonReceive(jsoncommon) < 0 || jsondata.Length == 0) {
	return onAdminCmd(data);
}

return onAdminCmd(data);
}
protected virtual int onAdminCmd(AdminCmdReceiveData data) {
	return 0 ;
}
/// <summary>
/// Only data.cmd is read, and it goes out under the key "cmd".
/// </summary>
public int AdminCmdSend(AdminCmdSendData data){
Dictionary<string, object> postData = new Dictionary<string, object>();
string jsonstr = null;
if(data == null){
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.ADMINCMD, AdminCmdReceive);
}
postData.Add("cmd",data.cmd);
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.ADMINCMD, AdminCmdReceive);
}
/// <summary>
/// data is constructed before the status check, so unlike the two replies above, onTest always gets
/// a non-null object, with test_data left at its default on failure.
/// </summary>
public int TestReceive(string jsonstr){
string[] result 	= jsonstr.Split('\n');
string jsoncommon   = result[0];
string jsondata		= result.Length > 1 ? result[1] : string.Empty;

TestReceiveData data = new TestReceiveData();
if(CommonReceive(jsoncommon) < 0 || jsondata.Length == 0) {
	return onTest(data);
}
// The payload line has to deserialize to a JSON object, because dic is indexed with no null check.
IDictionary dic = Json.Deserialize( jsondata ) as IDictionary;
IList list = dic["test_data"] as IList;
// When test_data is missing, is not an array or is empty, the field is left unassigned rather than
// set to an empty array.
if( list != null && list.Count > 0 ) {
	data.test_data = new TestInfo[list.Count];
	for( int i=0;i<list.Count;++i) {
		data.test_data[i] = new TestInfo();
		IDictionary idic = list[i] as IDictionary;
		// A missing key reads as null through the non-generic indexer, so Convert.ToInt32 gives 0
		// for it, while the string cast gives null.
		data.test_data[i].test_int = Convert.ToInt32(idic["test_int"]);
		data.test_data[i].test_string = (string)(idic["test_string"]);
	}
}

return onTest(data);
}
protected virtual int onTest(TestReceiveData data) {
	return 0 ;
}
public int TestSend(TestSendData data){
Dictionary<string, object> postData = new Dictionary<string, object>();
string jsonstr = null;
if(data == null){
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.TEST, TestReceive);
}
// Each TestInfo becomes its own dictionary inside a List<object>. Two entries therefore serialize
// as {"test_data":[{"test_int":1,"test_string":"a"},{"test_int":2,"test_string":"b"}]}.
if(data.test_data != null && data.test_data.Length > 0) {
	List<object> ret = new List<object>(data.test_data.Length);
	postData.Add("test_data",ret );
	for(int i=0; i<data.test_data.Length; ++i) {
		Dictionary<string, object> tmpDic = new Dictionary<string, object>();
		ret.Add(tmpDic);
		tmpDic.Add("test_int",data.test_data[i].test_int);
		tmpDic.Add("test_string",data.test_data[i].test_string);

	}
}
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.TEST, TestReceive);
}
/// <summary>
/// Parses the first reply line that every XxxReceive passes in: res_code, res_str and an optional
/// notification array. The return value comes only from onCommon, and callers treat a negative
/// value as failure. Because the base hook returns 0, only an override can make callers skip their
/// payload.
/// </summary>
public int CommonReceive(string jsonstr){
string result 	= jsonstr;
var data = new CommonReceiveData();

//レスポンス異常時
if (result.Length == 0) {
	// Even an empty common line reaches onCommon, with a default CommonReceiveData, so the hook is
	// called for every reply.
	return onCommon(data);
}

//正常通知処理追加
IDictionary dic 		= Json.Deserialize( result ) as IDictionary;
// res_code and res_str are read on every non-empty reply. If a key is absent they become 0 and
// null.
data.res_code = Convert.ToInt32(dic["res_code"]);
data.res_str  = (string)(dic["res_str"]);
IList list = dic["notification"] as IList;
if( list != null && list.Count > 0 ) {
	data.notification = new HomeNotificationInfo[list.Count];
	for( int i=0;i<list.Count;++i) {
		data.notification[i] = new HomeNotificationInfo();
		IDictionary idic = list[i] as IDictionary;
		// Flags are narrowed with ToSByte and counts with ToInt16. Convert throws
		// OverflowException for a value outside those ranges, for example 200 for an sbyte.
		data.notification[i].is_story_main = Convert.ToSByte(idic["is_story_main"]);
		data.notification[i].is_story_sub = Convert.ToSByte(idic["is_story_sub"]);
		data.notification[i].is_boss = Convert.ToSByte(idic["is_boss"]);
		data.notification[i].present_num = Convert.ToInt16(idic["present_num"]);
		data.notification[i].is_present_limit = Convert.ToSByte(idic["is_present_limit"]);
		data.notification[i].friend_request_num = Convert.ToInt16(idic["friend_request_num"]);
		data.notification[i].friend_gacha_num = Convert.ToInt32(idic["friend_gacha_num"]);
		// events is an optional nested int array. When it is absent or empty, the events field
		// keeps its default.
		IList list0 = idic["events"] as IList;
		if( list0 != null && list0.Count > 0 ) {
			data.notification[i].events = new int[list0.Count];
			for( int j=0;j<list0.Count;++j) {
				data.notification[i].events[j] = Convert.ToInt32(list0[j]);
			}
		}
		// unlock_feature_flag is read as a 64-bit value, so it can hold numbers beyond the int
		// range.
		data.notification[i].unlock_feature_flag = Convert.ToInt64(idic["unlock_feature_flag"]);
		data.notification[i].is_invitecode_input = Convert.ToSByte(idic["is_invitecode_input"]);
		data.notification[i].mission_new_receive = Convert.ToSByte(idic["mission_new_receive"]);
		data.notification[i].mission_clear_receive = Convert.ToSByte(idic["mission_clear_receive"]);

	}
}

return onCommon(data);
}
protected virtual int onCommon(CommonReceiveData data) {
	
	return 0 ;
}
/// <summary>
/// No field of data is read. A null argument sends the serialized empty dictionary {}, and any
/// non-null argument sends an empty string.
/// </summary>
public int CommonSend(CommonSendData data){
Dictionary<string, object> postData = new Dictionary<string, object>();
string jsonstr = null;
if(data == null){
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.COMMON, CommonReceive);
}
jsonstr = string.Empty;
return SendCall(jsonstr, PROTO_METHOD_DEF.COMMON, CommonReceive);
}
/// <summary>
/// Reads now_currency and max_currency from the nested monthry_purchase object, then
/// limit_currency, is_bonus and bonus_end_time from the top level of the payload.
/// </summary>
public int PurchaseCheckReceive(string jsonstr){
string[] result 	= jsonstr.Split('\n');
string jsoncommon   = result[0];
string jsondata		= result.Length > 1 ? result[1] : string.Empty;

PurchaseCheckReceiveData data = new PurchaseCheckReceiveData();
if(CommonReceive(jsoncommon) < 0 || jsondata.Length == 0) {
	return onPurchaseCheck(data);
}
IDictionary dic = Json.Deserialize( jsondata ) as IDictionary;
// monthry_purchase must be a JSON object in the payload, because idic0 is indexed directly. Its
// values are written into the object data.monthry_purchase already points to, so that member has
// to be non-null after construction.
IDictionary idic0 = dic["monthry_purchase"] as IDictionary;
data.monthry_purchase.now_currency = Convert.ToInt32(idic0["now_currency"]);
data.monthry_purchase.max_currency = Convert.ToInt32(idic0["max_currency"]);
data.limit_currency = Convert.ToInt32(dic["limit_currency"]);
data.is_bonus = Convert.ToSByte(dic["is_bonus"]);
data.bonus_end_time = Convert.ToInt32(dic["bonus_end_time"]);

return onPurchaseCheck(data);
}
protected virtual int onPurchaseCheck(PurchaseCheckReceiveData data) {
	return 0 ;
}
/// <summary>
/// Same body rule as CommonSend: null data gives {}, and non-null data gives an empty string.
/// </summary>
public int PurchaseCheckSend(PurchaseCheckSendData data){
Dictionary<string, object> postData = new Dictionary<string, object>();
string jsonstr = null;
if(data == null){
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.PURCHASECHECK, PurchaseCheckReceive);
}
jsonstr = string.Empty;
return SendCall(jsonstr, PROTO_METHOD_DEF.PURCHASECHECK, PurchaseCheckReceive);
}
/// <summary>
/// Fills the product list plus the same monthry_purchase, limit_currency and bonus_end_time fields
/// as the purchase check, but without is_bonus.
/// </summary>
public int AppStorePurchaseProductShowReceive(string jsonstr){
string[] result 	= jsonstr.Split('\n');
string jsoncommon   = result[0];
string jsondata		= result.Length > 1 ? result[1] : string.Empty;

AppStorePurchaseProductShowReceiveData data = new AppStorePurchaseProductShowReceiveData();
if(CommonReceive(jsoncommon) < 0 || jsondata.Length == 0) {
	return onAppStorePurchaseProductShow(data);
}
IDictionary dic = Json.Deserialize( jsondata ) as IDictionary;
// A missing or empty products array leaves data.products at its default, and the limit fields
// below are still parsed.
IList list = dic["products"] as IList;
if( list != null && list.Count > 0 ) {
	data.products = new PurchaseProductInfo[list.Count];
	for( int i=0;i<list.Count;++i) {
		data.products[i] = new PurchaseProductInfo();
		IDictionary idic = list[i] as IDictionary;
		data.products[i].productid = (string)(idic["productid"]);
		data.products[i].product_name = (string)(idic["product_name"]);
		data.products[i].service_type = Convert.ToInt32(idic["service_type"]);
		data.products[i].product_type = Convert.ToInt32(idic["product_type"]);
		data.products[i].product_type_id = Convert.ToInt32(idic["product_type_id"]);
		data.products[i].product_type_num = Convert.ToInt32(idic["product_type_num"]);
		data.products[i].free_product_type = Convert.ToInt32(idic["free_product_type"]);
		data.products[i].free_product_type_num = Convert.ToInt32(idic["free_product_type_num"]);
		// The wire keys price and formatted_price differ from the field names product_price and
		// product_formatted_price. A rename on either side has to keep this mapping.
		data.products[i].product_price = Convert.ToInt32(idic["price"]);
		data.products[i].product_formatted_price = (string)(idic["formatted_price"]);
		// currency_code is parsed as an integer, not as a string.
		data.products[i].currency_code = Convert.ToInt32(idic["currency_code"]);

	}
}
IDictionary idic0 = dic["monthry_purchase"] as IDictionary;
data.monthry_purchase.now_currency = Convert.ToInt32(idic0["now_currency"]);
data.monthry_purchase.max_currency = Convert.ToInt32(idic0["max_currency"]);
data.limit_currency = Convert.ToInt32(dic["limit_currency"]);
data.bonus_end_time = Convert.ToInt32(dic["bonus_end_time"]);

return onAppStorePurchaseProductShow(data);
}
protected virtual int onAppStorePurchaseProductShow(AppStorePurchaseProductShowReceiveData data) {
	return 0 ;
}
/// <summary>
/// Same null and non-null split as PurchaseCheckSend: {} versus an empty string.
/// </summary>
public int AppStorePurchaseProductShowSend(AppStorePurchaseProductShowSendData data){
Dictionary<string, object> postData = new Dictionary<string, object>();
string jsonstr = null;
if(data == null){
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.APPSTOREPURCHASEPRODUCTSHOW, AppStorePurchaseProductShowReceive);
}
jsonstr = string.Empty;
return SendCall(jsonstr, PROTO_METHOD_DEF.APPSTOREPURCHASEPRODUCTSHOW, AppStorePurchaseProductShowReceive);
}
/// <summary>
/// Adds the reward list and the coin and coin_free values ahead of the same monthry_purchase and
/// limit fields as the product list.
/// </summary>
public int AppStorePurchaseProductCompleteReceive(string jsonstr){
string[] result 	= jsonstr.Split('\n');
string jsoncommon   = result[0];
string jsondata		= result.Length > 1 ? result[1] : string.Empty;

AppStorePurchaseProductCompleteReceiveData data = new AppStorePurchaseProductCompleteReceiveData();
if(CommonReceive(jsoncommon) < 0 || jsondata.Length == 0) {
	return onAppStorePurchaseProductComplete(data);
}
IDictionary dic = Json.Deserialize( jsondata ) as IDictionary;
IList list = dic["reward"] as IList;
if( list != null && list.Count > 0 ) {
	data.reward = new RewardInfo[list.Count];
	for( int i=0;i<list.Count;++i) {
		data.reward[i] = new RewardInfo();
		IDictionary idic = list[i] as IDictionary;
		data.reward[i].type = Convert.ToInt32(idic["type"]);
		data.reward[i].num = Convert.ToInt32(idic["num"]);
		data.reward[i].reward_typeid = Convert.ToInt32(idic["reward_typeid"]);

	}
}
data.coin = Convert.ToInt32(dic["coin"]);
data.coin_free = Convert.ToInt32(dic["coin_free"]);
IDictionary idic0 = dic["monthry_purchase"] as IDictionary;
data.monthry_purchase.now_currency = Convert.ToInt32(idic0["now_currency"]);
data.monthry_purchase.max_currency = Convert.ToInt32(idic0["max_currency"]);
data.limit_currency = Convert.ToInt32(dic["limit_currency"]);
data.bonus_end_time = Convert.ToInt32(dic["bonus_end_time"]);

return onAppStorePurchaseProductComplete(data);
}
protected virtual int onAppStorePurchaseProductComplete(AppStorePurchaseProductCompleteReceiveData data) {
	return 0 ;
}
/// <summary>
/// Takes a ready-made string instead of a data object and sends it as the body unchanged. Only a
/// null argument produces {}.
/// </summary>
public int AppStorePurchaseProductCompleteSend(string data){
Dictionary<string, object> postData = new Dictionary<string, object>();
string jsonstr = null;
if(data == null){
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.APPSTOREPURCHASEPRODUCTCOMPLETE, AppStorePurchaseProductCompleteReceive);
}
jsonstr = data;
	// Only the length of the body is logged, not its content.
	Dbg.Log("Send receipt :: length " + jsonstr.Length);
return SendCall(jsonstr, PROTO_METHOD_DEF.APPSTOREPURCHASEPRODUCTCOMPLETE, AppStorePurchaseProductCompleteReceive);
}
/// <summary>
/// Parses exactly the same keys as the App Store product list, but into the Google Play data type.
/// </summary>
public int GooglePlayPurchaseProductShowReceive(string jsonstr){
string[] result 	= jsonstr.Split('\n');
string jsoncommon   = result[0];
string jsondata		= result.Length > 1 ? result[1] : string.Empty;

GooglePlayPurchaseProductShowReceiveData data = new GooglePlayPurchaseProductShowReceiveData();
if(CommonReceive(jsoncommon) < 0 || jsondata.Length == 0) {
	return onGooglePlayPurchaseProductShow(data);
}
IDictionary dic = Json.Deserialize( jsondata ) as IDictionary;
IList list = dic["products"] as IList;
if( list != null && list.Count > 0 ) {
	data.products = new PurchaseProductInfo[list.Count];
	for( int i=0;i<list.Count;++i) {
		data.products[i] = new PurchaseProductInfo();
		IDictionary idic = list[i] as IDictionary;
		data.products[i].productid = (string)(idic["productid"]);
		data.products[i].product_name = (string)(idic["product_name"]);
		data.products[i].service_type = Convert.ToInt32(idic["service_type"]);
		data.products[i].product_type = Convert.ToInt32(idic["product_type"]);
		data.products[i].product_type_id = Convert.ToInt32(idic["product_type_id"]);
		data.products[i].product_type_num = Convert.ToInt32(idic["product_type_num"]);
		data.products[i].free_product_type = Convert.ToInt32(idic["free_product_type"]);
		data.products[i].free_product_type_num = Convert.ToInt32(idic["free_product_type_num"]);
		data.products[i].product_price = Convert.ToInt32(idic["price"]);
		data.products[i].product_formatted_price = (string)(idic["formatted_price"]);
		data.products[i].currency_code = Convert.ToInt32(idic["currency_code"]);

	}
}
IDictionary idic0 = dic["monthry_purchase"] as IDictionary;
data.monthry_purchase.now_currency = Convert.ToInt32(idic0["now_currency"]);
data.monthry_purchase.max_currency = Convert.ToInt32(idic0["max_currency"]);
data.limit_currency = Convert.ToInt32(dic["limit_currency"]);
data.bonus_end_time = Convert.ToInt32(dic["bonus_end_time"]);

return onGooglePlayPurchaseProductShow(data);
}
protected virtual int onGooglePlayPurchaseProductShow(GooglePlayPurchaseProductShowReceiveData data) {
	return 0 ;
}
public int GooglePlayPurchaseProductShowSend(GooglePlayPurchaseProductShowSendData data){
Dictionary<string, object> postData = new Dictionary<string, object>();
string jsonstr = null;
if(data == null){
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTSHOW, GooglePlayPurchaseProductShowReceive);
}
jsonstr = string.Empty;
return SendCall(jsonstr, PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTSHOW, GooglePlayPurchaseProductShowReceive);
}
/// <summary>
/// Same fields as the App Store completion reply, plus a token string array.
/// </summary>
public int GooglePlayPurchaseProductCompleteReceive(string jsonstr){
string[] result 	= jsonstr.Split('\n');
string jsoncommon   = result[0];
string jsondata		= result.Length > 1 ? result[1] : string.Empty;

GooglePlayPurchaseProductCompleteReceiveData data = new GooglePlayPurchaseProductCompleteReceiveData();
if(CommonReceive(jsoncommon) < 0 || jsondata.Length == 0) {
	return onGooglePlayPurchaseProductComplete(data);
}
IDictionary dic = Json.Deserialize( jsondata ) as IDictionary;
IList list = dic["reward"] as IList;
if( list != null && list.Count > 0 ) {
	data.reward = new RewardInfo[list.Count];
	for( int i=0;i<list.Count;++i) {
		data.reward[i] = new RewardInfo();
		IDictionary idic = list[i] as IDictionary;
		data.reward[i].type = Convert.ToInt32(idic["type"]);
		data.reward[i].num = Convert.ToInt32(idic["num"]);
		data.reward[i].reward_typeid = Convert.ToInt32(idic["reward_typeid"]);

	}
}
data.coin = Convert.ToInt32(dic["coin"]);
data.coin_free = Convert.ToInt32(dic["coin_free"]);
// Each token element is cast to string, so every entry must be a JSON string or null.
IList list0 = dic["token"] as IList;
if( list0 != null && list0.Count > 0 ) {
	data.token = new string[list0.Count];
	for( int i=0;i<list0.Count;++i) {
		data.token[i] = (string)(list0[i]);
	}
}
IDictionary idic0 = dic["monthry_purchase"] as IDictionary;
data.monthry_purchase.now_currency = Convert.ToInt32(idic0["now_currency"]);
data.monthry_purchase.max_currency = Convert.ToInt32(idic0["max_currency"]);
data.limit_currency = Convert.ToInt32(dic["limit_currency"]);
data.bonus_end_time = Convert.ToInt32(dic["bonus_end_time"]);

return onGooglePlayPurchaseProductComplete(data);
}
protected virtual int onGooglePlayPurchaseProductComplete(GooglePlayPurchaseProductCompleteReceiveData data) {
	return 0 ;
}
/// <summary>
/// Mirrors AppStorePurchaseProductCompleteSend: the string is sent as is, with {} only for null.
/// </summary>
public int GooglePlayPurchaseProductCompleteSend(string data){
Dictionary<string, object> postData = new Dictionary<string, object>();
string jsonstr = null;
if(data == null){
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTCOMPLETE, GooglePlayPurchaseProductCompleteReceive);
}
jsonstr = data;
	Dbg.Log("Send receipt :: length " + jsonstr.Length);
return SendCall(jsonstr, PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTCOMPLETE, GooglePlayPurchaseProductCompleteReceive);
}
/// <summary>
/// Same fields as the Google Play completion reply, plus a res_code integer array taken from the
/// payload.
/// </summary>
public int GooglePlayPurchaseProductRestoreReceive(string jsonstr){
string[] result 	= jsonstr.Split('\n');
string jsoncommon   = result[0];
string jsondata		= result.Length > 1 ? result[1] : string.Empty;

GooglePlayPurchaseProductRestoreReceiveData data = new GooglePlayPurchaseProductRestoreReceiveData();
if(CommonReceive(jsoncommon) < 0 || jsondata.Length == 0) {
	return onGooglePlayPurchaseProductRestore(data);
}
IDictionary dic = Json.Deserialize( jsondata ) as IDictionary;
IList list = dic["reward"] as IList;
if( list != null && list.Count > 0 ) {
	data.reward = new RewardInfo[list.Count];
	for( int i=0;i<list.Count;++i) {
		data.reward[i] = new RewardInfo();
		IDictionary idic = list[i] as IDictionary;
		data.reward[i].type = Convert.ToInt32(idic["type"]);
		data.reward[i].num = Convert.ToInt32(idic["num"]);
		data.reward[i].reward_typeid = Convert.ToInt32(idic["reward_typeid"]);

	}
}
data.coin = Convert.ToInt32(dic["coin"]);
data.coin_free = Convert.ToInt32(dic["coin_free"]);
// This res_code is an array in the payload, separate from the scalar res_code that CommonReceive
// reads from the common line. It is filled only when present and non-empty.
IList list0 = dic["res_code"] as IList;
if( list0 != null && list0.Count > 0 ) {
	data.res_code = new int[list0.Count];
	for( int i=0;i<list0.Count;++i) {
		data.res_code[i] = Convert.ToInt32(list0[i]);
	}
}
IList list1 = dic["token"] as IList;
if( list1 != null && list1.Count > 0 ) {
	data.token = new string[list1.Count];
	for( int i=0;i<list1.Count;++i) {
		data.token[i] = (string)(list1[i]);
	}
}
IDictionary idic0 = dic["monthry_purchase"] as IDictionary;
data.monthry_purchase.now_currency = Convert.ToInt32(idic0["now_currency"]);
data.monthry_purchase.max_currency = Convert.ToInt32(idic0["max_currency"]);
data.limit_currency = Convert.ToInt32(dic["limit_currency"]);
data.bonus_end_time = Convert.ToInt32(dic["bonus_end_time"]);

return onGooglePlayPurchaseProductRestore(data);
}
protected virtual int onGooglePlayPurchaseProductRestore(GooglePlayPurchaseProductRestoreReceiveData data) {
	return 0 ;
}
/// <summary>
/// Sends bill as an array of {signature, receipt} objects and price as a separate int array. For
/// example, two bills and prices {120, 480} give {"bill":[{…},{…}],"price":[120,480]}. Each key is
/// written on its own and is left out when its array is null or empty.
/// </summary>
public int GooglePlayPurchaseProductRestoreSend(GooglePlayPurchaseProductRestoreSendData data){
Dictionary<string, object> postData = new Dictionary<string, object>();
string jsonstr = null;
if(data == null){
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTRESTORE, GooglePlayPurchaseProductRestoreReceive);
}
if(data.bill != null && data.bill.Length > 0) {
	List<object> ret = new List<object>(data.bill.Length);
	postData.Add("bill",ret );
	for(int i=0; i<data.bill.Length; ++i) {
		Dictionary<string, object> tmpDic = new Dictionary<string, object>();
		ret.Add(tmpDic);
		tmpDic.Add("signature",data.bill[i].signature);
		tmpDic.Add("receipt",data.bill[i].receipt);

	}
}
if(data.price != null && data.price.Length > 0) {
	List<int> ret = new List<int>(data.price.Length);
	postData.Add("price",ret );
	for(int i=0; i<data.price.Length; ++i) {
		ret.Add(data.price[i]);
	}
}
jsonstr = Json.Serialize(postData);
return SendCall(jsonstr, PROTO_METHOD_DEF.GOOGLEPLAYPURCHASEPRODUCTRESTORE, GooglePlayPurchaseProductRestoreReceive);
}
}
}
