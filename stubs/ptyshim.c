/*
 * ptyshim.c - LD_PRELOAD shim so that Mono's System.IO.Ports.SerialPort can
 * open a pseudo-terminal (the stand-ins radio.py, cellsat.py, cli.py).
 *
 * SerialPort.Open sets DTR/RTS through MonoPosixHelper's set_signal, which
 * calls ioctl(TIOCMGET) then ioctl(TIOCMSET); a pty answers ENOTTY and Open
 * throws an IOException. For a pty slave (Unix98, majors 136-143) this shim
 * lets the modem-signal ioctls succeed: TIOCMSET/TIOCMBIS/TIOCMBIC store the
 * DTR/RTS bits per descriptor, TIOCMGET returns them plus CTS, DSR and carrier
 * (a device that is present and ready), TIOCSBRK/TIOCCBRK do nothing. Every
 * other ioctl, and every ioctl on other files, goes to the real one.
 *
 * Build: gcc -shared -fPIC -o stubs/ptyshim.so stubs/ptyshim.c -ldl
 * Use:   LD_PRELOAD=$PWD/stubs/ptyshim.so mono Program.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

#define MAX_FDS 1024
#define PRESENT_BITS (TIOCM_CTS | TIOCM_DSR | TIOCM_CAR)

static int (*real_ioctl)(int, unsigned long, ...);
static int out_bits[MAX_FDS];   /* DTR/RTS as last set, per descriptor */

static int is_pty_slave(int fd)
{
    struct stat st;
    if (fstat(fd, &st) != 0 || !S_ISCHR(st.st_mode))
        return 0;
    return major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

static int fake_modem_ioctl(int fd, unsigned long request, int *arg)
{
    int bits = (fd >= 0 && fd < MAX_FDS) ? out_bits[fd] : 0;
    switch (request) {
    case TIOCMGET:
        *arg = bits | PRESENT_BITS;
        return 0;
    case TIOCMSET:
        bits = *arg;
        break;
    case TIOCMBIS:
        bits |= *arg;
        break;
    case TIOCMBIC:
        bits &= ~*arg;
        break;
    default:                     /* TIOCSBRK, TIOCCBRK */
        return 0;
    }
    if (fd >= 0 && fd < MAX_FDS)
        out_bits[fd] = bits & (TIOCM_DTR | TIOCM_RTS);
    return 0;
}

int ioctl(int fd, unsigned long request, ...)
{
    va_list ap;
    void *arg;
    int result, saved;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    result = real_ioctl(fd, request, arg);
    if (result != -1)
        return result;
    saved = errno;
    switch (request) {
    case TIOCMGET:
    case TIOCMSET:
    case TIOCMBIS:
    case TIOCMBIC:
    case TIOCSBRK:
    case TIOCCBRK:
        if ((saved == ENOTTY || saved == EINVAL) && is_pty_slave(fd))
            return fake_modem_ioctl(fd, request, (int *)arg);
        break;
    }
    errno = saved;
    return result;
}
