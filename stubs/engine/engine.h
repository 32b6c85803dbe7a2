/* Shared by the files of the native engine stand-in (see core.c). */
#ifndef ENGINE_H
#define ENGINE_H

/* The root path and the data paths (';'-separated) given to GameApplication_Construct; "" before. */
const char *engine_root_path(void);
const char *engine_data_paths(void);

/* Sends a message to the log function the managed side set (Logger_SetLogFunction);
 * level: 0 Fatal, 1 Error, 2 Warning, 3 Info, 4 Debug. */
void engine_log(int level, const char *category, const char *text);

/* Raises "clipEnd" on each embedded animator whose clip was set since the last call (anim.c). */
void anim_flush_clip_ends(void);

/* A setter and getter pair of a value kept for a handle by key, over a file's own store:
 * keep(self, key, value, size) keeps a copy, load(self, key, out, size) copies it back (zeros
 * when it was never set). ENGINE_KEPT_STRUCT's pair takes and fills a struct of size bytes. */
#define ENGINE_KEPT_VALUE(keep, load, type, setter, getter, key) \
    void setter(void *self, type value) { keep(self, key, &value, sizeof value); } \
    type getter(void *self) { type v; load(self, key, &v, sizeof v); return v; }
#define ENGINE_KEPT_STRUCT(keep, load, setter, getter, key, size) \
    void setter(void *self, const void *value) { keep(self, key, value, size); } \
    void getter(void *self, void *ret) { load(self, key, ret, size); }

#endif
