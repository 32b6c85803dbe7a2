/* Stand-in for the native side of 002's online components (DllImport("__Internal")): the device's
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
