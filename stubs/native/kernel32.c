/* Stand-in for the two ini-file calls of Windows' kernel32 that IniFile makes: a plain ini file
   of [section] lines and key=value lines. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define LINE 1024

static char *trim(char *s) {
    char *e;
    while (*s == ' ' || *s == '\t') s++;
    e = s + strlen(s);
    while (e > s && (e[-1] == '\n' || e[-1] == '\r' || e[-1] == ' ' || e[-1] == '\t')) *--e = 0;
    return s;
}

/* Is line (already trimmed) the header of section? */
static int is_section(const char *line, const char *section) {
    size_t n = strlen(section);
    return line[0] == '[' && strncasecmp(line + 1, section, n) == 0 && line[n + 1] == ']';
}

/* Is line (already trimmed) key=...? Returns the value or NULL. */
static char *value_of(char *line, const char *key) {
    char *eq = strchr(line, '=');
    if (!eq) return NULL;
    *eq = 0;
    int same = strcasecmp(trim(line), key) == 0;
    *eq = '=';
    return same ? trim(eq + 1) : NULL;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path) {
    char buf[LINE];
    const char *found = def ? def : "";
    char value[LINE];
    FILE *f = fopen(path, "r");
    if (f) {
        int in = 0;
        while (fgets(buf, sizeof buf, f)) {
            char *line = trim(buf), *v;
            if (line[0] == '[') in = is_section(line, section);
            else if (in && (v = value_of(line, key))) { strncpy(value, v, LINE - 1); value[LINE - 1] = 0; found = value; break; }
        }
        fclose(f);
    }
    if (size <= 0) return 0;
    strncpy(ret, found, size - 1);
    ret[size - 1] = 0;
    return (int)strlen(ret);
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path) {
    char buf[LINE];
    size_t cap = 4096, len = 0;
    char *out = malloc(cap);
    int in = 0, done = 0, seen = 0;
    FILE *f = fopen(path, "r");
    out[0] = 0;
#define PUT(s) do { size_t l = strlen(s); while (len + l + 1 > cap) out = realloc(out, cap *= 2); memcpy(out + len, s, l + 1); len += l; } while (0)
    if (f) {
        while (fgets(buf, sizeof buf, f)) {
            char copy[LINE], *line;
            strcpy(copy, buf);
            line = trim(copy);
            if (line[0] == '[') {
                if (in && !done && key && val) { PUT(key); PUT("="); PUT(val); PUT("\n"); done = 1; }
                in = is_section(line, section);
                seen |= in;
            } else if (in && key && value_of(line, key)) {
                if (!done && val) { PUT(key); PUT("="); PUT(val); PUT("\n"); }
                done = 1;
                continue;
            }
            PUT(buf);
            if (len && out[len - 1] != '\n') PUT("\n");
        }
        fclose(f);
    }
    if (!done && key && val) {
        if (!seen) { PUT("["); PUT(section); PUT("]\n"); }
        PUT(key); PUT("="); PUT(val); PUT("\n");
    }
    f = fopen(path, "w");
    if (!f) { free(out); return 0; }
    fputs(out, f);
    fclose(f);
    free(out);
    return 1;
}
