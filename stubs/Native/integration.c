/* Stand-in for the native plug-ins: the VR SDK's media surface call and the iOS app's Call entry point. */
#include <stdlib.h>
#include <string.h>

typedef const char *(*managed_call)(const char *funcName, const char *json);

static managed_call handler;

/* The managed iOS-host stand-in registers the function that answers Call. */
void SetManagedCall(void *fn)
{
    handler = (managed_call)fn;
}

/* Hands the request on to the managed handler; the caller frees the returned copy with free(). */
const char *Call(const char *funcName, const char *json)
{
    const char *answer = handler != NULL ? handler(funcName, json) : NULL;
    return strdup(answer != NULL ? answer : "");
}

/* The texture itself serves as the surface the decoder draws into. */
void *MITEMEX_Media_Surface(void *surfaceTexId, int w, int h)
{
    (void)w;
    (void)h;
    return surfaceTexId;
}
