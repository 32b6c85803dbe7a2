/* Stand-in for the native engine's Flash player, text and localization glue (the entry points that
 * 002's flash area calls through DllImport("__Internal")). It draws nothing and plays nothing: it hands
 * out handles and gives back what was set through them. */
#include <stdlib.h>
#include <string.h>

/* LocalizationComponent: the language the native glue formats in. */
typedef struct { char language[32]; } Localization;

void *LocalizationComponent_Construct(void) { return calloc(1, sizeof(Localization)); }
void LocalizationComponent_Destruct(void *self) { free(self); }
void LocalizationComponent_SetGlueLanguage_private(void *self, const char *language)
{
    strncpy(((Localization *)self)->language, language, sizeof(((Localization *)self)->language) - 1);
}
