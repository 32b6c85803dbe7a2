/* Stand-in for the native engine's core, as Ixtarex.Engine reaches it through DllImport("__Internal"): the main
 * loop, the application object, worlds, game objects, the game definition component and the log.
 * It draws nothing (GameApplication_IsNullDriver answers 1). Constructors hand out non-zero handles
 * and what is set through a handle is given back. The main loop calls the application's update
 * callback once a turn with the frame time and the delta from a monotonic clock, at most at the
 * framerate limit; it stops on MainLoop_Stop, on SIGINT/SIGTERM, and after ENGINE_FRAMES turns when
 * that environment variable holds a positive number. The game definition's version, which a device
 * build carries, is the ENGINE_GAME_VERSION environment variable (empty when unset). */
#include <signal.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "engine.h"

typedef int32_t (*OnStartedFunction)(const char *argument);
typedef void (*OnEndedFunction)(void);
typedef void (*LogFunction)(int32_t level, const char *category, const char *text);
typedef int32_t (*UpdateFunction)(double frameTime, double dt);
typedef void (*VoidFunction)(void);

static char *copy(const char *text) { return strdup(text ? text : ""); }
static void replace(char **field, const char *text) { free(*field); *field = copy(text); }

static double now(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

/* ---- log ---- */

static LogFunction log_function;

void Logger_SetLogFunction(LogFunction function) { log_function = function; }

void engine_log(int level, const char *category, const char *text)
{
    if (log_function)
        log_function(level, category, text);
}

/* ---- application ---- */

typedef struct {
    UpdateFunction update;
    VoidFunction minimized, resumed, focusLost, focusGained, signalTask;
    char *rootPath, *dataPaths, *features;
    uint8_t useDlc, initialized;
    float framerateLimit;
    int32_t playMode, frameCounter;
    void *activeWorld;
} Application;

static Application *application;

const char *engine_root_path(void) { return application ? application->rootPath : ""; }
const char *engine_data_paths(void) { return application ? application->dataPaths : ""; }

/* The host's floating point mode is left as it is. */
void GameApplication_SetDenormalFlushToZero(void) {}

void *GameApplication_Construct(UpdateFunction update, VoidFunction minimized, VoidFunction resumed,
    VoidFunction focusLost, VoidFunction focusGained, const char *rootPath, const char *dataPaths,
    const char *features, uint8_t useDlc)
{
    Application *app = calloc(1, sizeof(Application));
    app->update = update;
    app->minimized = minimized;
    app->resumed = resumed;
    app->focusLost = focusLost;
    app->focusGained = focusGained;
    app->rootPath = copy(rootPath);
    app->dataPaths = copy(dataPaths);
    app->features = copy(features);
    app->useDlc = useDlc;
    app->framerateLimit = 60;
    application = app;
    engine_log(3, "Engine", "native application constructed");
    return app;
}

void GameApplication_Destruct(void *self)
{
    Application *app = self;
    if (application == app)
        application = NULL;
    free(app->rootPath);
    free(app->dataPaths);
    free(app->features);
    free(app);
}

void GameApplication_SetSignalTask_private(void *self, VoidFunction signal) { ((Application *)self)->signalTask = signal; }
void GameApplication_Initialize(void *self, const char *splash, const char *splashWide) { ((Application *)self)->initialized = 1; }
uint8_t GameApplication_IsNullDriver(void *self) { return 1; }
/* The device's screen, in pixels: a plain landscape one. */
int32_t PlatformInfo_GetScreenPixelWidth(void) { return 1280; }
int32_t PlatformInfo_GetScreenPixelHeight(void) { return 720; }
/* The viewport the game draws in: the whole screen. */
int32_t PlatformInfo_GetViewportPixelWidth(void) { return PlatformInfo_GetScreenPixelWidth(); }
int32_t PlatformInfo_GetViewportPixelHeight(void) { return PlatformInfo_GetScreenPixelHeight(); }
/* The stand-in is a development build, not the production one. */
uint8_t PlatformInfo_IsDevelopment(void) { return 1; }
/* The launcher stands in for the iOS app: the platform is iOS (PlatformInfo.PlatformType's numbering). */
int32_t PlatformInfo_GetCurrentPlatform(void) { return 1; }
void GameApplication_SetFramerateLimit(void *self, float value) { ((Application *)self)->framerateLimit = value; }
float GameApplication_GetFramerateLimit(void *self) { return ((Application *)self)->framerateLimit; }
void GameApplication_SetPlayMode_private(void *self, int32_t value) { ((Application *)self)->playMode = value; }
int32_t GameApplication_GetPlayMode(void *self) { return ((Application *)self)->playMode; }
void GameApplication_SetActiveWorld(void *self, void *world) { ((Application *)self)->activeWorld = world; }
void *GameApplication_GetActiveWorld(void *self) { return ((Application *)self)->activeWorld; }
int32_t GameApplication_GetFrameCounter(void *self) { return ((Application *)self)->frameCounter; }

/* No native task is ever queued here. */
uint8_t GameApplication_CanConsumeNativeTasks(void *self) { return 0; }
uint8_t GameApplication_ConsumeNativeTasks(void *self, double time) { return 0; }

void GameApplication_PreUpdateManagers(void *self, double dt) {}
void GameApplication_UpdateManagers(void *self, double dt) { ((Application *)self)->frameCounter++; }

/* An autorelease pool is a handle that nothing is ever put in. */
void *GameApplication_CreateAutoReleasePool(void) { return malloc(1); }
void GameApplication_ReleaseAutoReleasePool(void *pool) { free(pool); }

/* ---- main loop ---- */

static volatile sig_atomic_t started;
static int32_t mode = -1;
static OnEndedFunction on_ended;
static long max_frames, frames;
static double start_time, last_time;

static void on_signal(int signal) { started = 0; }

int32_t MainLoop_Start(int32_t argc, const char **argv, int32_t loopMode, OnStartedFunction onStarted)
{
    const char *limit = getenv("ENGINE_FRAMES");
    max_frames = limit ? atol(limit) : 0;
    frames = 0;
    mode = loopMode;
    signal(SIGINT, on_signal);
    signal(SIGTERM, on_signal);
    start_time = last_time = now();
    started = 1;
    return onStarted(argc > 0 ? argv[0] : "");
}

void MainLoop_SetOnEnded(OnEndedFunction onEnded) { on_ended = onEnded; }
uint8_t MainLoop_IsStarted(void) { return started; }
int32_t MainLoop_GetMode(void) { return mode; }
void MainLoop_Stop(void) { started = 0; }

void MainLoop_End(void)
{
    started = 0;
    mode = -1;
    if (on_ended)
        on_ended();
}

/* One turn: waits out the rest of the frame the framerate limit allows, then calls the update. */
void MainLoop_Loop(void)
{
    if (!started || !application || !application->update)
        return;
    if (application->framerateLimit > 0) {
        double wait = last_time + 1.0 / application->framerateLimit - now();
        if (wait > 0) {
            struct timespec ts = { (time_t)wait, (long)((wait - (time_t)wait) * 1e9) };
            nanosleep(&ts, NULL);
        }
    }
    double current = now();
    double dt = current - last_time;
    last_time = current;
    application->update(current - start_time, dt);
    if (max_frames > 0 && ++frames >= max_frames)
        started = 0;
}

/* ---- worlds ---- */

typedef void (*RenderLayerCallback)(int renderLayer);
typedef struct { uint8_t running, paused, unloading; double animationTime; RenderLayerCallback beginRenderLayer, endRenderLayer; } World;

void *World_Construct(void) { return calloc(1, sizeof(World)); }
void World_Destruct(void *self) { free(self); }
void World_Start_private(void *self) { ((World *)self)->running = 1; }
void World_Stop_private(void *self) { ((World *)self)->running = 0; }
void World_Pause_private(void *self) { ((World *)self)->paused = 1; }
void World_Unpause_private(void *self) { ((World *)self)->paused = 0; }
void World_BeginUnload_private(void *self) { ((World *)self)->unloading = 1; }
void World_EndUnload_private(void *self) { ((World *)self)->unloading = 0; }
void World_UpdateAnimations_private(void *self, double dt) { ((World *)self)->animationTime += dt; }
/* Kept for the render layers; nothing is drawn here, so no layer begins or ends. */
void World_SetRenderLayerHandlerCallbacks(void *self, RenderLayerCallback begin, RenderLayerCallback end)
{
    ((World *)self)->beginRenderLayer = begin;
    ((World *)self)->endRenderLayer = end;
}
/* No scene nodes move here: transforms have nothing to do. The animation callbacks are the
 * embedded animators' clip ends (anim.c). */
void World_UpdateTransformations_private(void *self) {}
void World_SynchronizeTransformations_private(void *self) {}
void World_FlushAnimationCallbacks_private(void *self) { anim_flush_clip_ends(); }

/* ---- game objects ---- */

/* A scene node: its transform relative to its parent (position, rotation quaternion x y z w, scale);
 * the world transform is its parent's world transform applied to it. */
typedef struct { float x, y, z; } Vector3;
typedef struct { float x, y, z, w; } Quaternion;
typedef struct GameObject {
    void *world;
    struct GameObject *parent;
    char *name;
    uint8_t enabled;
    Vector3 position, scale;
    Quaternion rotation;
    Vector3 positionOffset, scaleOffset;
    Quaternion rotationOffset;
} GameObject;

static Vector3 cross(Vector3 a, Vector3 b) { return (Vector3){ a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x }; }

static Vector3 rotate(Quaternion q, Vector3 v)
{
    Vector3 u = { q.x, q.y, q.z };
    Vector3 t = cross(u, v);
    t = (Vector3){ 2 * t.x, 2 * t.y, 2 * t.z };
    Vector3 c = cross(u, t);
    return (Vector3){ v.x + q.w * t.x + c.x, v.y + q.w * t.y + c.y, v.z + q.w * t.z + c.z };
}

static Quaternion multiply(Quaternion a, Quaternion b)
{
    return (Quaternion){
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z };
}

static Quaternion conjugate(Quaternion q) { return (Quaternion){ -q.x, -q.y, -q.z, q.w }; }

static void world_transform(GameObject *object, Vector3 *position, Quaternion *rotation, Vector3 *scale)
{
    if (!object->parent) {
        *position = object->position;
        *rotation = object->rotation;
        *scale = object->scale;
        return;
    }
    Vector3 p, s;
    Quaternion r;
    world_transform(object->parent, &p, &r, &s);
    Vector3 scaled = { s.x * object->position.x, s.y * object->position.y, s.z * object->position.z };
    Vector3 moved = rotate(r, scaled);
    *position = (Vector3){ p.x + moved.x, p.y + moved.y, p.z + moved.z };
    *rotation = multiply(r, object->rotation);
    *scale = (Vector3){ s.x * object->scale.x, s.y * object->scale.y, s.z * object->scale.z };
}

void *GameObject_Construct(void)
{
    GameObject *object = calloc(1, sizeof(GameObject));
    object->name = copy("");
    object->enabled = 1;
    object->scale = (Vector3){ 1, 1, 1 };
    object->rotation = (Quaternion){ 0, 0, 0, 1 };
    object->scaleOffset = (Vector3){ 1, 1, 1 };
    object->rotationOffset = (Quaternion){ 0, 0, 0, 1 };
    return object;
}

void GameObject_Destruct(void *self)
{
    free(((GameObject *)self)->name);
    free(self);
}

void GameObject_BindToNewSceneNode_private(void *self, void *world) { ((GameObject *)self)->world = world; }
void GameObject_OnNameChanged_private(void *self, const char *name) { replace(&((GameObject *)self)->name, name); }
void GameObject_OnParentChanged_private(void *self, void *parent) { ((GameObject *)self)->parent = parent; }
void GameObject_SetEnabled_private(void *self, uint8_t value) { ((GameObject *)self)->enabled = value; }
uint8_t GameObject_IsEnabled_private(void *self) { return ((GameObject *)self)->enabled; }

void GameObject_SetLocalPosition_private(void *self, const Vector3 *value) { ((GameObject *)self)->position = *value; }
void GameObject_GetLocalPosition_private(void *self, Vector3 *ret) { *ret = ((GameObject *)self)->position; }
void GameObject_SetLocalRotation_private(void *self, const Quaternion *value) { ((GameObject *)self)->rotation = *value; }
void GameObject_GetLocalRotation_private(void *self, Quaternion *ret) { *ret = ((GameObject *)self)->rotation; }
void GameObject_SetLocalScale_private(void *self, const Vector3 *value) { ((GameObject *)self)->scale = *value; }
void GameObject_GetLocalScale_private(void *self, Vector3 *ret) { *ret = ((GameObject *)self)->scale; }
void GameObject_SetPositionOffset_private(void *self, const Vector3 *value) { ((GameObject *)self)->positionOffset = *value; }
void GameObject_GetPositionOffset_private(void *self, Vector3 *ret) { *ret = ((GameObject *)self)->positionOffset; }
void GameObject_SetRotationOffset_private(void *self, const Quaternion *value) { ((GameObject *)self)->rotationOffset = *value; }
void GameObject_GetRotationOffset_private(void *self, Quaternion *ret) { *ret = ((GameObject *)self)->rotationOffset; }
void GameObject_SetScaleOffset_private(void *self, const Vector3 *value) { ((GameObject *)self)->scaleOffset = *value; }
void GameObject_GetScaleOffset_private(void *self, Vector3 *ret) { *ret = ((GameObject *)self)->scaleOffset; }

void GameObject_GetWorldPosition_private(void *self, Vector3 *ret)
{
    Vector3 scale;
    Quaternion rotation;
    world_transform(self, ret, &rotation, &scale);
}

void GameObject_GetWorldRotation_private(void *self, Quaternion *ret)
{
    Vector3 position, scale;
    world_transform(self, &position, ret, &scale);
}

void GameObject_GetWorldScale_private(void *self, Vector3 *ret)
{
    Vector3 position;
    Quaternion rotation;
    world_transform(self, &position, &rotation, ret);
}

/* Setting a world value sets the local one that gives it under the parent's world transform. */
void GameObject_SetWorldPosition_private(void *self, const Vector3 *value)
{
    GameObject *object = self;
    if (!object->parent) {
        object->position = *value;
        return;
    }
    Vector3 p, s;
    Quaternion r;
    world_transform(object->parent, &p, &r, &s);
    Vector3 local = rotate(conjugate(r), (Vector3){ value->x - p.x, value->y - p.y, value->z - p.z });
    object->position = (Vector3){ local.x / s.x, local.y / s.y, local.z / s.z };
}

void GameObject_SetWorldRotation_private(void *self, const Quaternion *value)
{
    GameObject *object = self;
    if (!object->parent) {
        object->rotation = *value;
        return;
    }
    Vector3 p, s;
    Quaternion r;
    world_transform(object->parent, &p, &r, &s);
    object->rotation = multiply(conjugate(r), *value);
}

void GameObject_SetWorldScale_private(void *self, const Vector3 *value)
{
    GameObject *object = self;
    if (!object->parent) {
        object->scale = *value;
        return;
    }
    Vector3 p, s;
    Quaternion r;
    world_transform(object->parent, &p, &r, &s);
    object->scale = (Vector3){ value->x / s.x, value->y / s.y, value->z / s.z };
}

/* ---- game definition ---- */

typedef struct { char *version, *revision, *clientId, *bundleId; } GameDefinition;

void *GameDefinitionComponent_Construct(void)
{
    GameDefinition *definition = calloc(1, sizeof(GameDefinition));
    definition->version = copy(getenv("ENGINE_GAME_VERSION"));
    definition->revision = copy("");
    definition->clientId = copy("");
    definition->bundleId = copy("");
    return definition;
}

void GameDefinitionComponent_Destruct(void *self)
{
    GameDefinition *definition = self;
    free(definition->version);
    free(definition->revision);
    free(definition->clientId);
    free(definition->bundleId);
    free(definition);
}

void GameDefinitionComponent_SetVersion(void *self, const char *value) { replace(&((GameDefinition *)self)->version, value); }
const char *GameDefinitionComponent_GetVersion(void *self) { return ((GameDefinition *)self)->version; }
void GameDefinitionComponent_SetRevision(void *self, const char *value) { replace(&((GameDefinition *)self)->revision, value); }
const char *GameDefinitionComponent_GetRevision(void *self) { return ((GameDefinition *)self)->revision; }
void GameDefinitionComponent_SetClientID(void *self, const char *value) { replace(&((GameDefinition *)self)->clientId, value); }
const char *GameDefinitionComponent_GetClientID(void *self) { return ((GameDefinition *)self)->clientId; }
void GameDefinitionComponent_SetBundleId(void *self, const char *value) { replace(&((GameDefinition *)self)->bundleId, value); }
const char *GameDefinitionComponent_GetBundleId(void *self) { return ((GameDefinition *)self)->bundleId; }
