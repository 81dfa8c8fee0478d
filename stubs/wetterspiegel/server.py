# Stand-in for the web server www.wetterspiegel.de, which can't be reached here: an HTTP proxy on
# 127.0.0.1:PORT that answers every proxied GET with the file at the URL's path under FOLDER.
# Usage: python3 server.py PORT [FOLDER]; FOLDER defaults to the sample folder beside this file.
import os, sys, urllib.parse
from http.server import BaseHTTPRequestHandler, HTTPServer

folder = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "sample")


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        path = os.path.join(folder, urllib.parse.urlsplit(self.path).path.lstrip("/"))
        if not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            data = f.read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
