/* Stand-in for the Windows kernel32 function GetPrivateProfileString, which Utils imports
 * with DllImport("kernel32"). Built into libkernel32.so beside the assemblies that call it.
 * Reads the value of a key in a section of an INI file (names without regard to case, value
 * trimmed), else copies the default. The file path may use Windows' '\' separators. */
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = '\0';
    return s;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *retVal, int size, const char *filePath)
{
    char path[4096], line[4096], *s, *eq;
    const char *val = def ? def : "";
    int inSection = 0, n;
    FILE *f;

    snprintf(path, sizeof path, "%s", filePath);
    for (s = path; *s; s++) if (*s == '\\') *s = '/';
    f = fopen(path, "r");
    while (f && fgets(line, sizeof line, f))
    {
        s = trim(line);
        if (*s == '[')
        {
            if ((eq = strchr(s, ']')) != NULL) *eq = '\0';
            inSection = strcasecmp(trim(s + 1), section) == 0;
        }
        else if (inSection && (eq = strchr(s, '=')) != NULL)
        {
            *eq = '\0';
            if (strcasecmp(trim(s), key) == 0) { val = trim(eq + 1); break; }
        }
    }
    n = size > 0 ? snprintf(retVal, size, "%s", val) : 0;
    if (n >= size) n = size > 0 ? size - 1 : 0;
    if (f) fclose(f);
    return n;
}
