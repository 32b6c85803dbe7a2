/* Stand-in for the native engine's file layer and preferences store, as Ixtarex.Engine's data and file code
 * reaches them through DllImport("__Internal"): TALROLIN streams, the native file system, the file
 * system manager (search paths, opened-file reports), the zip search paths and the application
 * preferences.
 * Files are read with stdio from the data paths the application was constructed with (an absolute
 * path is taken as it is); every file opened is reported to the managed callback. Preferences are
 * kept in memory for the life of the process. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdbool.h>
#include <sys/stat.h>

/* The dataPaths string given to GameApplication_Construct (core.c), paths separated by ';'. */
const char *engine_data_paths(void) __attribute__((weak));

typedef void (*FileOpenedFunc)(const char *path, int openMode, long long size);
static FileOpenedFunc file_opened;

static bool file_exists(const char *path)
{
    struct stat st;
    return stat(path, &st) == 0 && S_ISREG(st.st_mode);
}

/* Finds relative under the data paths, in their order; out receives the full path. */
static bool resolve(const char *relative, char *out, size_t size)
{
    if (relative[0] == '/') {
        snprintf(out, size, "%s", relative);
        return file_exists(out);
    }
    const char *paths = engine_data_paths ? engine_data_paths() : NULL;
    while (paths && *paths) {
        size_t len = strcspn(paths, ";");
        snprintf(out, size, "%.*s/%s", (int)len, paths, relative);
        if (len > 0 && file_exists(out))
            return true;
        paths += len + (paths[len] == ';');
    }
    return false;
}

static FILE *open_reported(const char *relative, char *path, size_t size)
{
    if (!resolve(relative, path, size))
        return NULL;
    FILE *file = fopen(path, "rb");
    if (file && file_opened) {
        struct stat st;
        stat(path, &st);
        file_opened(path, 0, (long long)st.st_size);
    }
    return file;
}

/* FileSystemManager */

void FileSystemManager_Setup_private(FileOpenedFunc fileOpened) { file_opened = fileOpened; }

const char *FileSystemManager_GetSearchPaths_private(void)
{
    static char list[4096];
    const char *paths = engine_data_paths ? engine_data_paths() : "";
    size_t i = 0;
    for (; paths && paths[i] && i < sizeof list - 1; i++)
        list[i] = paths[i] == ';' ? '\n' : paths[i];
    list[i] = 0;
    return list;
}

/* NativeFileSystem: a file handle is the FILE itself, zero when there is no such file. */

/* openMode 0 reads the file found under the data paths; 1 makes (or empties) the file named, to
 * be written. */
void *NativeFileSystem_OpenFile(const char *filename, int openMode)
{
    char path[1024];
    if (openMode == 1)
        return fopen(filename, "wb");
    return open_reported(filename, path, sizeof path);
}

void NativeFileSystem_CloseFile(void *file)
{
    if (file)
        fclose(file);
}

/* NativeFile: the calls on an open NativeFileSystem handle; seekMode is .NET's SeekOrigin. */

int NativeFile_Read(FILE *file, void *buffer, unsigned size) { return file ? (int)fread(buffer, 1, size, file) : 0; }

int NativeFile_Write(FILE *file, const void *buffer, unsigned size) { return file ? (int)fwrite(buffer, 1, size, file) : 0; }

int NativeFile_Seek(FILE *file, int offset, int seekMode)
{
    return file ? fseek(file, offset, seekMode == 2 ? SEEK_END : seekMode == 1 ? SEEK_CUR : SEEK_SET) : -1;
}

int NativeFile_Tell(FILE *file) { return file ? (int)ftell(file) : 0; }

int NativeFile_GetSize(FILE *file)
{
    struct stat st;
    if (!file)
        return 0;
    fflush(file);
    return fstat(fileno(file), &st) == 0 ? (int)st.st_size : 0;
}

void NativeFile_Flush(FILE *file)
{
    if (file)
        fflush(file);
}

void NativeFile_Destruct(FILE *file) { NativeFileSystem_CloseFile(file); }

/* TalrolinStream_private: the handle is never zero; IsOpen tells whether the file was found. */

/* The save location: the application's root folder (core.c), where the game keeps what it saves. */
const char *engine_root_path(void) __attribute__((weak));
const char *TalrolinStream_private_GetSavePath(void) { return engine_root_path ? engine_root_path() : ""; }

typedef struct { FILE *file; int mode; } Stream;

void *TalrolinStream_private_Construct(const char *relativePath, int location, int mode)
{
    char path[1024];
    Stream *stream = calloc(1, sizeof *stream);
    (void)location;
    stream->mode = mode;
    if (mode == 0)
        stream->file = open_reported(relativePath, path, sizeof path);
    return stream;
}

void TalrolinStream_private_Destruct(Stream *self)
{
    if (self->file)
        fclose(self->file);
    free(self);
}

bool TalrolinStream_private_GetIsOpen(Stream *self) { return self->file != NULL; }
bool TalrolinStream_private_GetCanRead(Stream *self) { return self->file != NULL && self->mode == 0; }
bool TalrolinStream_private_GetCanSeek(Stream *self) { return self->file != NULL; }
bool TalrolinStream_private_GetCanWrite(Stream *self) { (void)self; return false; }

int TalrolinStream_private_GetLength(Stream *self)
{
    struct stat st;
    return self->file && fstat(fileno(self->file), &st) == 0 ? (int)st.st_size : 0;
}

int TalrolinStream_private_GetPosition(Stream *self) { return self->file ? (int)ftell(self->file) : 0; }

void TalrolinStream_private_SetPosition(Stream *self, int pos)
{
    if (self->file)
        fseek(self->file, pos, SEEK_SET);
}

/* seekOrigin is .NET's SeekOrigin: 0 begin, 1 current, 2 end. */
int TalrolinStream_private_Seek(Stream *self, int pos, int seekOrigin)
{
    if (!self->file)
        return 0;
    fseek(self->file, pos, seekOrigin == 2 ? SEEK_END : seekOrigin == 1 ? SEEK_CUR : SEEK_SET);
    return (int)ftell(self->file);
}

/* The managed side hands the buffer already moved to offset. */
int TalrolinStream_private_Read(Stream *self, void *buffer, int offset, int count)
{
    (void)offset;
    return self->file && self->mode == 0 ? (int)fread(buffer, 1, (size_t)count, self->file) : 0;
}

bool TalrolinStream_private_Exists(const char *path)
{
    char full[1024];
    return resolve(path, full, sizeof full);
}

/* Zip search paths: the mounted zips are kept by name and location, in mount order, and listed
 * back; their contents are not read (the stand-in has no archive reader). */

typedef struct Zip { char *path; int location; struct Zip *next; } Zip;
static Zip *zips;

void *TalrolinStream_private_AddZipSearchPath(const char *relativePath, int location)
{
    Zip **end = &zips;
    for (; *end; end = &(*end)->next)
        if ((*end)->location == location && strcmp((*end)->path, relativePath) == 0)
            return *end;
    *end = calloc(1, sizeof **end);
    (*end)->path = strdup(relativePath);
    (*end)->location = location;
    return *end;
}

bool TalrolinStream_private_RemoveZipSearchPath(const char *relativePath, int location)
{
    for (Zip **at = &zips; *at; at = &(*at)->next)
        if ((*at)->location == location && strcmp((*at)->path, relativePath) == 0) {
            Zip *zip = *at;
            *at = zip->next;
            free(zip->path);
            free(zip);
            return true;
        }
    return false;
}

/* The mounted zips under dir ("/" is the top), one a line; without isRecursive only those
 * standing directly in it. */
const char *TalrolinStream_private_ListZipDir(const char *dir, bool isRecursive)
{
    static char list[8192];
    size_t used = 0, len;
    list[0] = 0;
    while (*dir == '/')
        dir++;
    for (len = strlen(dir); len > 0 && dir[len - 1] == '/'; len--)
        ;
    for (Zip *zip = zips; zip && used < sizeof list; zip = zip->next) {
        const char *path = zip->path;
        while (*path == '/')
            path++;
        if (len > 0 && (strncmp(path, dir, len) != 0 || path[len] != '/'))
            continue;
        if (!isRecursive && strchr(path + (len > 0 ? len + 1 : 0), '/'))
            continue;
        used += (size_t)snprintf(list + used, sizeof list - used, "%s%s", used ? "\n" : "", zip->path);
    }
    return list;
}

/* AppPreferences: one store for plain and one for secure preferences, values kept as text. */

typedef struct Pref { char *key; char *value; struct Pref *next; } Pref;
static Pref *plain_prefs, *secure_prefs;

static Pref *find_pref(Pref *list, const char *key)
{
    for (; list; list = list->next)
        if (strcmp(list->key, key) == 0)
            return list;
    return NULL;
}

static void set_pref(Pref **list, const char *key, const char *value)
{
    Pref *pref = find_pref(*list, key);
    if (!pref) {
        pref = calloc(1, sizeof *pref);
        pref->key = strdup(key);
        pref->next = *list;
        *list = pref;
    }
    free(pref->value);
    pref->value = strdup(value ? value : "");
}

static const char *get_pref(Pref *list, const char *key)
{
    Pref *pref = find_pref(list, key);
    return pref ? pref->value : NULL;
}

static void set_number(Pref **list, const char *key, double value)
{
    char text[64];
    snprintf(text, sizeof text, "%.9g", value);
    set_pref(list, key, text);
}

static const char *pref_string(Pref *list, const char *key, const char *defaultValue)
{
    const char *value = get_pref(list, key);
    return value ? value : defaultValue;
}

static int pref_int(Pref *list, const char *key, int defaultValue)
{
    const char *value = get_pref(list, key);
    return value ? atoi(value) : defaultValue;
}

static float pref_float(Pref *list, const char *key, float defaultValue)
{
    const char *value = get_pref(list, key);
    return value ? strtof(value, NULL) : defaultValue;
}

bool AppPreferences_PreferenceExists(const char *key)
{
    return find_pref(plain_prefs, key) || find_pref(secure_prefs, key);
}

const char *AppPreferences_GetPreferenceAsString(const char *key, const char *value) { return pref_string(plain_prefs, key, value); }
int AppPreferences_GetPreferenceAsInt(const char *key, int value) { return pref_int(plain_prefs, key, value); }
float AppPreferences_GetPreferenceAsFloat(const char *key, float value) { return pref_float(plain_prefs, key, value); }
bool AppPreferences_GetPreferenceAsBool(const char *key, bool value) { return pref_int(plain_prefs, key, value) != 0; }
void AppPreferences_SetPreference(const char *key, bool value) { set_number(&plain_prefs, key, value); }
void AppPreferences_SetPreference0(const char *key, int value) { set_number(&plain_prefs, key, value); }
void AppPreferences_SetPreference1(const char *key, float value) { set_number(&plain_prefs, key, value); }
void AppPreferences_SetPreference2(const char *key, const char *value) { set_pref(&plain_prefs, key, value); }

const char *AppPreferences_GetSecurePreferenceAsString(const char *key, const char *value) { return pref_string(secure_prefs, key, value); }
int AppPreferences_GetSecurePreferenceAsInt(const char *key, int value) { return pref_int(secure_prefs, key, value); }
float AppPreferences_GetSecurePreferenceAsFloat(const char *key, float value) { return pref_float(secure_prefs, key, value); }
bool AppPreferences_GetSecurePreferenceAsBool(const char *key, bool value) { return pref_int(secure_prefs, key, value) != 0; }
void AppPreferences_SetSecurePreference(const char *key, bool value) { set_number(&secure_prefs, key, value); }
void AppPreferences_SetSecurePreference0(const char *key, int value) { set_number(&secure_prefs, key, value); }
void AppPreferences_SetSecurePreference1(const char *key, float value) { set_number(&secure_prefs, key, value); }
void AppPreferences_SetSecurePreference2(const char *key, const char *value) { set_pref(&secure_prefs, key, value); }
