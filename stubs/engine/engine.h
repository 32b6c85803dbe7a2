/* Shared by the files of the native engine stand-in (see core.c). */
#ifndef ENGINE_H
#define ENGINE_H

/* The root path and the data paths (';'-separated) given to GameApplication_Construct; "" before. */
const char *engine_root_path(void);
const char *engine_data_paths(void);

/* Sends a message to the log function the managed side set (Logger_SetLogFunction);
 * level: 0 Fatal, 1 Error, 2 Warning, 3 Info, 4 Debug. */
void engine_log(int level, const char *category, const char *text);

#endif
