#!/usr/bin/env python3
# update_server.py - stand-in for the update server that BC2gui (002) asks over HTTPS
# whether a newer version exists (MainForm.CheckForNewVersionAsync, VersionRetriever) and,
# when its developer stream is gone, whether the developer server is healthy
# (TrySwitchToStableUpdateStream, TextRetriever). BC2gui downloads nothing itself: the update
# procedure copies Update.exe from its own folder and stops at the Authenticode check.
#
# Start:  python3 stubs/update_server.py [--port 8443] [--version 9.9.9.9]
#                                        [--streams beta] [--status OK] [--trust]
#   Makes a self-signed certificate for IP 127.0.0.1 at start (openssl command line) in
#   --dir (default /tmp/update_server), then serves HTTPS on 127.0.0.1. First stdout line:
#   the port; second: the certificate's path. Log on stderr. Python 3, stdlib only.
#   --trust runs `cert-sync --user CERT`, so that Mono's HttpClient accepts the certificate
#   (it lands in $HOME/.config/.mono/certs/Trust: run the server with the program's HOME).
#
# Point BC2gui at it: DefaultUpdateURL = 127.0.0.1:PORT, DeveloperUpdateURL =
#   127.0.0.1:PORT/dev (BC2gui.exe.config); dev.txt holding NAME in the data folder makes
#   UpdateURL = 127.0.0.1:PORT/dev/NAME at the next start.
#
# Answers (GET):
#   [PREFIX]/file.php?app=APP&cmd=version&auth=none  -> --version as text/plain, where
#       PREFIX is empty (stable stream) or /dev/NAME with NAME in --streams; any other
#       PREFIX -> 404 (a developer stream that no longer exists)
#   [PREFIX]/status.txt                               -> --status ("OK" = healthy)
#   anything else                                     -> 404

import argparse
import os
import ssl
import subprocess
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit


def log(msg):
    sys.stderr.write(msg + "\n")
    sys.stderr.flush()


def make_certificate(folder):
    os.makedirs(folder, exist_ok=True)
    cert = os.path.join(folder, "cert.pem")
    key = os.path.join(folder, "key.pem")
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes",
                    "-keyout", key, "-out", cert, "-days", "30",
                    "-subj", "/CN=127.0.0.1", "-addext", "subjectAltName=IP:127.0.0.1"],
                   check=True, stdout=subprocess.DEVNULL, stderr=subprocess.DEVNULL)
    return cert, key


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        args = self.server.args
        url = urlsplit(self.path)
        folder, _, name = url.path.rpartition("/")
        query = parse_qs(url.query)
        if name == "file.php" and query.get("cmd") == ["version"]:
            if folder == "" or folder in ("/dev/" + s for s in args.streams):
                self.answer(200, args.version)
            else:
                self.answer(404, "no such stream")
        elif name == "status.txt":
            self.answer(200, args.status)
        else:
            self.answer(404, "not found")

    def answer(self, code, text):
        body = text.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, fmt, *a):
        log("%s %s" % (self.client_address[0], fmt % a))


def main():
    p = argparse.ArgumentParser(description="HTTPS stand-in for BC2gui's update server")
    p.add_argument("--port", type=int, default=8443, help="0 picks a free port")
    p.add_argument("--version", default="9.9.9.9", help="version the server reports")
    p.add_argument("--streams", default="beta", help="comma-separated developer streams that exist")
    p.add_argument("--status", default="OK", help="body of status.txt")
    p.add_argument("--dir", default="/tmp/update_server", help="where the certificate is written")
    p.add_argument("--trust", action="store_true", help="add the certificate to Mono's user store")
    args = p.parse_args()
    args.streams = [s for s in args.streams.split(",") if s]

    cert, key = make_certificate(args.dir)
    if args.trust:
        subprocess.run(["cert-sync", "--user", cert], check=True, stdout=subprocess.DEVNULL)
        log("certificate added to Mono's user store")

    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.args = args
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(cert, key)
    server.socket = context.wrap_socket(server.socket, server_side=True)

    print(server.server_address[1], flush=True)
    print(cert, flush=True)
    log("update server on https://127.0.0.1:%d, version %s, streams %s"
        % (server.server_address[1], args.version, ",".join(args.streams) or "-"))
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
