#!/usr/bin/env python3
# Stand-in for the update host www.updates.example, which can't be reached from here.
# Usage: python3 stubs/update-server.py PORT FOLDER
# Serves the files under FOLDER on 127.0.0.1:PORT, also as an HTTP proxy would be asked:
# a request line with an absolute address is answered from that address's path.
import functools, http.server, sys, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)


handler = functools.partial(Handler, directory=sys.argv[2])
http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), handler).serve_forever()
