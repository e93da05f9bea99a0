/*
 * Stand-in for the modem-control lines (DTR, RTS, CTS, DSR, DCD) of a serial port, for
 * pseudo-terminals. Linux pseudo-terminals have no such lines and refuse their ioctls, so Mono's
 * SerialPort, which sets DTR and RTS when it opens a port, can't open one. Loaded with
 * LD_PRELOAD, this library lets TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC succeed where the
 * terminal refuses them: the lines the program sets are kept per descriptor, and CTS, DSR and
 * DCD always read as asserted. Every other ioctl, and every one the terminal accepts, goes to
 * the C library unchanged. Built by .ci/run: gcc -shared -fPIC -o ptymodemlines.so ptymodemlines.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

#define MAX_DESCRIPTORS 1024

static int lines[MAX_DESCRIPTORS];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*next_ioctl)(int, unsigned long, ...);
    va_list args;
    void *argument;
    int result;
    int *value;

    va_start(args, request);
    argument = va_arg(args, void *);
    va_end(args);

    if (next_ioctl == 0)
        next_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    result = next_ioctl(fd, request, argument);
    if (result == 0 || (errno != ENOTTY && errno != EINVAL) || fd < 0 || fd >= MAX_DESCRIPTORS)
        return result;

    value = (int *)argument;
    switch (request)
    {
    case TIOCMGET:
        *value = lines[fd] | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
        return 0;
    case TIOCMSET:
        lines[fd] = *value & (TIOCM_DTR | TIOCM_RTS);
        return 0;
    case TIOCMBIS:
        lines[fd] |= *value & (TIOCM_DTR | TIOCM_RTS);
        return 0;
    case TIOCMBIC:
        lines[fd] &= ~*value;
        return 0;
    default:
        return result;
    }
}
