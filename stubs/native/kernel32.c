/* Stand-in for the Win32 kernel32 private-profile calls that AutoRobot.IniFile imports. Mono loads
 * it as libkernel32.so from the exe's folder. It does the INI work itself: read with a default,
 * write, delete a key (null value) and delete a section (null key); names match without regard to
 * case, and a '\' in the file's path is read as '/'. Strings arrive as UTF-8 from Mono. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define MAX_LINES 4096

static char *path_of(const char *file)
{
    char *path = strdup(file), *p;
    for (p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    return path;
}

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = 0;
    return s;
}

/* Reads the file into lines; returns the count, 0 for a missing file. */
static int read_lines(const char *file, char **lines)
{
    char *path = path_of(file), buf[8192];
    int n = 0;
    FILE *f = fopen(path, "r");
    free(path);
    if (!f)
        return 0;
    while (n < MAX_LINES && fgets(buf, sizeof buf, f))
    {
        buf[strcspn(buf, "\r\n")] = 0;
        lines[n++] = strdup(buf);
    }
    fclose(f);
    return n;
}

/* A line's section name ("[name]") into out, or 0 when it is no section line. */
static int section_of(const char *line, char *out, size_t size)
{
    char copy[8192], *s, *end;
    snprintf(copy, sizeof copy, "%s", line);
    s = trim(copy);
    if (*s != '[' || !(end = strchr(s, ']')))
        return 0;
    *end = 0;
    snprintf(out, size, "%s", trim(s + 1));
    return 1;
}

/* A line's key into out and its value's offset, or -1 when it holds no key. */
static int key_of(const char *line, char *out, size_t size)
{
    char copy[8192], *eq;
    snprintf(copy, sizeof copy, "%s", line);
    if (!(eq = strchr(copy, '=')) || copy[0] == ';')
        return -1;
    *eq = 0;
    snprintf(out, size, "%s", trim(copy));
    return (int)(eq - copy) + 1;
}

/* Finds section app; *first is its header line, *end the line after its last. */
static int find_section(char **lines, int n, const char *app, int *first, int *end)
{
    char name[8192];
    int i;
    for (i = 0; i < n; i++)
    {
        if (section_of(lines[i], name, sizeof name) && strcasecmp(name, app) == 0)
        {
            *first = i;
            for (i++; i < n && !section_of(lines[i], name, sizeof name); i++)
                ;
            *end = i;
            return 1;
        }
    }
    return 0;
}

static int find_key(char **lines, int first, int end, const char *key, int *offset)
{
    char name[8192];
    int i;
    for (i = first + 1; i < end; i++)
        if ((*offset = key_of(lines[i], name, sizeof name)) >= 0 && strcasecmp(name, key) == 0)
            return i;
    return -1;
}

static void free_lines(char **lines, int n)
{
    while (n > 0)
        free(lines[--n]);
}

/* Looks a value up; returns a copy of it, or NULL when section or key is missing. */
static char *lookup(const char *app, const char *key, const char *file)
{
    char *lines[MAX_LINES], *value = NULL;
    int n = read_lines(file, lines), first, end, line, offset;
    if (app && key && find_section(lines, n, app, &first, &end) && (line = find_key(lines, first, end, key, &offset)) >= 0)
        value = strdup(trim(lines[line] + offset));
    free_lines(lines, n);
    return value;
}

int GetPrivateProfileString(const char *app, const char *key, const char *def, char *buf, int size, const char *file)
{
    char *value = lookup(app, key, file);
    const char *text = value ? value : (def ? def : "");
    int len = 0;
    if (size > 0)
    {
        len = (int)strlen(text) < size - 1 ? (int)strlen(text) : size - 1;
        memcpy(buf, text, len);
        buf[len] = 0;
    }
    free(value);
    return len;
}

int GetPrivateProfileInt(const char *app, const char *key, int def, const char *file)
{
    char *value = lookup(app, key, file);
    int result = value ? atoi(value) : def;
    free(value);
    return result;
}

int WritePrivateProfileString(const char *app, const char *key, const char *str, const char *file)
{
    char *lines[MAX_LINES + 2], *path, entry[16384], header[8192];
    int n, first, end, line = -1, offset, i, found;
    FILE *f;
    if (!app)
        return 0;
    n = read_lines(file, lines);
    found = find_section(lines, n, app, &first, &end);
    if (found && key)
        line = find_key(lines, first, end, key, &offset);
    if (key && str)
    {
        snprintf(entry, sizeof entry, "%s=%s", key, str);
        if (line >= 0)
        {
            free(lines[line]);
            lines[line] = strdup(entry);
        }
        else
        {
            if (!found)
            {
                snprintf(header, sizeof header, "[%s]", app);
                lines[n++] = strdup(header);
                end = n;
            }
            memmove(lines + end + 1, lines + end, (n - end) * sizeof *lines);
            lines[end] = strdup(entry);
            n++;
        }
    }
    else if (!key && found)
    {
        for (i = first; i < end; i++)
            free(lines[i]);
        memmove(lines + first, lines + end, (n - end) * sizeof *lines);
        n -= end - first;
    }
    else if (line >= 0)
    {
        free(lines[line]);
        memmove(lines + line, lines + line + 1, (n - line - 1) * sizeof *lines);
        n--;
    }
    path = path_of(file);
    f = fopen(path, "w");
    free(path);
    if (f)
    {
        for (i = 0; i < n; i++)
            fprintf(f, "%s\n", lines[i]);
        fclose(f);
    }
    free_lines(lines, n);
    return f != NULL;
}
