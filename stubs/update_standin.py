#!/usr/bin/env python3
"""Stand-in for the maker's update server, a server that can't be had here. It listens on
127.0.0.1, port 443, over HTTPS with the certificate and key files given, and answers
GET /updates/app/version.txt with the version given as its first argument as the first line,
for example "python stubs/update_standin.py 1.0.1 cert.pem key.pem"; any other path gets 404.
A hosts entry, "127.0.0.1 download.example", points the program's URL at it, and the
certificate, made for download.example, must be trusted by the machine that runs the program."""
import ssl
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

VERSION = sys.argv[1]


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        if self.path != "/updates/app/version.txt":
            self.send_error(404)
            return
        body = (VERSION + "\r\n").encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = HTTPServer(("127.0.0.1", 443), Handler)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(sys.argv[2], sys.argv[3])
server.socket = context.wrap_socket(server.socket, server_side=True)
server.serve_forever()
