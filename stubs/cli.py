#!/usr/bin/env python3
# cli.py - stand-in for the BC2/ECIOM controller's serial command line
# (57600, XOn/XOff) with BC2 pumps reachable through it. Used by 005
# CLIModule/DataDaemon (002 BC2gui, SerialPortName) and the firmware tasks.
#
# Start:  python3 stubs/cli.py --pumps 5,6 [--unit-id 5] [--channel 7] [--link /tmp/ttyCLI]
#   First stdout line: the pty path (/dev/pts/N). Log on stderr. stdlib only.
# Console (stdin): reboot | pumps | text ID MSG | fault ID engine|bc2|clear
#
# Host -> device: "<code> [args]\n" (decimal or 0x hex numbers). Each typed
#   character is echoed; at the line end the device sends "\r\n", its result
#   lines, then a bare "prompt>". A tab re-prints the prompt.
# Result line: "[LL CC CC result...]" in hex, LL = total bytes, CC CC = the
#   command code negated, little-endian (16 -> F0 FF, 17 -> EF FF, 7 -> F9 FF).
#   16 [N] unit ID -> [04F0FFid]      17 [N] channel -> [04EFFFch]
#   7 1 setting list -> [03F9FF], one line per setting, then the prompt
#   3 clear settings, 6 save, 1 debug, 208 (poll) and any other code:
#     -> the negated code followed by the arguments (<=255: 1 byte, else 2 bytes LE)
#   7968 reset -> [03E0E0], then the banner (NorvaTor Inc. / BC2 CLI Interface /
#     ECIOM Firmware) and a prompt; 8191 bootloader -> [0301E0] then
#     "[Program Mode]" (pump traffic stops until "reboot" on stdin)
#   0x00D5 0xFROM 0xTO 0xSEQ 0xCH 0xCMD [hex]  packet_run -> [032BFF]; the packet
#     goes to the pumps (to = pump ID or 255)
#   0x00D4 0xFROM 0xTO 0xSEQ 0xCMD [hex]       packet_forward -> [032CFF]; runs the
#     packet only if the same one did not just arrive as 0x00D5
# Pump frames to the host: "[LL2FFF from to ch seq cmd payload]" (packet_out
#   0xD1), sent before the prompt of the next command result (the host polls
#   "208 1260" every 600 ms) or, when the line has been idle 1 s, on their own
#   as "\r\n<lines>prompt>".

import argparse
import time

import pumps
import serialpty
from serialpty import log

PROMPT = b"prompt>"
BANNER = [b"NorvaTor Inc.", b"BC2 CLI Interface", b"ECIOM Firmware"]
SETTING_LIST, SETTINGS_CLEAR, UNIT_ID, UNIT_CHANNEL = 7, 3, 0x10, 0x11
PACKET_OUT, PACKET_FORWARD, PACKET_RUN = 0xD1, 0xD4, 0xD5
RESET, BOOTLOADER = 0x1F20, 0x1FFF


def result_line(code, result=b""):
    neg = (-code) & 0xFFFF
    body = bytes([neg & 0xFF, neg >> 8]) + bytes(result)
    return b"[" + (bytes([len(body) + 1]) + body).hex().upper().encode() + b"]\r\n"


def encode_args(values):
    out = b""
    for v in values:
        v &= 0xFFFF
        out += bytes([v & 0xFF]) if v <= 0xFF else bytes([v & 0xFF, v >> 8])
    return out


class Cli:
    def __init__(self, args, bank):
        self.bank = bank
        self.settings = {UNIT_ID: args.unit_id if args.unit_id is not None else bank.ids()[0],
                         UNIT_CHANNEL: args.channel}
        self.line = b""
        self.last_in = b""
        self.bootloader = False
        self.rebooting = False
        self.pending = []                   # (due, Frame) for the host
        self.recent = {}                    # (from,to,seq,cmd) -> time run
        self.last_output = 0.0
        self.channel = args.channel
        self.port = serialpty.PtyPort(args.link)

    def write(self, data, delay=0.0):
        self.port.send(data, delay)
        self.last_output = time.monotonic() + delay

    def pump_lines(self, now):
        ready = [f for due, f in self.pending if due <= now]
        self.pending = [(due, f) for due, f in self.pending if due > now]
        out = b""
        for f in ready:
            out += result_line(PACKET_OUT, bytes([f.src, f.dst, self.channel, f.seq, f.cmd]) + f.payload)
        return out

    # ---- input: a character at a time, as typed ----
    def on_data(self, data, now):
        for c in data:
            prev, self.last_in = self.last_in, bytes([c])
            if c == 0x13:
                self.port.paused = True
            elif c == 0x11:
                self.port.paused = False
            elif c in (0x0D, 0x0A):
                if c == 0x0A and prev == b"\r":
                    continue
                line, self.line = self.line.decode("ascii", "replace").strip(), b""
                result = self.execute(line, now)
                if self.rebooting:              # the banner and prompt follow
                    self.rebooting = False
                    self.write(b"\r\n" + result)
                else:
                    self.write(b"\r\n" + result + self.pump_lines(now) + PROMPT)
            elif c == 0x09:
                self.write(b"\r\n" + PROMPT + self.line)
            elif c in (0x08, 0x7F):
                if self.line:
                    self.line = self.line[:-1]
                    self.write(b"\b \b")
            elif 0x20 <= c < 0x7F:
                self.line += bytes([c])
                self.write(bytes([c]))

    def execute(self, line, now):
        if not line:
            return b""
        tokens = line.split()
        payload = b""
        if tokens[-1].startswith("[") and tokens[-1].endswith("]"):
            try:
                payload = bytes.fromhex(tokens.pop()[1:-1])
            except ValueError:
                return b"ERROR: bad hex payload\r\n"
        try:
            nums = [int(t, 0) & 0xFFFF for t in tokens]
            code, argv = nums[0], nums[1:]
        except (ValueError, IndexError):
            return b"ERROR: unknown command '" + line.encode("ascii", "replace") + b"'\r\n"
        if code in (UNIT_ID, UNIT_CHANNEL):
            if argv:
                self.settings[code] = argv[0] & 0xFF
                log("setting %d = %d" % (code, argv[0] & 0xFF))
            return result_line(code, bytes([self.settings.get(code, 0)]))
        if code == SETTING_LIST:
            lines = b"".join(b"%d %d\r\n" % (k, v) for k, v in sorted(self.settings.items()))
            return result_line(code) + lines
        if code == SETTINGS_CLEAR:
            self.settings = {}
            log("settings cleared")
            return result_line(code, encode_args(argv))
        if code == RESET:
            log("reset requested")
            self.rebooting = True
            self.reboot(0.5)
            return result_line(code)
        if code == BOOTLOADER:
            log("bootloader requested: pump traffic stops (type 'reboot' to leave)")
            self.bootloader = True
            self.pending = []
            return result_line(code) + b"[Program Mode]\r\n"
        if code in (PACKET_RUN, PACKET_FORWARD):
            return self.packet(code, argv, payload, now)
        return result_line(code, encode_args(argv) + payload)

    def packet(self, code, argv, payload, now):
        if code == PACKET_RUN and len(argv) == 5:
            src, dst, seq, ch, cmd = argv
            self.channel = ch & 0xFF
        elif code == PACKET_FORWARD and len(argv) == 4:
            src, dst, seq, cmd = argv
        else:
            return b"ERROR: bad packet arguments\r\n"
        src, dst, seq, cmd = src & 0xFF, dst & 0xFF, seq & 0xFF, cmd & 0xFF
        key = (src, dst, seq, cmd)
        self.recent = {k: t for k, t in self.recent.items() if now - t < 5}
        if key in self.recent:
            log("0x%04X %d->%d seq %d %s: already run" % (code, src, dst, seq, pumps.command_name(cmd)))
        elif not self.bootloader:
            self.recent[key] = now
            for f in self.bank.handle(src, dst, cmd, payload, now):
                self.pending.append((now + 0.1, f))
        return result_line(code)

    def reboot(self, delay=0.0):
        self.bootloader = False
        self.line = b""
        self.pending = []
        self.write(b"\r\n" + b"".join(b + b"\r\n" for b in BANNER) + PROMPT, delay)

    def on_tick(self, now):
        frames = self.bank.tick(now)
        if self.bootloader or not self.port.is_connected:
            return
        self.pending.extend((now, f) for f in frames)
        if not self.line and self.pending and now - self.last_output > 1.0:
            lines = self.pump_lines(now)
            if lines:
                self.write(b"\r\n" + lines + PROMPT)

    def on_line(self, line):
        if line == "reboot":
            log("rebooting")
            self.reboot(0.2)
            return
        handled, frames = self.bank.command(line)
        if handled:
            self.pending.extend((time.monotonic(), f) for f in frames)
        else:
            log("commands: reboot | pumps | text ID MSG | fault ID engine|bc2|clear")

    def run(self):
        def reset():
            self.line = b""
            self.pending = []
        serialpty.run(self.port, self.on_data, self.on_tick, self.on_line, on_disconnect=reset)


def main():
    ap = argparse.ArgumentParser(description="BC2/ECIOM serial CLI stand-in with BC2 pumps behind it.")
    ap.add_argument("--pumps", default="5", help="pump IDs, e.g. 5,6 or 5-7 (default 5)")
    ap.add_argument("--unit-id", type=int, help="the controller's unit ID (setting 16; default the first pump)")
    ap.add_argument("--channel", type=int, default=7, help="the controller's channel (setting 17; default 7)")
    ap.add_argument("--link", help="also make this symlink to the pty")
    args = ap.parse_args()
    bank = pumps.PumpBank(pumps.parse_ids(args.pumps))
    cli = Cli(args, bank)
    log("CLI stand-in: pumps %s, unit ID %d, channel %d" % (bank.ids(), cli.settings[UNIT_ID], args.channel))
    cli.run()


if __name__ == "__main__":
    main()
