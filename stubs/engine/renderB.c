/* Stand-in for the native engine's scene side as Ixtarex.Engine's scene code reaches it through
 * DllImport("__Internal"): custom mesh parts (vertices, indices, colours and the bounding box worked
 * out from the positions), billboards, scene-node user data (layers, cull mode, usage), the Collada
 * databases (the node tree of a .dae file's visual scene, read from the file), the PVS manager and
 * the shadow, LOD and batching nodes. It draws nothing; handles are non-zero and what is set through
 * them is given back. Scene-node handles come from render.c (SceneNodeComponent_Construct). */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "engine.h"

/* From render.c: scene nodes and their bounding box and materials. */
void *SceneNodeComponent_Construct(void);
void SceneNodeComponent_Destruct(void *self);
void MeshComponent_SetBoundingBox_private(void *self, const void *box);
void MeshComponent_SetMaterial_private(void *self, int32_t index, void *material);
int32_t MeshComponent_GetMaterialCount_private(void *self);
void *MeshComponent_GetMaterial_private(void *self, int32_t index);

/* ---- values kept for a handle, by key ---------------------------------------------------- */

typedef struct Value { const void *owner; char key[48]; int size; unsigned char *data; struct Value *next; } Value;
static Value *values;

static Value *find_value(const void *owner, const char *key)
{
    for (Value *v = values; v; v = v->next)
        if (v->owner == owner && strcmp(v->key, key) == 0)
            return v;
    return NULL;
}

static void keep(const void *owner, const char *key, const void *data, int size)
{
    Value *v = find_value(owner, key);
    if (!v) {
        v = calloc(1, sizeof *v);
        v->owner = owner;
        snprintf(v->key, sizeof v->key, "%s", key);
        v->next = values;
        values = v;
    }
    free(v->data);
    v->data = malloc(size > 0 ? size : 1);
    memcpy(v->data, data, size);
    v->size = size;
}

/* Copies what was kept into out (zeros when nothing was); gives back the size kept. */
static int given(const void *owner, const char *key, void *out, int size)
{
    Value *v = find_value(owner, key);
    memset(out, 0, size);
    if (!v)
        return 0;
    memcpy(out, v->data, v->size < size ? v->size : size);
    return v->size;
}

/* ---- custom meshes ----------------------------------------------------------------------- */

enum { DESC_POSITION = 1, DESC_NORMAL = 2, DESC_COLOR0 = 4, DESC_TEXCOORD0 = 8, DESC_CUSTOM0 = 16 };
#define MAX_PARTS 16

typedef struct {
    int primitive, vertexCount, indexCount, stride, primitiveCount;
    unsigned char *vertices; int vertexBytes;
    unsigned char *indices; int indexBytes;
} Part;

typedef struct Mesh { const void *owner; int partCount; Part parts[MAX_PARTS]; struct Mesh *next; } Mesh;
static Mesh *meshes;

static Mesh *mesh_of(const void *self, int create)
{
    for (Mesh *m = meshes; m; m = m->next)
        if (m->owner == self)
            return m;
    if (!create)
        return NULL;
    Mesh *m = calloc(1, sizeof *m);
    m->owner = self;
    m->next = meshes;
    meshes = m;
    return m;
}

static void mesh_clear(Mesh *m)
{
    for (int i = 0; i < m->partCount; i++) {
        free(m->parts[i].vertices);
        free(m->parts[i].indices);
    }
    memset(m->parts, 0, sizeof m->parts);
    m->partCount = 0;
}

static Part *part_of(void *self, int32_t index)
{
    Mesh *m = mesh_of(self, 0);
    return m && index >= 0 && index < m->partCount ? &m->parts[index] : NULL;
}

static int stride_of(int descriptor)
{
    int stride = 0;
    if (descriptor & DESC_POSITION) stride += 12;
    if (descriptor & DESC_NORMAL) stride += 12;
    if (descriptor & DESC_COLOR0) stride += 4;
    if (descriptor & DESC_TEXCOORD0) stride += 8;
    if (descriptor & DESC_CUSTOM0) stride += 12;
    return stride > 0 ? stride : 12;
}

/* A custom mesh takes parts; any earlier geometry goes. */
int32_t MeshComponent_InitCustomMesh_private(void *self) { mesh_clear(mesh_of(self, 1)); return 1; }

int32_t MeshComponent_CreateMeshPart_private(void *self, int32_t primitive, int32_t vertexCount, int32_t indexCount, int32_t descriptor,
                                             void *material, uint8_t dynamicVertex, uint8_t dynamicIndex)
{
    (void)dynamicVertex; (void)dynamicIndex;
    Mesh *m = mesh_of(self, 1);
    if (m->partCount >= MAX_PARTS)
        return -1;
    int index = m->partCount++;
    Part *p = &m->parts[index];
    p->primitive = primitive;
    p->vertexCount = vertexCount;
    p->indexCount = indexCount;
    p->stride = stride_of(descriptor);
    MeshComponent_SetMaterial_private(self, index, material);
    return index;
}

void MeshComponent_RemoveMesh(void *self) { Mesh *m = mesh_of(self, 0); if (m) mesh_clear(m); }
void MeshComponent_Clear_private(void *self) { MeshComponent_RemoveMesh(self); }

static void copy_bytes(unsigned char **buffer, int *bytes, const void *data, int size)
{
    free(*buffer);
    *buffer = malloc(size > 0 ? size : 1);
    memcpy(*buffer, data, size);
    *bytes = size;
}

void MeshComponent_SetVertexData_private(void *self, int32_t index, const void *data, int32_t size)
{
    Part *p = part_of(self, index);
    if (!p || size < 0)
        return;
    copy_bytes(&p->vertices, &p->vertexBytes, data, size);
    p->vertexCount = size / p->stride;
}

void MeshComponent_SetIndexData_private(void *self, int32_t index, const void *data, int32_t size)
{
    Part *p = part_of(self, index);
    if (!p || size < 0)
        return;
    copy_bytes(&p->indices, &p->indexBytes, data, size);
    p->indexCount = size / 2;
}

void MeshComponent_SetPrimitiveCount_private(void *self, int32_t index, int32_t value) { Part *p = part_of(self, index); if (p) p->primitiveCount = value; }
/* The engine makes every part's index buffer of 16-bit indices (E_INDEX_TYPE EIT_16BIT, 0). */
int32_t MeshComponent_GetIndexType_private(void *self, int32_t index) { (void)self; (void)index; return 0; }
int32_t MeshComponent_GetPrimitiveCount_private(void *self, int32_t index) { Part *p = part_of(self, index); return p ? p->primitiveCount : 0; }
int32_t MeshComponent_GetVertexCount(void *self, int32_t index) { Part *p = part_of(self, index); return p ? p->vertexCount : 0; }
int32_t MeshComponent_GetIndexCount(void *self, int32_t index) { Part *p = part_of(self, index); return p ? p->indexCount : 0; }
int32_t MeshComponent_GetTriangleCount(void *self, int32_t index) { Part *p = part_of(self, index); return p && p->primitive == 3 ? p->primitiveCount : 0; }

int32_t MeshComponent_GetVertexPositionsCount_private(void *self)
{
    Mesh *m = mesh_of(self, 0);
    int count = 0;
    for (int i = 0; m && i < m->partCount; i++)
        count += m->parts[i].vertexCount;
    return count;
}

/* The positions of every part, one after another (x, y, z floats); gives back how many. */
int32_t MeshComponent_GetVertexPositions_private(void *self, float *data)
{
    Mesh *m = mesh_of(self, 0);
    int count = 0;
    for (int i = 0; m && i < m->partCount; i++) {
        Part *p = &m->parts[i];
        for (int v = 0; p->vertices && v < p->vertexCount; v++, count++)
            memcpy(data + 3 * count, p->vertices + v * p->stride, 12);
    }
    return count;
}

/* Colours go to every vertex of the mesh, four bytes a vertex. */
void MeshComponent_SetVertexColors_private(void *self, const void *data, int32_t size, int32_t mask, int32_t attribute)
{
    (void)mask; (void)attribute;
    keep(self, "vertexColors", data, size);
}

int32_t MeshComponent_GetVertexColors_private(void *self, void *data)
{
    Value *v = find_value(self, "vertexColors");
    if (!v)
        return 0;
    memcpy(data, v->data, v->size);
    return v->size / 4;
}

void MeshComponent_UnsharedVertexAttribute_private(void *self, int32_t attribute) { keep(self, "unshared", &attribute, sizeof attribute); }

/* The box holding every vertex position, given to the node as its bounding box. */
void MeshComponent_UpdateBoundingBox(void *self)
{
    Mesh *m = mesh_of(self, 0);
    float box[6] = { 0 };
    int first = 1;
    for (int i = 0; m && i < m->partCount; i++) {
        Part *p = &m->parts[i];
        for (int v = 0; p->vertices && v < p->vertexCount; v++) {
            float position[3];
            memcpy(position, p->vertices + v * p->stride, sizeof position);
            for (int k = 0; k < 3; k++) {
                if (first || position[k] < box[k]) box[k] = position[k];
                if (first || position[k] > box[3 + k]) box[3 + k] = position[k];
            }
            first = 0;
        }
    }
    MeshComponent_SetBoundingBox_private(self, box);
}

/* Cubes and spheres are the engine's own geometry: the node keeps which one it holds. */
void MeshComponent_BindToNewSceneNodeCube_private(void *self, void *gameObject) { int shape = 1; keep(self, "shape", &shape, sizeof shape); keep(self, "owner", &gameObject, sizeof gameObject); }
void MeshComponent_BindToNewSceneNodeSphere_private(void *self, void *gameObject) { int shape = 2; keep(self, "shape", &shape, sizeof shape); keep(self, "owner", &gameObject, sizeof gameObject); }
void MeshComponent_SetTechniqueModifierEnable(void *self, const char *modifier, uint8_t enable) { keep(self, modifier ? modifier : "", &enable, sizeof enable); }

/* ---- billboards -------------------------------------------------------------------------- */

void *BillboardComponent_Construct(void) { return SceneNodeComponent_Construct(); }
void BillboardComponent_SetBillboardType(void *self, int32_t type) { keep(self, "billboardType", &type, sizeof type); }
int32_t BillboardComponent_GetBillboardType(void *self) { int32_t v; given(self, "billboardType", &v, sizeof v); return v; }
void BillboardComponent_SetBillboardOrientation(void *self, int32_t value) { keep(self, "billboardOrientation", &value, sizeof value); }
int32_t BillboardComponent_GetBillboardOrientation(void *self) { int32_t v; given(self, "billboardOrientation", &v, sizeof v); return v; }
void BillboardComponent_SetFront(void *self, const float *front) { keep(self, "front", front, 12); }
void BillboardComponent_GetFront(void *self, float *ret) { given(self, "front", ret, 12); }
void BillboardComponent_SetUp(void *self, const float *up) { keep(self, "up", up, 12); }
void BillboardComponent_GetUp(void *self, float *ret) { given(self, "up", ret, 12); }
void BillboardComponent_Update_private(void *self) { (void)self; }

/* ---- mesh renderers: the meshes they draw, in order ----------------------------------------- */

#define MAX_RENDERED 64
typedef struct { int32_t count; void *meshes[MAX_RENDERED]; } Rendered;

void *MeshRendererComponent_Construct(void) { return SceneNodeComponent_Construct(); }
void MeshRendererComponent_Update_private(void *self) { (void)self; }
void MeshRendererComponent_ClearMeshes_private(void *self) { Rendered r = { 0 }; keep(self, "rendered", &r, sizeof r); }

void MeshRendererComponent_AddMesh_private(void *self, void *mesh)
{
    Rendered r;
    given(self, "rendered", &r, sizeof r);
    if (r.count < MAX_RENDERED)
        r.meshes[r.count++] = mesh;
    keep(self, "rendered", &r, sizeof r);
}

void MeshRendererComponent_SetMaterial_private(void *self, void *material) { keep(self, "material", &material, sizeof material); }
void *MeshRendererComponent_GetMaterial_private(void *self) { void *m; given(self, "material", &m, sizeof m); return m; }

/* ---- scene-node user data ---------------------------------------------------------------- */

#define MAX_LAYERS 32
typedef struct { int32_t count; int32_t layers[MAX_LAYERS]; } Layers;

void *SceneNodeUserData_Construct(void *sceneNode) { (void)sceneNode; return calloc(1, sizeof(Layers)); }
void SceneNodeUserData_Destruct(void *self) { (void)self; }
void *SceneNodeUserData_Get(void *self) { return self; }

static Layers layers_of(void *self) { Layers l; given(self, "layers", &l, sizeof l); return l; }

int32_t SceneNodeUserData_GetLayerCount(void *self) { return layers_of(self).count; }
int32_t SceneNodeUserData_GetLayer(void *self, int32_t index) { Layers l = layers_of(self); return index >= 0 && index < l.count ? l.layers[index] : -1; }

uint8_t SceneNodeUserData_AddLayer(void *self, int32_t layer)
{
    Layers l = layers_of(self);
    for (int i = 0; i < l.count; i++)
        if (l.layers[i] == layer)
            return 0;
    if (l.count >= MAX_LAYERS)
        return 0;
    l.layers[l.count++] = layer;
    keep(self, "layers", &l, sizeof l);
    return 1;
}

void SceneNodeUserData_RemoveLayer(void *self, int32_t layer)
{
    Layers l = layers_of(self);
    int n = 0;
    for (int i = 0; i < l.count; i++)
        if (l.layers[i] != layer)
            l.layers[n++] = l.layers[i];
    l.count = n;
    keep(self, "layers", &l, sizeof l);
}

uint8_t SceneNodeUserData_SetLayer(void *self, int32_t index, int32_t layer)
{
    Layers l = layers_of(self);
    if (index < 0 || index >= l.count)
        return 0;
    l.layers[index] = layer;
    keep(self, "layers", &l, sizeof l);
    return 1;
}

void SceneNodeUserData_ClearLayers(void *self) { Layers l = { 0 }; keep(self, "layers", &l, sizeof l); }
void SceneNodeUserData_CopyLayers(void *self, void *other) { Layers l = layers_of(other); keep(self, "layers", &l, sizeof l); }
void SceneNodeUserData_SetCullMode(void *self, int32_t value) { keep(self, "cullMode", &value, sizeof value); }
int32_t SceneNodeUserData_GetCullMode(void *self) { int32_t v; given(self, "cullMode", &v, sizeof v); return v; }
void SceneNodeUserData_SetUsageType(void *self, int32_t value) { keep(self, "usageType", &value, sizeof value); }
int32_t SceneNodeUserData_GetUsageType(void *self) { int32_t v; given(self, "usageType", &v, sizeof v); return v; }
uint8_t SceneNodeUserData_HasPvs(void *self) { uint8_t v; given(self, "hasPvs", &v, sizeof v); return v; }

/* ---- Collada databases: the node tree of a file's visual scene ------------------------------- */

enum { NODE_PLAIN = 0, NODE_GEOMETRY = 1 };

typedef struct DaeNode { char *uid, *name; int32_t type; struct DaeNode *parent, *first, *last, *next; } DaeNode;
typedef struct Database { char *file; DaeNode *root; struct Database *next; } Database;
/* A node as the managed side reads it (ColladaDatabaseNode). */
typedef struct { void *node; const char *uid; const char *name; int32_t type; } NodeInfo;

static Database *databases;

static char *attribute(const char *tag, const char *end, const char *name)
{
    char pattern[32];
    snprintf(pattern, sizeof pattern, " %s=\"", name);
    const char *at = strstr(tag, pattern);
    if (!at || at > end)
        return NULL;
    at += strlen(pattern);
    const char *close = strchr(at, '"');
    if (!close || close > end)
        return NULL;
    return strndup(at, close - at);
}

static DaeNode *node_new(DaeNode *parent, char *uid, char *name)
{
    DaeNode *n = calloc(1, sizeof *n);
    n->uid = uid ? uid : strdup("");
    n->name = name ? name : strdup(n->uid);
    n->parent = parent;
    if (parent) {
        if (parent->last) parent->last->next = n; else parent->first = n;
        parent->last = n;
    }
    return n;
}

static void node_free(DaeNode *n)
{
    for (DaeNode *c = n->first, *next; c; c = next) {
        next = c->next;
        node_free(c);
    }
    free(n->uid);
    free(n->name);
    free(n);
}

/* The visual scene's node tree: <node> elements nest, <instance_geometry> makes a geometry node. */
static DaeNode *read_scene(const char *text)
{
    const char *at = strstr(text, "<visual_scene");
    if (!at)
        return NULL;
    const char *end = strchr(at, '>');
    if (!end)
        return NULL;
    DaeNode *root = node_new(NULL, attribute(at, end, "id"), attribute(at, end, "name"));
    DaeNode *current = root;
    for (at = end + 1; (at = strchr(at, '<')) != NULL; at++) {
        end = strchr(at, '>');
        if (!end)
            break;
        if (strncmp(at, "</visual_scene", 14) == 0)
            break;
        if (strncmp(at, "<node", 5) == 0 && (at[5] == ' ' || at[5] == '>' || at[5] == '/')) {
            DaeNode *n = node_new(current, attribute(at, end, "id"), attribute(at, end, "name"));
            if (end[-1] != '/')
                current = n;
        } else if (strncmp(at, "</node", 6) == 0) {
            if (current->parent)
                current = current->parent;
        } else if (strncmp(at, "<instance_geometry", 18) == 0) {
            current->type = NODE_GEOMETRY;
        }
    }
    return root;
}

static char *read_file(const char *fileName)
{
    FILE *f = fileName ? fopen(fileName, "rb") : NULL;
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *text = malloc(size + 1);
    size_t got = fread(text, 1, size, f);
    text[got] = 0;
    fclose(f);
    return text;
}

void *ColladaManager_GetDatabase0(const char *fileName)
{
    for (Database *d = databases; d; d = d->next)
        if (strcmp(d->file, fileName) == 0)
            return d;
    char *text = read_file(fileName);
    if (!text)
        return NULL;
    DaeNode *root = read_scene(text);
    free(text);
    if (!root)
        return NULL;
    Database *d = calloc(1, sizeof *d);
    d->file = strdup(fileName);
    d->root = root;
    d->next = databases;
    databases = d;
    return d;
}

void *ColladaManager_GetDatabase(const char *fileName, void *factory) { (void)factory; return ColladaManager_GetDatabase0(fileName); }

static uint8_t keep_in_cache;
void ColladaManager_KeepInCache(uint8_t keep) { keep_in_cache = keep; }
uint8_t ColladaManager_IsCacheActivated(void) { return keep_in_cache; }

void ColladaManager_ReleaseDatabase0(const char *fileName, uint8_t forceRemoveFromCache)
{
    if (keep_in_cache && !forceRemoveFromCache)
        return;
    for (Database **d = &databases; *d; d = &(*d)->next) {
        if (strcmp((*d)->file, fileName) == 0) {
            Database *gone = *d;
            *d = gone->next;
            node_free(gone->root);
            free(gone->file);
            free(gone);
            return;
        }
    }
}

void ColladaManager_ReleaseDatabase(const char *fileName) { ColladaManager_ReleaseDatabase0(fileName, 0); }

void ColladaManager_ReleaseAllDatabases0(uint8_t clearAllDatabase)
{
    while (databases && (clearAllDatabase || !keep_in_cache))
        ColladaManager_ReleaseDatabase0(databases->file, 1);
}

void ColladaManager_ReleaseAllDatabases(void) { ColladaManager_ReleaseAllDatabases0(0); }

static int child_count(DaeNode *n) { int count = 0; for (DaeNode *c = n->first; c; c = c->next) count++; return count; }

static void node_info(NodeInfo *out, DaeNode *n) { out->node = n; out->uid = n->uid; out->name = n->name; out->type = n->type; }

/* Writes the scene's root node and gives back how many children it has. */
int32_t ColladaDatabase_GetRootChildren_private(void *db, NodeInfo *children, int32_t max)
{
    Database *d = db;
    if (!d || !d->root)
        return 0;
    if (max > 0)
        node_info(&children[0], d->root);
    return child_count(d->root);
}

/* Writes up to max children of the node and gives back how many were written. */
int32_t ColladaDatabase_GetNodeChildren_private(void *node, NodeInfo *children, int32_t max)
{
    int count = 0;
    for (DaeNode *c = node ? ((DaeNode *)node)->first : NULL; c && count < max; c = c->next)
        node_info(&children[count++], c);
    return count;
}

void ColladaDatabase_Destruct(void *self) { (void)self; }
void ColladaDatabase_PreloadShaders_private(void *db) { (void)db; }
void ColladaDatabase_ReleaseScene_private(void *scene) { (void)scene; }

/* The importer's settings are kept and given back. */
void *ColladaFactory_Construct(void) { return calloc(1, sizeof(int)); }
void ColladaFactory_Destruct(void *self) { free(self); }
void ColladaFactory_SetCreateCustomRootSceneNode(void *self, uint8_t value) { keep(self, "customRoot", &value, sizeof value); }
uint8_t ColladaFactory_GetCreateCustomRootSceneNode(void *self) { uint8_t v; given(self, "customRoot", &v, sizeof v); return v; }

static int factory_settings;
void ColladaFactory_SetSplitAlpha(uint8_t value) { keep(&factory_settings, "splitAlpha", &value, sizeof value); }
void ColladaFactory_SetNeedVertexColor1Stream(uint8_t value) { keep(&factory_settings, "color1", &value, sizeof value); }
uint8_t ColladaFactory_GetNeedVertexColor1Stream(void) { uint8_t v; given(&factory_settings, "color1", &v, sizeof v); return v; }
void ColladaFactory_SetMultiBufferCount(int32_t value) { keep(&factory_settings, "multiBuffer", &value, sizeof value); }
void IrrFactory_SetSkipColladaRootNodeChildren(uint8_t value) { keep(&factory_settings, "skipRootChildren", &value, sizeof value); }
uint8_t IrrFactory_GetSkipColladaRootNodeChildren(void) { uint8_t v; given(&factory_settings, "skipRootChildren", &v, sizeof v); return v; }

/* ---- the other scene components: what is set is kept and given back ------------------------- */

#define KEPT_FLOAT(setter, getter, key) ENGINE_KEPT_VALUE(keep, given, float, setter, getter, key)
#define KEPT_INT(setter, getter, key) ENGINE_KEPT_VALUE(keep, given, int32_t, setter, getter, key)
#define KEPT_BOOL(setter, getter, key) ENGINE_KEPT_VALUE(keep, given, uint8_t, setter, getter, key)
#define KEPT_STRUCT(setter, getter, key, size) ENGINE_KEPT_STRUCT(keep, given, setter, getter, key, size)
/* The engine's own per-frame work on a node: nothing to draw here. */
#define NODE_WORK(name) void name(void *self) { (void)self; }

/* A list of handles kept for a node (occluders, captured meshes). */
#define MAX_HANDLES 64
typedef struct { int32_t count; void *handles[MAX_HANDLES]; } Handles;
static void handles_add(void *self, const char *key, void *handle)
{
    Handles h;
    given(self, key, &h, sizeof h);
    if (h.count < MAX_HANDLES)
        h.handles[h.count++] = handle;
    keep(self, key, &h, sizeof h);
}
static void handles_clear(void *self, const char *key) { Handles h = { 0 }; keep(self, key, &h, sizeof h); }

/* Impostors: the meshes they capture, their texture settings and colour (Color32). */
void *ImpostorComponent_Construct(void) { return SceneNodeComponent_Construct(); }
void ImpostorComponent_AddMesh_private(void *self, void *mesh) { handles_add(self, "meshes", mesh); }
void ImpostorComponent_ClearMeshes_private(void *self) { handles_clear(self, "meshes"); }
int32_t ImpostorComponent_CreatePartMeshBuffer_private(void *self) { Handles h; given(self, "meshes", &h, sizeof h); return h.count; }
KEPT_FLOAT(ImpostorComponent_SetCameraOffset, ImpostorComponent_GetCameraOffset, "cameraOffset")
KEPT_INT(ImpostorComponent_SetTextureSize, ImpostorComponent_GetTextureSize, "textureSize")
KEPT_BOOL(ImpostorComponent_SetEnableSupersampling, ImpostorComponent_GetEnableSupersampling, "supersampling")
KEPT_STRUCT(ImpostorComponent_SetColor, ImpostorComponent_GetColor, "color", 4)
NODE_WORK(ImpostorComponent_Update_private)

/* Planar shadows: plane, colour (Color), light direction and occluders. */
void *PlanarShadowComponent_Construct(void) { return SceneNodeComponent_Construct(); }
void PlanarShadowComponent_AddOccluder_private(void *self, void *mesh) { handles_add(self, "occluders", mesh); }
void PlanarShadowComponent_ClearOccluders_private(void *self) { handles_clear(self, "occluders"); }
void PlanarShadowComponent_SetLightDirection_private(void *self, const void *direction) { keep(self, "lightDirection", direction, 12); }
KEPT_STRUCT(PlanarShadowComponent_SetPlaneNormal, PlanarShadowComponent_GetPlaneNormal, "planeNormal", 12)
KEPT_STRUCT(PlanarShadowComponent_SetPlaneOffset, PlanarShadowComponent_GetPlaneOffset, "planeOffset", 12)
KEPT_STRUCT(PlanarShadowComponent_SetShadowColor, PlanarShadowComponent_GetShadowColor, "shadowColor", 4)
KEPT_BOOL(PlanarShadowComponent_SetSnapToGameObject, PlanarShadowComponent_GetSnapToGameObject, "snap")
KEPT_BOOL(PlanarShadowComponent_SetUseSpritifier, PlanarShadowComponent_GetUseSpritifier, "spritifier")
NODE_WORK(PlanarShadowComponent_Update_private)

/* Particle systems: their settings and materials; no particle is ever alive (nothing is drawn). */
void *ParticleSystemComponent_Construct(void) { return SceneNodeComponent_Construct(); }
KEPT_FLOAT(ParticleSystemComponent_SetBirthRate, ParticleSystemComponent_GetBirthRate, "birthRate")
KEPT_FLOAT(ParticleSystemComponent_SetLifetime, ParticleSystemComponent_GetLifetime, "lifetime")
KEPT_FLOAT(ParticleSystemComponent_SetTimeScale, ParticleSystemComponent_GetTimeScale, "timeScale")
KEPT_INT(ParticleSystemComponent_SetAnimationSchedule, ParticleSystemComponent_GetAnimationSchedule, "schedule")
uint8_t ParticleSystemComponent_GetHasParticlesAlive(void *self) { (void)self; return 0; }
void ParticleSystemComponent_SetMaterial_private(void *self, int32_t index, void *material) { MeshComponent_SetMaterial_private(self, index, material); }
int32_t ParticleSystemComponent_GetMaterialCount_private(void *self) { return MeshComponent_GetMaterialCount_private(self); }
void *ParticleSystemComponent_GetMaterial_private(void *self, int32_t index) { return MeshComponent_GetMaterial_private(self, index); }
void ParticleSystemComponent_Warmup_private(void *self, int32_t format, int32_t antialiasing) { (void)self; (void)format; (void)antialiasing; }
NODE_WORK(ParticleSystemComponent_OnPostUpdate_private)
NODE_WORK(ParticleSystemComponent_OnRender_private)

/* Shadow maps: their settings; the cascades are the engine's own work. */
KEPT_INT(ShadowMapComponent_SetCascadeCount, ShadowMapComponent_GetCascadeCount, "cascadeCount")
KEPT_FLOAT(ShadowMapComponent_SetCascadeIntersticeSize, ShadowMapComponent_GetCascadeIntersticeSize, "interstice")
KEPT_FLOAT(ShadowMapComponent_SetConstantOffset, ShadowMapComponent_GetConstantOffset, "constantOffset")
KEPT_FLOAT(ShadowMapComponent_SetNormalOffset, ShadowMapComponent_GetNormalOffset, "normalOffset")
KEPT_INT(ShadowMapComponent_SetShadowMapSize, ShadowMapComponent_GetShadowMapSize, "shadowMapSize")
KEPT_INT(ShadowMapComponent_SetDepthPixelFormat_private, ShadowMapComponent_GetDepthPixelFormat_private, "depthFormat")
KEPT_BOOL(ShadowMapComponent_SetEnableStabilizer, ShadowMapComponent_GetEnableStabilizer, "stabilizer")
KEPT_STRUCT(ShadowMapComponent_SetColor, ShadowMapComponent_GetColor, "color", 4)
KEPT_STRUCT(ShadowMapComponent_SetDirection, ShadowMapComponent_GetDirection, "direction", 12)
static uint8_t sampler2DShadow;
uint8_t ShadowMapComponent_GetUseSampler2DShadow(void) { return sampler2DShadow; }
void ShadowMapComponent_SetUseSampler2DShadow(uint8_t value) { sampler2DShadow = value; }

void ShadowMapComponent_SetCascadeSplit(void *self, int32_t cascade, float value)
{
    char key[32];
    snprintf(key, sizeof key, "split%d", cascade);
    keep(self, key, &value, sizeof value);
}

float ShadowMapComponent_GetCascadeSplit(void *self, int32_t cascade)
{
    char key[32];
    float v;
    snprintf(key, sizeof key, "split%d", cascade);
    given(self, key, &v, sizeof v);
    return v;
}

void ShadowMapComponent_SetOwner_private(void *self, void *owner) { keep(self, "owner", &owner, sizeof owner); }
void ShadowMapComponent_UpdateCascades_private(void *self, void *camera) { (void)self; (void)camera; }
NODE_WORK(ShadowMapComponent_OnActivate_private)
NODE_WORK(ShadowMapComponent_OnDeactivate_private)
NODE_WORK(ShadowMapComponent_RenderDebug_private)

/* Debug drawing draws nothing. */
void DrawDebug_Destruct(void *self) { (void)self; }
void DrawDebug_DrawPoint(const void *point, const void *color) { (void)point; (void)color; }
void DrawDebug_DrawLine(const void *line, const void *color) { (void)line; (void)color; }
void DrawDebug_DrawLine0(const void *start, const void *end, const void *color) { (void)start; (void)end; (void)color; }
void DrawDebug_DrawLine1(const void *start, const void *dir, float length, const void *color) { (void)start; (void)dir; (void)length; (void)color; }
void DrawDebug_DrawAABB(const void *min, const void *max, const void *color) { (void)min; (void)max; (void)color; }
void DrawDebug_DrawCircle(const void *center, float radius, const void *color) { (void)center; (void)radius; (void)color; }
void DrawDebug_DrawArrow(const void *position, const void *dir, const void *color) { (void)position; (void)dir; (void)color; }
void DrawDebug_DrawPoly(const void *a, const void *b, const void *c, const void *d, const void *color, uint8_t filled) { (void)a; (void)b; (void)c; (void)d; (void)color; (void)filled; }

/* A mesh's own (non-custom) geometry: none here, so it is no billboard, has no skin and no bones. */
uint8_t MeshComponent_GetIsBillboard(void *self) { (void)self; return 0; }
uint8_t MeshComponent_GetSkinned(void *self) { (void)self; return 0; }
int32_t MeshComponent_GetBoneCount(void *self) { (void)self; return 0; }
int32_t MeshComponent_GetBufferCount(void *self) { Mesh *m = mesh_of(self, 0); return m ? m->partCount : 0; }
const char *MeshComponent_GetDataID(void *self) { (void)self; return NULL; }
const char *MeshComponent_GetGeometryName(void *self) { (void)self; return NULL; }
void MeshComponent_AttachSkeleton(void *self, void *skeleton) { keep(self, "skeleton", &skeleton, sizeof skeleton); }
KEPT_BOOL(MeshComponent_SetSkinningEnabled, MeshComponent_GetSkinningEnabled, "skinning")
KEPT_BOOL(MeshComponent_SetComputeBoundingBoxFromBones, MeshComponent_GetComputeBoundingBoxFromBones, "boxFromBones")
KEPT_BOOL(MeshComponent_SetTransformSceneNodeActive, MeshComponent_GetTransformSceneNodeActive, "transformActive")
KEPT_BOOL(MeshComponent_SetTransformSceneNodeIsNeverDirty, MeshComponent_GetTransformSceneNodeIsNeverDirty, "neverDirty")
KEPT_INT(MeshComponent_SetAutomaticCulling, MeshComponent_GetAutomaticCulling, "culling")
uint8_t MeshComponent_GetTransformSceneNodeDirty(void *self) { (void)self; return 0; }
static uint8_t hardware_skinning;
uint8_t MeshComponent_GetEnableHardwareSkinning(void) { return hardware_skinning; }
void MeshComponent_SetEnableHardwareSkinning(uint8_t enable) { hardware_skinning = enable; }
NODE_WORK(MeshComponent_UpdateCachedTransformation)
void MeshComponent_SetupHardwareSkinning_private(void *self, int32_t buffer) { (void)self; (void)buffer; }
void MeshComponent_Warmup_private(void *self, int32_t format, int32_t antialiasing) { (void)self; (void)format; (void)antialiasing; }
uint32_t MeshComponent_GetVertexBufferStride(void *self, int32_t index) { Part *p = part_of(self, index); return p ? p->stride : 0; }
uint32_t MeshComponent_GetVertexBufferSize(void *self, int32_t index) { Part *p = part_of(self, index); return p ? p->vertexBytes : 0; }
uint32_t MeshComponent_GetIndexBufferSize(void *self, int32_t index) { Part *p = part_of(self, index); return p ? p->indexBytes : 0; }

/* The indices of every part, one after another (16-bit); gives back how many. */
int32_t MeshComponent_GetIndices_private(void *self, uint16_t *data)
{
    Mesh *m = mesh_of(self, 0);
    int count = 0;
    for (int i = 0; m && i < m->partCount; i++) {
        memcpy(data + count, m->parts[i].indices, m->parts[i].indexBytes);
        count += m->parts[i].indexBytes / 2;
    }
    return count;
}

/* Collada materials: a material of the file is no default one, opaque and white. */
void ColladaMaterial_Destruct(void *self) { (void)self; }
uint8_t ColladaMaterial_IsDefault_private(void *handle) { (void)handle; return 0; }
uint8_t ColladaMaterial_GetAlpha_private(void *handle) { (void)handle; return 0; }
const char *ColladaMaterial_GetBaseColor_private(void *handle) { (void)handle; return "255,255,255,255"; }
void IrrFactory_Destruct(void *self) { (void)self; }

/* Shader defines of the importer, in the order added. */
#define MAX_DEFINES 64
static char *defines[MAX_DEFINES];
static int define_count;
int32_t ColladaFactory_FindShaderDefine(const char *define)
{
    for (int i = 0; i < define_count; i++)
        if (strcmp(defines[i], define) == 0)
            return 1;
    return 0;
}
void ColladaFactory_AddShaderDefine(const char *define) { if (define_count < MAX_DEFINES && !ColladaFactory_FindShaderDefine(define)) defines[define_count++] = strdup(define); }
void ColladaFactory_AddShaderDefine0(const char *shader, const char *define) { (void)shader; ColladaFactory_AddShaderDefine(define); }
void ColladaFactory_RemoveShaderDefine(const char *define)
{
    for (int i = 0; i < define_count; i++)
        if (strcmp(defines[i], define) == 0) {
            free(defines[i]);
            defines[i] = defines[--define_count];
            return;
        }
}
int32_t ColladaFactory_GetShaderDefinesCount(void) { return define_count; }
const char *ColladaFactory_GetShaderDefine(int32_t i) { return i >= 0 && i < define_count ? defines[i] : NULL; }
void ColladaFactory_AddBatchedMesh(const char *path) { (void)path; }
void ColladaFactory_ClearBatchedColladaDb(void) { }
void ColladaFactory_SetCustomHardwareTransformFeedbackeffect(const char *effect) { keep(&factory_settings, "feedbackEffect", effect, (int)strlen(effect) + 1); }
const char *ColladaFactory_GetCustomHardwareTransformFeedbackeffect(void) { Value *v = find_value(&factory_settings, "feedbackEffect"); return v ? (const char *)v->data : NULL; }

/* ---- the PVS manager: the database file it loaded, the view and the mode -------------------- */

void PvsManager_Destruct(void *self) { (void)self; }
uint8_t PvsManager_LoadDatabase_private(void *self, const char *fileName) { keep(self, "database", fileName, (int)strlen(fileName) + 1); return 1; }
void PvsManager_UnloadDatabase_private(void *self) { keep(self, "database", "", 1); }
KEPT_INT(PvsManager_SetMode_private, PvsManager_GetMode_private, "mode")

/* The view box is the point the view was last set at (no set is loaded to widen it). */
void PvsManager_SetView(void *self, const float *position, const float *direction)
{
    float box[6] = { position[0], position[1], position[2], position[0], position[1], position[2] };
    (void)direction;
    keep(self, "viewBox", box, sizeof box);
}
void PvsManager_GetViewBox_private(void *self, void *ret) { given(self, "viewBox", ret, 24); }

/* With no set loaded, every node is potentially visible and the set holds nothing. */
uint8_t PvsManager_IsSceneNodeVisible_private(void *self, void *node, int32_t part) { (void)self; (void)node; (void)part; return 1; }
void PvsManager_BindColladaRoot_private(void *self, void *root, const char *colladaId) { (void)root; keep(self, "colladaRoot", colladaId, (int)strlen(colladaId) + 1); }
void PvsManager_SetPvsHandles(void *self, void *mesh, void *batch, void *handles, int32_t count) { (void)self; (void)mesh; (void)batch; (void)handles; (void)count; }
int32_t PvsManager_GetTotalObjectsCount(void *self) { (void)self; return 0; }
int32_t PvsManager_GetTotalNodesCount(void *self) { (void)self; return 0; }
int32_t PvsManager_GetTotalPolygonsCount(void *self) { (void)self; return 0; }
int32_t PvsManager_GetVisibleObjectsCountFrom(void *self, const void *position) { (void)self; (void)position; return 0; }
int32_t PvsManager_GetVisibleNodesCountFrom(void *self, const void *position) { (void)self; (void)position; return 0; }
int32_t PvsManager_GetVisiblePolygonsCountFrom(void *self, const void *position) { (void)self; (void)position; return 0; }
void *PvsManager_GetAllObjectsVisibility_private0(void *self) { (void)self; return NULL; }
void PvsManager_GetAllObjectsVisibility_private(void *self, void *array) { (void)self; (void)array; }
void PvsManager_GetAllObjectsInformation_private(void *self, void *types, void *boxes) { (void)self; (void)types; (void)boxes; }
const char *PvsManager_GetObjectColladaId_private(void *self, int32_t id) { (void)self; (void)id; return NULL; }
const char *PvsManager_GetObjectNodeId_private(void *self, int32_t id) { (void)self; (void)id; return NULL; }

/* ---- static batching: archives baked in this run, and what the batches hide ------------------ */

typedef struct Archive { char *path; int node, batches; struct Archive *next; } Archive;
static Archive *archives;
typedef void (*SegmentCompileCallback)(int32_t renderLayer, int32_t meshIdx, int32_t partIdx, int32_t segmentHandle);
typedef void *(*BatchMaterialCallback)(int32_t batchSceneNodeIdx, int32_t batchIdx);
static SegmentCompileCallback segment_compile;
static BatchMaterialCallback batch_material;

/* A batch scene node of an archive holds one batch a mesh baked into it. */
void StaticBatchingComponent_BakeBatchSceneNode_private(void *self, const char *path, int32_t node, void *meshes, int32_t count,
                                                        void *quantization, int32_t separation, uint8_t animated)
{
    (void)self; (void)meshes; (void)quantization; (void)separation; (void)animated;
    Archive *a = calloc(1, sizeof *a);
    a->path = strdup(path);
    a->node = node;
    a->batches = count;
    a->next = archives;
    archives = a;
}

static Archive *archive_of(const char *path, int node)
{
    for (Archive *a = archives; a; a = a->next)
        if (a->node == node && strcmp(a->path, path) == 0)
            return a;
    return NULL;
}

uint8_t StaticBatchingComponent_LoadBatchSceneNode_private(void *self, const char *path, int32_t node, const int32_t *layers, int32_t layerCount,
                                                           uint8_t optimize, uint8_t animated)
{
    (void)layers; (void)layerCount; (void)optimize; (void)animated;
    Archive *a = archive_of(path, node);
    if (!a)
        return 0;
    char key[32];
    snprintf(key, sizeof key, "batches%d", node);
    keep(self, key, &a->batches, sizeof a->batches);
    return 1;
}

int32_t StaticBatchingComponent_GetBatchCount(void *self, int32_t node) { char key[32]; int32_t v; snprintf(key, sizeof key, "batches%d", node); given(self, key, &v, sizeof v); return v; }
void StaticBatchingComponent_ClearBatchSceneNodes_private(void *self) { (void)self; }
uint8_t StaticBatchingComponent_IsLoadingCompleted(void *self) { (void)self; return 1; }
void *StaticBatchingComponent_GetBatchMesh_private(void *self, int32_t node) { (void)node; return self; }
void *StaticBatchingComponent_GetStreamingSceneNode(void *self, int32_t layer) { (void)layer; return self; }

/* The batch material the managed side made (through its callback), none before. */
void StaticBatchingComponent_GetBatchMaterial(void *self, int32_t node, int32_t batch, void **material, void *attributeMap)
{
    (void)self; (void)attributeMap;
    *material = batch_material ? batch_material(node, batch) : NULL;
}

void StaticBatchingComponent_SetSegmentCompileCallback(SegmentCompileCallback callback) { segment_compile = callback; }
void StaticBatchingComponent_SetBatchMaterialCallback(BatchMaterialCallback callback) { batch_material = callback; }

/* Meshes drawn by a batch are hidden: each mesh keeps whether it is visible. */
void StaticBatchingComponent_SetMeshSceneNodeVisibility_private(void *self, void *mesh, uint8_t visible) { (void)self; keep(mesh, "batchVisible", &visible, sizeof visible); }
void StaticBatchingComponent_SetMeshSceneNodesVisibility_private(void *self, void **meshes, int32_t count, uint8_t visible)
{
    for (int i = 0; i < count; i++)
        StaticBatchingComponent_SetMeshSceneNodeVisibility_private(self, meshes[i], visible);
}

void StaticBatchingComponent_SetSegmentVisibility(void *self, int32_t node, int32_t segment, uint8_t visible) { (void)self; (void)node; (void)segment; (void)visible; }
void StaticBatchingComponent_SetSegmentMaterial(void *self, int32_t node, int32_t segment, void *material, void *attributes) { (void)self; (void)node; (void)segment; (void)material; (void)attributes; }
int32_t StaticBatchingComponent_GetSegmentVertexCount_private(void *self, int32_t node, int32_t segment) { (void)self; (void)node; (void)segment; return 0; }
int32_t StaticBatchingComponent_GetSegmentBatch(void *self, int32_t node, int32_t segment) { (void)self; (void)node; return segment; }
void StaticBatchingComponent_SetDriverBindings(void *self, void *mesh, int32_t node, void *segments) { (void)self; (void)mesh; (void)node; (void)segments; }
void StaticBatchingComponent_ResetDriverBindings(void *self, void *meshes, int32_t count) { (void)self; (void)meshes; (void)count; }
void StaticBatchingComponent_UpdateSegmentsMaterial(void *self, void *mesh, int32_t node, void *segments) { (void)self; (void)mesh; (void)node; (void)segments; }
int32_t StaticBatchingComponent_CopyMissingVertexStreams(void *self, void *mesh, int32_t node, void *segments, uint8_t animated) { (void)self; (void)mesh; (void)node; (void)segments; (void)animated; return 0; }
void StaticBatchingComponent_FreeMeshBuffers_private(void *self, void *meshes, int32_t count) { (void)self; (void)meshes; (void)count; }
void StaticBatchingComponent_FreeMeshes_private(void *self, void *meshes, int32_t count) { (void)self; (void)meshes; (void)count; }
KEPT_BOOL(StaticBatchingComponent_SetTintBatches, StaticBatchingComponent_GetTintBatches, "tint")
KEPT_BOOL(StaticBatchingComponent_SetCastShadow_private, StaticBatchingComponent_GetCastShadow_private, "castShadow")
KEPT_BOOL(StaticBatchingComponent_SetUseRunTimeTransformSceneNode, StaticBatchingComponent_GetUseRunTimeTransformSceneNode, "runTimeTransform")
KEPT_BOOL(StaticBatchingComponent_SetUseAnimatedMeshSeparation, StaticBatchingComponent_GetUseAnimatedMeshSeparation, "animatedSeparation")
KEPT_BOOL(StaticBatchingComponent_SetBatchInactiveMesh, StaticBatchingComponent_GetBatchInactiveMesh, "batchInactive")
void StaticBatchingComponent_SetTechniqueModifierEnable(void *self, const char *modifier, uint8_t enable) { keep(self, modifier ? modifier : "", &enable, sizeof enable); }
static uint8_t software_transform_multithread;
static int32_t software_transform_buffers;
uint8_t StaticBatchingComponent_GetIsRunTimeSoftwareTransformSceneNodeMultiThread(void) { return software_transform_multithread; }
void StaticBatchingComponent_SetIsRunTimeSoftwareTransformSceneNodeMultiThread(uint8_t value) { software_transform_multithread = value; }
int32_t StaticBatchingComponent_GetRunTimeSoftwareTransformSceneNodeMultiThreadMultiBufferCount(void) { return software_transform_buffers; }
void StaticBatchingComponent_SetRunTimeSoftwareTransformSceneNodeMultiThreadMultiBufferCount(int32_t count) { software_transform_buffers = count; }
int32_t StaticBatchingComponent_GetVertexColorsCount_private(void *self, int32_t node) { (void)self; (void)node; return 0; }
void StaticBatchingComponent_GetVertexColors_private(void *self, int32_t node, void *data) { (void)self; (void)node; (void)data; }
void StaticBatchingComponent_SetVertexColors_private(void *self, int32_t node, void *data) { (void)self; (void)node; (void)data; }
