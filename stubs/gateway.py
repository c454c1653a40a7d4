#!/usr/bin/env python3
# gateway.py - stand-in for the internet gateway that TCPModule (005 Comm/TCP/TCPModule.cs)
# connects to, with BC2 pumps reachable through it. Used by DataDaemon in BC2gui
# (settings Gateway and GatewayPort, honoured when test.txt is in the data folder).
#
# Start:  python3 stubs/gateway.py --pumps 5,6 [--port 0] [--unprovisioned]
#   First stdout line: the TCP port on 127.0.0.1. Log on stderr. stdlib only.
#   --unprovisioned  refuses every connection request with NotProvisioned.
# Console (stdin): provision | unprovision | pumps | text ID MSG | fault ID engine|bc2|clear
#
# Framing as TCPModule defines it: [length hi][length lo][NetCommandType][body], length
# counting the type byte and the body.
#   ConnectionRequest [unit][channel][uid 12][skywave id]  -> ConnectionAllowed, or
#                                                            ConnectionRefused [NotProvisioned]
#   Data [inner frame]   -> DataAcknowledged, then the pumps' answers as Data frames
#   Keepalive            -> Keepalive
# Inner frames: [len = whole frame][from][to][channel][seq][cmd][payload].

import argparse
import select
import socket
import sys
import threading

import pumps
from serialpty import log

REQUEST, ALLOWED, REFUSED, TERMINATED, DATA, KEEPALIVE, ACK, REJECTED, UNPROVISIONED = range(1, 10)
NOT_PROVISIONED = 7


def message(kind, body=b""):
    n = len(body) + 1
    return bytes([n >> 8, n & 0xFF, kind]) + bytes(body)


class Gateway:
    def __init__(self, bank, provisioned):
        self.bank = bank
        self.provisioned = provisioned
        self.clients = {}  # socket -> [buffer, unit, channel, allowed]
        self.lock = threading.Lock()
        self.inputs = [sys.stdin]

    def send(self, sock, kind, body=b""):
        try:
            sock.sendall(message(kind, body))
        except OSError:
            self.drop(sock)

    def drop(self, sock):
        if self.clients.pop(sock, None) is not None:
            log("unit disconnected")
        sock.close()

    def relay(self, frames):
        for sock, c in list(self.clients.items()):
            if not c[3]:
                continue
            for f in frames:
                inner = bytes([f.src, f.dst, c[2], f.seq, f.cmd]) + f.payload
                self.send(sock, DATA, bytes([len(inner) + 1]) + inner)

    def handle(self, sock, kind, body):
        c = self.clients[sock]
        if kind == REQUEST and len(body) >= 14:
            c[1], c[2] = body[0], body[1]
            log("unit %d channel %d uid %s skywave %r asks to connect" %
                (body[0], body[1], body[2:14].hex(), body[14:].decode("ascii", "replace")))
            c[3] = self.provisioned
            if self.provisioned:
                self.send(sock, ALLOWED)
            else:
                log("refused: not provisioned")
                self.send(sock, REFUSED, bytes([NOT_PROVISIONED]))
        elif kind == DATA and c[3] and len(body) >= 6:
            self.send(sock, ACK)
            self.relay(self.bank.handle(body[1], body[2], body[5], body[6:body[0]]))
        elif kind == DATA:
            self.send(sock, REJECTED, bytes([NOT_PROVISIONED]))
        elif kind == KEEPALIVE:
            self.send(sock, KEEPALIVE)
        elif kind == TERMINATED:
            self.drop(sock)

    def serve(self, server):
        while True:
            socks = [server] + list(self.clients)
            ready, _, _ = select.select(socks + self.inputs, [], [], 0.1)
            with self.lock:
                for s in ready:
                    if s is server:
                        conn, _ = server.accept()
                        self.clients[conn] = [b"", 0, 0, False]
                        log("unit connected")
                    elif s is sys.stdin:
                        line = sys.stdin.readline()
                        if not line:
                            self.inputs = []
                        self.console(line)
                    else:
                        self.read(s)
                self.relay(self.bank.tick())

    def read(self, sock):
        try:
            data = sock.recv(4096)
        except OSError:
            data = b""
        if not data:
            self.drop(sock)
            return
        c = self.clients[sock]
        c[0] += data
        while len(c[0]) >= 3 and len(c[0]) >= 2 + ((c[0][0] << 8) | c[0][1]):
            n = (c[0][0] << 8) | c[0][1]
            kind, body, c[0] = c[0][2], c[0][3:2 + n], c[0][2 + n:]
            self.handle(sock, kind, body)
            if sock not in self.clients:
                return

    def console(self, line):
        word = line.strip()
        if word in ("provision", "unprovision"):
            self.provisioned = word == "provision"
            log("provisioned: %s" % self.provisioned)
            if not self.provisioned:
                for sock in list(self.clients):
                    self.clients[sock][3] = False
                    self.send(sock, UNPROVISIONED)
            return
        handled, frames = self.bank.command(word)
        if handled:
            self.relay(frames)
        elif word:
            log("unknown console command: %r" % word)


def main():
    ap = argparse.ArgumentParser(description="Stand-in internet gateway with pumps behind it.")
    ap.add_argument("--pumps", default="5,6", help="pump IDs, e.g. 5,6 or 5-7")
    ap.add_argument("--port", type=int, default=0, help="TCP port on 127.0.0.1 (0: any free one)")
    ap.add_argument("--unprovisioned", action="store_true", help="refuse with NotProvisioned")
    args = ap.parse_args()
    server = socket.socket()
    server.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    server.bind(("127.0.0.1", args.port))
    server.listen(4)
    print(server.getsockname()[1], flush=True)
    Gateway(pumps.PumpBank(pumps.parse_ids(args.pumps)), not args.unprovisioned).serve(server)


if __name__ == "__main__":
    main()
