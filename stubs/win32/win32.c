/*
 * Stand-in, not a rebuild of Windows: the few user32, kernel32 and advapi32 entry points that the
 * GarraRa core library calls by P/Invoke, for running under Mono on Linux. GarraRa.dll.config maps
 * those DLL names to this library (built by 002_GarraRa/GarraRa.csproj with gcc).
 * GetKeyState answers from the X server's keyboard state; SetThreadExecutionState keeps and returns
 * the state it is given; the token calls succeed for the current process.
 */
#include <stdint.h>
#include <stddef.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>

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
