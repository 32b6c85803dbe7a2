/* Stand-in for the native side of Ixtarex.Engine's online components (DllImport("__Internal")): the device's
 * anonymous identity and infos, the online platform's native layer, the crash reporter (which keeps
 * what it is given), the ads library (which has no ad to show), the app store (which answers
 * unpaid), the device's notification system (which keeps the notifications scheduled on it) and the
 * small native objects of the other online components. Handles are non-zero; what is set through a
 * handle is given back. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/utsname.h>
#include "engine.h"

static char *copy(const char *text) { return strdup(text ? text : ""); }
static void replace(char **field, const char *text) { free(*field); *field = copy(text); }

/* A native object of a component that keeps nothing but its existence. */
static void *new_handle(void) { return calloc(1, 16); }

/* ---- the device: its anonymous account and its infos ---- */

/* The device's id: a hash of the machine's name and the user running the program, so the same
 * machine logs in as the same anonymous player from one run to the next. */
static const char *device_id(void)
{
    static char id[40];
    if (!id[0]) {
        char host[256] = "";
        gethostname(host, sizeof host - 1);
        uint64_t hash = 1469598103934665603ULL;
        for (const char *c = host; *c; c++)
            hash = (hash ^ (unsigned char)*c) * 1099511628211ULL;
        hash = (hash ^ (uint64_t)getuid()) * 1099511628211ULL;
        snprintf(id, sizeof id, "%016llx", (unsigned long long)hash);
    }
    return id;
}

const char *AuthenticationComponent_GetAnonymousUsername(void *self) { return device_id(); }

const char *AuthenticationComponent_GetAnonymousPassword(void *self)
{
    static char password[48];
    if (!password[0])
        snprintf(password, sizeof password, "pw-%s", device_id());
    return password;
}

const char *AuthenticationComponent_GetAnonymousCredentialType(void *self) { return "anonymous"; }

const char *AuthenticationComponent_GetGDID_private(void *self) { return device_id(); }

/* The device as a JSON object: the machine's system, the language of its locale. */
const char *AuthenticationComponent_GetDeviceInfo_private(void *self)
{
    static char info[512];
    struct utsname name;
    uname(&name);
    const char *lang = getenv("LANG");
    char language[3] = "en", country[3] = "US";
    if (lang && strlen(lang) >= 5 && lang[2] == '_') {
        memcpy(language, lang, 2);
        memcpy(country, lang + 3, 2);
    }
    snprintf(info, sizeof info,
        "{\"Model\":\"%s\",\"Carrier\":\"\",\"Firmware\":\"%s\",\"GLDID\":\"%s\",\"GDID\":\"%s\","
        "\"Width\":0,\"Height\":0,\"Country\":\"%s\",\"Language\":\"%s\"}",
        name.machine, name.release, device_id(), device_id(), country, language);
    return info;
}

void AuthenticationComponent_Destruct(void *self) {}

/* ---- the online platform's native layer: the datacenter it runs in ---- */

static char *platform_datacenter, *platform_country;

void OnlinePlatformComponent_Init_private(const char *datacenter, const char *country, const char *eveConfig)
{
    replace(&platform_datacenter, datacenter);
    replace(&platform_country, country);
    char text[256];
    snprintf(text, sizeof text, "online platform in datacenter %s (%s)", platform_datacenter, platform_country);
    engine_log(3, "Online", text);
}

void OnlinePlatformComponent_Destruct(void *self) {}

/* ---- the crash reporter: keeps the values, messages and exceptions it is given ---- */

#define CRASH_MAX 256
typedef struct { char *klass, *method, *file; int line; } CrashFrame;
typedef struct { int count; CrashFrame *frames; } CrashStackTrace;
typedef struct { char *name, *reason, *top; int frames; } CrashException;

static struct {
    int started;
    char *keys[CRASH_MAX], *values[CRASH_MAX];
    int value_count;
    char *messages[CRASH_MAX];
    int message_count;
    CrashException exceptions[CRASH_MAX];
    int exception_count;
} crash;
static int crash_instance;

static void crash_set(const char *key, const char *value)
{
    for (int i = 0; i < crash.value_count; i++)
        if (!strcmp(crash.keys[i], key ? key : "")) { replace(&crash.values[i], value); return; }
    if (crash.value_count == CRASH_MAX) return;
    crash.keys[crash.value_count] = copy(key);
    crash.values[crash.value_count++] = copy(value);
}

static void crash_message(const char *message)
{
    if (crash.message_count < CRASH_MAX)
        crash.messages[crash.message_count++] = copy(message);
    engine_log(3, "Crashlytics", message ? message : "");
}

static void crash_exception(const char *name, const char *reason, void *trace)
{
    CrashStackTrace *stack = trace;
    if (crash.exception_count < CRASH_MAX) {
        CrashException *e = &crash.exceptions[crash.exception_count++];
        e->name = copy(name);
        e->reason = copy(reason);
        e->frames = stack ? stack->count : 0;
        char top[512] = "";
        if (stack && stack->count > 0 && stack->frames[0].method)
            snprintf(top, sizeof top, "%s.%s", stack->frames[0].klass ? stack->frames[0].klass : "", stack->frames[0].method);
        e->top = copy(top);
    }
    char text[1024];
    snprintf(text, sizeof text, "exception %s: %s", name ? name : "", reason ? reason : "");
    engine_log(1, "Crashlytics", text);
}

void *Crashlytics_GetInstancePtr(void) { return &crash_instance; }
void Crashlytics_Destruct(void *self) {}
void Crashlytics_Native_Start(void *self) { crash.started = 1; }
void Crashlytics_Native_Stop(void *self) { crash.started = 0; }
int Crashlytics_GetEnabled(void *self) { return crash.started; }
int Crashlytics_GetAvailable(void *self) { return 1; }
void Crashlytics_SetString(void *self, const char *str, const char *key) { crash_set(key, str); }
void Crashlytics_SetObject(void *self, const char *json, const char *key) { crash_set(key, json); }
void Crashlytics_SetInt(void *self, int value, const char *key) { char t[32]; snprintf(t, sizeof t, "%d", value); crash_set(key, t); }
void Crashlytics_SetBool(void *self, unsigned char value, const char *key) { crash_set(key, value ? "true" : "false"); }
void Crashlytics_SetFloat(void *self, float value, const char *key) { char t[64]; snprintf(t, sizeof t, "%g", value); crash_set(key, t); }
void Crashlytics_LogCustomException(void *self, const char *name, const char *reason, void *trace) { crash_exception(name, reason, trace); }
void Crashlytics_LogMessage(void *self, const char *message) { crash_message(message); }
void Crashlytics_Start_Native(void) { crash.started = 1; }
void Crashlytics_Stop_Native(void) { crash.started = 0; }
int Crashlytics_GetIsEnabled(void) { return crash.started; }
int Crashlytics_GetIsAvailable(void) { return 1; }
void Crashlytics_SetStringValue(const char *str, const char *key) { crash_set(key, str); }
void Crashlytics_SetObjectValue(const char *json, const char *key) { crash_set(key, json); }
void Crashlytics_SetIntValue(int value, const char *key) { Crashlytics_SetInt(0, value, key); }
void Crashlytics_SetBoolValue(unsigned char value, const char *key) { Crashlytics_SetBool(0, value, key); }
void Crashlytics_SetFloatValue(float value, const char *key) { Crashlytics_SetFloat(0, value, key); }
void Crashlytics_RecordCustomException(const char *name, const char *reason, void *trace) { crash_exception(name, reason, trace); }
void Crashlytics_LogDebugMessage(const char *message) { crash_message(message); }

void *CrashlyticsStackTrace_Construct(int capacity)
{
    CrashStackTrace *stack = calloc(1, sizeof *stack);
    stack->count = capacity > 0 ? capacity : 0;
    stack->frames = calloc(stack->count ? stack->count : 1, sizeof *stack->frames);
    return stack;
}

void CrashlyticsStackTrace_Destruct(void *self)
{
    CrashStackTrace *stack = self;
    if (!stack) return;
    for (int i = 0; i < stack->count; i++) {
        free(stack->frames[i].klass);
        free(stack->frames[i].method);
        free(stack->frames[i].file);
    }
    free(stack->frames);
    free(stack);
}

void CrashlyticsStackTrace_SetEntry(void *self, int index, const char *klass, const char *method, const char *file, int line)
{
    CrashStackTrace *stack = self;
    if (!stack || index < 0 || index >= stack->count) return;
    CrashFrame *f = &stack->frames[index];
    replace(&f->klass, klass);
    replace(&f->method, method);
    replace(&f->file, file);
    f->line = line;
}

int CrashlyticsStackTrace_GetCount(void *self) { return self ? ((CrashStackTrace *)self)->count : 0; }
void *CrashlyticsStackTrace_GetPtr(void *self) { return self; }

/* What the crash reporter was given, for the tests: its exceptions ("name: reason" and the first
 * frame), its messages and its values. */
int CrashReporter_GetExceptionCount(void) { return crash.exception_count; }
const char *CrashReporter_GetExceptionName(int i) { return i >= 0 && i < crash.exception_count ? crash.exceptions[i].name : NULL; }
const char *CrashReporter_GetExceptionReason(int i) { return i >= 0 && i < crash.exception_count ? crash.exceptions[i].reason : NULL; }
const char *CrashReporter_GetExceptionTopFrame(int i) { return i >= 0 && i < crash.exception_count ? crash.exceptions[i].top : NULL; }
int CrashReporter_GetExceptionFrameCount(int i) { return i >= 0 && i < crash.exception_count ? crash.exceptions[i].frames : 0; }
int CrashReporter_GetMessageCount(void) { return crash.message_count; }
const char *CrashReporter_GetMessage(int i) { return i >= 0 && i < crash.message_count ? crash.messages[i] : NULL; }
const char *CrashReporter_GetValue(const char *key)
{
    for (int i = 0; i < crash.value_count; i++)
        if (!strcmp(crash.keys[i], key ? key : "")) return crash.values[i];
    return NULL;
}

/* The live logger reports to the crash reporter: its resumes are kept as messages. */
void *LiveLoggerComponent_Construct(void) { return new_handle(); }
void LiveLoggerComponent_Destruct(void *self) { free(self); }
void LiveLoggerComponent_OnResume_private(void *self) { crash_message("live logger: application resumed"); }

/* ---- the ads library: it has no ad to show ---- */

enum { AD_SUCCESS = 0, AD_LIB_NOT_INITIALIZED = 1, AD_NO_AD_AVAILABLE = 14 };
enum { AD_EVENT_REQUEST = 4, AD_EVENT_ERROR = 6, AD_EVENT_CHECK_AVAILABLE = 8 };
typedef void (*AdEventCallback)(int instance, int type, const char *json);
typedef void *(*AdAppIdCallback)(int instance, const char *platform, const char *module);
typedef struct { int instance; AdEventCallback event; AdAppIdCallback app_id; int initialized, age, paused; char *gender, *language; } Ads;

void *AdsComponent_Construct(int instance, AdEventCallback event, AdAppIdCallback app_id)
{
    Ads *ads = calloc(1, sizeof *ads);
    ads->instance = instance;
    ads->event = event;
    ads->app_id = app_id;
    return ads;
}

void AdsComponent_Destruct(void *self)
{
    Ads *ads = self;
    if (!ads) return;
    free(ads->gender);
    free(ads->language);
    free(ads);
}

void AdsComponent_Init_private(void *self, const char *fed_id, const char *anonymous, const char *datacenter, const char *lang, const char *url, int age)
{
    Ads *ads = self;
    if (!ads) return;
    ads->initialized = 1;
    ads->age = age;
    replace(&ads->language, lang);
}

void AdsComponent_InitAdsManager_private(void *self, const char *priority, const char *placement, int age) { if (self) ((Ads *)self)->age = age; }
void AdsComponent_SetAge_private(void *self, int age) { if (self) ((Ads *)self)->age = age; }
void AdsComponent_SetGender_private(void *self, const char *gender) { if (self) replace(&((Ads *)self)->gender, gender); }
void AdsComponent_UpdateLanguage_private(void *self, const char *language) { if (self) replace(&((Ads *)self)->language, language); }
void AdsComponent_Resume_private(void *self) { if (self) ((Ads *)self)->paused = 0; }
void AdsComponent_Pause_private(void *self) { if (self) ((Ads *)self)->paused = 1; }
void AdsComponent_HideAd(void *self, int type) {}
int AdsComponent_HandleBackKey_private(void *self) { return 0; }

/* An ad asked for: requested, then none to show (an error event with the reason's code). */
static int ads_none(Ads *ads, int type, const char *location)
{
    if (!ads) return AD_LIB_NOT_INITIALIZED;
    char json[512];
    snprintf(json, sizeof json, "{\"ad_type\":%d,\"location\":\"%s\"}", type, location ? location : "");
    if (ads->event) ads->event(ads->instance, AD_EVENT_REQUEST, json);
    snprintf(json, sizeof json, "{\"ad_type\":%d,\"location\":\"%s\",\"error_code\":%d}", type, location ? location : "", AD_NO_AD_AVAILABLE);
    if (ads->event) ads->event(ads->instance, AD_EVENT_ERROR, json);
    return AD_NO_AD_AVAILABLE;
}

int AdsComponent_ShowInterstitial_private(void *self, const char *location) { return ads_none(self, 1, location); }
int AdsComponent_ShowIncentivized_private(void *self, const char *location) { return ads_none(self, 3, location); }
void AdsComponent_ShowBanner_private(void *self, const char *location, float x, float y, int anchor) { ads_none(self, 0, location); }

int AdsComponent_CheckAdAvailable_private(void *self, int type, const char *location)
{
    Ads *ads = self;
    if (!ads) return AD_LIB_NOT_INITIALIZED;
    char json[512];
    snprintf(json, sizeof json, "{\"ad_type\":%d,\"location\":\"%s\",\"status\":0}", type, location ? location : "");
    if (ads->event) ads->event(ads->instance, AD_EVENT_CHECK_AVAILABLE, json);
    return AD_NO_AD_AVAILABLE;
}

/* ---- the app store: lists its catalogue, answers a purchase unpaid unless a test set one ---- */

enum { PURCHASE_OK = 0, PURCHASE_UNAVAILABLE = 1, PURCHASE_CANCELED = 2 };
enum { RESTORE_NOTHING = 3 };
typedef void (*PurchaseResultCallback)(int result, const char *data);
typedef void (*RestoreFailedCallback)(int error);
typedef void (*StoreRefreshedCallback)(const char *data, unsigned int size);
typedef void (*PreTransactionCallback)(int request, const char *result);
typedef struct { PurchaseResultCallback purchase; RestoreFailedCallback restore; StoreRefreshedCallback refreshed; PreTransactionCallback pre; int initialized; } Store;

static Store *store;
static char *store_catalogue;
static int next_purchase_result = -1;
static char *next_purchase_data;

/* The store's catalogue (the products it sells, as the store's JSON: items with id and pricing);
 * tests set it, as the store's own product list is set on the store's side. */
void EngineStub_SetStoreCatalogue(const char *json) { replace(&store_catalogue, json); }

/* Only a test's own call sets a purchase: the next purchase gets that result and data (once). */
void EngineStub_SetNextPurchase(int result, const char *data)
{
    next_purchase_result = result;
    replace(&next_purchase_data, data);
}

void *IapStoreComponent_Construct(PurchaseResultCallback purchase, RestoreFailedCallback restore, StoreRefreshedCallback refreshed, PreTransactionCallback pre)
{
    Store *s = calloc(1, sizeof *s);
    s->purchase = purchase;
    s->restore = restore;
    s->refreshed = refreshed;
    s->pre = pre;
    store = s;
    return s;
}

void IapStoreComponent_Destruct(void *self) { if (store == self) store = NULL; free(self); }
const char *IapStoreComponent_GetJson(void) { return "{}"; }
void IapStoreComponent_Init_private(void *self, const char *datacenter, const char *ecomm, const char *crm) { if (self) ((Store *)self)->initialized = 1; }
int IapStoreComponent_IsInitialized_private(void) { return store && store->initialized; }
int IapStoreComponent_PreTransaction_private(void *self, int request, const char *item)
{
    Store *s = self;
    if (s && s->pre) s->pre(request, "{\"error\":0}");
    return 1;
}

void IapStoreComponent_RefreshStore_private(const char *config, const char *token)
{
    if (!store || !store->refreshed) return;
    const char *data = store_catalogue ? store_catalogue
        : "{\"global_data\":{\"seconds_to_server_time\":0},\"local_items\":[],\"promo\":{},\"items\":[]}";
    store->refreshed(data, (unsigned int)strlen(data));
}

void IapStoreComponent_BuyItem_private(const char *item, const char *token)
{
    if (!store || !store->purchase) return;
    char data[512];
    int result = PURCHASE_CANCELED;
    if (next_purchase_result >= 0) {
        result = next_purchase_result;
        snprintf(data, sizeof data, "%s", next_purchase_data && *next_purchase_data ? next_purchase_data : "");
        next_purchase_result = -1;
    } else
        data[0] = 0;
    if (!data[0])
        snprintf(data, sizeof data, "{\"item\":\"%s\"}", item ? item : "");
    store->purchase(result, data);
}

void IapStoreComponent_RestoreTransactions_private(void) { if (store && store->restore) store->restore(RESTORE_NOTHING); }
void IapStoreComponent_SetServerTime_private(const char *time) {}
int IapStoreComponent_HasPendingTransactions_private(void) { return 0; }
int IapStoreComponent_GetLimitationsActive(void *self) { return 0; }
void IapStoreComponent_CheckAppReceipt_private(void (*check)(void), const char *token) {}
void IapStoreComponent_ClearSignatures_private(void) {}
void IapStoreComponent_AddSignature_private(const char *json) {}
void IapStoreComponent_SetKey_private(unsigned k0, unsigned k1, unsigned k2, unsigned k3) {}
void IapStoreComponent_ClearIAPGameObject_private(void) {}
void IapStoreComponent_AddIAPGameObject_private(const char *json) {}
void *IapStoreComponent_GetNativeStorePtr(void *self) { return self; }

/* ---- the device's notification system: keeps the local notifications scheduled on it ---- */

#define NOTIF_MAX 64
typedef struct { int delay; char *type, *message, *action, *sound, *user_data; int badge; } LocalNotification;
typedef void (*DeviceTokenCallback)(const char *token);
typedef void (*NotificationCallback)(void *notification);
typedef void (*DismissedCallback)(int tag);
static struct {
    LocalNotification scheduled[NOTIF_MAX];
    int count, badge, paused, started, registered;
    char *token;
    DeviceTokenCallback token_received;
    NotificationCallback received;
    DismissedCallback dismissed;
} notif;

void *NativeNotificationSystem_GetInstancePtr(void) { return &notif; }
void NativeNotificationSystem_Destruct(void *self) {}
/* The framework hands on no notification whose date has passed: no time after it. */
long long NativeNotificationSystem_GetTimeout(void *self) { return 0; }
void NativeNotificationSystem_SetDeviceTokenReceivedCallback(void *self, DeviceTokenCallback cb) { notif.token_received = cb; }
void NativeNotificationSystem_SetNotificationReceivedCallback(void *self, NotificationCallback cb) { notif.received = cb; }
void NativeNotificationSystem_SetAlertWasDismissedCallback(void *self, DismissedCallback cb) { notif.dismissed = cb; }
long NativeNotificationSystem_GetLaunchNotificationCount(void *self) { return 0; }
void *NativeNotificationSystem_GetLaunchNotification(void *self, long i) { return NULL; }
int NativeNotificationSystem_GetLaunchNotificationType(void *self, long i) { return 0; }
const char *NativeNotificationSystem_GetLaunchNotificationMessage(void *self, long i) { return NULL; }
int NativeNotificationSystem_GetLaunchNotificationWasAppLaunchedFromNotification(void *self, long i) { return 0; }
int NativeNotificationSystem_GetLaunchNotificationWasInBackground(void *self, long i) { return 0; }
const char *NativeNotificationSystem_GetLaunchNotificationUserData(void *self, long i) { return NULL; }
void NativeNotificationSystem_ClearLaunchNotifications(void *self) {}
void NativeNotificationSystem_BroadcastNotification(void *self, void *n) { if (notif.received) notif.received(n); }
void NativeNotificationSystem_SetNotificationIconBadgeNumber(void *self, int n) { notif.badge = n; }
int NativeNotificationSystem_GetNotificationIconBadgeNumber(void *self) { return notif.badge; }
int NativeNotificationSystem_IsNotificationIconBadgeAvailable(void *self) { return 1; }

static void notif_free(LocalNotification *n)
{
    free(n->type); free(n->message); free(n->action); free(n->sound); free(n->user_data);
    memset(n, 0, sizeof *n);
}

void NativeNotificationSystem_CancelLocalNotification(void *self, const char *type)
{
    for (int i = 0; i < notif.count;)
        if (!strcmp(notif.scheduled[i].type, type ? type : "")) {
            notif_free(&notif.scheduled[i]);
            memmove(&notif.scheduled[i], &notif.scheduled[i + 1], (notif.count - i - 1) * sizeof notif.scheduled[0]);
            memset(&notif.scheduled[--notif.count], 0, sizeof notif.scheduled[0]);
        } else
            i++;
}

void NativeNotificationSystem_CancelAllLocalNotifications(void *self)
{
    for (int i = 0; i < notif.count; i++) notif_free(&notif.scheduled[i]);
    notif.count = 0;
}

void NativeNotificationSystem_ScheduleLocalNotification(void *self, int delay, const char *type, const char *message, const char *action, int badge, const char *sound, const char *user_data)
{
    NativeNotificationSystem_CancelLocalNotification(self, type);
    if (notif.count == NOTIF_MAX) return;
    LocalNotification *n = &notif.scheduled[notif.count++];
    n->delay = delay;
    n->type = copy(type);
    n->message = copy(message);
    n->action = copy(action);
    n->badge = badge;
    n->sound = copy(sound);
    n->user_data = copy(user_data);
}

void NativeNotificationSystem_RegisterForRemoteNotifications(void *self)
{
    notif.registered = 1;
    if (!notif.token) notif.token = copy(device_id());
    if (notif.token_received) notif.token_received(notif.token);
}
void NativeNotificationSystem_UnregisterForRemoteNotifications(void *self) { notif.registered = 0; }
void NativeNotificationSystem_Start(void *self) { notif.started = 1; }
void NativeNotificationSystem_Pause(void *self) { notif.paused = 1; }
int NativeNotificationSystem_GetHasNotificationsPending(void *self) { return notif.count > 0; }
void NativeNotificationSystem_SetDeviceToken(void *self, const char *token) { replace(&notif.token, token); }
const char *NativeNotificationSystem_GetDeviceToken(void *self) { return notif.token; }
int NativeNotificationSystem_GetPaused(void *self) { return notif.paused; }
void NativeNotificationSystem_SetPaused(void *self, unsigned char value) { notif.paused = value; }
void NativeNotificationSystem_SimulateReceiveNotification(void *self, void *n) { if (notif.received) notif.received(n); }
void NativeNotificationSystem_ReceiveNotification(void *self, void *n) { if (notif.received) notif.received(n); }
int NativeNotificationSystem_GetKeyFormat(void *self) { return 0; }
int NativeNotificationSystem_GetEndpointFormat(void *self) { return 0; }

/* What is scheduled on the device, for the tests. */
int EngineStub_GetScheduledNotificationCount(void) { return notif.count; }
const char *EngineStub_GetScheduledNotificationType(int i) { return i >= 0 && i < notif.count ? notif.scheduled[i].type : NULL; }
const char *EngineStub_GetScheduledNotificationMessage(int i) { return i >= 0 && i < notif.count ? notif.scheduled[i].message : NULL; }
int EngineStub_GetScheduledNotificationDelay(int i) { return i >= 0 && i < notif.count ? notif.scheduled[i].delay : -1; }

/* The notification component's native peer: its callbacks, called by nothing here. */
typedef struct { int instance; void *token, *received, *dismissed; } NotificationPeer;
void *NotificationComponent_Construct(int instance, void *token, void *received, void *dismissed)
{
    NotificationPeer *p = calloc(1, sizeof *p);
    p->instance = instance;
    p->token = token;
    p->received = received;
    p->dismissed = dismissed;
    return p;
}
void NotificationComponent_Destruct(void *self) { free(self); }

/* ---- tracking hits: the launch and resume hits, kept ---- */

static int hits_launched, hits_resumed;
void TrackingHitsComponent_Destruct(void *self) {}
void TrackingHitsComponent_HitLaunched(const char *code, const char *version, const char *lang, int index, const char *ggi, const char *url) { hits_launched++; }
void TrackingHitsComponent_HitResumed(const char *code, const char *version, const char *lang, int index, const char *ggi, const char *url) { hits_resumed++; }

/* ---- downloadable content's native file system: the download function it calls back ---- */

typedef int (*DlcDownloadFunction)(const char *path);
static DlcDownloadFunction dlc_download;
void FileSystemDLC_SetDownloadFunction(DlcDownloadFunction f) { dlc_download = f; }

/* ---- QA automation: the automation asks for a method's information, the game answers ---- */

typedef void (*QAAskCallback)(int instance, const char *method);
typedef struct { int instance; QAAskCallback ask; void *hierarchy, *screenshot; char *info; int sections; char *log; } QA;
static QA *qa;

void *QAAutomationComponent_Construct(int instance, QAAskCallback ask, void *hierarchy, void *screenshot)
{
    QA *q = calloc(1, sizeof *q);
    q->instance = instance;
    q->ask = ask;
    q->hierarchy = hierarchy;
    q->screenshot = screenshot;
    qa = q;
    return q;
}
void QAAutomationComponent_Destruct(void *self) { if (qa == self) qa = NULL; if (self) { free(((QA *)self)->info); free(((QA *)self)->log); } free(self); }
void QAAutomationComponent_UpdateQAAutomation_private(void *self) {}
void QAAutomationComponent_StartManager_private(void *self) {}
void QAAutomationComponent_SetMethodInfoData(void *self, const char *json) { if (self) replace(&((QA *)self)->info, json); }
void QAAutomationComponent_OnShopUpdated(void *self) {}
void QAAutomationComponent_SetFirstLoadTime(void *self) {}
void QAAutomationComponent_DownloadStarted(void *self, const char *name, int size, int type) {}
void QAAutomationComponent_DownloadEnded(void *self, const char *name, unsigned char success) {}
void QAAutomationComponent_DownloadsPaused(void *self) {}
void QAAutomationComponent_DownloadsResumed(void *self) {}
void QAAutomationComponent_EnterSection(void *self, const char *location) { if (self) ((QA *)self)->sections++; }
void QAAutomationComponent_ExitSection(void *self, const char *location) { if (self) ((QA *)self)->sections--; }
void QAAutomationComponent_AddLogMsg(void *self, const char *msg) { if (self) replace(&((QA *)self)->log, msg); }
int QAAutomationComponent_addObjectAtPath_Marshal(void *self, const char *path, void *item) { return 1; }

/* The automation asks the game for a method's information; the answer, for the tests. */
void EngineStub_QAAsk(const char *method) { if (qa && qa->ask) qa->ask(qa->instance, method); }
const char *EngineStub_QAMethodInfo(void) { return qa ? qa->info : NULL; }
