# pumps.py - stand-in for the BC2 pump controllers that sit behind a radio,
# cell/satellite modem or CLI controller. Not started on its own: radio.py,
# cellsat.py and cli.py import it (PumpBank) and carry its frames over their
# own transport. Python 3, stdlib only.
#
# Inner "BC2 packet" commands handled (DataDaemon.cs COMMAND_*):
#   01 STOP, 02 IDLE, 03 START, 04 KILLPOWER [secs], 05 SETVALVES [raw],
#   10 SETRPM [rpm/25], 11 SETCRUISE [max,min], 14 REFRESH,
#   20 EXTENDED [u16 code LE, args] -> 20 [negated code, args],
#   22 SENDTEXT [ascii], 70 SET_EXT_OUTPUT [raw] -> 71 [raw, padded to 8..72],
#   2E DDP flag request: ignored, the pumps stay legacy (status bit 5 = 0,
#   temperature sent in plain deg C) so the host takes the simple 0x15 path.
# Every handled command except 20/70 is answered with 0x15 engine data
# [status, rpm/25, P_in, P_out, oil, temp]; each pump also sends 0x15 to 255
# every second. Each received command is logged on stderr ("pump 5 <- START").
#
# Console commands (typed on the stand-in's stdin, see PumpBank.command):
#   pumps                       print every pump's state
#   text ID MESSAGE             pump ID sends a 0x22 text to the tablet
#   fault ID engine|bc2|clear   set/clear status bits 6/7

import sys
import time

STOP, IDLE, START, KILLPOWER, SETVALVES = 0x01, 0x02, 0x03, 0x04, 0x05
SETRPM, SETCRUISE, REFRESH, ENGINEDATA = 0x10, 0x11, 0x14, 0x15
EXTENDED, SENDTEXT, DDP_FLAG_REQUEST = 0x20, 0x22, 0x2E
SET_EXT_OUTPUT, RESPONSE_EXT_OUTPUT = 0x70, 0x71
BROADCAST = 255
HANDLED = {STOP, IDLE, START, KILLPOWER, SETVALVES, SETRPM, SETCRUISE, REFRESH, EXTENDED, SENDTEXT, SET_EXT_OUTPUT}

NAMES = {
    STOP: "STOP", IDLE: "IDLE", START: "START", KILLPOWER: "KILLPOWER",
    SETVALVES: "SETVALVES", SETRPM: "SETRPM", SETCRUISE: "SETCRUISE",
    REFRESH: "REFRESH", ENGINEDATA: "ENGINEDATA", EXTENDED: "EXTENDED",
    SENDTEXT: "SENDTEXT", 0x2C: "REQ_MULTI_PACKETS", 0x2D: "REQ_MULTI_FORMATS",
    DDP_FLAG_REQUEST: "DDP_FLAG_REQUEST", 0x2F: "DDP_FLAG_RESPONSE",
    SET_EXT_OUTPUT: "SET_EXT_OUTPUT", RESPONSE_EXT_OUTPUT: "RESPONSE_EXT_OUTPUT",
}

IDLE_RPM = 800
MAX_RPM = 2600
RPM_RAMP = 500.0        # rpm per second
START_SECONDS = 3.0     # cranking time (status bit 2) before the engine idles
AMBIENT_C = 20.0
RUNNING_C = 85.0
TEXT_MAX = 41           # keeps a cell/sat 0x22 frame (6 + text) under its 50-byte cut


def log(msg):
    sys.stderr.write(msg + "\n")
    sys.stderr.flush()


def command_name(cmd):
    if cmd in NAMES:
        return NAMES[cmd]
    for base, name in ((0x30, "DD_REPLY"), (0x40, "DD_REQUEST"), (0x50, "DD_FORMAT"), (0x60, "DD_GETFORMAT")):
        if base <= cmd < base + 16:
            return "%s+%d" % (name, cmd - base)
    return "CMD_%02X" % cmd


class Frame:
    """One inner packet leaving a pump: src (pump ID), dst, seq, cmd, payload."""

    def __init__(self, src, dst, seq, cmd, payload):
        self.src, self.dst, self.seq, self.cmd, self.payload = src, dst, seq, cmd, bytes(payload)

    def __repr__(self):
        return "Frame(%d->%d seq %d %s %s)" % (self.src, self.dst, self.seq, command_name(self.cmd), self.payload.hex())


class Pump:
    def __init__(self, pump_id):
        self.id = pump_id
        self.state = "stop"            # stop | starting | idle | running
        self.rpm = 0.0
        self.target_rpm = 0            # 0 = none commanded (idle)
        self.cruise = None             # (max, min) while AutoCruise
        self.start_done = 0.0
        self.powerdown_until = 0.0
        self.fault_engine = False
        self.fault_bc2 = False
        self.p_in = 10
        self.temp = AMBIENT_C
        self.valves = b""              # last SETVALVES payload, as commanded
        self.ext_outputs = b""         # last SET_EXT_OUTPUT payload, as commanded
        self.ext_report = bytes(8)     # running state of the outputs, as 0x71 reports it
        self.text = ""                 # last SENDTEXT received
        self.seq = {}                  # per destination, runs 0,1..254,1.. (255 skipped)

    def next_seq(self, dst):
        cur = self.seq.get(dst, 0)
        nxt = cur + 1
        if nxt >= 255:
            nxt = 1
        self.seq[dst] = nxt
        return cur

    # ---- engine model ----
    def p_out(self):
        if self.rpm < 1:
            return self.p_in
        return min(250, int(self.p_in + max(0.0, self.rpm - 600) / 10))

    def oil(self):
        return 0 if self.rpm < 100 else min(250, int(20 + self.rpm / 50))

    def status(self, now):
        s = 0
        if self.state == "idle":
            s |= 0x01
        if self.state == "stop":
            s |= 0x02
        if self.state == "starting":
            s |= 0x04
        if now < self.powerdown_until:
            s |= 0x08
        if self.cruise is not None:
            s |= 0x10
        if self.fault_engine:
            s |= 0x40
        if self.fault_bc2:
            s |= 0x80
        return s                       # bit 5 (DDP support) stays 0: legacy pump

    def engine_data(self, now):
        rpm25 = min(254, int(round(self.rpm / 25)))
        temp = max(0, min(215, int(round(self.temp))))
        return bytes([self.status(now), rpm25, self.p_in, self.p_out(), self.oil(), temp])

    def wanted_rpm(self):
        if self.state in ("stop",):
            return 0
        if self.state == "starting":
            return IDLE_RPM
        if self.state == "idle":
            return IDLE_RPM
        if self.cruise is not None:
            mid = (self.cruise[0] + self.cruise[1]) / 2.0
            return max(IDLE_RPM, min(MAX_RPM, 600 + (mid - self.p_in) * 10))
        return self.target_rpm

    def step(self, now, dt):
        if self.state == "starting" and now >= self.start_done:
            self.state = "running" if (self.target_rpm > IDLE_RPM or self.cruise) else "idle"
        want = self.wanted_rpm()
        ramp = RPM_RAMP * dt * (4 if want == 0 else 1)
        if self.rpm < want:
            self.rpm = min(want, self.rpm + ramp)
        else:
            self.rpm = max(want, self.rpm - ramp)
        goal = RUNNING_C if self.rpm > 0 else AMBIENT_C
        self.temp += (goal - self.temp) * min(1.0, dt / 60.0)

    def describe(self, now):
        return ("pump %d: %s rpm %d target %d cruise %s P_in %d P_out %d oil %d temp %.1f status %02X "
                "valves [%s] ext [%s] text %r" % (
                    self.id, self.state, self.rpm, self.target_rpm, self.cruise, self.p_in, self.p_out(),
                    self.oil(), self.temp, self.status(now), self.valves.hex(), self.ext_outputs.hex(), self.text))


class PumpBank:
    """The set of emulated pumps. handle() takes one inner packet from the
    tablet and returns the pumps' answers; tick() returns the periodic 0x15s."""

    def __init__(self, ids, period=1.0):
        self.pumps = {i: Pump(i) for i in ids}
        self.period = period
        self.last_step = time.monotonic()
        self.next_periodic = self.last_step + period

    def ids(self):
        return sorted(self.pumps)

    def _frame(self, pump, dst, cmd, payload):
        return Frame(pump.id, dst, pump.next_seq(dst), cmd, payload)

    def _step(self, now):
        dt = now - self.last_step
        if dt > 0:
            for p in self.pumps.values():
                p.step(now, dt)
        self.last_step = now

    def handle(self, src, dst, cmd, payload, now=None):
        """Packet from unit src to dst (a pump ID or 255). Returns a list of Frame."""
        now = time.monotonic() if now is None else now
        self._step(now)
        payload = bytes(payload)
        if dst == BROADCAST:
            targets = [self.pumps[i] for i in self.ids()]
        elif dst in self.pumps:
            targets = [self.pumps[dst]]
        else:
            return []
        if cmd not in HANDLED:
            # 2E (legacy pumps: no DDP), 2C/2D, the tablet's 2F/30+s broadcasts, 40+s, 60+s ...
            log(("pump %s <- %s %s" % (",".join(str(p.id) for p in targets), command_name(cmd), payload.hex())).rstrip()
                + " (not handled by a legacy pump)")
            return []
        out = []
        for p in targets:
            out.extend(self._handle_one(p, src, cmd, payload, now))
        return out

    def _handle_one(self, p, src, cmd, payload, now):
        if cmd == STOP:
            log("pump %d <- STOP" % p.id)
            p.state, p.target_rpm, p.cruise = "stop", 0, None
        elif cmd == IDLE:
            log("pump %d <- IDLE" % p.id)
            if p.state in ("running", "idle"):
                p.state = "idle"
            p.target_rpm, p.cruise = 0, None
        elif cmd == START:
            log("pump %d <- START" % p.id)
            if now < p.powerdown_until:
                log("pump %d: power is down for %d s more, start ignored" % (p.id, p.powerdown_until - now))
            elif p.state == "stop":
                p.state, p.start_done = "starting", now + START_SECONDS
        elif cmd == KILLPOWER:
            secs = payload[0] if payload else 0
            log("pump %d <- KILLPOWER %d" % (p.id, secs))
            p.state, p.rpm, p.target_rpm, p.cruise = "stop", 0.0, 0, None
            p.powerdown_until = now + secs
        elif cmd == SETVALVES:
            log("pump %d <- SETVALVES %s" % (p.id, payload.hex()))
            p.valves = payload
        elif cmd == SETRPM:
            rpm = (payload[0] if payload else 0) * 25
            log("pump %d <- SETRPM %d" % (p.id, rpm))
            if p.state == "stop":
                log("pump %d: engine stopped, speed ignored" % p.id)
            else:
                p.target_rpm, p.cruise = max(IDLE_RPM, min(MAX_RPM, rpm)), None
                if p.state == "idle":
                    p.state = "running"
        elif cmd == SETCRUISE:
            hi = payload[0] if len(payload) > 0 else 0
            lo = payload[1] if len(payload) > 1 else 0
            log("pump %d <- SETCRUISE max %d min %d" % (p.id, hi, lo))
            if p.state == "stop":
                log("pump %d: engine stopped, cruise ignored" % p.id)
            else:
                p.cruise = (hi, lo)
                if p.state == "idle":
                    p.state = "running"
        elif cmd == REFRESH:
            log("pump %d <- REFRESH" % p.id)
        elif cmd == EXTENDED:
            if len(payload) < 2:
                log("pump %d <- EXTENDED (too short: %s) ignored" % (p.id, payload.hex()))
                return []
            code = payload[0] | (payload[1] << 8)
            log("pump %d <- EXTENDED 0x%04X %s" % (p.id, code, payload[2:].hex()))
            neg = (-code) & 0xFFFF
            return [self._frame(p, src, EXTENDED, bytes([neg & 0xFF, neg >> 8]) + payload[2:])]
        elif cmd == SENDTEXT:
            p.text = payload.decode("ascii", "replace")
            log("pump %d <- SENDTEXT %r" % (p.id, p.text))
        else:                       # SET_EXT_OUTPUT
            log("pump %d <- SET_EXT_OUTPUT %s" % (p.id, payload.hex()))
            p.ext_outputs = payload
            # Layout of Pump.EncodedExtendedOutputData: 8 bytes of 2-bit commanded states
            # (0 none, 1 A, 2 B, 3 stop), then a speed A and B byte per output. The 0x71 report
            # (Pump.DecodeFromPumpExtendedOutput) has 2-bit running states (0 stopped, 1 A, 2 B).
            states = bytearray(p.ext_report[:8])
            for i in range(min(8, len(payload)) * 4):
                cmd_bits = (payload[i // 4] >> ((i % 4) * 2)) & 3
                if cmd_bits:
                    run = {1: 1, 2: 2, 3: 0}[cmd_bits]
                    states[i // 4] = (states[i // 4] & ~(3 << ((i % 4) * 2)) & 0xFF) | (run << ((i % 4) * 2))
            p.ext_report = bytes(states) + payload[8:72]
            return [self._frame(p, src, RESPONSE_EXT_OUTPUT, p.ext_report)]
        return [self._frame(p, src, ENGINEDATA, p.engine_data(now))]

    def tick(self, now=None):
        """Advance the engines; every `period` each pump broadcasts 0x15."""
        now = time.monotonic() if now is None else now
        self._step(now)
        if now < self.next_periodic:
            return []
        self.next_periodic = max(self.next_periodic + self.period, now)
        return [self._frame(p, BROADCAST, ENGINEDATA, p.engine_data(now)) for p in
                (self.pumps[i] for i in self.ids())]

    def command(self, line):
        """Console command; returns (handled, frames)."""
        parts = line.split(None, 2)
        if not parts:
            return False, []
        now = time.monotonic()
        if parts[0] == "pumps":
            self._step(now)
            for i in self.ids():
                log(self.pumps[i].describe(now))
            return True, []
        if parts[0] in ("text", "fault") and len(parts) >= 3 and parts[1].isdigit() and int(parts[1]) in self.pumps:
            p = self.pumps[int(parts[1])]
            if parts[0] == "text":
                data = parts[2].encode("ascii", "replace")[:TEXT_MAX]
                log("pump %d -> SENDTEXT %r" % (p.id, data.decode("ascii")))
                return True, [self._frame(p, BROADCAST, SENDTEXT, data)]
            what = parts[2].strip()
            if what == "engine":
                p.fault_engine = True
            elif what == "bc2":
                p.fault_bc2 = True
            elif what == "clear":
                p.fault_engine = p.fault_bc2 = False
            else:
                return False, []
            log("pump %d fault: engine %s bc2 %s" % (p.id, p.fault_engine, p.fault_bc2))
            return True, [self._frame(p, BROADCAST, ENGINEDATA, p.engine_data(now))]
        return False, []


def parse_ids(text):
    """"5", "5,6", "5-7" -> [5, 6, 7]"""
    ids = set()
    for part in text.split(","):
        part = part.strip()
        if "-" in part:
            a, b = part.split("-", 1)
            ids.update(range(int(a), int(b) + 1))
        elif part:
            ids.add(int(part))
    for i in ids:
        if not 1 <= i <= 254:
            raise ValueError("pump ID %d out of range 1..254" % i)
    return sorted(ids)
