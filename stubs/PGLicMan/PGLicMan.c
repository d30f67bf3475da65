/*
 * Stand-in for PGLicMan.dll, the native license manager behind
 * Bellarix.Licensing.LicenseHandler, for running under Mono off Windows.
 *
 * It knows no valid software key: every key is refused. Licenses and
 * installation records are kept in ~/.pglicman, one file per product:
 * <product-id>.lic holds the license bytes, and the modification time of
 * <product-id>.installed is the product's installation time.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

typedef struct {
    uint32_t data1;
    uint16_t data2;
    uint16_t data3;
    uint8_t data4[8];
} GUID;

typedef struct {
    int16_t wYear, wMonth, wDayOfWeek, wDay;
    int16_t wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

/* Builds the path of the product's file with the given ending. */
static void product_path(GUID id, const char *ending, char *path, size_t size) {
    const char *home = getenv("HOME") ? getenv("HOME") : ".";
    snprintf(path, size, "%s/.pglicman", home);
    mkdir(path, 0700);
    snprintf(path, size,
        "%s/.pglicman/%08x-%04x-%04x-%02x%02x-%02x%02x%02x%02x%02x%02x%s",
        home, id.data1, id.data2, id.data3,
        id.data4[0], id.data4[1], id.data4[2], id.data4[3],
        id.data4[4], id.data4[5], id.data4[6], id.data4[7], ending);
}

int VerifySoftwareKey(GUID id, char *key) {
    return 0;
}

void SaveLicense(GUID id, uint8_t *buffer, uint32_t count) {
    char path[4096];
    product_path(id, ".lic", path, sizeof path);
    FILE *file = fopen(path, "wb");
    if (file == NULL)
        return;
    fwrite(buffer, 1, count, file);
    fclose(file);
}

int LoadLicense(GUID id, uint8_t *buffer, uint32_t size) {
    char path[4096];
    struct stat info;
    product_path(id, ".lic", path, sizeof path);
    FILE *file = fopen(path, "rb");
    if (file == NULL)
        return 0;
    fstat(fileno(file), &info);
    fread(buffer, 1, (uint32_t)info.st_size < size ? info.st_size : size, file);
    fclose(file);
    return (int)info.st_size;
}

void DeleteCurrentLicense(GUID id) {
    char path[4096];
    product_path(id, ".lic", path, sizeof path);
    unlink(path);
}

int GetInstallationTime(GUID id, SYSTEMTIME *time) {
    char path[4096];
    struct stat info;
    struct tm local;
    product_path(id, ".installed", path, sizeof path);
    if (stat(path, &info) != 0) {
        /* the first call records the installation */
        FILE *file = fopen(path, "w");
        if (file == NULL)
            return 0;
        fclose(file);
        if (stat(path, &info) != 0)
            return 0;
    }
    localtime_r(&info.st_mtime, &local);
    time->wYear = local.tm_year + 1900;
    time->wMonth = local.tm_mon + 1;
    time->wDayOfWeek = local.tm_wday;
    time->wDay = local.tm_mday;
    time->wHour = local.tm_hour;
    time->wMinute = local.tm_min;
    time->wSecond = local.tm_sec;
    time->wMilliseconds = info.st_mtim.tv_nsec / 1000000;
    return 1;
}
