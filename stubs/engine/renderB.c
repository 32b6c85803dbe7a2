/* Stand-in for the native engine's scene side as 002's renderB code reaches it through
 * DllImport("__Internal"): custom mesh parts (vertices, indices, colours and the bounding box worked
 * out from the positions), billboards, scene-node user data (layers, cull mode, usage), the Collada
 * databases (the node tree of a .dae file's visual scene, read from the file), the PVS manager and
 * the shadow, LOD and batching nodes. It draws nothing; handles are non-zero and what is set through
 * them is given back. Scene-node handles come from render.c (SceneNodeComponent_Construct). */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* From render.c: scene nodes and their bounding box and materials. */
void *SceneNodeComponent_Construct(void);
void SceneNodeComponent_Destruct(void *self);
void MeshComponent_SetBoundingBox_private(void *self, const void *box);
void MeshComponent_SetMaterial_private(void *self, int32_t index, void *material);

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

enum { DESC_POSITION = 1, DESC_NORMAL = 2, DESC_COLOR0 = 4, DESC_TEXCOORD0 = 8 };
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

void MeshComponent_SetVertexData_private(void *self, int32_t index, const void *data, int32_t size)
{
    Part *p = part_of(self, index);
    if (!p || size < 0)
        return;
    free(p->vertices);
    p->vertices = malloc(size > 0 ? size : 1);
    memcpy(p->vertices, data, size);
    p->vertexBytes = size;
    p->vertexCount = size / p->stride;
}

void MeshComponent_SetIndexData_private(void *self, int32_t index, const void *data, int32_t size)
{
    Part *p = part_of(self, index);
    if (!p || size < 0)
        return;
    free(p->indices);
    p->indices = malloc(size > 0 ? size : 1);
    memcpy(p->indices, data, size);
    p->indexBytes = size;
    p->indexCount = size / 2;
}

void MeshComponent_SetPrimitiveCount_private(void *self, int32_t index, int32_t value) { Part *p = part_of(self, index); if (p) p->primitiveCount = value; }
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
