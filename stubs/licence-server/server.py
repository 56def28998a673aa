#!/usr/bin/env python3
"""Stand-in for the licence server: it always refuses. HTTPS on 127.0.0.1:4631.

POST /lic/register answers a RegAnswerModel with Success false and a Message naming the code it
received; POST /lic/getlicense answers a LicenseAnswerModel with Success false.
Usage: server.py CERT KEY
"""
import re
import ssl
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8", "replace")
        if self.path == "/lic/register":
            code = re.search(r"<VCode>(.*?)</VCode>", body)
            message = "Registration refused for code %s" % (code.group(1) if code else "")
            answer = "<RegAnswerModel><Success>false</Success><Message>%s</Message></RegAnswerModel>" % message
        elif self.path == "/lic/getlicense":
            answer = "<LicenseAnswerModel><Success>false</Success><Message>Licence refused</Message></LicenseAnswerModel>"
        else:
            self.send_error(404)
            return
        data = ('<?xml version="1.0" encoding="utf-8"?>' + answer).encode("ascii", "replace")
        self.send_response(200)
        self.send_header("Content-Type", "application/xml")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


server = ThreadingHTTPServer(("127.0.0.1", 4631), Handler)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(sys.argv[1], sys.argv[2])
server.socket = context.wrap_socket(server.socket, server_side=True)
server.serve_forever()
