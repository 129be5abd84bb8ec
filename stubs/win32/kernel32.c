/*
 * Stand-in for the Windows kernel32 calls the launcher makes, so that it runs under Mono on Linux.
 * GetTickCount is real (milliseconds since boot). The process calls act on the real process id:
 * OpenProcess fails for a process that does not exist or that this user may not signal. Memory
 * "written into" a process is kept here (Mono reads errno as the last error), and the remote LoadLibraryA thread checks that the library
 * file exists and reports on stderr which library it loaded into which process.
 */
#include <errno.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

static char loader_name[] = "LoadLibraryA";

struct handle { int pid; uint32_t exit_code; };

uint32_t GetTickCount(void)
{
	struct timespec now;
	clock_gettime(CLOCK_BOOTTIME, &now);
	return (uint32_t)(now.tv_sec * 1000 + now.tv_nsec / 1000000);
}

void *OpenProcess(uint32_t access, int inherit, int pid)
{
	if (pid <= 0 || kill(pid, 0) != 0) {
		if (pid <= 0) errno = EINVAL;
		return NULL;
	}
	struct handle *process = calloc(1, sizeof *process);
	process->pid = pid;
	return process;
}

void *VirtualAllocEx(struct handle *process, void *address, size_t size, uint32_t type, uint32_t protect)
{
	if (process == NULL || size == 0) { errno = EINVAL; return NULL; }
	return calloc(1, size);
}

int WriteProcessMemory(struct handle *process, void *base, const void *buffer, size_t size, size_t *written)
{
	if (process == NULL || base == NULL || kill(process->pid, 0) != 0) { errno = EINVAL; return 0; }
	memcpy(base, buffer, size);
	if (written) *written = size;
	return 1;
}

void *GetModuleHandle(const char *name) { return (void *)name; }

void *GetProcAddress(void *module, const char *name)
{
	return strcmp(name, loader_name) == 0 ? loader_name : NULL;
}

void *CreateRemoteThread(struct handle *process, void *attributes, size_t stack, void *start, const char *parameter, uint32_t flags, uint32_t *thread_id)
{
	if (process == NULL || start != loader_name || parameter == NULL || kill(process->pid, 0) != 0) {
		errno = EINVAL;
		return NULL;
	}
	struct handle *thread = calloc(1, sizeof *thread);
	thread->pid = process->pid;
	if (access(parameter, R_OK) == 0) {
		thread->exit_code = 1;
		fprintf(stderr, "kernel32 stand-in: LoadLibraryA(\"%s\") in process %d\n", parameter, process->pid);
	} else {
		fprintf(stderr, "kernel32 stand-in: LoadLibraryA(\"%s\") in process %d failed: no such file\n", parameter, process->pid);
	}
	return thread;
}

uint32_t WaitForSingleObject(void *handle, uint32_t milliseconds) { return 0; }

int CloseHandle(void *handle)
{
	free(handle);
	return handle != NULL;
}
