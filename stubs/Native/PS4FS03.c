/*
 * Stand-in for the PS4FS03 native plugin (USB storage and the USB storage picker dialog).
 * The drive is the folder named by the environment variable PS4_USB_STORAGE; when it is unset
 * or not a folder, the calls that need a drive answer the platform's no-device code. Free space
 * comes from statvfs of the drive, and mapping a path gives that folder of the drive (made when
 * missing). The picker dialog shows for one update, then answers that the user submitted.
 */
#include <limits.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/statvfs.h>

#define ERROR_INVAL ((int)0x80f40002)
#define ERROR_BUSY ((int)0x80f40003)
#define ERROR_NODEV ((int)0x80f40007)

#define DIALOG_ERROR (-1)
#define DIALOG_FINISH_SUBMIT 0
#define DIALOG_SHOWING 2

static char drive[PATH_MAX];
static char mapRequest[PATH_MAX];
static char mapDirectory[PATH_MAX];
static int dialogUpdateCount = -1;

/* The drive folder, or NULL when no drive is attached. */
static const char *FindDrive(void)
{
    const char *folder = getenv("PS4_USB_STORAGE");
    struct stat info;
    if (folder == NULL || stat(folder, &info) != 0 || !S_ISDIR(info.st_mode) || strlen(folder) >= PATH_MAX)
    {
        return NULL;
    }
    return folder;
}

int InitializeUSBStorage(void)
{
    drive[0] = 0;
    mapRequest[0] = 0;
    mapDirectory[0] = 0;
    return 0;
}

/* Chooses USB storage as the device kind; the drive itself is chosen in the picker dialog. */
int SetUSBDevice(void)
{
    return 0;
}

int ConnectUSBDevice(void)
{
    const char *folder = FindDrive();
    if (folder == NULL)
    {
        return ERROR_NODEV;
    }
    strcpy(drive, folder);
    return 0;
}

unsigned long long GetStorageSpace(void)
{
    struct statvfs info;
    if (drive[0] == 0 || statvfs(drive, &info) != 0)
    {
        return 0;
    }
    return (unsigned long long)info.f_bavail * info.f_frsize;
}

int RequestMap(const char *path)
{
    struct stat info;
    if (drive[0] == 0 || stat(drive, &info) != 0)
    {
        return ERROR_NODEV;
    }
    if (path == NULL || path[0] != '/' || strlen(drive) + strlen(path) >= PATH_MAX)
    {
        return ERROR_INVAL;
    }
    if (mapDirectory[0] != 0)
    {
        return ERROR_BUSY;
    }
    strcpy(mapDirectory, drive);
    strcat(mapDirectory, path);
    if (stat(mapDirectory, &info) != 0 && mkdir(mapDirectory, 0777) != 0)
    {
        mapDirectory[0] = 0;
        return ERROR_INVAL;
    }
    strcpy(mapRequest, path);
    return 0;
}

/* Answers 1 (true) with the mapped folder's path, 0 when nothing is mapped or it does not fit. */
int GetMapDirectoryPath(char *path, int bufsize)
{
    if (mapDirectory[0] == 0 || (int)strlen(mapDirectory) >= bufsize)
    {
        return 0;
    }
    strcpy(path, mapDirectory);
    return 1;
}

int RequestUnmap(const char *path)
{
    if (mapDirectory[0] == 0 || path == NULL || strcmp(path, mapRequest) != 0)
    {
        return ERROR_INVAL;
    }
    mapRequest[0] = 0;
    mapDirectory[0] = 0;
    return 0;
}

int TerminateUSBStorage(void)
{
    return InitializeUSBStorage();
}

int InitializeUSBStorageDialog(void)
{
    return 0;
}

int OpenUSBStorageDialog(void)
{
    dialogUpdateCount = 0;
    return 0;
}

/* The dialog's status: showing on its first update, then finished with the user's submit. */
int UpdateUSBStorageDialog(void)
{
    if (dialogUpdateCount < 0)
    {
        return DIALOG_ERROR;
    }
    ++dialogUpdateCount;
    return dialogUpdateCount == 1 ? DIALOG_SHOWING : DIALOG_FINISH_SUBMIT;
}

int TerminateUSBStorageDialog(void)
{
    dialogUpdateCount = -1;
    return 0;
}
