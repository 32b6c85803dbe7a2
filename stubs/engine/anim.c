/* Stand-in for the native engine's animation runtime, audio engine and physics engine: the entry
 * points that Ixtarex.Engine's animation, audio and physics components call through DllImport("__Internal").
 * It hands out handles, keeps what is set through them and answers from that: an animator passes
 * the events raised on it back to managed code at its next update (an embedded animator's clip
 * ends at the world's next flush of animation callbacks), a sound emitter reports the
 * states it is put in (it plays nothing), and a physics step reports contacts between bodies whose
 * sphere colliders overlap where their objects stand and whose layers collide. A body keeps its mass and
 * linear velocity, which an impulse changes. For the animation middleware it makes
 * characters in their rigs, keeps their control parameters, and broadcasts back each message a
 * character was sent, at the character's next network update. */
#include <math.h>
#include <stdlib.h>
#include <string.h>

/* ---------------------------------------------------------------- animation */

typedef void (*UnregisterUidCallback)(int uid);
typedef void (*DispatchEventCallback)(int uid, const char *eventName, float elapsedTime);

static UnregisterUidCallback animatorUnregister;
static DispatchEventCallback animatorDispatch;

#define MAX_PENDING_EVENTS 16

typedef struct Animator {
    int uid;
    float time;       /* seconds played */
    float timeScale;
    int pending;
    char events[MAX_PENDING_EVENTS][64];
    int currentClip;
    int playing;      /* an embedded animator's clip set and not yet ended */
    struct Animator *nextEmbedded;
} Animator;

static Animator *embeddedAnimators;

void BaseAnimatorComponent_SetCallbacks(UnregisterUidCallback unregisterUid, DispatchEventCallback dispatchEvent)
{
    animatorUnregister = unregisterUid;
    animatorDispatch = dispatchEvent;
}

static Animator *animator_new(void)
{
    Animator *a = calloc(1, sizeof(Animator));
    a->timeScale = 1.0f;
    return a;
}

void *BaseAnimatorComponent_Construct(void) { return animator_new(); }
void *AnimatorComponent_Construct(void) { return animator_new(); }
void *EmbeddedAnimatorComponent_Construct(void)
{
    Animator *a = animator_new();
    a->nextEmbedded = embeddedAnimators;
    embeddedAnimators = a;
    return a;
}
void *AnimationBinderComponent_Construct(void) { return animator_new(); }

/* An embedded animator plays the clip it was last set to. A clip has no art here, so it lasts no
 * time: it ends when the world next flushes its animation callbacks, which raises "clipEnd". */
void EmbeddedAnimatorComponent_SetCurrentClip_private(void *self, int value)
{
    if (!self)
        return;
    ((Animator *)self)->currentClip = value;
    ((Animator *)self)->playing = 1;
}

void anim_flush_clip_ends(void)
{
    /* Uids first: a handler may set a clip again or destroy its animator. */
    int uids[256], count = 0;
    for (Animator *a = embeddedAnimators; a && count < 256; a = a->nextEmbedded)
        if (a->playing) {
            a->playing = 0;
            uids[count++] = a->uid;
        }
    for (int i = 0; i < count; i++)
        if (animatorDispatch)
            animatorDispatch(uids[i], "clipEnd", 0.0f);
}
int EmbeddedAnimatorComponent_GetCurrentClip_private(void *self) { return self ? ((Animator *)self)->currentClip : 0; }

void BaseAnimatorComponent_Destruct(void *self)
{
    Animator *a = self;
    if (!a)
        return;
    if (animatorUnregister && a->uid)
        animatorUnregister(a->uid);
    for (Animator **p = &embeddedAnimators; *p; p = &(*p)->nextEmbedded)
        if (*p == a) {
            *p = a->nextEmbedded;
            break;
        }
    free(a);
}

void BaseAnimatorComponent_SetUid(void *self, int uid) { if (self) ((Animator *)self)->uid = uid; }
int BaseAnimatorComponent_GetUid(void *self) { return self ? ((Animator *)self)->uid : 0; }
void BaseAnimatorComponent_UpdateAnimatorBindings_private(void *colladaRoot) { (void)colladaRoot; }

void AnimatorComponent_LoadDatabase_private(void *self, const char *databasePath) { (void)self; (void)databasePath; }
void AnimatorComponent_CreateRootContext_private(void *self, const char *databasePath, void *gameObject, const char *actor, const char *animPackRef)
{
    (void)databasePath; (void)gameObject; (void)actor; (void)animPackRef;
    if (self)
        ((Animator *)self)->time = 0.0f;
}
void AnimatorComponent_ResetRootContext_private(void *self) { if (self) ((Animator *)self)->time = 0.0f; }
void AnimatorComponent_SetStateMachine_private(void *self, const char *stateMachine) { (void)self; (void)stateMachine; }
void AnimatorComponent_SetGlobalTimeScale_private(void *self, float timeScale) { if (self) ((Animator *)self)->timeScale = timeScale; }
float AnimatorComponent_GetGlobalTimeScale_private(void *self) { return self ? ((Animator *)self)->timeScale : 0.0f; }

/* An event raised on an animator reaches its handlers at the animator's next update. */
void AnimatorComponent_RaiseEvent(void *self, const char *eventName)
{
    Animator *a = self;
    if (!a || a->pending >= MAX_PENDING_EVENTS)
        return;
    strncpy(a->events[a->pending], eventName, sizeof(a->events[0]) - 1);
    a->events[a->pending][sizeof(a->events[0]) - 1] = 0;
    a->pending++;
}

void AnimatorComponent_Update_private(void *self, float dtMs)
{
    Animator *a = self;
    if (!a)
        return;
    a->time += dtMs / 1000.0f * a->timeScale;
    int count = a->pending;
    a->pending = 0;
    for (int i = 0; i < count; i++)
        if (animatorDispatch)
            animatorDispatch(a->uid, a->events[i], a->time);
}

/* ---------------------------------------------------------------- audio */

enum { EmitterError = 0, EmitterPlaying = 1, EmitterPaused = 2, EmitterStopped = 4 };

typedef void (*EmitterStateChanged)(void *instance, int state);

typedef struct Emitter {
    char label[128];
    char group[128];
    float position[3];
    float volume;
    float pitch;
    int state;
    EmitterStateChanged onStateChanged;
    struct Emitter *next;
} Emitter;

static Emitter *emitters;

static void emitter_set_state(Emitter *e, int state)
{
    e->state = state;
    if (e->onStateChanged)
        e->onStateChanged(e, state);
}

void *SoundEmitter_Construct(void *creationToken, const char *label, const float *position, float refDistance, float maxDistance,
                             const char *group, EmitterStateChanged onEmitterStateChanged, const char *debugStr, float preciseDelay, unsigned char asyncCreation)
{
    (void)creationToken; (void)refDistance; (void)maxDistance; (void)debugStr; (void)preciseDelay; (void)asyncCreation;
    Emitter *e = calloc(1, sizeof(Emitter));
    if (label)
        strncpy(e->label, label, sizeof(e->label) - 1);
    if (group)
        strncpy(e->group, group, sizeof(e->group) - 1);
    if (position)
        memcpy(e->position, position, sizeof(e->position));
    e->volume = 1.0f;
    e->pitch = 1.0f;
    e->onStateChanged = onEmitterStateChanged;
    e->next = emitters;
    emitters = e;
    return e;
}

void SoundEmitter_Destruct(void *self)
{
    for (Emitter **p = &emitters; *p; p = &(*p)->next) {
        if (*p == self) {
            *p = ((Emitter *)self)->next;
            free(self);
            return;
        }
    }
}

/* What emitters were played: the last labels, in order (a device would play them). */
static char emitterPlayed[64][128];
static int emitterPlayCount;

void SoundEmitter_Play_private(void *self, float fadeTime)
{
    (void)fadeTime;
    if (!self)
        return;
    memcpy(emitterPlayed[emitterPlayCount % 64], ((Emitter *)self)->label, sizeof(emitterPlayed[0]));
    emitterPlayCount++;
    emitter_set_state(self, EmitterPlaying);
}
int32_t SoundEmitter_GetPlayCount(void) { return emitterPlayCount; }
const char *SoundEmitter_GetPlayedLabel(int32_t index) { return index >= 0 && index < emitterPlayCount && index >= emitterPlayCount - 64 ? emitterPlayed[index % 64] : NULL; }
void SoundEmitter_Stop_private(void *self, float fadeTime) { (void)fadeTime; if (self) emitter_set_state(self, EmitterStopped); }
void SoundEmitter_Pause_private(void *self, float fadeTime) { (void)fadeTime; if (self) emitter_set_state(self, EmitterPaused); }
void SoundEmitter_Resume_private(void *self, float fadeTime) { (void)fadeTime; if (self) emitter_set_state(self, EmitterPlaying); }
unsigned char SoundEmitter_IsPlaying(void *self) { return self && ((Emitter *)self)->state == EmitterPlaying; }
unsigned char SoundEmitter_GetIsPaused(void *self) { return self && ((Emitter *)self)->state == EmitterPaused; }
unsigned char SoundEmitter_IsValid_private(void *self) { return self != NULL; }
void SoundEmitter_SetPosition(void *self, const float *position) { if (self && position) memcpy(((Emitter *)self)->position, position, 3 * sizeof(float)); }
void SoundEmitter_SetVolume(void *self, float value, float fadeTime) { (void)fadeTime; if (self) ((Emitter *)self)->volume = value; }
float SoundEmitter_GetVolume(void *self) { return self ? ((Emitter *)self)->volume : 0.0f; }
void SoundEmitter_SetPitch(void *self, float pitch) { if (self) ((Emitter *)self)->pitch = pitch; }
float SoundEmitter_GetPitch(void *self) { return self ? ((Emitter *)self)->pitch : 0.0f; }

/* The sound manager: a listener, a reverb, packs, and a stack of group snapshots. */
static float listenerPosition[3];
static char snapshots[16][64];
static int snapshotCount;

unsigned char VoxManager_Init_private(void *userMusicStateChanged, int deviceLevel) { (void)userMusicStateChanged; (void)deviceLevel; return 1; }
void VoxManager_LoadPack_private(const char *packName) { (void)packName; }
/* A frame's step of the sound engine: the stand-in mixes nothing and its emitters change state only
 * when told, so there is nothing to step. */
void VoxManager_OnAudioProgress_private(void) { }
void VoxManager_UnloadPack_private(const char *packName) { (void)packName; }
void VoxManager_UpdateListener(const float *position, const float *front, const float *up)
{
    (void)front; (void)up;
    if (position)
        memcpy(listenerPosition, position, sizeof(listenerPosition));
}
/* What was handed to be played once: the last labels, in order (a device would play them). */
static char played[64][64];
static int playCount;

unsigned char VoxManager_PlaySound_private(const char *label, const float *position, float refDistance, float maxDistance, const char *group, const char *debugStr)
{
    (void)position; (void)refDistance; (void)maxDistance; (void)group; (void)debugStr;
    if (label == NULL || label[0] == 0)
        return 0;
    strncpy(played[playCount % 64], label, sizeof(played[0]) - 1);
    played[playCount % 64][sizeof(played[0]) - 1] = 0;
    playCount++;
    return 1;
}
int32_t VoxManager_GetPlayCount(void) { return playCount; }
/* A sound played once ends by itself here (the stand-in plays nothing), so there is none left to stop. */
void VoxManager_StopSound_private(const char *label, float fadeoutTime) { (void)label; (void)fadeoutTime; }
const char *VoxManager_GetPlayedLabel(int32_t index) { return index >= 0 && index < playCount && index >= playCount - 64 ? played[index % 64] : NULL; }
unsigned char VoxManager_ChangeReverbPreset(const char *preset, float fadeIn) { (void)fadeIn; return preset != NULL; }

/* Stopping a group stops every emitter that plays in it (a stopped emitter's handler may destruct it). */
void VoxManager_StopGroup_private(const char *groupName, float fadeoutTime)
{
    (void)fadeoutTime;
    for (Emitter *e = emitters, *next; e; e = next) {
        next = e->next;
        if (groupName && strcmp(e->group, groupName) == 0 && e->state != EmitterStopped)
            emitter_set_state(e, EmitterStopped);
    }
}

/* The volume set on each group, given back; a group never set plays at full volume. */
static char groupNames[16][64];
static float groupVolumes[16];
static int groupCount;

static int group_index(const char *groupName)
{
    for (int i = 0; i < groupCount; i++)
        if (strcmp(groupNames[i], groupName) == 0)
            return i;
    return -1;
}

void VoxManager_SetGroupVolume_private(const char *label, float volume, float fadeTime)
{
    (void)fadeTime;
    if (!label)
        return;
    int i = group_index(label);
    if (i < 0) {
        if (groupCount >= 16)
            return;
        i = groupCount++;
        strncpy(groupNames[i], label, sizeof(groupNames[0]) - 1);
        groupNames[i][sizeof(groupNames[0]) - 1] = 0;
    }
    groupVolumes[i] = volume;
}

float VoxManager_GetGroupVolume(const char *groupName)
{
    int i = groupName ? group_index(groupName) : -1;
    return i < 0 ? 1.0f : groupVolumes[i];
}

unsigned char VoxManager_PushGroupSnapshot(const char *name)
{
    if (!name || snapshotCount >= 16)
        return 0;
    strncpy(snapshots[snapshotCount], name, sizeof(snapshots[0]) - 1);
    snapshots[snapshotCount][sizeof(snapshots[0]) - 1] = 0;
    snapshotCount++;
    return 1;
}

/* Only the snapshot on top of the stack can be popped. */
unsigned char VoxManager_PopGroupSnapshot(const char *name)
{
    if (!name || snapshotCount == 0 || strcmp(snapshots[snapshotCount - 1], name) != 0)
        return 0;
    snapshotCount--;
    return 1;
}

/* ---------------------------------------------------------------- physics */

typedef void (*ContactCallback)(void *rigidBody, void *otherPhysicsObject, const float *contactPoint, float separatingVelocity, const float *contactPointNormal, int material);

static ContactCallback contactCallback;

#define MAX_SHAPES 8

typedef struct Physics {
    int layerBits[32];
    int layerCount;
} Physics;

typedef struct PhysicsObject {
    void *gameObject;
    int isBody;
    Physics *physics;
    int layer;
    int reportsContacts;
    int hasSphere;
    float center[3];
    float radius;
    float mass;        /* a body's; 0 is a fixed body */
    float velocity[3]; /* a body's linear velocity (the stand-in moves nothing by it) */
    struct PhysicsObject *shapes[MAX_SHAPES];
    int shapeCount;
    struct PhysicsObject *next;
} PhysicsObject;

static PhysicsObject *physicsObjects;

void *PhysicsComponent_Construct(unsigned char useMultithreading) { (void)useMultithreading; return calloc(1, sizeof(Physics)); }
void PhysicsComponent_Destruct(void *self) { free(self); }
void PhysicsComponent_OnStart_private(void *self) { (void)self; }
void PhysicsComponent_RegisterMaterial_private(void *self, int materialTypeId, void *colors) { (void)self; (void)materialTypeId; (void)colors; }
void PhysicsComponent_UnregisterMaterial_private(void *self, int materialTypeId) { (void)self; (void)materialTypeId; }

/* layerBitsPerLayer[n]: bit m set when layer n collides with layer m. */
void PhysicsComponent_SetCollisionFilter_private(void *self, const int *layerBitsPerLayer, int layerCount)
{
    Physics *p = self;
    if (!p)
        return;
    p->layerCount = layerCount < 32 ? layerCount : 32;
    memset(p->layerBits, 0, sizeof(p->layerBits));
    memcpy(p->layerBits, layerBitsPerLayer, p->layerCount * sizeof(int));
}

static PhysicsObject *physics_object_new(void *gameObject, int isBody)
{
    PhysicsObject *o = calloc(1, sizeof(PhysicsObject));
    o->gameObject = gameObject;
    o->isBody = isBody;
    o->mass = 1.0f;
    o->next = physicsObjects;
    physicsObjects = o;
    return o;
}

static void physics_object_free(void *self)
{
    for (PhysicsObject **p = &physicsObjects; *p; p = &(*p)->next) {
        if (*p == self) {
            *p = ((PhysicsObject *)self)->next;
            break;
        }
    }
    for (PhysicsObject *o = physicsObjects; o; o = o->next)
        for (int i = 0; i < o->shapeCount; i++)
            if (o->shapes[i] == self)
                o->shapes[i--] = o->shapes[--o->shapeCount];
    free(self);
}

void *RigidBodyComponent_Construct(void *gameObject) { return physics_object_new(gameObject, 1); }
void RigidBodyComponent_Destruct(void *self) { physics_object_free(self); }
void *ColliderComponent_Construct(void *gameObject) { return physics_object_new(gameObject, 0); }
void ColliderComponent_Destruct(void *self) { physics_object_free(self); }
void RigidBodyComponent_RegisterPhysicsContactDelegate(ContactCallback callback) { contactCallback = callback; }
void RigidBodyComponent_RegisterForPhysicsContact(void *self, unsigned char mustRegister) { if (self) ((PhysicsObject *)self)->reportsContacts = mustRegister; }

void RigidBodyComponent_CreateCompoundShape_private(void *self, void *const *colliders, int count)
{
    PhysicsObject *body = self;
    if (!body)
        return;
    body->shapeCount = 0;
    for (int i = 0; i < count && body->shapeCount < MAX_SHAPES; i++)
        if (colliders[i])
            body->shapes[body->shapeCount++] = colliders[i];
}

float RigidBodyComponent_GetMass(void *self) { return self ? ((PhysicsObject *)self)->mass : 0.0f; }
void RigidBodyComponent_SetMass(void *self, float value) { if (self) ((PhysicsObject *)self)->mass = value; }
void RigidBodyComponent_GetLinearVelocity(void *self, float *ret) { if (self) memcpy(ret, ((PhysicsObject *)self)->velocity, 3 * sizeof(float)); }
void RigidBodyComponent_SetLinearVelocity(void *self, const float *value) { if (self) memcpy(((PhysicsObject *)self)->velocity, value, 3 * sizeof(float)); }

/* An impulse at the centre of mass changes the velocity by impulse / mass; a fixed body (mass 0) keeps its own. */
void RigidBodyComponent_ApplyLinearImpulse(void *self, const float *impulse)
{
    PhysicsObject *body = self;
    if (!body || body->mass <= 0.0f)
        return;
    for (int i = 0; i < 3; i++)
        body->velocity[i] += impulse[i] / body->mass;
}

void PhysicsObjectComponent_SetPhysicComponent_private(void *self, void *physics) { if (self) ((PhysicsObject *)self)->physics = physics; }
void PhysicsObjectComponent_SetCollisionFilterInfo_private(void *self, int layer, int systemGroup, int subSystemId, int subSystemDontCollideWith)
{
    (void)systemGroup; (void)subSystemId; (void)subSystemDontCollideWith;
    if (self)
        ((PhysicsObject *)self)->layer = layer;
}
unsigned char PhysicsObjectComponent_HasRigidBody_private(void *self) { return self && ((PhysicsObject *)self)->isBody; }

void ColliderComponent_CreateSphereShape_private(void *self, const float *center, float radius, int collisionFlags)
{
    (void)collisionFlags;
    PhysicsObject *o = self;
    if (!o)
        return;
    memcpy(o->center, center, sizeof(o->center));
    o->radius = radius;
    o->hasSphere = 1;
}
/* A capsule, kept as the sphere of its radius around the middle of its axis (the stand-in's trigger shapes are spheres). */
void ColliderComponent_CreateCapsuleShape_private(void *self, const float *start, const float *end, float radius)
{
    PhysicsObject *o = self;
    if (!o)
        return;
    for (int k = 0; k < 3; k++)
        o->center[k] = (start[k] + end[k]) * 0.5f;
    o->radius = radius;
    o->hasSphere = 1;
}
void ColliderComponent_DestroyShape_private(void *self) { if (self) ((PhysicsObject *)self)->hasSphere = 0; }

void GameObject_GetWorldPosition_private(void *self, float *ret);

/* A sphere's centre in the world: its collider's object's position plus the local centre. */
static void sphere_center(const PhysicsObject *shape, float center[3])
{
    float position[3] = { 0.0f, 0.0f, 0.0f };
    if (shape->gameObject)
        GameObject_GetWorldPosition_private(shape->gameObject, position);
    for (int k = 0; k < 3; k++)
        center[k] = position[k] + shape->center[k];
}

/* Whether two bodies touch: one sphere of each overlaps; point is set between their centres. */
static int bodies_touch(const PhysicsObject *a, const PhysicsObject *b, float point[3])
{
    for (int i = 0; i < a->shapeCount; i++) {
        for (int j = 0; j < b->shapeCount; j++) {
            const PhysicsObject *sa = a->shapes[i], *sb = b->shapes[j];
            if (!sa->hasSphere || !sb->hasSphere)
                continue;
            float ca[3], cb[3], d[3], length = 0.0f;
            sphere_center(sa, ca);
            sphere_center(sb, cb);
            for (int k = 0; k < 3; k++) {
                d[k] = cb[k] - ca[k];
                length += d[k] * d[k];
            }
            if (sqrtf(length) < sa->radius + sb->radius) {
                for (int k = 0; k < 3; k++)
                    point[k] = (ca[k] + cb[k]) * 0.5f;
                return 1;
            }
        }
    }
    return 0;
}

/* A step reports, to each body that asked for contacts, the bodies it touches on a layer its own
 * layer collides with. */
void PhysicsComponent_UpdateStep_private(void *self, float dt)
{
    (void)dt;
    Physics *p = self;
    if (!p || !contactCallback)
        return;
    for (PhysicsObject *a = physicsObjects; a; a = a->next) {
        if (!a->isBody || a->physics != p || !a->reportsContacts)
            continue;
        for (PhysicsObject *b = physicsObjects; b; b = b->next) {
            if (b == a || !b->isBody || b->physics != p)
                continue;
            if (a->layer < 0 || a->layer >= 32 || b->layer < 0 || b->layer >= 32 || !(p->layerBits[a->layer] & (1 << b->layer)))
                continue;
            float point[3], normal[3] = { 0.0f, 1.0f, 0.0f };
            if (bodies_touch(a, b, point))
                contactCallback(a, b, point, 0.0f, normal, 0);
        }
    }
}

/* ---------------------------------------------------------------- animation middleware */

typedef struct {
    int initialized;
    int threadCount;
} MorphemeSystem;

void MorphemeSystemComponent_SetNativeCallbacks(void *beginProfiling, void *endProfiling, void *logWarning) { (void)beginProfiling; (void)endProfiling; (void)logWarning; }
void MorphemeSystemComponent_SystemInit(void) {}
void MorphemeSystemComponent_SystemQuit(void) {}
void MorphemeSystemComponent_ThreadInit(void) {}
void MorphemeSystemComponent_ThreadQuit(void) {}
void *MorphemeSystemComponent_Construct(void) { return calloc(1, sizeof(MorphemeSystem)); }
void MorphemeSystemComponent_Destruct(void *self) { free(self); }
void MorphemeSystemComponent_Initialize_private(void *self, void *physicsWorld, void *heapAllocator)
{
    (void)physicsWorld; (void)heapAllocator;
    if (self)
        ((MorphemeSystem *)self)->initialized = 1;
}
void MorphemeSystemComponent_DeInitialize_private(void *self) { if (self) ((MorphemeSystem *)self)->initialized = 0; }
unsigned char MorphemeSystemComponent_IsInitialized(void *self) { return self && ((MorphemeSystem *)self)->initialized; }
void MorphemeSystemComponent_ResetMem(void *self) { (void)self; }
/* The networks of every character are read from one file of the data folder. */
const char *MorphemeSystemComponent_GetFormatedNetworkFilename(void *self) { (void)self; return "Morpheme/AllNetworks.nmb"; }
void MorphemeSystemComponent_PreSimulationPhysics(void *self, float timestep) { (void)self; (void)timestep; }
void MorphemeSystemComponent_PostSimulationPhysics(void *self, float timestep) { (void)self; (void)timestep; }

typedef struct {
    int bundleSize;
    int loadedRigs;
} CharacterDefinition;

void CharacterDef_SetNativeCallbacks(void *openAnimFile, void *getAnimFileSize, void *getAnimFile, void *closeAnimFile) { (void)openAnimFile; (void)getAnimFileSize; (void)getAnimFile; (void)closeAnimFile; }
void *CharacterDef_CreateCharacterDef_private(const void *bundle, int bundleSize, const char *filepath)
{
    (void)bundle; (void)filepath;
    CharacterDefinition *d = calloc(1, sizeof(CharacterDefinition));
    d->bundleSize = bundleSize;
    return d;
}
void CharacterDef_Destruct(void *self) { free(self); }
void CharacterDef_LoadAllAnimations_private(void *self, const char *animFilesDirectory) { (void)self; (void)animFilesDirectory; }
unsigned char CharacterDef_LoadAnimationsForRigName_private(void *self, const char *rigName, const char *animFilesDirectory)
{
    (void)rigName; (void)animFilesDirectory;
    if (!self)
        return 0;
    ((CharacterDefinition *)self)->loadedRigs++;
    return 1;
}
unsigned char CharacterDef_UnloadAnimationsForRigName_private(void *self, const char *rigName)
{
    (void)rigName;
    if (!self)
        return 0;
    ((CharacterDefinition *)self)->loadedRigs--;
    return 1;
}

#define MAX_PARAMETERS 64
#define MAX_MESSAGES 32
#define MAX_EVENTS 16

typedef struct {
    int created;
    char rig[64];
    float position[3];
    float parameters[MAX_PARAMETERS];
    int sent[MAX_MESSAGES], sentCount;
    int broadcast[MAX_MESSAGES], broadcastCount;
    char messageNames[MAX_MESSAGES][64];
    int messageNameCount;
    char nodeNames[MAX_PARAMETERS][64];
    int nodeNameCount;
    int pendingEvents[MAX_EVENTS][2], pendingEventCount;
    int events[MAX_EVENTS][2], eventCount;
    char trackNames[MAX_EVENTS][64];
    int trackNameCount;
    char eventNames[MAX_EVENTS][64];
    int eventNameCount;
} MorphemeCharacter;

/* Names are numbered in the order a character is first asked for them; -1 once its table is full. */
static int name_id(char names[][64], int *count, int max, const char *name)
{
    if (!name)
        return -1;
    for (int i = 0; i < *count; i++)
        if (strncmp(names[i], name, 63) == 0)
            return i;
    if (*count >= max)
        return -1;
    strncpy(names[*count], name, 63);
    names[*count][63] = 0;
    return (*count)++;
}

void *MorphemeComponent_Construct(void *morphemeSystem) { (void)morphemeSystem; return calloc(1, sizeof(MorphemeCharacter)); }
void MorphemeComponent_Destruct(void *self) { free(self); }
void MorphemeComponent_SetActive(void *self, unsigned char active) { (void)self; (void)active; }
void MorphemeComponent_Terminate(void *self) { if (self) ((MorphemeCharacter *)self)->created = 0; }

unsigned char MorphemeComponent_CreateMorphemeCharacter_private(void *self, void *characterDef, const char *rigName, float px, float py, float pz,
                                                                 float qx, float qy, float qz, float qw, float scale)
{
    (void)qx; (void)qy; (void)qz; (void)qw; (void)scale;
    MorphemeCharacter *c = self;
    if (!c || !characterDef)
        return 0;
    strncpy(c->rig, rigName ? rigName : "", sizeof(c->rig) - 1);
    c->position[0] = px;
    c->position[1] = py;
    c->position[2] = pz;
    c->created = 1;
    return 1;
}

void MorphemeComponent_SetFloat_private(void *self, int nodeId, float value)
{
    if (self && nodeId >= 0 && nodeId < MAX_PARAMETERS)
        ((MorphemeCharacter *)self)->parameters[nodeId] = value;
}
float MorphemeComponent_GetFloat_private(void *self, int nodeId)
{
    return self && nodeId >= 0 && nodeId < MAX_PARAMETERS ? ((MorphemeCharacter *)self)->parameters[nodeId] : 0.0f;
}

int MorphemeComponent_GetMessageId(void *self, const char *msgName)
{
    MorphemeCharacter *c = self;
    return c ? name_id(c->messageNames, &c->messageNameCount, MAX_MESSAGES, msgName) : -1;
}
int MorphemeComponent_GetNodeIDFromNodeName(void *self, const char *nodeName)
{
    MorphemeCharacter *c = self;
    return c ? name_id(c->nodeNames, &c->nodeNameCount, MAX_PARAMETERS, nodeName) : -1;
}

/* A message sent to a character is taken at its next update, which broadcasts it. */
unsigned char MorphemeComponent_SendMessage(void *self, int msgId)
{
    MorphemeCharacter *c = self;
    if (!c || !c->created || c->sentCount >= MAX_MESSAGES)
        return 0;
    c->sent[c->sentCount++] = msgId;
    return 1;
}

void MorphemeComponent_UpdateNetwork(void *self, float deltaTime)
{
    (void)deltaTime;
    MorphemeCharacter *c = self;
    if (!c)
        return;
    memcpy(c->broadcast, c->sent, c->sentCount * sizeof(int));
    c->broadcastCount = c->sentCount;
    c->sentCount = 0;
    memcpy(c->events, c->pendingEvents, sizeof(c->events));
    c->eventCount = c->pendingEventCount;
    c->pendingEventCount = 0;
}

int MorphemeComponent_GetBroadcastedMessageCount(void *self) { return self ? ((MorphemeCharacter *)self)->broadcastCount : 0; }
void MorphemeComponent_GetBroadcastedMessageIDs(void *self, int *messageIds, int size)
{
    MorphemeCharacter *c = self;
    if (!c)
        return;
    for (int i = 0; i < size && i < c->broadcastCount; i++)
        messageIds[i] = c->broadcast[i];
}

/* The characters play no animation: the events their clips would raise are fed by a test, as the
   touch feed feeds taps, and come back (discrete) from the character's next update. */
void EngineStub_PushAnimationEvent(void *self, const char *track, const char *name)
{
    MorphemeCharacter *c = self;
    if (!c || c->pendingEventCount >= MAX_EVENTS)
        return;
    c->pendingEvents[c->pendingEventCount][0] = name_id(c->trackNames, &c->trackNameCount, MAX_EVENTS, track);
    c->pendingEvents[c->pendingEventCount++][1] = name_id(c->eventNames, &c->eventNameCount, MAX_EVENTS, name);
}
int MorphemeComponent_FillEventList(void *self) { return self ? ((MorphemeCharacter *)self)->eventCount : 0; }
void MorphemeComponent_ClearEventList(void *self) { if (self) ((MorphemeCharacter *)self)->eventCount = 0; }
unsigned char MorphemeComponent_IsEventDiscrete(void *self, int index) { return self && index >= 0 && index < ((MorphemeCharacter *)self)->eventCount; }
int MorphemeComponent_GetEventTrackId(void *self, int index) { return MorphemeComponent_IsEventDiscrete(self, index) ? ((MorphemeCharacter *)self)->events[index][0] : -1; }
int MorphemeComponent_GetEventNameId(void *self, int index) { return MorphemeComponent_IsEventDiscrete(self, index) ? ((MorphemeCharacter *)self)->events[index][1] : -1; }
const char *MorphemeComponent_GetEventTrackName(void *self, int id) { return self && id >= 0 && id < ((MorphemeCharacter *)self)->trackNameCount ? ((MorphemeCharacter *)self)->trackNames[id] : NULL; }
const char *MorphemeComponent_GetEventName_private(void *self, int id) { return self && id >= 0 && id < ((MorphemeCharacter *)self)->eventNameCount ? ((MorphemeCharacter *)self)->eventNames[id] : NULL; }
