/* Stand-in for the phone's aygshell.dll sound calls: plays nothing, and appends "play <path>" and
 * "stop" to the file sound in the folder named by WAMI_PHONE (default ./phone). */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static void log_line(const char *what, const char *path)
{
    const char *folder = getenv("WAMI_PHONE");
    char file[4096];
    snprintf(file, sizeof file, "%s/sound", folder ? folder : "phone");
    FILE *f = fopen(file, "a");
    if (!f) return;
    fprintf(f, path ? "%s %s\n" : "%s\n", what, path);
    fclose(f);
}

uint32_t SndOpen(const char *file, char **phSound)
{
    *phSound = strdup(file);
    return 0;
}

uint32_t SndPlayAsync(char *hSound, uint32_t flags)
{
    log_line("play", hSound);
    return 0;
}

uint32_t SndStop(int32_t soundScope, char *hSound)
{
    log_line("stop", NULL);
    return 0;
}

uint32_t SndClose(char *hSound)
{
    free(hSound);
    return 0;
}
