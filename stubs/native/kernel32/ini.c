/*
 * Stand-in for kernel32's GetPrivateProfileString and WritePrivateProfileString (Win32 INI
 * files), for IniFile.cs under Mono. IniFile declares them without a CharSet, so Mono passes the
 * strings as UTF-8 char* and the StringBuilder as a char buffer. Paths arrive with backslashes,
 * which become '/'.
 * Rules kept from Win32: section and key names match without regard to case and surrounding
 * blanks; a value loses its surrounding blanks and one pair of matching enclosing quotes; a
 * missing file, section or key gives the default (NULL as ""), without its trailing blanks; the
 * result is cut to nSize - 1 characters and the count copied is returned. Writing creates the
 * file and section as needed, replaces the key's line or adds it at the end of its section; a
 * NULL key removes the whole section and a NULL value removes the key. Lines are written with
 * CR LF. Listing names (NULL section or key on reading) is not supported and gives the default.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char **lines; int count; } ini_lines;

static char *ini_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

/* Reads the file as lines without their CR LF; a missing file gives no lines. */
static ini_lines ini_read(const char *path)
{
    ini_lines r = { NULL, 0 };
    FILE *f = fopen(path, "rb");
    char *buf = NULL, *start, *c;
    long len;
    if (!f)
        return r;
    fseek(f, 0, SEEK_END);
    len = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(len + 1);
    len = (long)fread(buf, 1, len, f);
    buf[len] = 0;
    fclose(f);
    r.lines = malloc(sizeof(char *) * (len + 2));
    for (start = c = buf; ; c++) {
        if (*c == '\n' || *c == 0) {
            int end = (int)(c - start);
            if (*c == 0 && end == 0)
                break;
            if (end > 0 && start[end - 1] == '\r')
                end--;
            r.lines[r.count] = strndup(start, end);
            r.count++;
            if (*c == 0)
                break;
            start = c + 1;
        }
    }
    free(buf);
    return r;
}

static void ini_free(ini_lines *l)
{
    int i;
    for (i = 0; i < l->count; i++)
        free(l->lines[i]);
    free(l->lines);
}

/* Points *s at the first non-blank and returns the length without trailing blanks. */
static int ini_trim(const char **s, int len)
{
    while (len > 0 && isspace((unsigned char)**s)) { (*s)++; len--; }
    while (len > 0 && isspace((unsigned char)(*s)[len - 1])) len--;
    return len;
}

static int ini_same(const char *s, int len, const char *name)
{
    const char *n = name;
    int nlen = ini_trim(&n, (int)strlen(name));
    len = ini_trim(&s, len);
    return len == nlen && strncasecmp(s, n, len) == 0;
}

/* Gives the section name of a "[name]" line, or NULL. */
static const char *ini_section(const char *line, int *len)
{
    const char *s = line, *close;
    ini_trim(&s, (int)strlen(line));
    if (*s != '[' || !(close = strchr(s, ']')))
        return NULL;
    *len = (int)(close - s - 1);
    return s + 1;
}

/* The index of the section's header line, or -1. */
static int ini_find_section(ini_lines *l, const char *section)
{
    int i, len;
    const char *name;
    for (i = 0; i < l->count; i++)
        if ((name = ini_section(l->lines[i], &len)) && ini_same(name, len, section))
            return i;
    return -1;
}

/* The index of the line after the section's last line. */
static int ini_section_end(ini_lines *l, int header)
{
    int i, len;
    for (i = header + 1; i < l->count; i++)
        if (ini_section(l->lines[i], &len))
            break;
    return i;
}

/* The index of the key's line within the section, or -1. */
static int ini_find_key(ini_lines *l, int header, const char *key)
{
    int i, end = ini_section_end(l, header);
    for (i = header + 1; i < end; i++) {
        const char *eq = strchr(l->lines[i], '=');
        if (l->lines[i][0] != ';' && eq && ini_same(l->lines[i], (int)(eq - l->lines[i]), key))
            return i;
    }
    return -1;
}

static unsigned int ini_copy(char *dest, unsigned int size, const char *src, int len)
{
    if (size == 0)
        return 0;
    if ((unsigned int)len > size - 1)
        len = (int)size - 1;
    memcpy(dest, src, len);
    dest[len] = 0;
    return (unsigned int)len;
}

unsigned int GetPrivateProfileString(const char *section, const char *key, const char *def,
    char *returned, unsigned int size, const char *fileName)
{
    char *path = ini_path(fileName);
    ini_lines l = ini_read(path);
    int header, line, len;
    unsigned int copied;
    const char *value;
    free(path);
    if (section && key && (header = ini_find_section(&l, section)) >= 0
        && (line = ini_find_key(&l, header, key)) >= 0) {
        value = strchr(l.lines[line], '=') + 1;
        len = ini_trim(&value, (int)strlen(value));
        if (len >= 2 && (value[0] == '"' || value[0] == '\'') && value[len - 1] == value[0]) {
            value++;
            len -= 2;
        }
        copied = ini_copy(returned, size, value, len);
    } else {
        value = def ? def : "";
        len = (int)strlen(value);
        while (len > 0 && isspace((unsigned char)value[len - 1]))
            len--;
        copied = ini_copy(returned, size, value, len);
    }
    ini_free(&l);
    return copied;
}

static void ini_remove(ini_lines *l, int from, int to)
{
    int i;
    for (i = from; i < to; i++)
        free(l->lines[i]);
    memmove(l->lines + from, l->lines + to, sizeof(char *) * (l->count - to));
    l->count -= to - from;
}

static void ini_insert(ini_lines *l, int at, char *line)
{
    l->lines = realloc(l->lines, sizeof(char *) * (l->count + 1));
    memmove(l->lines + at + 1, l->lines + at, sizeof(char *) * (l->count - at));
    l->lines[at] = line;
    l->count++;
}

static char *ini_join(const char *a, const char *b, const char *c)
{
    char *s = malloc(strlen(a) + strlen(b) + strlen(c) + 1);
    strcpy(s, a);
    strcat(s, b);
    strcat(s, c);
    return s;
}

/* IniFile.cs declares the result as long. */
long WritePrivateProfileString(const char *section, const char *key, const char *value,
    const char *fileName)
{
    char *path = ini_path(fileName);
    ini_lines l = ini_read(path);
    int header, line, end, i;
    FILE *f;
    if (!section) {
        free(path);
        ini_free(&l);
        return 0;
    }
    header = ini_find_section(&l, section);
    if (!key) {
        if (header >= 0)
            ini_remove(&l, header, ini_section_end(&l, header));
    } else if (!value) {
        if (header >= 0 && (line = ini_find_key(&l, header, key)) >= 0)
            ini_remove(&l, line, line + 1);
    } else {
        if (header < 0) {
            header = l.count;
            ini_insert(&l, header, ini_join("[", section, "]"));
        }
        if ((line = ini_find_key(&l, header, key)) >= 0) {
            free(l.lines[line]);
            l.lines[line] = ini_join(key, "=", value);
        } else {
            /* after the section's last non-blank line */
            end = ini_section_end(&l, header);
            while (end > header + 1 && l.lines[end - 1][0] == 0)
                end--;
            ini_insert(&l, end, ini_join(key, "=", value));
        }
    }
    f = fopen(path, "wb");
    free(path);
    if (!f) {
        ini_free(&l);
        return 0;
    }
    for (i = 0; i < l.count; i++)
        fprintf(f, "%s\r\n", l.lines[i]);
    fclose(f);
    ini_free(&l);
    return 1;
}
