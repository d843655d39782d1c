#!/usr/bin/env python3
"""Stand-in for the maker's update server, a server that can't be had here. It listens on
127.0.0.1, port 80, and answers GET /updates/app/version.txt with the version given as its one
argument, for example "python stubs/update_standin.py 1.0.1", as the first line; any other path
gets 404. A hosts entry, "127.0.0.1 download.example", points the program's URL at it."""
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


HTTPServer(("127.0.0.1", 80), Handler).serve_forever()
