/*
 * Stand-in for a serial port's modem lines, for testing on a pseudo-terminal.
 * Mono's SerialPort reads and sets the modem lines (RTS, DTR, ...) with ioctl, which a
 * pseudo-terminal refuses ("Inappropriate ioctl for device"). Loaded with LD_PRELOAD, this
 * library answers TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC itself when the device refuses
 * them, keeping the line bits of each descriptor; every other call goes to the real ioctl.
 *
 *   gcc -shared -fPIC -o libptyioctl.so ptyioctl.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines[1024];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");

    result = real_ioctl(fd, request, arg);
    if (result == 0 || errno != ENOTTY || fd < 0 || fd >= 1024)
        return result;

    switch (request) {
    case TIOCMGET:
        *(int *)arg = lines[fd];
        return 0;
    case TIOCMSET:
        lines[fd] = *(int *)arg;
        return 0;
    case TIOCMBIS:
        lines[fd] |= *(int *)arg;
        return 0;
    case TIOCMBIC:
        lines[fd] &= ~*(int *)arg;
        return 0;
    }
    return result;
}
