/* Stand-in for Windows' kernel32.dll under Mono: the two INI calls that SettingsClass makes,
   GetPrivateProfileString and WritePrivateProfileString. The build makes it libkernel32.so
   beside Atheneum.exe, and src/App.config maps kernel32.dll to it. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* A Windows path: a backslash is a folder separator. */
static char *unix_path(const char *path)
{
    char *copy = strdup(path), *c;
    for (c = copy; *c; c++)
    {
        if (*c == '\\') *c = '/';
    }
    return copy;
}

static FILE *open_file(const char *path, const char *mode)
{
    char *name = unix_path(path);
    FILE *f = fopen(name, mode);
    free(name);
    return f;
}

/* The whole file, or NULL when it can't be read. */
static char *read_file(const char *path)
{
    FILE *f = open_file(path, "rb");
    char *data;
    long n;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    rewind(f);
    data = malloc(n + 1);
    n = (long)fread(data, 1, n, f);
    data[n] = 0;
    fclose(f);
    return data;
}

static void trim(const char **b, const char **e)
{
    while (*b < *e && isspace((unsigned char)**b)) (*b)++;
    while (*e > *b && isspace((unsigned char)(*e)[-1])) (*e)--;
}

/* Names are compared without blanks around them and without case. */
static int same_name(const char *b, const char *e, const char *name)
{
    trim(&b, &e);
    return (size_t)(e - b) == strlen(name) && strncasecmp(b, name, e - b) == 0;
}

struct place
{
    const char *key_line, *key_end;   /* the key's line, without its line end */
    const char *section_end;          /* where the section's lines end */
    int section_found;
};

static struct place find(const char *data, const char *section, const char *key)
{
    struct place at = { NULL, NULL, NULL, 0 };
    const char *line = data;
    int inside = 0;
    while (*line)
    {
        const char *end = line + strcspn(line, "\r\n");
        const char *b = line, *next = end;
        if (*next == '\r') next++;
        if (*next == '\n') next++;
        while (b < end && isspace((unsigned char)*b)) b++;
        if (b < end && *b == '[')
        {
            const char *close = memchr(b, ']', end - b);
            if (inside)
            {
                at.section_end = line;
                return at;
            }
            inside = close && same_name(b + 1, close, section);
            at.section_found |= inside;
        }
        else if (inside && !at.key_line)
        {
            const char *eq = memchr(b, '=', end - b);
            if (eq && same_name(b, eq, key))
            {
                at.key_line = line;
                at.key_end = end;
            }
        }
        line = next;
    }
    if (inside) at.section_end = line;
    return at;
}

/* The key's value, else the default (NULL gives ""), cut to size - 1 bytes; returns its length. */
int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buffer, int size, const char *path)
{
    char *data = read_file(path);
    const char *value = def ? def : "", *end = value + strlen(value);
    int n = 0;
    if (data)
    {
        struct place at = find(data, section, key);
        if (at.key_line)
        {
            value = strchr(at.key_line, '=') + 1;
            end = at.key_end;
            trim(&value, &end);
        }
    }
    if (size > 0)
    {
        n = (int)(end - value);
        if (n > size - 1)
        {
            /* Cut before a whole UTF-8 character, not inside one. */
            n = size - 1;
            while (n > 0 && (value[n] & 0xC0) == 0x80) n--;
        }
        memcpy(buffer, value, n);
        buffer[n] = 0;
    }
    free(data);
    return n;
}

/* Sets the key's value, making the file, the section or the key as needed; other lines stay. */
int WritePrivateProfileString(const char *section, const char *key, const char *str,
                              const char *path)
{
    char *data = read_file(path);
    struct place at;
    const char *cut, *rest;
    FILE *f;
    if (!data) data = strdup("");
    at = find(data, section, key);
    cut = at.key_line ? at.key_line : at.section_end ? at.section_end : data + strlen(data);
    rest = at.key_line ? at.key_end : cut;
    f = open_file(path, "wb");
    if (!f)
    {
        free(data);
        return 0;
    }
    fwrite(data, 1, cut - data, f);
    if (cut > data && cut[-1] != '\n') fputc('\n', f);
    if (!at.section_found) fprintf(f, "[%s]\n", section);
    fprintf(f, "%s=%s", key, str);
    if (!at.key_line) fputc('\n', f);
    fputs(rest, f);
    fclose(f);
    free(data);
    return 1;
}
