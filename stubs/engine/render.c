/* Stand-in for the native engine's renderer as Ixtarex.Engine's rendering code reaches it through
 * DllImport("__Internal"): materials, textures, scene nodes, meshes, cameras, lights, technique maps
 * and the post-process render-target stack. It draws nothing. Constructors hand out non-zero handles;
 * every value set through a handle is kept and given back. There is no art: a material or texture
 * loaded from a file is a blank placeholder that takes any parameter set on it. Post-process draws
 * and render-target pushes are recorded in order (GraphicsDevice_GetDraw*), the record of what the
 * managed side handed the renderer. */
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <stdio.h>
#include <math.h>
#include "engine.h"

/* A handle's values, by key. */
typedef struct Prop { char key[64]; int size; unsigned char *value; struct Prop *next; } Prop;
typedef struct { Prop *props; } Obj;

static void *obj_new(size_t size) { return calloc(1, size < sizeof(Obj) ? sizeof(Obj) : size); }

static void obj_clear(Obj *obj)
{
    for (Prop *p = obj->props, *next; p; p = next) {
        next = p->next;
        free(p->value);
        free(p);
    }
    obj->props = NULL;
}

static void put(void *self, const char *key, const void *value, int size)
{
    Obj *obj = self;
    Prop *p = obj->props;
    while (p && strcmp(p->key, key) != 0)
        p = p->next;
    if (!p) {
        p = calloc(1, sizeof(Prop));
        snprintf(p->key, sizeof p->key, "%s", key);
        p->next = obj->props;
        obj->props = p;
    }
    free(p->value);
    p->value = malloc(size > 0 ? size : 1);
    memcpy(p->value, value, size);
    p->size = size;
}

/* Copies the value into out (zeros when it was never set). */
static void get(void *self, const char *key, void *out, int size)
{
    Prop *p = self ? ((Obj *)self)->props : NULL;
    while (p && strcmp(p->key, key) != 0)
        p = p->next;
    memset(out, 0, size);
    if (p)
        memcpy(out, p->value, p->size < size ? p->size : size);
}

static void destruct(void *self)
{
    if (self) {
        obj_clear(self);
        free(self);
    }
}

#define FLOAT_PROP(setter, getter, key) ENGINE_KEPT_VALUE(put, get, float, setter, getter, key)
#define INT_PROP(setter, getter, key) ENGINE_KEPT_VALUE(put, get, int32_t, setter, getter, key)
#define BOOL_PROP(setter, getter, key) ENGINE_KEPT_VALUE(put, get, uint8_t, setter, getter, key)
#define PTR_PROP(setter, getter, key, size) ENGINE_KEPT_STRUCT(put, get, setter, getter, key, size)

typedef struct { float m[16]; } Matrix4;

static Matrix4 identity(void)
{
    Matrix4 r = {{0}};
    r.m[0] = r.m[5] = r.m[10] = r.m[15] = 1;
    return r;
}

/* ---- Textures ---------------------------------------------------------------------------- */

typedef struct Texture {
    Obj obj;
    char name[256];
    int width, height, depth, format, type, levels, refs;
    struct Texture *next;
} Texture;

static Texture *textures;
static float default_anisotropy = 1;

static Texture *texture_new(const char *name, int width, int height, int depth, int format, int type, int mipMaps)
{
    Texture *t = obj_new(sizeof(Texture));
    snprintf(t->name, sizeof t->name, "%s", name ? name : "");
    t->width = width;
    t->height = height;
    t->depth = depth;
    t->format = format;
    t->type = type;
    t->refs = 1;
    for (int size = width > height ? width : height; ; size >>= 1) {
        t->levels++;
        if (!mipMaps || size <= 1)
            break;
    }
    t->next = textures;
    textures = t;
    return t;
}

void Texture_Destruct(void *self)
{
    for (Texture **t = &textures; *t; t = &(*t)->next)
        if (*t == self) {
            *t = ((Texture *)self)->next;
            break;
        }
    destruct(self);
}

void Texture_Release_private(void *self)
{
    if (self && --((Texture *)self)->refs <= 0)
        Texture_Destruct(self);
}

void *Texture_CreateGlitchTexture_private(const char *name, int32_t width, int32_t height, int32_t format, uint8_t mipMaps, uint8_t onlyClientLevel0)
{
    (void)onlyClientLevel0;
    return texture_new(name, width, height, 1, format, 0, mipMaps);
}

void *Texture_CreateGlitchTextureArray_private(const char *name, int32_t width, int32_t height, int32_t sliceCount, int32_t format, uint8_t mipMaps)
{
    return texture_new(name, width, height, sliceCount, format, 1, mipMaps);
}

void *Texture_CreateGlitchTexture3D_private(const char *name, int32_t width, int32_t height, int32_t depth, int32_t format, uint8_t mipMaps)
{
    return texture_new(name, width, height, depth, format, 2, mipMaps);
}

void *Texture_CreateGlitchTextureCube_private(const char *name, int32_t width, int32_t height, int32_t format, uint8_t mipMaps)
{
    return texture_new(name, width, height, 6, format, 3, mipMaps);
}

/* No art ships: the texture of a file is a blank 1x1 placeholder named after it (CreateMipmaps is
 * option bit 0). */
void *Texture_LoadGlitchTexture_private(const char *fileName, int32_t options)
{
    return fileName ? texture_new(fileName, 1, 1, 1, 0, 0, options & 1) : NULL;
}

void *Texture_GetGlitchTexture_private(const char *name)
{
    for (Texture *t = textures; t; t = t->next)
        if (name && strcmp(t->name, name) == 0)
            return t;
    return NULL;
}

const char *Texture_GetName_private(void *self) { return ((Texture *)self)->name; }
void Texture_SetName_private(void *self, const char *name) { snprintf(((Texture *)self)->name, sizeof ((Texture *)self)->name, "%s", name ? name : ""); }
const char *Texture_GetDebugName_private(void *self) { return ((Texture *)self)->name; }
void Texture_SetDebugName_private(void *self, const char *name) { Texture_SetName_private(self, name); }
int32_t Texture_GetWidth_private(void *self) { return ((Texture *)self)->width; }
int32_t Texture_GetHeight_private(void *self) { return ((Texture *)self)->height; }
int32_t Texture_GetDepth_private(void *self) { return ((Texture *)self)->depth; }
int32_t Texture_GetPixelFormat_private(void *self) { return ((Texture *)self)->format; }
int32_t Texture_GetTextureType_private(void *self) { return ((Texture *)self)->type; }
int32_t Texture_GetLevelCount_private(void *self) { return ((Texture *)self)->levels; }
int32_t Texture_GetSizeInBytes_private(void *self) { Texture *t = self; return t->width * t->height * t->depth * 4; }
uint8_t Texture_GetHasMipmaps_private(void *self) { return ((Texture *)self)->levels > 1; }
uint8_t Texture_GetIsBound_private(void *self) { return self != NULL; }
void Texture_GenerateMipMaps_private(void *self) { Texture *t = self; t->levels = 0; for (int s = t->width > t->height ? t->width : t->height; ; s >>= 1) { t->levels++; if (s <= 1) break; } }
INT_PROP(Texture_SetMagFilter_private, Texture_GetMagFilter_private, "magFilter")
INT_PROP(Texture_SetMinFilter_private, Texture_GetMinFilter_private, "minFilter")
FLOAT_PROP(Texture_SetAnisotropy_private, Texture_GetAnisotropy_private, "anisotropy")
INT_PROP(Texture_SetWrapMode_private, Texture_GetWrapMode_private, "wrapMode")
BOOL_PROP(Texture_SetSRGB_private, Texture_GetSRGB_private, "srgb")
/* Mipmaps off leave the base level alone; on again, the levels are made. */
void Texture_SetMipmap_private(void *self, uint8_t mipmap) { if (!mipmap) ((Texture *)self)->levels = 1; else if (((Texture *)self)->levels <= 1) Texture_GenerateMipMaps_private(self); }

void Texture_SetTextureFilter_private(void *self, int32_t magFilter, int32_t minFilter, float anisotropy)
{
    Texture_SetMagFilter_private(self, magFilter);
    Texture_SetMinFilter_private(self, minFilter);
    Texture_SetAnisotropy_private(self, anisotropy);
}

float Texture_GetDefaultAnisotropy(void) { return default_anisotropy; }
void Texture_SetDefaultAnisotropy(float value) { default_anisotropy = value; }
void Texture_OnDataChanged(const char *fileName) { (void)fileName; }

/* ---- Materials --------------------------------------------------------------------------- */

/* Value types as Material.GetValue reads them (glitch.video.E_SHADER_PARAMETER_VALUE_TYPE). */
enum { VT_INT, VT_FLOAT, VT_VECTOR2, VT_VECTOR3, VT_MATRIX4, VT_COLOR, VT_COLOR32, VT_TEXTURE, VT_FLOAT_ARRAY, VT_MATRIX4_ARRAY };

typedef struct { char name[64]; int type, size; unsigned char *value; } Param;

typedef struct {
    Obj obj;
    char file[256], name[256];
    int refs, technique, count;
    Param *params;
    void *userData;
} Material;

void *MaterialUserData_Construct(void) { return obj_new(sizeof(Obj)); }
void MaterialUserData_Destruct(void *self) { destruct(self); }
void *MaterialUserData_Get(void *self) { return self; }
BOOL_PROP(MaterialUserData_SetSortByMaterial, MaterialUserData_GetSortByMaterial, "sortByMaterial")

static Material *material_new(const char *file)
{
    Material *m = obj_new(sizeof(Material));
    snprintf(m->file, sizeof m->file, "%s", file ? file : "");
    const char *hash = strchr(m->file, '#');
    snprintf(m->name, sizeof m->name, "%s", hash ? hash + 1 : m->file);
    m->refs = 1;
    return m;
}

/* The id of a parameter; a placeholder material takes any name it is asked for. */
static int param_id(Material *m, const char *name)
{
    for (int i = 0; i < m->count; i++)
        if (strcmp(m->params[i].name, name) == 0)
            return i;
    m->params = realloc(m->params, (m->count + 1) * sizeof(Param));
    memset(&m->params[m->count], 0, sizeof(Param));
    snprintf(m->params[m->count].name, sizeof m->params[m->count].name, "%s", name);
    return m->count++;
}

static void set_param(void *self, int id, int type, const void *value, int size)
{
    Material *m = self;
    if (!m || id < 0 || id >= m->count)
        return;
    Param *p = &m->params[id];
    free(p->value);
    p->value = malloc(size > 0 ? size : 1);
    memcpy(p->value, value, size);
    p->size = size;
    p->type = type;
}

static void get_param(void *self, int id, void *out, int size)
{
    Material *m = self;
    memset(out, 0, size);
    if (m && id >= 0 && id < m->count && m->params[id].value)
        memcpy(out, m->params[id].value, m->params[id].size < size ? m->params[id].size : size);
}

void *Material_CreateMaterialFromFile_private(const char *fileName) { return fileName ? material_new(fileName) : NULL; }
void *Material_CreateDefaultMaterial_private(int32_t type) { (void)type; return material_new("Default"); }

void Material_CopyFrom_private(void *self, void *other)
{
    Material *m = self, *o = other;
    for (int i = 0; i < o->count; i++)
        set_param(m, param_id(m, o->params[i].name), o->params[i].type, o->params[i].value, o->params[i].size);
    m->technique = o->technique;
}

void *Material_CreateMaterialClone_private(void *self)
{
    Material *clone = material_new(((Material *)self)->file);
    Material_CopyFrom_private(clone, self);
    return clone;
}

void Material_Destruct(void *self)
{
    Material *m = self;
    for (int i = 0; i < m->count; i++)
        free(m->params[i].value);
    free(m->params);
    destruct(m->userData);
    destruct(m);
}

void Material_AddRef(void *self) { ((Material *)self)->refs++; }
void Material_Release(void *self) { if (self && --((Material *)self)->refs <= 0) Material_Destruct(self); }
const char *Material_GetName_private(void *self) { return ((Material *)self)->name; }
void Material_SetName_private(void *self, const char *name) { snprintf(((Material *)self)->name, sizeof ((Material *)self)->name, "%s", name ? name : ""); }
const char *Material_GetFileName_private(void *self) { return ((Material *)self)->file; }
uint32_t Material_GetRendererUniqueID_private(void *self) { return (uint32_t)(uintptr_t)self; }
uint32_t Material_GetRendererHashCode(void *self) { return (uint32_t)(uintptr_t)self; }
int32_t Material_Compare(void *left, void *right) { return left == right ? 0 : left < right ? -1 : 1; }
void *Material_GetUserData(void *self) { Material *m = self; if (!m->userData) m->userData = MaterialUserData_Construct(); return m->userData; }
const char *Material_GetMetadata_private(const char *fileName) { (void)fileName; return ""; }
void *Material_GetMaterialShaders_private(const char *fileName) { (void)fileName; return NULL; }

int32_t Material_GetParameterCount_private(void *self) { return ((Material *)self)->count; }
const char *Material_GetParameterName_private(void *self, int32_t id) { Material *m = self; return id >= 0 && id < m->count ? m->params[id].name : NULL; }
int32_t Material_GetParameterId_private(void *self, const char *name) { return name ? param_id(self, name) : -1; }
int32_t Material_GetValueType_private(void *self, int32_t id) { Material *m = self; return id >= 0 && id < m->count ? m->params[id].type : -1; }
int32_t Material_GetTechniqueParameterCount_private(void *self, int32_t technique) { (void)technique; return ((Material *)self)->count; }
int32_t Material_GetTechniqueParameter_private(void *self, int32_t technique, int32_t index) { (void)self; (void)technique; return index; }

void Material_SetValueInt_private(void *self, int32_t id, int32_t value) { set_param(self, id, VT_INT, &value, sizeof value); }
void Material_SetValueFloat_private(void *self, int32_t id, float value) { set_param(self, id, VT_FLOAT, &value, sizeof value); }
void Material_SetValueVector2_private(void *self, int32_t id, const void *value) { set_param(self, id, VT_VECTOR2, value, 8); }
void Material_SetValueVector3_private(void *self, int32_t id, const void *value) { set_param(self, id, VT_VECTOR3, value, 12); }
void Material_SetValueMatrix4_private(void *self, int32_t id, Matrix4 value) { set_param(self, id, VT_MATRIX4, &value, sizeof value); }
void Material_SetValueMatrix4_private0(void *self, int32_t id, const void *value) { set_param(self, id, VT_MATRIX4, value, sizeof(Matrix4)); }
void Material_SetValueColor_private(void *self, int32_t id, const void *value) { set_param(self, id, VT_COLOR, value, 4); }
void Material_SetValueColor32_private(void *self, int32_t id, const void *value) { set_param(self, id, VT_COLOR32, value, 4); }
void Material_SetValueFloatArray_private(void *self, int32_t id, const void *value, int32_t count) { set_param(self, id, VT_FLOAT_ARRAY, value, count * 4); }
void Material_SetValueMatrix4Array_private(void *self, int32_t id, const void *value, int32_t count) { set_param(self, id, VT_MATRIX4_ARRAY, value, count * (int)sizeof(Matrix4)); }
void Material_SetValueTexture_private(void *self, int32_t id, void *texture) { set_param(self, id, VT_TEXTURE, &texture, sizeof texture); }

/* How a texture parameter is sampled: kept as "sampler:<name>" and "precision:<name>". */
void Material_SetParameterSampling_private(void *self, int32_t id, const char *sampler, const char *precision)
{
    Material *m = self;
    if (!m || id < 0 || id >= m->count)
        return;
    char key[64];
    snprintf(key, sizeof key, "sampler:%.50s", m->params[id].name);
    put(m, key, sampler ? sampler : "", (int)strlen(sampler ? sampler : "") + 1);
    snprintf(key, sizeof key, "precision:%.50s", m->params[id].name);
    put(m, key, precision ? precision : "", (int)strlen(precision ? precision : "") + 1);
}

int32_t Material_GetValueInt_private(void *self, int32_t id) { int32_t v; get_param(self, id, &v, sizeof v); return v; }
float Material_GetValueFloat_private(void *self, int32_t id) { float v; get_param(self, id, &v, sizeof v); return v; }
void Material_GetValueVector2_private(void *self, int32_t id, void *ret) { get_param(self, id, ret, 8); }
void Material_GetValueVector3_private(void *self, int32_t id, void *ret) { get_param(self, id, ret, 12); }
Matrix4 Material_GetValueMatrix4_private(void *self, int32_t id) { Matrix4 v; get_param(self, id, &v, sizeof v); return v; }
void Material_GetValueColor_private(void *self, int32_t id, void *ret) { get_param(self, id, ret, 4); }
void Material_GetValueColor32_private(void *self, int32_t id, void *ret) { get_param(self, id, ret, 4); }
void *Material_GetValueTexture_private(void *self, int32_t id) { void *v; get_param(self, id, &v, sizeof v); return v; }
void Material_GetValueFloatArray_private(void *self, int32_t id, void *ret, int32_t count) { get_param(self, id, ret, count * 4); }

/* A placeholder material has the one default technique. */
static const char *default_technique = "Default";
int32_t Material_GetTechniqueCount_private(void *self) { (void)self; return 1; }
const char *Material_GetTechniqueName_private(void *self, int32_t id) { (void)self; return id == 0 ? default_technique : NULL; }
const char *Material_GetEffectiveTechniqueName_private(void *self, int32_t id) { return Material_GetTechniqueName_private(self, id); }
int32_t Material_GetTechniqueId_private(void *self, const char *name) { (void)self; return name && strcmp(name, default_technique) == 0 ? 0 : -1; }
void Material_SetCurrentTechnique_private(void *self, int32_t id) { ((Material *)self)->technique = id; }
int32_t Material_GetCurrentTechnique_private(void *self) { return ((Material *)self)->technique; }
int32_t Material_GetEffectiveTechnique_private(void *self) { return ((Material *)self)->technique; }
uint8_t Material_HasTechniqueShaderCompiled_private(void *self, int32_t id) { (void)self; return id == 0; }
/* A compiled technique of the stand-in draws in one pass. */
int32_t Material_GetPassCount_private(void *self, int32_t id) { return Material_HasTechniqueShaderCompiled_private(self, id) ? 1 : 0; }
int32_t Material_GetTechniqueModifierCount_private(void *self) { (void)self; return 0; }
int32_t Material_GetTechniqueModifierId_private(void *self, const char *name) { (void)self; (void)name; return -1; }
const char *Material_GetTechniqueModifierName_private(void *self, int32_t id) { (void)self; (void)id; return NULL; }
void Material_SetTechniqueModifierEnabled_private(void *self, int32_t id, uint8_t enabled) { (void)self; (void)id; (void)enabled; }
uint8_t Material_GetTechniqueModifierEnabled_private(void *self, int32_t id) { (void)self; (void)id; return 0; }

BOOL_PROP(Material_SetBlendEnabled_private, Material_GetBlendEnabled_private, "blendEnabled")
BOOL_PROP(Material_SetSRGB_private, Material_GetSRGB_private, "srgb")
INT_PROP(Material_SetSourceBlend_private, Material_GetSourceBlend_private, "sourceBlend")
INT_PROP(Material_SetDestBlend_private, Material_GetDestBlend_private, "destBlend")
INT_PROP(Material_SetBlendFunction_private, Material_GetBlendFunction_private, "blendFunction")
INT_PROP(Material_SetCullMode_private, Material_GetCullMode_private, "cullMode")
BOOL_PROP(Material_SetDepthTestEnabled_private, Material_GetDepthTestEnabled_private, "depthTest")
BOOL_PROP(Material_SetDepthWriteEnabled_private, Material_GetDepthWriteEnabled_private, "depthWrite")
INT_PROP(Material_SetDepthFunction_private, Material_GetDepthFunction_private, "depthFunction")
INT_PROP(Material_SetPolygonMode_private, Material_GetPolygonMode_private, "polygonMode")
FLOAT_PROP(Material_SetDepthOffset_private, Material_GetDepthOffset_private, "depthOffset")
FLOAT_PROP(Material_SetPointSize_private, Material_GetPointSize_private, "pointSize")
BOOL_PROP(Material_SetStencilTestEnabled_private, Material_GetStencilTestEnabled_private, "stencilTest")
INT_PROP(Material_SetStencilFunc_private, Material_GetStencilFunc_private, "stencilFunc")
INT_PROP(Material_SetStencilFuncRef_private, Material_GetStencilFuncRef_private, "stencilFuncRef")
INT_PROP(Material_SetStencilFuncMask_private, Material_GetStencilFuncMask_private, "stencilFuncMask")
INT_PROP(Material_SetStencilOpFail_private, Material_GetStencilOpFail_private, "stencilOpFail")
INT_PROP(Material_SetStencilOpZFail_private, Material_GetStencilOpZFail_private, "stencilOpZFail")
INT_PROP(Material_SetStencilOpZPass_private, Material_GetStencilOpZPass_private, "stencilOpZPass")
INT_PROP(Material_SetStencilMask_private, Material_GetStencilMask_private, "stencilMask")

/* Global parameters, by id. */
static char global_params[64][64];
static int global_count;

int32_t Material_GetGlobalParameterId_private(const char *name)
{
    for (int i = 0; i < global_count; i++)
        if (name && strcmp(global_params[i], name) == 0)
            return i;
    return -1;
}

int32_t Material_AddGlobalParameter_private(const char *name, int32_t type)
{
    (void)type;
    int id = Material_GetGlobalParameterId_private(name);
    if (id == -1 && global_count < 64)
        snprintf(global_params[id = global_count++], 64, "%s", name);
    return id;
}

void Material_RemoveGlobalParameter_private(int32_t id) { if (id >= 0 && id < global_count) global_params[id][0] = 0; }

/* ---- Scene nodes, meshes, cameras, lights ------------------------------------------------ */

typedef struct { Obj obj; void *owner, *node, *userData; int active; int materialCount; void *materials[16]; } Node;

void *SceneNodeComponent_Construct(void) { return obj_new(sizeof(Node)); }
void SceneNodeComponent_Destruct(void *self) { if (self) destruct(((Node *)self)->userData); destruct(self); }
void SceneNodeComponent_SetupRenderProxy_private(void *self) { (void)self; }
void SceneNodeComponent_Activate_private(void *self) { ((Node *)self)->active = 1; }
void SceneNodeComponent_Deactivate_private(void *self) { ((Node *)self)->active = 0; }
void SceneNodeComponent_BindToNewSceneNode_private(void *self, void *gameObject) { Node *n = self; n->owner = gameObject; n->node = self; }
void SceneNodeComponent_BindToExistingSceneNode_private(void *self, void *sceneNode) { ((Node *)self)->node = sceneNode; }
void *SceneNodeComponent_GetSceneNode_private(void *self) { Node *n = self; return n->node ? n->node : n; }
void SceneNodeComponent_SetOwner_private(void *self, void *owner) { ((Node *)self)->owner = owner; }
void *SceneNodeComponent_GetUserData_private(void *self) { Node *n = self; if (!n->userData) n->userData = obj_new(sizeof(Obj)); return n->userData; }
INT_PROP(SceneNodeComponent_SetCullMode, SceneNodeComponent_GetCullMode, "cullMode")
INT_PROP(SceneNodeComponent_SetRenderingLayer, SceneNodeComponent_GetRenderingLayer, "renderingLayer")
void SceneNodeComponent_GetLocalBoundingBox(void *self, void *ret) { get(self, "box", ret, 24); }
void SceneNodeComponent_GetWorldBoundingBox_private(void *self, void *ret) { get(self, "box", ret, 24); }

void SceneNodeComponent_RegisterForRendering(void *self, int32_t part, void *material, int32_t pass, const void *absPos, int32_t layer)
{
    (void)part; (void)pass; (void)absPos;
    put(self, "renderMaterial", &material, sizeof material);
    put(self, "renderLayer", &layer, sizeof layer);
}

void *MeshComponent_Construct(void) { return SceneNodeComponent_Construct(); }
int32_t MeshComponent_GetMaterialCount_private(void *self) { return ((Node *)self)->materialCount; }
int32_t MeshComponent_GetPartCount(void *self) { return ((Node *)self)->materialCount; }
void *MeshComponent_GetMaterial_private(void *self, int32_t index) { Node *n = self; return index >= 0 && index < n->materialCount ? n->materials[index] : NULL; }

void MeshComponent_SetMaterial_private(void *self, int32_t index, void *material)
{
    Node *n = self;
    if (index < 0 || index >= 16)
        return;
    n->materials[index] = material;
    if (index >= n->materialCount)
        n->materialCount = index + 1;
}

BOOL_PROP(MeshComponent_SetCastShadow_private, MeshComponent_GetCastShadow_private, "castShadow")

/* Material mappings: the sets of materials that a mesh's file names ("mapping:<name>"; none here,
   with no mesh files). The mapping shown and the one reported active are kept; NULL or "" is the
   mesh's own materials. */
static const char *kept_text(void *self, const char *key)
{
    Prop *p = self ? ((Obj *)self)->props : NULL;
    while (p && strcmp(p->key, key) != 0)
        p = p->next;
    return p && p->size > 1 ? (const char *)p->value : NULL;
}
static void put_text(void *self, const char *key, const char *text)
{
    put(self, key, text ? text : "", (int)strlen(text ? text : "") + 1);
}
uint8_t MeshComponent_ContainsMaterialMapping_private(void *self, const char *name)
{
    char key[64];
    snprintf(key, sizeof key, "mapping:%.50s", name ? name : "");
    return kept_text(self, key) != NULL;
}
void MeshComponent_SetMaterials_private(void *self, const char *mapping)
{
    put_text(self, "materialsMapping", mapping);
    put_text(self, "activeMapping", mapping);
}
void MeshComponent_SetActiveMaterialMapping_private(void *self, const char *name) { put_text(self, "activeMapping", name); }
const char *MeshComponent_GetActiveMaterialMapping_private(void *self) { return kept_text(self, "activeMapping"); }
BOOL_PROP(MeshComponent_SetReceiveShadow_private, MeshComponent_GetReceiveShadow_private, "receiveShadow")
BOOL_PROP(MeshComponent_SetDepthTestEnable, MeshComponent_GetDepthTestEnable, "depthTest")
INT_PROP(MeshComponent_SetRenderLayer_private, MeshComponent_GetRenderLayer_private, "renderLayer")
FLOAT_PROP(MeshComponent_SetAnimationSpeed, MeshComponent_GetAnimationSpeed, "animationSpeed")
BOOL_PROP(MeshComponent_SetTransformSceneNodePulseDirty, MeshComponent_GetTransformSceneNodePulseDirty, "pulseDirty")
void MeshComponent_SetBoundingBox_private(void *self, const void *box) { put(self, "box", box, 24); }
void MeshComponent_OnBeforeRender_private(void *self) { (void)self; }

void *CameraComponent_Construct(void) { return SceneNodeComponent_Construct(); }
void *CameraComponent_GetRenderCameraSceneNode_private(void *self) { return SceneNodeComponent_GetSceneNode_private(self); }
void CameraComponent_OnBeforeRender_private(void *self) { (void)self; }
void CameraComponent_RecalculateMatrices(void *self) { (void)self; }
FLOAT_PROP(CameraComponent_SetNear_private, CameraComponent_GetNear_private, "near")
FLOAT_PROP(CameraComponent_SetFar_private, CameraComponent_GetFar_private, "far")
FLOAT_PROP(CameraComponent_SetAspectRatio, CameraComponent_GetAspectRatio, "aspectRatio")
INT_PROP(CameraComponent_SetFOVMode, CameraComponent_GetFOVMode, "fovMode")
FLOAT_PROP(CameraComponent_SetFOV_private, CameraComponent_GetFOV_private, "fov")
BOOL_PROP(CameraComponent_SetClear, CameraComponent_GetClear, "clear")
PTR_PROP(CameraComponent_SetClearColor, CameraComponent_GetClearColor, "clearColor", 4)
BOOL_PROP(CameraComponent_SetIsOrthogonal, CameraComponent_GetIsOrthogonal, "orthogonal")
FLOAT_PROP(CameraComponent_SetMagnification, CameraComponent_GetMagnification, "magnification")
PTR_PROP(CameraComponent_SetProjectionOffset_private, CameraComponent_GetProjectionOffset_private, "projectionOffset", 8)
INT_PROP(CameraComponent_ApplyTransform, CameraComponent_GetAppliedTransform, "appliedTransform")

/* A perspective projection from the camera's field of view, aspect ratio and depth range; the
 * view is the identity (the stand-in keeps no camera transform). */
Matrix4 CameraComponent_GetProjection(void *self)
{
    float fov = CameraComponent_GetFOV_private(self), aspect = CameraComponent_GetAspectRatio(self);
    float zn = CameraComponent_GetNear_private(self), zf = CameraComponent_GetFar_private(self);
    if (fov <= 0 || aspect <= 0 || zf <= zn)
        return identity();
    Matrix4 r = {{0}};
    float f = 1.0f / tanf(fov / 2);
    r.m[0] = f / aspect;
    r.m[5] = f;
    r.m[10] = (zf + zn) / (zn - zf);
    r.m[11] = -1;
    r.m[14] = 2 * zf * zn / (zn - zf);
    return r;
}

/* A world point's place on the view as ratios of its width and height from the top left: a plain
 * perspective of the camera's field of view from its object's world pose, looking along +Z. Answers
 * 0 when the point is behind the camera or the camera has no object. */
void GameObject_GetWorldPosition_private(void *self, float *ret);
void GameObject_GetWorldRotation_private(void *self, float *ret);
unsigned char CameraComponent_WorldToScreenRatio0(void *self, const float *world, float *ratio)
{
    Node *n = self;
    if (!n->owner)
        return 0;
    float p[3], q[4];
    GameObject_GetWorldPosition_private(n->owner, p);
    GameObject_GetWorldRotation_private(n->owner, q);
    /* The offset turned by the inverse rotation (u = -q.xyz): d + 2w(u x d) + u x 2(u x d). */
    float d[3] = { world[0] - p[0], world[1] - p[1], world[2] - p[2] }, ux = -q[0], uy = -q[1], uz = -q[2];
    float tx = 2 * (uy * d[2] - uz * d[1]), ty = 2 * (uz * d[0] - ux * d[2]), tz = 2 * (ux * d[1] - uy * d[0]);
    float x = d[0] + q[3] * tx + uy * tz - uz * ty, y = d[1] + q[3] * ty + uz * tx - ux * tz, z = d[2] + q[3] * tz + ux * ty - uy * tx;
    float aspect = CameraComponent_GetAspectRatio(self), t = tanf(CameraComponent_GetFOV_private(self) / 2) * z;
    ratio[0] = 0.5f + 0.5f * x / (t * (aspect > 0 ? aspect : 1));
    ratio[1] = 0.5f - 0.5f * y / t;
    return z > 0;
}

/* The world point under a screen position (pixels from the top left, over the given pixel size;
 * the screen's when none is given) at a depth from the camera: WorldToScreenRatio0's perspective
 * undone, turned by the camera object's world rotation and placed from its world position. */
int32_t PlatformInfo_GetScreenPixelWidth(void);
int32_t PlatformInfo_GetScreenPixelHeight(void);
void CameraComponent_ScreenToWorld(void *self, const float *screen, const float *size, float *ret)
{
    Node *n = self;
    float p[3] = { 0, 0, 0 }, q[4] = { 0, 0, 0, 1 };
    if (n->owner)
    {
        GameObject_GetWorldPosition_private(n->owner, p);
        GameObject_GetWorldRotation_private(n->owner, q);
    }
    float w = size[0] > 0 ? size[0] : (float)PlatformInfo_GetScreenPixelWidth();
    float h = size[1] > 0 ? size[1] : (float)PlatformInfo_GetScreenPixelHeight();
    float aspect = CameraComponent_GetAspectRatio(self), z = screen[2], t = tanf(CameraComponent_GetFOV_private(self) / 2) * z;
    float d[3] = { (screen[0] / w - 0.5f) * 2 * t * (aspect > 0 ? aspect : 1), (0.5f - screen[1] / h) * 2 * t, z };
    /* The view offset turned by the rotation (u = q.xyz): d + 2w(u x d) + u x 2(u x d). */
    float ux = q[0], uy = q[1], uz = q[2];
    float tx = 2 * (uy * d[2] - uz * d[1]), ty = 2 * (uz * d[0] - ux * d[2]), tz = 2 * (ux * d[1] - uy * d[0]);
    ret[0] = p[0] + d[0] + q[3] * tx + uy * tz - uz * ty;
    ret[1] = p[1] + d[1] + q[3] * ty + uz * tx - ux * tz;
    ret[2] = p[2] + d[2] + q[3] * tz + ux * ty - uy * tx;
}

Matrix4 CameraComponent_GetView(void *self) { (void)self; return identity(); }
Matrix4 CameraComponent_GetViewProjection(void *self) { return CameraComponent_GetProjection(self); }

void *LightComponent_Construct(void) { return SceneNodeComponent_Construct(); }
INT_PROP(LightComponent_SetLightType_private, LightComponent_GetLightType_private, "lightType")
PTR_PROP(LightComponent_SetLightColor, LightComponent_GetLightColor, "lightColor", 4)
FLOAT_PROP(LightComponent_SetLightRadius, LightComponent_GetLightRadius, "lightRadius")
FLOAT_PROP(LightComponent_SetLightIntensity, LightComponent_GetLightIntensity, "lightIntensity")
FLOAT_PROP(LightComponent_SetRadiosityMultiplier, LightComponent_GetRadiosityMultiplier, "radiosityMultiplier")
BOOL_PROP(LightComponent_SetCastShadows, LightComponent_GetCastShadows, "castShadows")
BOOL_PROP(LightComponent_SetGenerateLightMask, LightComponent_GetGenerateLightMask, "generateLightMask")
BOOL_PROP(LightComponent_SetDisableDirectLighting, LightComponent_GetDisableDirectLighting, "disableDirectLighting")
FLOAT_PROP(LightComponent_SetPointRadius, LightComponent_GetPointRadius, "pointRadius")
FLOAT_PROP(LightComponent_SetConeAngle, LightComponent_GetConeAngle, "coneAngle")
FLOAT_PROP(LightComponent_SetInnerConeAngle, LightComponent_GetInnerConeAngle, "innerConeAngle")
FLOAT_PROP(LightComponent_SetDirectionalSpread, LightComponent_GetDirectionalSpread, "directionalSpread")
FLOAT_PROP(LightComponent_SetAreaWidth, LightComponent_GetAreaWidth, "areaWidth")
FLOAT_PROP(LightComponent_SetAreaHeight, LightComponent_GetAreaHeight, "areaHeight")
void LightComponent_GetDirection_private(void *self, float *ret) { (void)self; ret[0] = 0; ret[1] = 0; ret[2] = 1; }

/* ---- Technique maps ---------------------------------------------------------------------- */

typedef struct { Obj obj; char names[32][64]; int count, current; } TechniqueMaps;

void *TechniqueMapManagerComponent_Construct(void) { return obj_new(sizeof(TechniqueMaps)); }
void TechniqueMapManagerComponent_Destruct(void *self) { destruct(self); }
void TechniqueMapManagerComponent_Unload_private(void *self) { ((TechniqueMaps *)self)->count = 0; ((TechniqueMaps *)self)->current = 0; }

/* The maps of a technique map text are its <map Name="..."> elements. */
static void load_maps(TechniqueMaps *maps, const char *text)
{
    for (const char *p = text; (p = strstr(p, "<map")) != NULL; p++) {
        const char *name = strstr(p, "Name=\"");
        const char *close = strchr(p, '>');
        if (!name || (close && name > close) || maps->count >= 32)
            continue;
        name += 6;
        int len = (int)strcspn(name, "\"");
        snprintf(maps->names[maps->count++], 64, "%.*s", len, name);
    }
}

void TechniqueMapManagerComponent_LoadFromText_private(void *self, const char *text, int32_t len)
{
    char *copy = malloc(len + 1);
    memcpy(copy, text, len);
    copy[len] = 0;
    load_maps(self, copy);
    free(copy);
}

void TechniqueMapManagerComponent_LoadFromFile_private(void *self, const char *fileName)
{
    FILE *file = fileName ? fopen(fileName, "rb") : NULL;
    if (!file)
        return;
    fseek(file, 0, SEEK_END);
    long size = ftell(file);
    fseek(file, 0, SEEK_SET);
    char *text = malloc(size + 1);
    text[fread(text, 1, size, file)] = 0;
    fclose(file);
    load_maps(self, text);
    free(text);
}

int32_t TechniqueMapManagerComponent_GetTechniqueMapCount_private(void *self) { return ((TechniqueMaps *)self)->count; }
const char *TechniqueMapManagerComponent_GetTechniqueMapName_private(void *self, int32_t index) { TechniqueMaps *m = self; return index >= 0 && index < m->count ? m->names[index] : NULL; }
int32_t TechniqueMapManagerComponent_GetCurrentTechniqueMap_private(void *self) { return ((TechniqueMaps *)self)->current; }
void TechniqueMapManagerComponent_SetCurrentTechniqueMap_private(void *self, int32_t index) { ((TechniqueMaps *)self)->current = index; }

int32_t TechniqueMapManagerComponent_GetTechniqueMapIndex_private(void *self, const char *name)
{
    TechniqueMaps *m = self;
    for (int i = 0; i < m->count; i++)
        if (name && strcmp(m->names[i], name) == 0)
            return i;
    return -1;
}

/* ---- Post processes: render-target stack and draws --------------------------------------- */

#define MAX_DRAWS 256
typedef struct { void *source, *material, *target; int pass; } Draw;
static Draw draws[MAX_DRAWS];
static int draw_count;
static void *target_stack[64];
static int target_depth;

static void push_target(void *texture) { if (target_depth < 64) target_stack[target_depth++] = texture; }
static void pop_target(void) { if (target_depth > 0) target_depth--; }

void PostProcessManager_PushRenderTarget_private(void *target) { push_target(target); }
void PostProcessManager_PopRenderTarget_private(void) { pop_target(); }
void PostProcessManager_ClearBuffers_private(void) { }
/* Render to target is a feature of the video driver; the null driver has none. */
uint8_t PostProcessManager_QueryFeature(int32_t feature) { (void)feature; return 0; }
/* The null driver draws each frame of the scene once, as its geometry pass (FrameType.GBuffer). */
int32_t Renderer_GetCurrentFrameType(void) { return 0; }

void GraphicsDevice_PushRenderTarget(void *texture) { push_target(texture); }
void GraphicsDevice_PopRenderTarget(void) { pop_target(); }

void GraphicsDevice_PostProcess(void *sourceTexture, void *material, int32_t pass)
{
    if (draw_count >= MAX_DRAWS)
        return;
    Draw *d = &draws[draw_count++];
    d->source = sourceTexture;
    d->material = material;
    d->pass = pass;
    d->target = target_depth > 0 ? target_stack[target_depth - 1] : NULL;
}

int32_t GraphicsDevice_GetDrawCount(void) { return draw_count; }
void *GraphicsDevice_GetDrawMaterial(int32_t index) { return index >= 0 && index < draw_count ? draws[index].material : NULL; }
void *GraphicsDevice_GetDrawSource(int32_t index) { return index >= 0 && index < draw_count ? draws[index].source : NULL; }
void *GraphicsDevice_GetDrawTarget(int32_t index) { return index >= 0 && index < draw_count ? draws[index].target : NULL; }
int32_t GraphicsDevice_GetDrawPass(int32_t index) { return index >= 0 && index < draw_count ? draws[index].pass : -1; }

/* The game's one view. */
static int main_view;
void *Platform_GetMainViewHandle(void) { return &main_view; }

/* The null renderer samples texels at their centres with coordinates going down. */
uint8_t RenderInfo_RequiresUVCorrection(void) { return 0; }
float RenderInfo_GetTexCoordConvention(void) { return 1; }
/* The one render context the stand-in draws in. */
void *NativeUtils_RenderSystemGetActiveContext(void) { static int context; return &context; }

/* The other scene-node components of the renderer are plain nodes here. */
void *StaticBatchingComponent_Construct(void) { return SceneNodeComponent_Construct(); }
void *EmbeddedLightComponent_Construct(void) { return SceneNodeComponent_Construct(); }
void *ShadowMapComponent_Construct(void) { return SceneNodeComponent_Construct(); }
void ShadowMapComponent_Destruct(void *self) { SceneNodeComponent_Destruct(self); }
void *LightmapComponent_Construct(void) { return SceneNodeComponent_Construct(); }
void LightmapComponent_Destruct(void *self) { SceneNodeComponent_Destruct(self); }
