/*
 * Stand-in, not a rebuild of Windows: the few user32, kernel32 and advapi32 entry points that the
 * GarraRa core library and the disk-image writer call by P/Invoke, for running under Mono on Linux.
 * GarraRa.dll.config and GarraRa.StickMAker.Core.dll.config map those DLL names to this library
 * (built with gcc by both projects, see Win32Stub.targets).
 * GetKeyState answers from the X server's keyboard state; SetThreadExecutionState returns the
 * state it was last given; the token calls succeed for the current process and keep no state.
 * CreateFile opens a path through the running Mono (its FileStream accepts only handles it opened
 * itself); DeviceIoControl stands in for the device and keeps its media-removal state per handle.
 */
#include <stdint.h>
#include <stddef.h>
#include <stdlib.h>
#include <pthread.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <mono/metadata/appdomain.h>
#include <mono/metadata/class.h>
#include <mono/metadata/object.h>

#define VK_SHIFT 0x10
#define VK_CONTROL 0x11
#define VK_MENU 0x12
#define KEY_DOWN ((short)0x8000)

#define ES_CONTINUOUS 0x80000000u
#define CURRENT_PROCESS ((void *)(intptr_t)-1)
#define PROCESS_TOKEN ((void *)(intptr_t)0x7e57)

static Display *display;

static int key_down(const char keys[32], KeySym sym)
{
	KeyCode code = XKeysymToKeycode(display, sym);
	return code != 0 && (keys[code / 8] & (1 << (code % 8))) != 0;
}

short GetKeyState(int virtualKey)
{
	KeySym left, right;
	char keys[32];

	switch (virtualKey) {
	case VK_SHIFT: left = XK_Shift_L; right = XK_Shift_R; break;
	case VK_CONTROL: left = XK_Control_L; right = XK_Control_R; break;
	case VK_MENU: left = XK_Alt_L; right = XK_Alt_R; break;
	default: return 0;
	}
	if (display == NULL && (display = XOpenDisplay(NULL)) == NULL)
		return 0;
	XQueryKeymap(display, keys);
	return key_down(keys, left) || key_down(keys, right) ? KEY_DOWN : 0;
}

static uint32_t executionState = ES_CONTINUOUS;

uint32_t SetThreadExecutionState(uint32_t flags)
{
	uint32_t previous = executionState;
	executionState = flags;
	return previous;
}

void *GetCurrentProcess(void)
{
	return CURRENT_PROCESS;
}

#pragma pack(push, 1)
typedef struct {
	int32_t count;
	int64_t luid;
	int32_t attributes;
} TokPriv1Luid;
#pragma pack(pop)

int OpenProcessToken(void *process, int access, void **token)
{
	if (process != CURRENT_PROCESS || token == NULL)
		return 0;
	*token = PROCESS_TOKEN;
	return 1;
}

int LookupPrivilegeValue(const char *systemName, const char *name, int64_t *luid)
{
	int64_t value = 0;

	if (name == NULL || *name == '\0' || luid == NULL)
		return 0;
	for (; *name != '\0'; name++)
		value = value * 31 + (unsigned char)*name;
	*luid = value;
	return 1;
}

int AdjustTokenPrivileges(void *token, int disableAll, TokPriv1Luid *newState, int length, void *previous, void *returnLength)
{
	return token == PROCESS_TOKEN && newState != NULL && newState->count > 0 && newState->luid != 0;
}

#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)
/* Volume handles lie above any file descriptor and within an int, as Mono reads handles. */
#define VOLUME_HANDLE_BASE 0x40000000

#define FSCTL_LOCK_VOLUME 0x00090018u
#define FSCTL_UNLOCK_VOLUME 0x0009001cu
#define FSCTL_DISMOUNT_VOLUME 0x00090020u
#define IOCTL_STORAGE_EJECT_MEDIA 0x002d4808u
#define IOCTL_STORAGE_MEDIA_REMOVAL 0x002d4804u

typedef struct {
	void *handle;
	int preventRemoval;
} Device;

static Device *devices;
static size_t deviceCount;
static intptr_t nextVolumeHandle = VOLUME_HANDLE_BASE;
static pthread_mutex_t devicesLock = PTHREAD_MUTEX_INITIALIZER;

/* Returns the device of an open handle, or NULL; call with devicesLock held. */
static Device *find_device(void *handle)
{
	for (size_t i = 0; i < deviceCount; i++)
		if (devices[i].handle == handle)
			return &devices[i];
	return NULL;
}

static void *add_device(void *handle)
{
	Device *device;

	pthread_mutex_lock(&devicesLock);
	if (handle == NULL)
		handle = (void *)nextVolumeHandle++;
	if ((device = find_device(handle)) == NULL) {
		Device *grown = realloc(devices, (deviceCount + 1) * sizeof(Device));
		if (grown == NULL) {
			pthread_mutex_unlock(&devicesLock);
			return INVALID_HANDLE_VALUE;
		}
		devices = grown;
		device = &devices[deviceCount++];
		device->handle = handle;
	}
	device->preventRemoval = 0;
	pthread_mutex_unlock(&devicesLock);
	return handle;
}

static MonoObject *invoke(const char *nameSpace, const char *className, const char *method, int paramCount,
	void *target, void **args)
{
	MonoClass *klass = mono_class_from_name(mono_get_corlib(), nameSpace, className);
	MonoObject *exception = NULL;
	MonoObject *result = mono_runtime_invoke(mono_class_get_method_from_name(klass, method, paramCount), target, args, &exception);

	return exception == NULL ? result : NULL;
}

/*
 * Access and mode come as .NET's FileAccess and FileMode values. The file is always shared for
 * reading and writing: Mono's FileStream never closes a handle it is given, so an exclusive handle
 * would hold the file until it is collected.
 */
void *CreateFile(const mono_unichar2 *fileName, int desiredAccess, int shareMode, void *securityAttrs,
	int creationDisposition, int flagsAndAttributes, void *templateFile)
{
	static const mono_unichar2 volumePrefix[] = { '\\', '\\', '.', '\\', 0 };
	int share = 3; /* FileShare.ReadWrite */
	int length = 0;
	MonoObject *stream, *safeHandle, *handle;

	/* A volume name (\\.\ and a drive letter or mount point) opens nothing: a handle of its own. */
	while (volumePrefix[length] != 0 && fileName[length] == volumePrefix[length])
		length++;
	if (volumePrefix[length] == 0)
		return add_device(NULL);
	while (fileName[length] != 0)
		length++;

	void *args[] = { mono_string_new_utf16(mono_domain_get(), fileName, length), &creationDisposition, &desiredAccess, &share };
	if ((stream = invoke("System.IO", "File", "Open", 4, NULL, args)) == NULL ||
		(safeHandle = invoke("System.IO", "FileStream", "get_SafeFileHandle", 0, stream, NULL)) == NULL ||
		(handle = invoke("System.Runtime.InteropServices", "SafeHandle", "DangerousGetHandle", 0, safeHandle, NULL)) == NULL)
		return INVALID_HANDLE_VALUE;
	/* The caller owns the handle from here on: the FileStream must never close it. */
	invoke("System.Runtime.InteropServices", "SafeHandle", "SetHandleAsInvalid", 0, safeHandle, NULL);
	return add_device(*(void **)mono_object_unbox(handle));
}

int DeviceIoControl(void *handle, uint32_t controlCode, const uint8_t *inBuffer, uint32_t inBufferSize,
	uint8_t *outBuffer, uint32_t outBufferSize, uint32_t *bytesReturned, void *overlapped)
{
	Device *device;
	int success = 0;

	pthread_mutex_lock(&devicesLock);
	if ((device = find_device(handle)) != NULL) {
		switch (controlCode) {
		case FSCTL_LOCK_VOLUME:
		case FSCTL_UNLOCK_VOLUME:
		case FSCTL_DISMOUNT_VOLUME:
			success = 1;
			break;
		case IOCTL_STORAGE_MEDIA_REMOVAL:
			if ((success = inBuffer != NULL && inBufferSize >= 1))
				device->preventRemoval = inBuffer[0] != 0;
			break;
		case IOCTL_STORAGE_EJECT_MEDIA:
			success = !device->preventRemoval;
			break;
		}
	}
	pthread_mutex_unlock(&devicesLock);
	if (bytesReturned != NULL)
		*bytesReturned = 0;
	return success;
}

int CloseHandle(void *handle)
{
	Device *device;

	pthread_mutex_lock(&devicesLock);
	if ((device = find_device(handle)) != NULL)
		*device = devices[--deviceCount];
	pthread_mutex_unlock(&devicesLock);
	return device != NULL;
}
