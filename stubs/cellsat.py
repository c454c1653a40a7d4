#!/usr/bin/env python3
# cellsat.py - stand-in for the cell/satellite ("SkyWave") modem on a serial
# port (57600 8N1), with BC2 pumps reachable through it. Used by 005
# DataDaemon/CellSatModule (002 BC2gui, CellPortName).
#
# Start:  python3 stubs/cellsat.py --pumps 5,6 [--link /tmp/ttyCELL]
#   First stdout line: the pty path (/dev/pts/N). Log on stderr. stdlib only.
# Options: --cell STATE --csq N --apn/--no-apn --server/--no-server
#   --sat STATE --sat-signal N --lat --lon --no-fix --skywave-id --latency
#   --mute-after SECONDS. See --help.
# Console (stdin): cell STATE [CSQ] | sat STATE [SIGNAL] | apn on|off |
#   server on|off | fix on|off | pos LAT LON | queue N | mute | unmute |
#   pumps | text ID MSG | fault ID engine|bc2|clear
#
# Frames both ways: [len = whole frame][from][to][channel][seq][cmd][payload]
# (little-endian numbers). A len byte < 6 clears the input buffer, as the host does.
#   06 00 00 00 00 FF  status poll -> 57-byte status, cmd FE (layout in status()).
#   any other frame: a BC2 packet for the pumps; it is "queued" for --latency
#   seconds (shown in the status queue count), then the pumps' answers come
#   back as frames [len][pump][to][channel][seq][cmd][payload].

import argparse
import time

import pumps
import serialpty
from serialpty import log

# Enum numbers, aligned with the C# enums in 005_NorvatorCommon/src/Comm
# (Cell_State = 3GPP +CREG numbering; Satellite_State = IDP control states).
CELL_STATE = {"NotRegistered": 0, "Home": 1, "Searching": 2, "RegistrationDenied": 3,
              "Unknown": 4, "Roaming": 5}
SAT_STATE = {"Unavailable": 0, "WaitingForGPS": 1, "StartingSearch": 2, "BeamSearch": 3,
             "BeamFound": 4, "BeamAcquired": 5, "BeamSwitch": 6, "Registration": 7,
             "ReceiveOnly": 8, "ReceivingGlobalBB": 9, "Active": 10, "Blocked": 11}
BATTERY_STATE_DISABLED = 0
WAKE_INTERVAL_5S = 0

STATUS_POLL = 0xFF
STATUS_REPLY = 0xFE
STATUS_LENGTH = 57


def state_number(table, text):
    if text.isdigit():
        return int(text)
    for name, num in table.items():
        if name.lower() == text.lower():
            return num
    raise ValueError("unknown state %r (one of %s)" % (text, ", ".join(table)))


class CellSat:
    def __init__(self, args, bank):
        self.args = args
        self.bank = bank
        self.cell = state_number(CELL_STATE, args.cell)
        self.csq = args.csq
        self.apn = args.apn
        self.server = args.server
        self.sat = state_number(SAT_STATE, args.sat)
        self.sat_signal = args.sat_signal
        self.fix = args.fix
        self.lat, self.lon = args.lat, args.lon
        self.extra_queue = 0
        self.in_flight = []                 # (due, src, dst, cmd, payload)
        self.channel = 0
        self.muted = False
        self.mute_at = time.monotonic() + args.mute_after if args.mute_after is not None else None
        self.buf = b""
        self.port = serialpty.PtyPort(args.link, 0.005)

    def status(self):
        b = bytearray(STATUS_LENGTH)
        b[0] = STATUS_LENGTH
        b[5] = STATUS_REPLY
        b[6] = self.sat
        b[7] = self.sat_signal
        b[8] = WAKE_INTERVAL_5S
        b[9] = self.cell
        b[10] = self.csq
        b[11] = 1 if self.apn else 0
        b[12] = 1 if self.server else 0
        b[13:15] = self.args.ext_mv.to_bytes(2, "little", signed=True)
        b[15:17] = self.args.battery_mv.to_bytes(2, "little", signed=True)
        b[17] = BATTERY_STATE_DISABLED
        b[18] = 0                                   # reception failure rate
        b[19] = min(255, len(self.in_flight) + self.extra_queue)
        b[20:24] = int(time.time()).to_bytes(4, "little", signed=True)
        if self.fix:
            b[24:28] = int(round(self.lat * 60000)).to_bytes(4, "little", signed=True)
            b[28:32] = int(round(self.lon * 60000)).to_bytes(4, "little", signed=True)
            b[32:34] = int(round(self.args.alt * 10 + 5000)).to_bytes(2, "little")
            b[34:36] = (0).to_bytes(2, "little", signed=True)    # speed 0.1 kn
            b[36:38] = (0).to_bytes(2, "little", signed=True)    # heading 0.1 deg
        b[38] = 1 if self.fix else 0
        b[39:54] = self.args.skywave_id.encode("ascii")[:15].ljust(15)
        b[54], b[55], b[56] = 1, 2, 0                # script, major, minor version
        return bytes(b)

    def frame(self, f):
        body = bytes([f.src, f.dst, self.channel, f.seq, f.cmd]) + f.payload
        return bytes([len(body) + 1]) + body

    def on_data(self, data, now):
        self.buf += data
        while self.buf:
            length = self.buf[0]
            if length < 6:
                log("bad length byte, buffer cleared: %s" % self.buf.hex())
                self.buf = b""
                return
            if len(self.buf) < length:
                return
            f, self.buf = self.buf[:length], self.buf[length:]
            self.on_frame(f, now)

    def on_frame(self, f, now):
        src, dst, ch, seq, cmd, payload = f[1], f[2], f[3], f[4], f[5], f[6:]
        if cmd == STATUS_POLL:
            if self.muted:
                log("status poll ignored (muted)")
            else:
                self.port.send(self.status())
            return
        self.channel = ch
        self.in_flight.append((now + self.args.latency, src, dst, cmd, payload))

    def on_tick(self, now):
        if self.mute_at is not None and now >= self.mute_at:
            self.mute_at = None
            self.muted = True
            log("muted: status polls are no longer answered")
        while self.in_flight and self.in_flight[0][0] <= now:
            _, src, dst, cmd, payload = self.in_flight.pop(0)
            for f in self.bank.handle(src, dst, cmd, payload, now):
                self.port.send(self.frame(f), self.args.latency)
        for f in self.bank.tick(now):
            self.port.send(self.frame(f))

    def on_line(self, line):
        parts = line.split()
        try:
            if parts[0] == "cell" and len(parts) in (2, 3):
                self.cell = state_number(CELL_STATE, parts[1])
                if len(parts) == 3:
                    self.csq = int(parts[2])
            elif parts[0] == "sat" and len(parts) in (2, 3):
                self.sat = state_number(SAT_STATE, parts[1])
                if len(parts) == 3:
                    self.sat_signal = int(parts[2])
            elif parts[0] in ("apn", "server", "fix") and len(parts) == 2 and parts[1] in ("on", "off"):
                setattr(self, parts[0], parts[1] == "on")
            elif parts[0] == "pos" and len(parts) == 3:
                self.lat, self.lon = float(parts[1]), float(parts[2])
            elif parts[0] == "queue" and len(parts) == 2:
                self.extra_queue = int(parts[1])
            elif parts[0] in ("mute", "unmute") and len(parts) == 1:
                self.muted = parts[0] == "mute"
            else:
                handled, frames = self.bank.command(line)
                if not handled:
                    raise ValueError("unknown command")
                for f in frames:
                    self.port.send(self.frame(f))
                return
        except ValueError as e:
            log("%s; commands: cell STATE [CSQ] | sat STATE [SIGNAL] | apn|server|fix on|off | pos LAT LON"
                " | queue N | mute | unmute | pumps | text ID MSG | fault ID engine|bc2|clear" % e)
            return
        log("cell %d csq %d apn %s server %s | sat %d signal %d | fix %s %.5f %.5f | queue +%d | muted %s" % (
            self.cell, self.csq, self.apn, self.server, self.sat, self.sat_signal, self.fix,
            self.lat, self.lon, self.extra_queue, self.muted))

    def run(self):
        def reset():
            self.buf = b""
            self.in_flight = []
        serialpty.run(self.port, self.on_data, self.on_tick, self.on_line, on_disconnect=reset)


def main():
    ap = argparse.ArgumentParser(description="Cell/satellite modem stand-in with BC2 pumps behind it.")
    ap.add_argument("--pumps", default="5", help="pump IDs, e.g. 5,6 or 5-7 (default 5)")
    ap.add_argument("--link", help="also make this symlink to the pty")
    ap.add_argument("--cell", default="Home", help="cell state name or number (default Home)")
    ap.add_argument("--csq", type=int, default=20, help="cell signal CSQ 0-31, 99 unknown (default 20)")
    ap.add_argument("--apn", action=argparse.BooleanOptionalAction, default=True, help="APN connected")
    ap.add_argument("--server", action=argparse.BooleanOptionalAction, default=True, help="server connected")
    ap.add_argument("--sat", default="Active", help="satellite state name or number (default Active)")
    ap.add_argument("--sat-signal", type=int, default=40, help="satellite signal, 39-41 good (default 40)")
    ap.add_argument("--fix", action=argparse.BooleanOptionalAction, default=True, help="GPS fix")
    ap.add_argument("--lat", type=float, default=45.50170, help="latitude, degrees")
    ap.add_argument("--lon", type=float, default=-73.56730, help="longitude, degrees")
    ap.add_argument("--alt", type=float, default=30.0, help="altitude, metres")
    ap.add_argument("--ext-mv", type=int, default=12600, help="external supply millivolts")
    ap.add_argument("--battery-mv", type=int, default=0, help="battery millivolts (0: no battery)")
    ap.add_argument("--skywave-id", default="01000000SKYST01", help="15-character SkyWave ID")
    ap.add_argument("--latency", type=float, default=0.3, help="seconds a packet takes each way (default 0.3)")
    ap.add_argument("--mute-after", type=float, metavar="SECONDS", help="stop answering the status poll")
    args = ap.parse_args()
    bank = pumps.PumpBank(pumps.parse_ids(args.pumps))
    modem = CellSat(args, bank)
    log("cell/sat stand-in: pumps %s, SkyWave ID %s" % (bank.ids(), args.skywave_id))
    modem.run()


if __name__ == "__main__":
    main()
