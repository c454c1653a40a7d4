#!/usr/bin/env python3
# radio.py - stand-in for the serial mesh radio module (57600 8N1) with BC2
# pumps behind it. Used by 005 DataDaemon (002 BC2gui), 006 RadioCheck and
# 004 BC1gui (BC1 remote units: screen, keys, link; see bc1_screen_frame).
#
# Start:  python3 stubs/radio.py --pumps 5,6 [--link /tmp/ttyRADIO]
#   First stdout line: the pty path (/dev/pts/N) to give the program as its
#   radio port. Log on stderr. Python 3, stdlib only.
# Options: --mac, --version, --radio NAME=MAC (repeat; default two radios),
#   --signal TX RX [SCORE POWER], --weak-after SECONDS, --mute-after SECONDS,
#   --channel N (pumps answer only on this configured channel), --gap-ms,
#   --cc-gap-ms, --temp, --mv. See --help.
# Console (stdin): signal TX RX [SCORE POWER] | mute | unmute | reset |
#   hwerror voltage|unknown | pumps | text ID MSG | fault ID engine|bc2|clear |
#   bc1 refuse|accept|silent|answer|call MAC
#
# Host -> radio: [type][len = whole frame]...  Radio -> host frames end FF FF.
#   CC 05 11 FF FF   status poll  -> CC 20 AA mac3 version20 temp:i16 mV:i16 FF FF
#   CC 05 10 FF FF   search       -> CC LEN 11 N {mac3 name8}*N FF FF (CC 05 11 FF FF if none)
#   CC 45 05 ...     69-byte configuration (name 3..10, DES key 11..17,
#                    [19]=channel, [20]=~channel) -> CC 05 05 FF FF
#   CC 05 FF FF FF   reset request -> CC 05 FF FF FF (radio reset notice)
#   64 LEN 08 16 CMD FROM TO SEQ payload FF FF  BC2 data
#                    -> 63 0A ok routed tx rx score power FF FF, then the
#                    pumps' answers as 64 LEN mac3 CMD FROM TO SEQ payload FF FF
#   70 0A 08 08 mac3 FF FF FF   ping -> 63 0A ok 00 tx rx score power FF FF
# Pacing: >= --gap-ms between frames, >= --cc-gap-ms before a CC frame that
#   follows a 63/64 frame (the host drops everything before "FF FF CC" when its
#   buffer does not start with CC; 006 RadioCheck reads only every 100 ms).

import argparse
import time

import pumps
import serialpty
from serialpty import log

BC2_ADDR = 0x16            # byte 3 of a BC2 data frame (64 LEN 08 16 ...)


def parse_mac(text):
    mac = bytes.fromhex(text.replace(":", "").replace("-", ""))
    if len(mac) != 3:
        raise ValueError("a radio MAC is 3 bytes, e.g. 4E5401")
    return mac


class BC1Unit:
    """A BC1 unit's menu: UP/DOWN choose a line, ENTER opens it, LEFT/RIGHT
    change the speed on its page, ESC goes back."""
    KEYS = {0x01: "UP", 0x02: "DOWN", 0x04: "LEFT", 0x08: "RIGHT", 0x10: "ENTER", 0x20: "ESC"}
    ITEMS = ("Engine", "Speed", "Pressure")

    def __init__(self, name):
        self.name = name
        self.ptype = 0x60
        self.linked = False
        self.cursor = 0
        self.page = None                # None: the menu, else the item shown
        self.speed = 1450
        self.values = ["RUNNING", "", "85 PSI"]

    def press(self, key):
        name = self.KEYS.get(key)
        if name in ("UP", "DOWN") and self.page is None:
            self.cursor = (self.cursor + (1 if name == "DOWN" else -1)) % len(self.ITEMS)
        elif name == "ENTER":
            self.page = self.cursor
        elif name == "ESC":
            self.page = None
        elif name in ("LEFT", "RIGHT") and self.page == 1:
            self.speed = max(0, self.speed + (50 if name == "RIGHT" else -50))

    def screen(self):
        self.values[1] = "%d RPM" % self.speed
        if self.page is None:
            return ["%-8s BC1 UNIT" % self.name[:8]] + [
                "%s%-9s%10s" % (">" if i == self.cursor else " ", item, self.values[i])
                for i, item in enumerate(self.ITEMS)]
        hint = "LEFT/RIGHT: change" if self.page == 1 else ""
        return [self.ITEMS[self.page].upper(), self.values[self.page].rjust(20), hint, "ESC: back"]


class Radio:
    def __init__(self, args, bank):
        self.args = args
        self.bank = bank
        self.mac = parse_mac(args.mac)
        self.radios = []
        for item in (args.radio or ["NTPUMP01=4E5A01", "NTPUMP02=4E5A02"]):
            if item.lower() == "none":
                continue
            name, mac = item.split("=", 1)
            self.radios.append((parse_mac(mac), name.encode("ascii")[:8].ljust(8)))
        self.signal = (list(args.signal) + [90, 10])[:4]
        self.started = time.monotonic()
        self.weak_at = self.started + args.weak_after if args.weak_after is not None else None
        self.mute_at = self.started + args.mute_after if args.mute_after is not None else None
        self.muted = False
        self.configured = False
        self.channel = None
        self.name = b""
        self.buf = b""
        self.buf_time = 0.0
        self.port = serialpty.PtyPort(args.link, args.gap_ms / 1000.0, self.gap)
        self.units = {mac: BC1Unit(name.decode("ascii").strip()) for mac, name in self.radios}
        self.bc1_refuse = self.bc1_silent = False

    def gap(self, prev, cur):
        if cur[:1] == b"\xCC" and prev[:1] != b"\xCC":
            return self.args.cc_gap_ms / 1000.0
        return 0.0

    # ---- output ----
    def send(self, frame, delay=0.0):
        if frame[0] != 0xCC and b"\xFF\xFF\xCC" in frame[:-2]:
            log("frame holds FF FF CC, not sent (the host would cut it): %s" % frame.hex())
            return
        self.port.send(frame, delay)

    def cc(self, body, delay=0.0):
        self.send(bytes([0xCC, len(body) + 4]) + bytes(body) + b"\xFF\xFF", delay)

    def confirm(self, ok, delay, routed=0):
        tx, rx, score, power = (min(254, v) for v in self.signal)
        self.send(bytes([0x63, 0x0A, 1 if ok else 0, routed, tx, rx, score, power, 0xFF, 0xFF]), delay)

    def deliver(self, frames, delay):
        if not self.configured:
            return
        for f in frames:
            body = bytes([0x4E, 0x54, f.src, f.cmd, f.src, f.dst, f.seq]) + f.payload
            self.send(bytes([0x64, len(body) + 4]) + body + b"\xFF\xFF", delay)

    def pumps_reachable(self):
        return self.configured and (self.args.channel is None or self.channel == self.args.channel)

    # ---- input ----
    def on_data(self, data, now):
        if self.buf and now - self.buf_time > 0.5:
            log("dropped stale partial frame %s" % self.buf.hex())
            self.buf = b""
        self.buf += data
        self.buf_time = now
        while len(self.buf) >= 2:
            length = self.buf[1]
            if length < 5:
                log("bad length byte, buffer cleared: %s" % self.buf.hex())
                self.buf = b""
                return
            if len(self.buf) < length:
                return
            frame, self.buf = self.buf[:length], self.buf[length:]
            self.on_frame(frame)

    def on_frame(self, f):
        kind = f[0]
        if kind == 0xCC:
            self.on_radio_command(f)
        elif kind == 0x64 and len(f) >= 10 and f[3] == BC2_ADDR:
            self.on_bc2_data(f)
        elif kind == 0x70 and len(f) >= 7:
            self.on_ping(f)
        else:
            self.bc1_screen_frame(f)

    def on_radio_command(self, f):
        cmd = f[2]
        if cmd == 0x11:
            if self.muted:
                log("status poll ignored (muted)")
                return
            version = self.args.version.encode("ascii")[:20].ljust(20)
            body = bytes([0xAA]) + self.mac + version
            body += self.args.temp.to_bytes(2, "little", signed=True) + self.args.mv.to_bytes(2, "little", signed=True)
            self.cc(body)
        elif cmd == 0x10:
            log("search: %d radio(s)" % len(self.radios))
            if not self.radios:
                self.send(b"\xCC\x05\x11\xFF\xFF", 0.2)
                return
            body = bytes([0x11, len(self.radios)])
            for mac, name in self.radios:
                body += mac + name
            self.cc(body, 0.2)
        elif cmd == 0x05 and len(f) >= 69:
            self.name = f[3:11]
            self.channel = f[19]
            check = (~f[20]) & 0xFF
            self.configured = True
            log("configured: name %r channel %d%s, DES key %s, mode %02X, redial %s" % (
                self.name.decode("ascii", "replace"), self.channel,
                "" if check == self.channel else " (complement byte says %d)" % check,
                f[11:18].hex(), f[18], f[22:25].hex()))
            if not self.pumps_reachable():
                log("pumps are on channel %d: they will not answer" % self.args.channel)
            self.cc(b"\x05")
        elif cmd == 0xFF:
            log("reset requested")
            self.reset(0.3)
        else:
            log("unknown radio command %s" % f.hex())

    def reset(self, delay=0.0):
        self.configured = False
        self.channel = None
        self.send(b"\xCC\x05\xFF\xFF\xFF", delay)

    def on_bc2_data(self, f):
        cmd, src, dst, seq = f[4], f[5], f[6], f[7]
        payload = f[8:len(f) - 2]
        reachable = self.pumps_reachable() and (dst == pumps.BROADCAST or dst in self.bank.pumps)
        self.confirm(reachable, 0.02)
        if not reachable:
            log("data %d->%d %s seq %d: no pump reached" % (src, dst, pumps.command_name(cmd), seq))
            return
        self.deliver(self.bank.handle(src, dst, cmd, payload), 0.12)

    def on_ping(self, f):
        mac = f[4:7]
        known = self.configured and any(m == mac for m, _ in self.radios)
        log("ping %s: %s" % (mac.hex(), "answered" if known else "no answer"))
        if known:
            self.confirm(True, 0.06)
        else:
            self.send(bytes([0x63, 0x0A, 0, 0, 0xFE, 0xFE, 0, 0, 0xFF, 0xFF]), 0.5)

    # =====================================================================
    # BC1 remote units (004 BC1gui Comm/Radio.cs, UI/Controls/BC1Control.cs).
    # Each radio of the search list is a BC1 unit with a 20x4 screen and keys.
    # Addressed frames both ways: TYPE LEN TRIES TRIES mac3 KIND ... FF FF,
    # TYPE 60 low / 61 high power, mac3 = the unit (to it) or the sender (from
    # it). KIND C0 connect, FF keepalive, CC disconnect, 0B key (hi lo, one bit
    # per key), 05 screen (4 x 20 ASCII at 8..87, 90 bytes), CF refused (2 x 20
    # ASCII at 8..47, 50 bytes). Flood 64 07 08 08 01|02 FF FF: engine stop/idle.
    # A unit answers connect with its screen (or CF after "bc1 refuse"), a key
    # with a new screen, keepalive with keepalive; nothing while muted or after
    # "bc1 silent". "bc1 call MAC" makes that unit ask the host to connect.
    # =====================================================================
    def bc1_frame(self, ptype, mac, kind, payload=b""):
        body = bytes([0x08, 0x08]) + mac + bytes([kind]) + payload
        self.send(bytes([ptype, len(body) + 4]) + body + b"\xFF\xFF", 0.05)

    def bc1_screen(self, mac):
        unit = self.units[mac]
        self.bc1_frame(unit.ptype, mac, 0x05, "".join(l[:20].ljust(20) for l in unit.screen()).encode("ascii"))

    def bc1_screen_frame(self, f):
        if f[0] == 0x64 and len(f) == 7:
            engine = {1: "STOPPED", 2: "IDLE"}.get(f[4], "%02X" % f[4])
            log("BC1 broadcast: engine %s" % {1: "stop", 2: "idle"}.get(f[4], "command %02X" % f[4]))
            for mac, unit in self.units.items():
                unit.values[0] = engine
                if unit.linked and not self.muted and not self.bc1_silent:
                    self.bc1_screen(mac)
            return
        mac = f[4:7]
        unit = self.units.get(mac)
        if f[0] not in (0x60, 0x61) or len(f) < 10 or unit is None or not self.configured:
            log("BC1/unknown frame: %s" % f.hex())
            return
        kind, unit.ptype = f[7], f[0]
        if kind == 0xCF and len(f) >= 50:
            log("BC1 %s: the host refused: %r %r" % (unit.name, f[8:28].decode("ascii", "replace"),
                                                     f[28:48].decode("ascii", "replace")))
            return
        names = {0xC0: "connect", 0xFF: "keepalive", 0xCC: "disconnect", 0x0B: "key"}
        if self.muted or self.bc1_silent:
            log("BC1 %s: %s not answered (%s)" % (unit.name, names.get(kind, "%02X" % kind),
                                                 "muted" if self.muted else "silent"))
            return
        if kind == 0xC0 and self.bc1_refuse:
            log("BC1 %s: connect refused" % unit.name)
            self.bc1_frame(f[0], mac, 0xCF, b"Unit busy: another".ljust(20) + b"remote is connected".ljust(20))
        elif kind == 0xC0:
            log("BC1 %s: connected (%s power)" % (unit.name, "high" if f[0] == 0x61 else "low"))
            unit.linked, unit.page = True, None
            self.bc1_screen(mac)
        elif kind == 0xFF and unit.linked:
            log("BC1 %s: keepalive" % unit.name)
            self.bc1_frame(f[0], mac, 0xFF)
        elif kind == 0xCC:
            log("BC1 %s: disconnected" % unit.name)
            unit.linked = False
        elif kind == 0x0B and len(f) >= 12 and unit.linked:
            key = (f[8] << 8) | f[9]
            log("BC1 %s: key %s" % (unit.name, BC1Unit.KEYS.get(key, "%04X" % key)))
            unit.press(key)
            self.bc1_screen(mac)
        else:
            log("BC1 %s: %s ignored (not connected)" % (unit.name, names.get(kind, "frame %s" % f.hex())))

    def bc1_command(self, parts):
        if parts[1:] in (["refuse"], ["accept"]):
            self.bc1_refuse = parts[1] == "refuse"
        elif parts[1:] in (["silent"], ["answer"]):
            self.bc1_silent = parts[1] == "silent"
        elif len(parts) == 3 and parts[1] == "call" and parts[2].upper() in (m.hex().upper() for m in self.units):
            self.bc1_frame(0x60, bytes.fromhex(parts[2]), 0xC0)
        else:
            log("bc1 refuse | accept | silent | answer | call MAC")
            return
        log("bc1: %s" % " ".join(parts[1:]))

    # ---- time and console ----
    def on_tick(self, now):
        if self.weak_at is not None and now >= self.weak_at:
            self.weak_at = None
            self.signal = list(self.args.weak)
            log("signal now weak: tx %d rx %d score %d power %d" % tuple(self.signal))
        if self.mute_at is not None and now >= self.mute_at:
            self.mute_at = None
            self.muted = True
            log("muted: status polls are no longer answered")
        frames = self.bank.tick(now)
        if self.pumps_reachable():
            self.deliver(frames, 0.0)

    def on_line(self, line):
        parts = line.split()
        if parts[0] == "signal" and len(parts) in (3, 5) and all(p.isdigit() for p in parts[1:]):
            vals = [min(254, int(p)) for p in parts[1:]]
            self.signal = vals + self.signal[len(vals):]
            log("signal: tx %d rx %d score %d power %d" % tuple(self.signal))
        elif parts[0] == "mute":
            self.muted = True
            log("muted: status polls are no longer answered")
        elif parts[0] == "unmute":
            self.muted = False
            log("unmuted")
        elif parts[0] == "reset":
            log("radio reset (configuration lost)")
            self.reset()
        elif parts[0] == "hwerror" and len(parts) == 2 and parts[1] in ("voltage", "unknown"):
            self.cc(b"\xE1" if parts[1] == "voltage" else b"\xE0")
        elif parts[0] == "bc1":
            self.bc1_command(parts)
        else:
            handled, frames = self.bank.command(line)
            if handled:
                if self.pumps_reachable():
                    self.deliver(frames, 0.0)
            else:
                log("commands: signal TX RX [SCORE POWER] | mute | unmute | reset | hwerror voltage|unknown"
                    " | bc1 refuse|accept|silent|answer|call MAC | pumps | text ID MSG | fault ID engine|bc2|clear")

    def run(self):
        serialpty.run(self.port, self.on_data, self.on_tick, self.on_line,
                      on_disconnect=lambda: setattr(self, "buf", b""))


def main():
    ap = argparse.ArgumentParser(description="Serial radio module stand-in with BC2 pumps behind it.")
    ap.add_argument("--pumps", default="5", help="pump IDs, e.g. 5,6 or 5-7 (default 5)")
    ap.add_argument("--link", help="also make this symlink to the pty")
    ap.add_argument("--mac", default="4E5401", help="local radio MAC, 3 bytes hex (default 4E5401)")
    ap.add_argument("--version", default="NT-RADIO 2.10 STUB", help="version text in the 0xAA status")
    ap.add_argument("--radio", action="append", metavar="NAME=MAC",
                    help="a radio in the search list (repeat; 'none' for an empty list; "
                         "default NTPUMP01=4E5A01 NTPUMP02=4E5A02)")
    ap.add_argument("--signal", type=int, nargs="+", default=[40, 35], metavar="N",
                    help="TX RX [SCORE POWER] figures in 0x63 replies (lower TX/RX = stronger; default 40 35 90 10)")
    ap.add_argument("--weak", type=int, nargs=4, default=[200, 210, 15, 10], metavar="N",
                    help="TX RX SCORE POWER used after --weak-after (default 200 210 15 10)")
    ap.add_argument("--weak-after", type=float, metavar="SECONDS", help="switch to the --weak figures")
    ap.add_argument("--mute-after", type=float, metavar="SECONDS", help="stop answering the status poll")
    ap.add_argument("--channel", type=int, help="pumps answer only when the radio is configured on this channel")
    ap.add_argument("--gap-ms", type=float, default=20, help="minimum space between frames (default 20)")
    ap.add_argument("--cc-gap-ms", type=float, default=150,
                    help="minimum space before a CC frame that follows a 63/64 frame (default 150)")
    ap.add_argument("--temp", type=int, default=25, help="radio temperature in the status (default 25)")
    ap.add_argument("--mv", type=int, default=3300, help="radio supply millivolts in the status (default 3300)")
    args = ap.parse_args()
    if len(args.signal) not in (2, 4):
        ap.error("--signal takes TX RX or TX RX SCORE POWER")
    bank = pumps.PumpBank(pumps.parse_ids(args.pumps))
    radio = Radio(args, bank)
    log("radio stand-in: pumps %s, MAC %s" % (bank.ids(), radio.mac.hex()))
    radio.run()


if __name__ == "__main__":
    main()
