/*
 * Stand-in for the Windows user32 calls the launcher makes (dragging its borderless window), so that
 * it runs under Mono on Linux. Both calls are plain: they report what was asked on stderr.
 */
#include <stdint.h>
#include <stdio.h>

int ReleaseCapture(void)
{
	fprintf(stderr, "user32 stand-in: ReleaseCapture()\n");
	return 1;
}

intptr_t SendMessage(void *window, int message, int wparam, int lparam)
{
	fprintf(stderr, "user32 stand-in: SendMessage(%p, 0x%x, %d, %d)\n", window, message, wparam, lparam);
	return 0;
}
