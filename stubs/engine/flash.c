/* Stand-in for the native engine's Flash player, text and localization glue: the entry points that
 * Ixtarex.Engine's Flash code calls through DllImport("__Internal"). It draws nothing and plays nothing: it hands
 * out handles and gives back what was set through them. The SWF movies are art and absent, so every
 * movie loads as a blank placeholder (no characters, no symbols). ActionScript values are held here as
 * the player would hold them; touches come from the device feed below. */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>

/* The data folders given to the application (core.c), ';'-separated. */
const char *engine_data_paths(void) __attribute__((weak));

/* Opens a file of the data folders (or at its absolute path); NULL when none has it. */
static FILE *open_data_file(const char *name)
{
    char path[1024];
    FILE *file = NULL;
    if (name[0] == '/')
        file = fopen(name, "rb");
    for (const char *paths = engine_data_paths ? engine_data_paths() : NULL; !file && paths && *paths; ) {
        size_t len = strcspn(paths, ";");
        snprintf(path, sizeof(path), "%.*s/%s", (int)len, paths, name);
        file = fopen(path, "rb");
        paths += len + (paths[len] == ';');
    }
    return file;
}

/* ---- LocalizationComponent: the language the native glue formats in. */
typedef struct { char language[32]; } Localization;

void *LocalizationComponent_Construct(void) { return calloc(1, sizeof(Localization)); }
void LocalizationComponent_Destruct(void *self) { free(self); }
void LocalizationComponent_SetGlueLanguage_private(void *self, const char *language)
{
    strncpy(((Localization *)self)->language, language, sizeof(((Localization *)self)->language) - 1);
}

/* ---- FlashEngine: the player's settings. */
typedef struct { float x, y; } Vec2;
typedef struct {
    float font_scale, font_max_scale;
    Vec2 glyph_cache, bitmap_cache;
} FlashEngine;

void *FlashEngine_Construct(void)
{
    FlashEngine *engine = calloc(1, sizeof(FlashEngine));
    engine->font_scale = engine->font_max_scale = 1.0f;
    return engine;
}
void FlashEngine_Destruct(void *self) { free(self); }
void FlashEngine_SetFontScale(FlashEngine *self, float scale) { self->font_scale = scale; }
void FlashEngine_SetFontMaxScale(FlashEngine *self, float scale) { self->font_max_scale = scale; }
float FlashEngine_GetFontMaxScale(FlashEngine *self) { return self->font_max_scale; }
void FlashEngine_SetGlyphTextureCacheSize(FlashEngine *self, const Vec2 *size) { self->glyph_cache = *size; }
void FlashEngine_GetGlyphTextureCacheSize(FlashEngine *self, Vec2 *ret) { *ret = self->glyph_cache; }
void FlashEngine_SetBitmapTextureCacheSize(FlashEngine *self, const Vec2 *size) { self->bitmap_cache = *size; }
void FlashEngine_GetBitmapTextureCacheSize(FlashEngine *self, Vec2 *ret) { *ret = self->bitmap_cache; }

/* ---- SWFFile: a movie. Absent movies are blank: the player knows its name and nothing else. */
typedef struct { char name[256]; } SwfFile;

void *SWFFile_Construct(void) { return calloc(1, sizeof(SwfFile)); }
void SWFFile_Destruct(void *self) { free(self); }
void SWFFile_load(SwfFile *self, const char *fname)
{
    strncpy(self->name, fname ? fname : "", sizeof(self->name) - 1);
}
int SWFFile_getSymbolCount(SwfFile *self) { (void)self; return 0; }
void SWFFile_getSymbols(SwfFile *self, int *ids) { (void)self; (void)ids; }
void SWFFile_getSymbol(SwfFile *self, int id, char *symb, int length)
{
    (void)self; (void)id;
    if (length > 0)
        symb[0] = '\0';
}

/* ---- ActionScript values. Arrays and dictionaries hold copies of the values set into them. */
enum { AS_UNDEFINED, AS_NULL, AS_BOOL, AS_INT, AS_UINT, AS_FLOAT, AS_STRING, AS_ARRAY, AS_DICTIONARY,
       AS_CHARACTER, AS_MANAGED };

typedef struct { long long ref; } AsCharacter;
typedef struct { long long handle; } AsManaged;

typedef struct AsValue {
    int type;
    int b;
    int i;
    unsigned u;
    float f;
    char *s;
    long long ref;              /* character reference or managed-object handle */
    struct AsValue **items;     /* array elements, or dictionary values */
    char **keys;                /* dictionary keys */
    int count;
} AsValue;

typedef int (*AsGetter)(long long handle, const char *name, AsValue *value);
typedef int (*AsSetter)(long long handle, const char *name, AsValue *value);
typedef char *(*AsEnumerator)(long long handle, const char *name);
typedef void (*AsReleased)(long long handle);
static AsReleased managed_released;
static long long next_managed_handle = 1;
static int managed_refs[4096];

static void as_clear(AsValue *v)
{
    for (int k = 0; k < v->count; k++) {
        as_clear(v->items[k]);
        free(v->items[k]);
        if (v->keys)
            free(v->keys[k]);
    }
    free(v->items);
    free(v->keys);
    free(v->s);
    if (v->type == AS_MANAGED && v->ref < 4096 && --managed_refs[v->ref] == 0 && managed_released)
        managed_released(v->ref);
    memset(v, 0, sizeof(*v));
}

static void as_copy(AsValue *to, const AsValue *from)
{
    *to = *from;
    to->s = from->s ? strdup(from->s) : NULL;
    to->items = from->count ? calloc(from->count, sizeof(AsValue *)) : NULL;
    to->keys = from->keys ? calloc(from->count, sizeof(char *)) : NULL;
    for (int k = 0; k < from->count; k++) {
        to->items[k] = calloc(1, sizeof(AsValue));
        as_copy(to->items[k], from->items[k]);
        if (from->keys)
            to->keys[k] = strdup(from->keys[k]);
    }
    if (to->type == AS_MANAGED && to->ref < 4096)
        managed_refs[to->ref]++;
}

static void as_set_type(AsValue *v, int type)
{
    as_clear(v);
    v->type = type;
}

void *ASValue_Construct(void *owner) { (void)owner; return calloc(1, sizeof(AsValue)); }
void ASValue_Destruct(AsValue *self) { as_clear(self); free(self); }
int ASValue_GetInternalType(AsValue *self) { return self->type; }
void ASValue_SetAsNull(AsValue *self) { as_set_type(self, AS_NULL); }
void ASValue_SetBool(AsValue *self, unsigned char value) { as_set_type(self, AS_BOOL); self->b = value; }
unsigned char ASValue_GetBool(AsValue *self) { return (unsigned char)self->b; }
void ASValue_SetInt(AsValue *self, int value) { as_set_type(self, AS_INT); self->i = value; }
int ASValue_GetInt(AsValue *self) { return self->i; }
void ASValue_SetUInt(AsValue *self, unsigned value) { as_set_type(self, AS_UINT); self->u = value; }
unsigned ASValue_GetUInt(AsValue *self) { return self->u; }
void ASValue_SetFloat(AsValue *self, float value) { as_set_type(self, AS_FLOAT); self->f = value; }
float ASValue_GetFloat(AsValue *self) { return self->f; }
void ASValue_SetString_private(AsValue *self, const char *value)
{
    as_set_type(self, AS_STRING);
    self->s = strdup(value ? value : "");
}
void ASValue_GetString_private(AsValue *self, const char **value) { *value = self->s; }
void ASValue_SetAsArray(AsValue *self) { as_set_type(self, AS_ARRAY); }
void ASValue_SetAsDictionary(AsValue *self) { as_set_type(self, AS_DICTIONARY); }

/* Makes room for one more element; returns its slot. */
static AsValue *as_add(AsValue *self)
{
    self->items = realloc(self->items, (self->count + 1) * sizeof(AsValue *));
    if (self->type == AS_DICTIONARY)
        self->keys = realloc(self->keys, (self->count + 1) * sizeof(char *));
    return self->items[self->count++] = calloc(1, sizeof(AsValue));
}

void ASValue_SetArrayElement_private(AsValue *self, int index, AsValue *value)
{
    while (self->count <= index)
        as_add(self);
    as_clear(self->items[index]);
    as_copy(self->items[index], value);
}
AsValue *ASValue_GetArrayElement_private(AsValue *self, int index)
{
    return index >= 0 && index < self->count ? self->items[index] : NULL;
}
int ASValue_GetArraySize(AsValue *self) { return self->type == AS_ARRAY ? self->count : 0; }

void ASValue_SetDictionaryElement_private(AsValue *self, const char *key, AsValue *value)
{
    for (int k = 0; k < self->count; k++) {
        if (strcmp(self->keys[k], key) == 0) {
            as_clear(self->items[k]);
            as_copy(self->items[k], value);
            return;
        }
    }
    AsValue *slot = as_add(self);
    self->keys[self->count - 1] = strdup(key);
    as_copy(slot, value);
}
AsValue *ASValue_GetDictionaryElement_private(AsValue *self, const char *key)
{
    for (int k = 0; k < self->count && self->keys; k++)
        if (strcmp(self->keys[k], key) == 0)
            return self->items[k];
    return NULL;
}
int ASValue_GetDictionaryKeyCount(AsValue *self) { return self->type == AS_DICTIONARY ? self->count : 0; }
const char *ASValue_GetDictionaryKey(AsValue *self, int index) { return self->keys[index]; }

void ASValue_SetCharacter_private(AsValue *self, AsCharacter *value)
{
    as_set_type(self, AS_CHARACTER);
    self->ref = value->ref;
}
void *ASValue_GetCharacter_private(AsValue *self)
{
    AsCharacter *character = calloc(1, sizeof(AsCharacter));
    character->ref = self->ref;
    return character;
}
void ASValue_SetManagedObject_private(AsValue *self, AsManaged *value)
{
    as_set_type(self, AS_MANAGED);
    self->ref = value->handle;
    if (self->ref < 4096)
        managed_refs[self->ref]++;
}
void *ASValue_GetManagedObject_private(AsValue *self)
{
    AsManaged *managed = calloc(1, sizeof(AsManaged));
    managed->handle = self->ref;
    return managed;
}

/* ---- ActionScript characters and managed objects: handles on the player's side. */
void ASCharacter_Destruct(AsCharacter *self) { free(self); }
long long ASCharacter_GetGamwSwfCharacterRef_private(AsCharacter *self) { return self->ref; }

void ASManagedObject_ConstructClass(AsGetter getter, AsSetter setter, AsEnumerator enumerator, AsReleased released)
{
    (void)getter; (void)setter; (void)enumerator;
    managed_released = released;
}
void *ASManagedObject_Construct(void *menu)
{
    (void)menu;
    AsManaged *managed = calloc(1, sizeof(AsManaged));
    managed->handle = next_managed_handle++;
    if (managed->handle < 4096)
        managed_refs[managed->handle] = 1;
    return managed;
}
void ASManagedObject_Destruct(AsManaged *self)
{
    if (self->handle < 4096 && --managed_refs[self->handle] == 0 && managed_released)
        managed_released(self->handle);
    free(self);
}
long long ASManagedObject_GetHandle_private(AsManaged *self) { return self->handle; }

/* ---- TouchGamepad: the device's fingers. While it records, each touch pushed through the device
 * feed (the tests' finger) is kept as an event until the managed side reads and clears them. */
typedef struct {
    unsigned long long id;
    Vec2 position;
    int phase;          /* began, moved, stationary, ended, cancelled */
    double time;
} TouchInfo;

#define MAX_TOUCHES 64
static TouchInfo events[MAX_TOUCHES];
static int event_count, recording;

void EngineStub_PushTouch(unsigned long long id, float x, float y, int phase, double time)
{
    if (recording && event_count < MAX_TOUCHES)
        events[event_count++] = (TouchInfo){ id, { x, y }, phase, time };
}

void *TouchGamepad_Construct(void) { return calloc(1, 1); }
void TouchGamepad_Destruct(void *self) { free(self); }
unsigned char TouchGamepad_GetIsConnected(void *self) { (void)self; return 1; }
void TouchGamepad_SetRecordEvents(void *self, unsigned char enabled) { (void)self; recording = enabled; }
int TouchGamepad_GetNumEvents(void *self) { (void)self; return event_count; }
void TouchGamepad_GetEvent(void *self, int index, TouchInfo *ret) { (void)self; *ret = events[index]; }
void TouchGamepad_ClearEvents(void *self) { (void)self; event_count = 0; }

/* ---- NativeBitmapData: a bitmap of the engine; it keeps the size it was made with. */
typedef struct { int width, height; unsigned char transparent; } Bitmap;

void *NativeBitmapData_Construct(void) { return calloc(1, sizeof(Bitmap)); }
void NativeBitmapData_Destruct(void *self) { free(self); }
void NativeBitmapData_Init(Bitmap *self, int width, int height, unsigned char transparent)
{
    self->width = width;
    self->height = height;
    self->transparent = transparent;
}
/* An image of the data folders: a PNG gives its size from its header, any other image is read as
 * a blank placeholder of no size. */
unsigned char NativeBitmapData_InitFromFile(Bitmap *self, const char *path)
{
    FILE *file = open_data_file(path ? path : "");
    if (!file)
        return 0;
    unsigned char header[24];
    if (fread(header, 1, sizeof(header), file) == sizeof(header) && memcmp(header + 1, "PNG", 3) == 0) {
        self->width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
        self->height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
    }
    self->transparent = 1;
    fclose(file);
    return 1;
}
int NativeBitmapData_GetWidth(Bitmap *self) { return self->width; }
int NativeBitmapData_GetHeight(Bitmap *self) { return self->height; }
void NativeBitmapData_RenderList(Bitmap *self) { (void)self; }

/* ---- NativeTextfield: lays text out plainly from what it is given. A glyph is half the font size
 * wide (plus the letter spacing), a line is the font size plus the leading high; a multiline field
 * breaks at '\n', and with word wrap also before a word that would pass the field's width. HTML text
 * is read without its tags; the addresses of its <a href> links are kept for hyperlink lookups. */
typedef struct {
    const char *text, *font_name;
    unsigned char is_html, multiline, word_wrap;
    int font_size;
    unsigned color;
    int align, valign, leading, letter_spacing, max_lines;
    float width, height;
} TextfieldData;

typedef struct { int width, height, num_lines, length; } TextfieldMetrics;

#define MAX_CHARS 4096
typedef struct {
    char plain[MAX_CHARS];
    short line[MAX_CHARS], column[MAX_CHARS], link[MAX_CHARS];
    char links[16][256];
    int link_count, length;
    float advance, line_height;
    TextfieldMetrics metrics;
    char *css;
    int focus, keyboard, glyph_transforms, bold, italic, filters;
    int target_x, target_y, target_width, target_height;
    unsigned int color;
    char shown[MAX_CHARS];
    TextfieldData data;
} Textfield;

typedef void (*ContentChangedFunc)(void *instance);
static ContentChangedFunc content_changed;

void *NativeTextfield_Construct(void) { return calloc(1, sizeof(Textfield)); }
void NativeTextfield_Destruct(Textfield *self) { free(self->css); free(self); }
void NativeTextfield_Init(Textfield *self) { (void)self; }
void NativeTextfield_SetContentChangedDelegate(ContentChangedFunc f) { content_changed = f; }

/* Strips the tags of HTML text into plain, marking each character with the link it is in. */
static void read_text(Textfield *self, const char *text, int html)
{
    int n = 0, link = -1;
    self->link_count = 0;
    for (const char *p = text; *p && n < MAX_CHARS - 1; p++) {
        if (html && *p == '<') {
            const char *end = strchr(p, '>');
            if (!end)
                break;
            const char *href = strstr(p, "href=\"");
            if (strncmp(p, "<a ", 3) == 0 && href && href < end && self->link_count < 16) {
                href += 6;
                int len = (int)strcspn(href, "\"");
                snprintf(self->links[self->link_count], sizeof(self->links[0]), "%.*s", len, href);
                link = self->link_count++;
            } else if (strncmp(p, "</a>", 4) == 0) {
                link = -1;
            } else if (strncmp(p, "<br", 3) == 0) {
                self->link[n] = -1;
                self->plain[n++] = '\n';
            }
            p = end;
            continue;
        }
        char c = *p;
        if (html && c == '&') {
            const char *entities[] = { "&amp;", "&lt;", "&gt;", "&quot;" };
            const char values[] = { '&', '<', '>', '"' };
            for (int e = 0; e < 4; e++)
                if (strncmp(p, entities[e], strlen(entities[e])) == 0) {
                    c = values[e];
                    p += strlen(entities[e]) - 1;
                }
        }
        self->link[n] = (short)link;
        self->plain[n++] = c;
    }
    self->plain[n] = '\0';
    self->length = n;
}

/* Lays the read text out at a width and font size; with store, each character keeps its line and
 * column (for hyperlink lookups). */
static TextfieldMetrics layout(Textfield *self, float width, int font_size, int store)
{
    const TextfieldData *data = &self->data;
    float advance = font_size * 0.5f + data->letter_spacing;
    float line_height = (float)(font_size + data->leading);
    int line = 0, column = 0, widest = 0, characters = 0;
    for (int k = 0; k < self->length; k++) {
        char c = self->plain[k];
        if (c == '\n' && data->multiline) {
            line++;
            column = 0;
            if (store) {
                self->line[k] = (short)line;
                self->column[k] = 0;
            }
            continue;
        }
        if (k > 0 && self->plain[k - 1] == ' ' && c != ' ' && data->multiline && data->word_wrap) {
            int word = (int)strcspn(self->plain + k, " \n");
            if (column > 0 && (column + word) * advance > width) {
                line++;
                column = 0;
            }
        }
        if ((unsigned char)c >= 0x80 && (unsigned char)c < 0xC0) {   /* UTF-8 continuation: same glyph */
            if (store) {
                self->line[k] = (short)line;
                self->column[k] = (short)(column - 1);
            }
            continue;
        }
        if (store) {
            self->line[k] = (short)line;
            self->column[k] = (short)column;
        }
        column++;
        characters++;
        if ((int)(column * advance) > widest)
            widest = (int)(column * advance);
    }
    if (store) {
        self->advance = advance;
        self->line_height = line_height;
    }
    int lines = self->length > 0 ? line + 1 : 0;
    if (data->max_lines > 0 && lines > data->max_lines)
        lines = data->max_lines;
    return (TextfieldMetrics){ widest, (int)(lines * line_height), lines, characters };
}

void NativeTextfield_SetData(Textfield *self, const TextfieldData *data)
{
    read_text(self, data->text ? data->text : "", data->is_html);
    self->data = *data;
    self->data.text = self->data.font_name = NULL;
    self->metrics = layout(self, data->width, data->font_size, 1);
}

/* The size the text takes laid out at another width and font size; the field keeps its layout. */
void NativeTextfield_GetTextSizeForWidth(Textfield *self, int width, int font_size, TextfieldMetrics *size)
{
    *size = layout(self, (float)width, font_size, 0);
}

void NativeTextfield_GetMetrics(Textfield *self, TextfieldMetrics *metrics) { *metrics = self->metrics; }

const char *NativeTextfield_GetHyperlink(Textfield *self, float x, float y)
{
    if (self->advance <= 0 || self->line_height <= 0 || x < 0 || y < 0)
        return NULL;
    int line = (int)(y / self->line_height), column = (int)(x / self->advance);
    for (int k = 0; k < self->length; k++)
        if (self->line[k] == line && self->column[k] == column && self->plain[k] != '\n')
            return self->link[k] >= 0 ? self->links[self->link[k]] : NULL;
    return NULL;
}

void NativeTextfield_SetStyleSheet(Textfield *self, const char *css)
{
    free(self->css);
    self->css = strdup(css ? css : "");
}
void NativeTextfield_SetFocus(Textfield *self, unsigned char focus) { self->focus = focus; }
typedef struct { int length; void *transforms; } GlyphTransformList;
void NativeTextfield_SetGlyphTransforms(Textfield *self, const GlyphTransformList *list) { self->glyph_transforms = list->length; }
void NativeTextfield_SetKeyboardType(Textfield *self, int type) { self->keyboard = type; }
int NativeTextfield_GetKeyboardType(Textfield *self) { return self->keyboard; }
void NativeTextfield_SetBold(Textfield *self, unsigned char bold) { self->bold = bold; }
void NativeTextfield_SetItalic(Textfield *self, unsigned char italic) { self->italic = italic; }
/* The filters (a glow, ...) the field is drawn through: the stand-in draws nothing, so it counts them. */
void NativeTextfield_AddFilter(Textfield *self, const float *fParams, const unsigned char *bParams, int id) { (void)fParams; (void)bParams; (void)id; self->filters++; }
void NativeTextfield_RemoveFilters(Textfield *self) { self->filters = 0; }
/* Where the field's box stands on the screen, and what it last drew there: the stand-in draws
 * nothing, so it keeps them. */
void NativeTextfield_SetTarget(Textfield *self, int x, int y, int width, int height)
{
    self->target_x = x;
    self->target_y = y;
    self->target_width = width;
    self->target_height = height;
}
void NativeTextfield_Display(Textfield *self, unsigned int color, const char *text)
{
    self->color = color;
    snprintf(self->shown, sizeof(self->shown), "%s", text ? text : "");
}

/* ---- NativeVideo: videos are art; the player finds the file in the data folders (or at its
 * absolute path) and reports it started, or reports the stream not found for a video that isn't
 * there. It keeps the display size and the position it was given. */
typedef struct { unsigned char is_error; int code; } VideoEvent;
typedef struct {
    VideoEvent events[8];
    int event_count, width, height, paused;
    float position;
} Video;

static int data_file_exists(const char *name)
{
    FILE *file = open_data_file(name);
    if (file)
        fclose(file);
    return file != NULL;
}

void *NativeVideo_Construct(void) { return calloc(1, sizeof(Video)); }
void NativeVideo_Destruct(void *self) { free(self); }
void NativeVideo_Load(Video *self, const char *path)
{
    if (self->event_count < 8)
        self->events[self->event_count++] = data_file_exists(path ? path : "")
            ? (VideoEvent){ 0, 0 }      /* playback started */
            : (VideoEvent){ 1, 1 };     /* stream not found */
}
void NativeVideo_SetDisplaySize(Video *self, int width, int height) { self->width = width; self->height = height; }
void NativeVideo_Seek(Video *self, float time) { self->position = time; }
void NativeVideo_Pause(Video *self) { self->paused = 1; }
void NativeVideo_Resume(Video *self) { self->paused = 0; }
unsigned char NativeVideo_HasNextEvent(Video *self) { return self->event_count > 0; }
void NativeVideo_GetNextEvent(Video *self, VideoEvent *data)
{
    *data = self->events[0];
    memmove(self->events, self->events + 1, sizeof(VideoEvent) * --self->event_count);
}

/* ---- NativeWorldDisplay / NativeWorldObject: a world shown in the UI keeps its root, its camera
 * settings, its time, its id and the frames it was updated; a world object keeps its object, scale,
 * id and play flags, and counts the frames its animation moved on. */
typedef struct { void *root; unsigned char ortho; float scale; unsigned elapsed; int id; unsigned frames; } WorldDisplay;
typedef struct { void *object; float scale; int animation, id; unsigned char playing, in_play, load_geometry; unsigned frames; } WorldObject;

void *NativeWorldDisplay_Construct(void)
{
    WorldDisplay *display = calloc(1, sizeof(WorldDisplay));
    display->scale = 1.0f;
    return display;
}
void NativeWorldDisplay_Destruct(void *self) { free(self); }
void NativeWorldDisplay_SetRoot(WorldDisplay *self, void *root) { self->root = root; }
void NativeWorldDisplay_Advance(WorldDisplay *self, unsigned dt) { self->elapsed += dt; }
void NativeWorldDisplay_SetOrtho(WorldDisplay *self, unsigned char value) { self->ortho = value; }
unsigned char NativeWorldDisplay_GetOrtho(WorldDisplay *self) { return self->ortho; }
void NativeWorldDisplay_SetScale(WorldDisplay *self, float value) { self->scale = value; }
float NativeWorldDisplay_GetScale(WorldDisplay *self) { return self->scale; }
void NativeWorldDisplay_SetId(WorldDisplay *self, int value) { self->id = value; }
void NativeWorldDisplay_Update(WorldDisplay *self) { self->frames++; }

void *NativeWorldObject_Construct(void)
{
    WorldObject *object = calloc(1, sizeof(WorldObject));
    object->scale = 1.0f;
    return object;
}
void NativeWorldObject_Destruct(void *self) { free(self); }
void NativeWorldObject_SetObject(WorldObject *self, void *object) { self->object = object; }
void NativeWorldObject_SetScale(WorldObject *self, float value) { self->scale = value; }
float NativeWorldObject_GetScale(WorldObject *self) { return self->scale; }
void NativeWorldObject_SetAnimationIndex(WorldObject *self, int value) { self->animation = value; }
void NativeWorldObject_SetPlaying(WorldObject *self, unsigned char value) { self->playing = value; }
void NativeWorldObject_SetNeedLoadGeometry(WorldObject *self, unsigned char value) { self->load_geometry = value; }
void NativeWorldObject_SetInPlay(WorldObject *self, unsigned char value) { self->in_play = value; }
void NativeWorldObject_SetId(WorldObject *self, int value) { self->id = value; }
/* The object's animation moves on a frame while it plays and is in play. */
void NativeWorldObject_Update(WorldObject *self) { if (self->playing && self->in_play) self->frames++; }

/* ---- VideoCaptureComponent: a capture keeps its settings and counts the frames it is given; no
 * file is written (the engine draws nothing to capture). */
typedef struct {
    char output_dir[512], tag[128];
    int format, encoder, frame_rate, frames, recording;
    unsigned char constant_update;
} Capture;

void *VideoCaptureComponent_CreateCapture_private(const char *output_dir, const char *tag, int format, int encoder, unsigned char constant_update)
{
    Capture *capture = calloc(1, sizeof(Capture));
    snprintf(capture->output_dir, sizeof(capture->output_dir), "%s", output_dir ? output_dir : "");
    snprintf(capture->tag, sizeof(capture->tag), "%s", tag ? tag : "");
    capture->format = format;
    capture->encoder = encoder;
    capture->constant_update = constant_update;
    return capture;
}
void VideoCaptureComponent_ReleaseCapture_private(Capture *capture) { free(capture); }
void VideoCaptureComponent_CaptureFrame_private(Capture *capture) { capture->frames++; }
void VideoCaptureComponent_CaptureBlankFrame_private(Capture *capture) { capture->frames++; }
void VideoCaptureComponent_StartRecording_private(Capture *capture, int frame_rate) { capture->recording = 1; capture->frame_rate = frame_rate; }
void VideoCaptureComponent_UpdateRecording_private(Capture *capture, int frame_rate) { capture->frame_rate = frame_rate; }
void VideoCaptureComponent_StopRecording_private(Capture *capture) { capture->recording = 0; }
