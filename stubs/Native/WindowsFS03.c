/*
 * Stand-in for the WindowsFS03 native plugin (the Windows folder picker).
 * The folder the user picks comes from the environment variable FS03_EXPORT_DIRECTORY:
 * unset is a cancel (1), a folder that does not exist a failure (-1), else the path is
 * written in UTF-16, NUL-terminated, within capacity characters, and the answer is 0.
 */
#include <stdlib.h>
#include <sys/stat.h>
#include <uchar.h>

int GetDirectoryPath(char16_t *path, int capacity)
{
    const unsigned char *next = (const unsigned char *)getenv("FS03_EXPORT_DIRECTORY");
    struct stat info;
    int length = 0;

    if (next == NULL)
    {
        return 1;
    }
    if (stat((const char *)next, &info) != 0 || !S_ISDIR(info.st_mode))
    {
        return -1;
    }

    /* The path is UTF-8; the caller reads UTF-16. */
    while (*next != 0)
    {
        unsigned long code = *next++;
        int following = code >= 0xF0 ? 3 : code >= 0xE0 ? 2 : code >= 0xC0 ? 1 : 0;
        code &= following == 0 ? 0x7F : 0x3F >> following;
        for (; following > 0 && (*next & 0xC0) == 0x80; --following)
        {
            code = (code << 6) | (*next++ & 0x3F);
        }
        if (length + (code > 0xFFFF ? 2 : 1) >= capacity)
        {
            return -1;
        }
        if (code > 0xFFFF)
        {
            code -= 0x10000;
            path[length++] = (char16_t)(0xD800 | (code >> 10));
            code = 0xDC00 | (code & 0x3FF);
        }
        path[length++] = (char16_t)code;
    }
    path[length] = 0;
    return 0;
}
