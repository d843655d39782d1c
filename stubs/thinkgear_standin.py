#!/usr/bin/env python3
"""Stand-in for the heart sensor and its ThinkGear service, a device and a program that can't be
had here. It listens on 127.0.0.1:13854, waits for the program to connect, turns each line read
from standard input, "poor N", "heart N", "relax N" or "breath N", into one packet with that code
and value, sends it, and closes the connection at the end of its input."""
import socket
import sys

CODES = {"poor": 0x02, "heart": 0x03, "relax": 0x05, "breath": 0x08}


def packet(code, value):
    payload = bytes([code, value])
    return bytes([0xAA, 0xAA, len(payload)]) + payload + bytes([~sum(payload) & 0xFF])


server = socket.socket()
server.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
server.bind(("127.0.0.1", 13854))
server.listen(1)
conn, _ = server.accept()
for line in sys.stdin:
    name, value = line.split()
    conn.sendall(packet(CODES[name], int(value)))
conn.close()
server.close()
