/*
 * Stand-in for the Guardant licence library (libgrdlic.so / grdlic.dll), the vendor's native runtime that
 * can't be had here. It always refuses: no dongle is attached and no licence is found, so a login reports
 * GRD_DONGLE_NOT_FOUND and every call on a feature handle reports GRD_INVALID_HANDLE. It never reports
 * success for a licence. Only the functions the managed wrapper (074 grdlic.GrdlicApi) calls are here.
 */
#include <stdint.h>
#include <string.h>

#define GRD_OK 0
#define GRD_INVALID_HANDLE 1
#define GRD_INVALID_PARAMETER 23
#define GRD_DONGLE_NOT_FOUND 33

int GrdFeatureLogin(uint32_t feature, const void *vendorCodes, const char *visibility, uint32_t *handle)
{
    if (handle) *handle = 0xFFFFFFFFu;
    return GRD_DONGLE_NOT_FOUND;
}

int GrdFeatureLogout(uint32_t handle) { return GRD_INVALID_HANDLE; }

int GrdFeatureCheck(uint32_t handle, int32_t publicKeySize, const void *publicKey) { return GRD_INVALID_HANDLE; }

int GrdFeatureGetInfo(uint32_t handle, char **info)
{
    if (info) *info = 0;
    return GRD_INVALID_HANDLE;
}

int GrdGetLicenseInfo(const char *visibility, const void *vendorCodes, char **licenses)
{
    if (licenses) *licenses = 0;
    return GRD_DONGLE_NOT_FOUND;
}

int GrdFree(void *buffer) { return GRD_OK; }

uint32_t GrdGetApiVersion(uint32_t *major, uint32_t *minor)
{
    if (major) *major = 0;
    if (minor) *minor = 0;
    return GRD_OK;
}

int GrdGetErrorMessage(int error, int language, char *message, int size)
{
    const char *text = error == GRD_OK ? "OK"
        : error == GRD_INVALID_HANDLE ? "Invalid handle"
        : error == GRD_DONGLE_NOT_FOUND ? "Dongle not found"
        : "Error";
    if (!message || size <= 0) return GRD_INVALID_PARAMETER;
    strncpy(message, text, (size_t)size - 1);
    message[size - 1] = 0;
    return GRD_OK;
}
