# serialpty.py - the pseudo-terminal plumbing shared by radio.py, cellsat.py
# and cli.py (not started on its own). Opens a pty in raw mode, prints the
# slave path (/dev/pts/N) as the first stdout line, optionally makes a symlink
# to it, tells whether a host has the slave open (POLLHUP on the master when
# nobody has), paces outgoing frames, and reads console commands from stdin.
# Python 3, stdlib only.

import heapq
import itertools
import os
import pty
import select
import signal
import sys
import time
import tty


def log(msg):
    sys.stderr.write(msg + "\n")
    sys.stderr.flush()


class PtyPort:
    """Master side of a pty. Frames given to send() go out in order, each at
    least min_gap seconds after the previous one (gap_fn(prev, cur) may ask
    for more). Nothing is written while no host has the slave open."""

    def __init__(self, link=None, min_gap=0.0, gap_fn=None):
        self.master, slave = pty.openpty()
        tty.setraw(slave)
        self.path = os.ttyname(slave)
        os.close(slave)                 # so POLLHUP shows whether a host has it open
        os.set_blocking(self.master, False)
        self.link = link
        if link:
            if os.path.islink(link):
                os.unlink(link)
            os.symlink(self.path, link)
        self.min_gap = min_gap
        self.gap_fn = gap_fn
        self.queue = []                 # heap of (due, n, bytes)
        self.counter = itertools.count()
        self.last_write = 0.0
        self.last_frame = b""
        self.is_connected = False
        self.paused = False             # XOFF received (cli.py)
        self.rest = b""                 # unwritten tail of the last frame
        print(self.path, flush=True)
        if link:
            log("symlink %s -> %s" % (link, self.path))

    def close(self):
        if self.link and os.path.islink(self.link):
            os.unlink(self.link)

    def host_present(self):
        p = select.poll()
        p.register(self.master, select.POLLIN)
        for _, ev in p.poll(0):
            if ev & select.POLLHUP:
                return False
        return True

    def send(self, data, delay=0.0):
        if not self.is_connected:
            return
        heapq.heappush(self.queue, (time.monotonic() + delay, next(self.counter), bytes(data)))

    def next_write_in(self, now):
        if self.rest:
            return 0.01
        if not self.queue:
            return None
        due, _, data = self.queue[0]
        gap = self.min_gap
        if self.gap_fn:
            gap = max(gap, self.gap_fn(self.last_frame, data))
        return max(0.0, due - now, self.last_write + gap - now)

    def _write(self, data):
        try:
            return os.write(self.master, data)
        except BlockingIOError:
            return 0
        except OSError as e:
            log("write failed: %s" % e)
            return len(data)

    def service(self, now):
        if self.rest:                   # finish a frame the host's buffer cut short
            self.rest = self.rest[self._write(self.rest):]
            if self.rest:
                stale = [q for q in self.queue if q[0] < now - 2.0]
                if stale:
                    log("host not reading: %d frame(s) dropped" % len(stale))
                    self.queue = [q for q in self.queue if q[0] >= now - 2.0]
                    heapq.heapify(self.queue)
                return
        while not self.paused and self.queue and self.next_write_in(now) == 0.0:
            _, _, data = heapq.heappop(self.queue)
            n = self._write(data)
            if n == 0:
                log("host not reading: frame dropped (%s)" % data[:16].hex())
                continue
            self.rest = data[n:]
            self.last_write = now
            self.last_frame = data
            if self.rest:
                return

    def read(self):
        try:
            return os.read(self.master, 4096)
        except (BlockingIOError, InterruptedError):
            return b""
        except OSError:                 # EIO: the host closed the slave
            return b""


def run(port, on_data, on_tick=None, on_line=None, on_connect=None, on_disconnect=None, tick=0.02):
    """Main loop: host data -> on_data(bytes, now); stdin lines -> on_line(str);
    on_tick(now) every pass; connection changes -> on_connect()/on_disconnect()."""

    def stop(signum, frame):
        port.close()
        sys.exit(0)

    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    stdin_open = on_line is not None
    pending = b""
    try:
        while True:
            now = time.monotonic()
            present = port.host_present()
            if present and not port.is_connected:
                port.is_connected = True
                log("host opened the port")
                if on_connect:
                    on_connect()
            elif not present and port.is_connected:
                port.is_connected = False
                port.queue.clear()
                port.rest = b""
                port.paused = False
                log("host closed the port")
                if on_disconnect:
                    on_disconnect()
            timeout = tick
            nxt = port.next_write_in(now)
            if nxt is not None:
                timeout = min(timeout, nxt)
            p = select.poll()
            if port.is_connected:
                p.register(port.master, select.POLLIN)
            if stdin_open:
                p.register(0, select.POLLIN)
            events = p.poll(timeout * 1000)
            now = time.monotonic()
            for fd, ev in events:
                if fd == port.master and ev & select.POLLIN:
                    data = port.read()
                    if data:
                        on_data(data, now)
                elif fd == 0:
                    chunk = os.read(0, 1024)
                    if not chunk:
                        stdin_open = False
                        continue
                    pending += chunk
                    while b"\n" in pending:
                        line, pending = pending.split(b"\n", 1)
                        line = line.decode("utf-8", "replace").strip()
                        if line:
                            on_line(line)
            if on_tick:
                on_tick(time.monotonic())
            port.service(time.monotonic())
    finally:
        port.close()
