#!/usr/bin/env python3
# radio.py - stand-in for the serial mesh radio module (57600 8N1) with BC2
# pumps behind it. Used by 005 DataDaemon (002 BC2gui), 006 RadioCheck and
# 004 BC1gui (screen protocol: hook only, see bc1_screen_frame).
#
# Start:  python3 stubs/radio.py --pumps 5,6 [--link /tmp/ttyRADIO]
#   First stdout line: the pty path (/dev/pts/N) to give the program as its
#   radio port. Log on stderr. Python 3, stdlib only.
# Options: --mac, --version, --radio NAME=MAC (repeat; default two radios),
#   --signal TX RX [SCORE POWER], --weak-after SECONDS, --mute-after SECONDS,
#   --channel N (pumps answer only on this configured channel), --gap-ms,
#   --cc-gap-ms, --temp, --mv. See --help.
# Console (stdin): signal TX RX [SCORE POWER] | mute | unmute | reset |
#   hwerror voltage|unknown | pumps | text ID MSG | fault ID engine|bc2|clear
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
    # HOOK: BC1 remote-unit screen protocol (004 BC1gui Comm/Radio.cs).
    # Frames 0x60/0x61 connect, keepalive, disconnect, 0x0C button and the
    # 0x64 07 08 08 flood broadcasts arrive here. NOT EMULATED YET: to be
    # written by someone else from the BC1 protocol. Until then they are only
    # logged, and nothing is answered (the host's busy flag clears after 2 s).
    # =====================================================================
    def bc1_screen_frame(self, f):
        log("BC1/unknown frame (not emulated): %s" % f.hex())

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
        else:
            handled, frames = self.bank.command(line)
            if handled:
                if self.pumps_reachable():
                    self.deliver(frames, 0.0)
            else:
                log("commands: signal TX RX [SCORE POWER] | mute | unmute | reset | hwerror voltage|unknown"
                    " | pumps | text ID MSG | fault ID engine|bc2|clear")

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
