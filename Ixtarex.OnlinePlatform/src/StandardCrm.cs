/*
 * Turns a configuration JSON into the typed properties of StandardCrm.Data. Either constructor
 * assigns JsonConfigStr, the parameterless one from Resources.CrmData. The setter parses the text
 * only when it differs from the stored string; Deserialize then runs the section readers in a
 * fixed order against the same JObject. Each reader fills only its own properties. Most wrap their
 * work in try/catch and log, so a malformed section usually leaves the others loaded. A missing or
 * empty crm.expiry sets Expiry to fifteen seconds after the current UTC time, and IAP products are
 * read only from the google_play store platform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Kvp = System.Collections.Generic.IDictionary<string, string>;
namespace Ixtarex.OnlinePlatform{public
partial class StandardCrm:CrmSection{public
partial class Data:IEquatable<Data>{string jsonConfigStr;DateTime expiry;List<PointCutAction>pointCutActions;OfflineStoreData offlineStore;
/// <summary>
/// Only the readers write these fields, except FatigueGroups, whose setter is public and replaces
/// null with PointCutLimit.MakeLimitationsDictionary(). FatigueGroups can be set twice per parse:
/// first from game_parameters.ADS_LIMITED_REQUEST.fatigue_groups, then from
/// crm.ads.point_cut_limit_groups, which runs last and wins when present. NewsFeed keeps one
/// segment. Segments are sorted by descending priority (missing counts as 0), and the first whose
/// start and end surround UtcNow is kept. For priorities 5 (expired) and 2 (current), that is the
/// 2. If none is current, NewsFeed gets the type's default. Tags keeps only the keys of crm.tags.
/// </summary>
TimeLimitedEventsInfo timeLimitedEventsInfo;IapStoreData iapStore;NewsFeedData newsFeed;IDictionary<string,IEnumerable<PointCutLimit>>fatigueGroups;string placementIdsMap;string priorityOrderMap;bool hasLimitationPopup;JObject rawGameParameters;string[]tags;public string
JsonConfigStr{get{return jsonConfigStr;}[MethodImpl(MethodImplOptions.NoInlining)]private
set{if(jsonConfigStr==value)return;jsonConfigStr=value;Deserialize(JObject.Parse(value));}}[MethodImpl(MethodImplOptions.NoInlining)]void
DeserializeExpiry(JObject jsonConfig){try{var jExpiry=jsonConfig["crm"]["expiry"];var
iso=jExpiry==null?"":(string)jExpiry;if(string.IsNullOrEmpty(iso)){Expiry=DateTime.UtcNow.AddSeconds(15.0);}else{Expiry=((DateTime)jExpiry).ToUniversalTime();}}catch(Exception
e){Log.Append($"unable to parse CRM 'expiry': '{e.Message}'",LogSeverity.Warn);}}[MethodImpl(MethodImplOptions.NoInlining)]void
DeserializeAdsParameters(JObject jsonConfig){try{var jGP=(JObject)jsonConfig["game_parameters"];var
jAds=(JObject)jGP?["ADS_LIMITED_REQUEST"];var jFatigueGroups=(JObject)jAds?["fatigue_groups"];if(jFatigueGroups!=null){FatigueGroups=PointCutLimit.MakeLimitationsDictionary(jFatigueGroups);PlacementIdsMap=jAds["placement_ids"].ToString();PriorityOrderMap=jAds["priority_order"].ToString();HasLimitationPopup=jAds["limitation_popup"]!=null&&(bool)jAds["limitation_popup"];}}catch(Exception
e){Log.Append("Erreur lors de la lecture des param√®tres de plafond.",true);Log.Append(e.ToString(),true);}}[MethodImpl(MethodImplOptions.NoInlining)]void
DeserializeGameParameters(JObject jsonConfig){try{var jGP=(JObject)jsonConfig["game_parameters"];if(jGP==null)return;RawGameParameters=jGP;}catch(Exception
e){Log.Append("Erreur lors de la lecture des param√®tres de jeu.",true);Log.Append(e.ToString(),true);}}[MethodImpl(MethodImplOptions.NoInlining)]void
DeserializePointcutActions(JObject jsonConfig){try{if(jsonConfig["crm"]["points_cut_actions"]is
JArray jpointCutActions){if(pointCutActions==null)pointCutActions=new
List<PointCutAction>();foreach(var jpointCutAction in jpointCutActions){var
results=(JObject)jpointCutAction;var
pointCutAction=new
PointCutAction{ID=(string)results["action_id"],TextFeature=(string)results["text"],AssetName=(string)results["asset_name"],HiddenEvents=((JArray)results["hidden_events"])?.ToStringArray(),Event=(string)results["event"],IsAdvanced=
true};var
banInfo=results["ban_info"];pointCutAction.BanClient=results["ban_client"]!=null?(bool)results["ban_client"]:(banInfo!=null&&(bool)banInfo["client"]);pointCutAction.BanServer=results["ban_server"]!=null?(bool)results["ban_server"]:(banInfo!=null&&(bool)banInfo["server"]);pointCutActions.Add(pointCutAction);}}else{pointCutActions=new
List<PointCutAction>();}}catch(Exception
e){Log.Append("Erreur lors de la lecture des PointCutActions dans la CRM.",true);Log.Append(e.ToString(),true);}}[MethodImpl(MethodImplOptions.NoInlining)]void
DeserializeOfflineStore(JObject jsonConfig){try{var jofflineStore=(JObject)jsonConfig["crm"]["iap"]["offline_store_config"];if(jofflineStore!=null){OfflineStore=jofflineStore.ToObject<OfflineStoreData>();}}catch(Exception
e){Log.Append("Erreur lors de la lecture des OfflineStore dans la CRM.",true);Log.Append(e.ToString(),true);}}[MethodImpl(MethodImplOptions.NoInlining)]void
DeserializeTLEs(JObject jsonConfig){try{var
jFeature=(JObject)jsonConfig["crm"]["feature"];if(jFeature!=null&&jFeature.GetValue("time_limited_event")!=null){if(TimeLimitedEvents==null)TimeLimitedEvents=new
TimeLimitedEventsInfo();switch(jFeature["time_limited_event"].Type){case
JTokenType.Array:{var participationArray = (JArray)jFeature["time_limited_event"];TimeLimitedEvents.Participation
= participationArray.ConvertToList<string>();break;}case
JTokenType.Object:var tleJObject=(JObject)jFeature["time_limited_event"];if(tleJObject.GetValue("participation")!=null){var
participationArray=(JArray)tleJObject["participation"];TimeLimitedEvents.Participation=participationArray.ConvertToList<string>();}if(tleJObject.GetValue("advertisement")!=null){var
advertisementArray=(JArray)tleJObject["advertisement"];TimeLimitedEvents.Advertisement=advertisementArray.ConvertToList<string>();}break;}}}catch(Exception
e){Log.Append("Erreur lors de la lecture des TimeLimitedEvent dans la CRM.",true);Log.Append(e.ToString(),true);}}[MethodImpl(MethodImplOptions.NoInlining)]void
DeserializeTags(JObject jsonConfig){var jTags=(JObject)jsonConfig["crm"]["tags"];if(jTags!=null){var
tags=new
string[jTags.Count];var i=0;foreach(var
jTag in jTags){tags[i++]=jTag.Key;}Tags=tags;}}[MethodImpl(MethodImplOptions.NoInlining)]void
DeserializeIap(JObject jsonConfig){try{var
jIap=(JObject)jsonConfig["crm"]["iap"];var
iapStorePlatforms = (JObject)jIap?["store_platforms"];if(iapStorePlatforms==null){return;}{var googlePlayStorePlatform = iapStorePlatforms["google_play"];var jIapProducts=(JObject)googlePlayStorePlatform?["products"];if(jIapProducts==null){return;}var
iapStoreData=new
IapStoreData{Products=new
Dictionary<string,IapStoreProduct>(),Categories=new
Dictionary<string,IapStorePack>()};foreach(var
jIapProduct in jIapProducts){var
results=(JObject)jIapProduct.Value;var
product=new IapStoreProduct{ProductId=jIapProduct.Key,Price=results["price"]?.ToString(),IsActive=(bool)results["active"],Event=(string)results["event"],UIRank=(int?)results["ui_rank"],Currency=(string)results["currency"],Name=(string)results["title"],Description=(string)results["description"],LocalizedPrice=(string)results["localized_price"],ShowAd=(bool)results["show_ad"],LimitationDay=(int?)results["purchase_limit_day"],LimitationWeek=(int?)results["purchase_limit_week"],LimitationMonth=(int?)results["purchase_limit_month"],LimitationOnce=(bool)results["purchase_limit_once"],Ecommerce=(string)results["e-commerce"]};var
iapCategoryKeys=((JArray)results["categories"])?.ToStringArray();if(iapCategoryKeys!=null){foreach(var
categoryKey in iapCategoryKeys){if(!iapStoreData.Categories.TryGetValue(categoryKey,out IapStorePack
pack)){pack=new
IapStorePack();iapStoreData.Categories[categoryKey]=pack;}pack.AddProduct(product);}}{iapStoreData.Products[jIapProduct.Key]=product;}}foreach(var
jIapCategory in (jIap["categories"]as JObject)??new JObject()){var
categoryResult=(JObject)jIapCategory.Value;string
JTokenConverter(JToken item)=>(string)item;var items=(categoryResult["items"]as
JArray)?.ConvertToList<string>(JTokenConverter);if(iapStoreData.Categories.TryGetValue(jIapCategory.Key,out
var iapCategory))iapCategory.TryAddSubCategory(items);var
productConfigKeys=categoryResult["product_config_keys"]as
JObject;var iapCategoryProduct =
productConfigKeys?.ConvertToDictionary<Dictionary<string, IapStoreProductConfigKey>>(pckd =>
(JObject) pckd.Value);iapCategory?.AddProductConfigKeys(iapCategoryProduct);}this.IapStore=iapStoreData;}}catch(Exception
e){Log.Append("Erreur lors de la lecture des IAP dans la CRM.",true);Log.Append(e.ToString(),true);}}[MethodImpl(MethodImplOptions.NoInlining)]void
DeserializeNewsFeed(JObject jsonConfig){var
jNewsFeed=(JObject)jsonConfig["crm"]["news_feed"];if(jNewsFeed!=null){var
feed = jNewsFeed["feed_list"] as
JArray;if(feed!=null&&feed.Count>0){var
segments = feed.Children<JObject>().ToArray();var
jNewsFeedSegments=new
NewsFeedData[segments.Length];var
i=0;foreach(var
jSegment in segments){var jProperty=jSegment.Properties().LastOrDefault();var results=jProperty?.Value as JObject;if(results==null){continue;}jNewsFeedSegments[i++]=new
NewsFeedData{ID=jProperty.Name,Trigger=(string)results["place"],URI=(string)results["link"],Title=(string)results["title"],ButtonTitle=(string)results["button_title"],AssetName=(string)results["assetName"],Product=(string)results["product_id"],ProductRef=(string)results["product_ref"],OnProduct=(string)results["on_product_view"],PersonalizedWith=(string)results["personalized_with"],NotPersonalizedWith=(string)results["not_personalized_with"],Advertising=results["advertising"]!=null&&(bool)results["advertising"],Abtest=results["abtest"]!=null&&(bool)results["abtest"],Localized=results["localized"]!=null&&(bool)results["localized"],StartDate=ParseDate(results["start_date"],default),EndDate=ParseDate(results["end_date"],default),Priority=(int?)results["priority"]??0};}this.NewsFeed=jNewsFeedSegments.Take(i).OrderBy(s => -s.Priority).FirstOrDefault(s => s.StartDate <
DateTime.UtcNow && s.EndDate > DateTime.UtcNow);}}}[MethodImpl(MethodImplOptions.NoInlining)]void
DeserializeFatigueGroups(JObject jsonConfig){try{JObject jAds = jsonConfig["crm"]?["ads"] as
JObject;var
jFatigueGroups=(JObject)jAds?["point_cut_limit_groups"];if(jFatigueGroups!=null){FatigueGroups=PointCutLimit.MakeLimitationsDictionary(jFatigueGroups);}}catch(Exception
e){Log.Append("Erreur lors de la lecture des groupes de fatigue.",true);Log.Append(e.ToString(),true);}}[MethodImpl(MethodImplOptions.NoInlining)]void
Deserialize(JObject jsonConfig){if(jsonConfig==null)return;DeserializeExpiry(jsonConfig);DeserializeAdsParameters(jsonConfig);DeserializeGameParameters(jsonConfig);DeserializePointcutActions(jsonConfig);DeserializeOfflineStore(jsonConfig);DeserializeTLEs(jsonConfig);DeserializeTags(jsonConfig);DeserializeIap(jsonConfig);DeserializeNewsFeed(jsonConfig);DeserializeFatigueGroups(jsonConfig);}[MethodImpl(MethodImplOptions.NoInlining)]public
Data(){JsonConfigStr=Resources.CrmData;}[MethodImpl(MethodImplOptions.NoInlining)]public
Data(string config){JsonConfigStr=config;}public DateTime
Expiry{get{return expiry;}[MethodImpl(MethodImplOptions.NoInlining)]private
set{expiry=value;}}public
List<PointCutAction>PointCutActions{get{return
pointCutActions;}[MethodImpl(MethodImplOptions.NoInlining)]private
set{pointCutActions=value;}}public OfflineStoreData OfflineStore{get{return
offlineStore;}[MethodImpl(MethodImplOptions.NoInlining)]private
set{offlineStore=value;}}public TimeLimitedEventsInfo TimeLimitedEvents{get{return
timeLimitedEventsInfo;}[MethodImpl(MethodImplOptions.NoInlining)]private
set{timeLimitedEventsInfo=value;}}public IapStoreData IapStore{get{return
iapStore;}[MethodImpl(MethodImplOptions.NoInlining)]private
set{iapStore=value;}}public NewsFeedData NewsFeed{get{return
newsFeed;}[MethodImpl(MethodImplOptions.NoInlining)]private
set{newsFeed=value;}}public IDictionary<string,IEnumerable<PointCutLimit>>FatigueGroups{get{return
fatigueGroups;}[MethodImpl(MethodImplOptions.NoInlining)]set{fatigueGroups=value??PointCutLimit.MakeLimitationsDictionary();}}public
string PlacementIdsMap{get{return
placementIdsMap;}[MethodImpl(MethodImplOptions.NoInlining)]private
set{placementIdsMap=value;}}public string PriorityOrderMap{get{return
priorityOrderMap;}[MethodImpl(MethodImplOptions.NoInlining)]private
set{priorityOrderMap=value;}}public bool HasLimitationPopup{get{return
hasLimitationPopup;}[MethodImpl(MethodImplOptions.NoInlining)]private
set{hasLimitationPopup=value;}}public JObject RawGameParameters{get{return
rawGameParameters;}[MethodImpl(MethodImplOptions.NoInlining)]private
set{rawGameParameters=value;}}public string[]Tags{get{return
tags;}[MethodImpl(MethodImplOptions.NoInlining)]private
set{tags=value;}}}public
class TimeLimitedEventsInfo{List<string>participation;List<string>advertisement;public
List<string>Participation{[MethodImpl(MethodImplOptions.NoInlining)]get{return participation;}[MethodImpl(MethodImplOptions.NoInlining)]set{participation=value;}}public
List<string>Advertisement{[MethodImpl(MethodImplOptions.NoInlining)]get{return advertisement;}[MethodImpl(MethodImplOptions.NoInlining)]set{advertisement=value;}}}}}
