/*
 * Stand-in for the native licence layer of Welletec.Pilot.Render.dll (the maker's library is not
 * available): exports the functions src/Licensing/GuardantLicense.cs declares (cdecl) and ALWAYS
 * REFUSES. Every login and check returns GRD_NO_LICENSE_AVAILABLE (27, a "not found" code for
 * PilotPdfLicense.IsNotFound) and writes a short ASCII message into the message buffer; info and
 * diagnostics return an empty string and a failure code; logout does nothing.
 * It also exports LoadLibrary/LoadLibraryW/LoadLibraryA returning a non-null handle, so that the
 * kernel32 LoadLibrary preload in GuardantLicense's static constructor can be mapped onto this
 * library under Mono.
 */
#include <stddef.h>
#include <string.h>

#define GRD_NO_LICENSE_AVAILABLE 27

static const char REFUSAL[] = "license server stand-in: no licence available";
static int handle_anchor;

static void write_text(unsigned char *buffer, int size, const char *text)
{
    size_t length;

    if (buffer == NULL || size <= 0)
        return;
    length = strlen(text);
    if (length > (size_t)(size - 1))
        length = (size_t)(size - 1);
    memcpy(buffer, text, length);
    buffer[length] = 0;
}

int license_login(unsigned int featureId, const char *visibilityJson, unsigned char *errBuffer, int errBufferSize)
{
    (void)featureId;
    (void)visibilityJson;
    write_text(errBuffer, errBufferSize, REFUSAL);
    return GRD_NO_LICENSE_AVAILABLE;
}

int license_check(unsigned char *errBuffer, int errBufferSize)
{
    write_text(errBuffer, errBufferSize, REFUSAL);
    return GRD_NO_LICENSE_AVAILABLE;
}

void license_logout(void)
{
}

int license_diagnostics(const char *visibilityJson, unsigned char *buffer, int bufferSize)
{
    (void)visibilityJson;
    write_text(buffer, bufferSize, "");
    return GRD_NO_LICENSE_AVAILABLE;
}

int license_info(unsigned char *buffer, int bufferSize, long long *remainingSeconds)
{
    write_text(buffer, bufferSize, "");
    if (remainingSeconds != NULL)
        *remainingSeconds = 0;
    return GRD_NO_LICENSE_AVAILABLE;
}

/* kernel32 LoadLibrary stand-ins: the file name is ignored, the handle only has to be non-null. */
void *LoadLibrary(const void *fileName)
{
    (void)fileName;
    return &handle_anchor;
}

void *LoadLibraryW(const void *fileName)
{
    return LoadLibrary(fileName);
}

void *LoadLibraryA(const char *fileName)
{
    return LoadLibrary(fileName);
}
