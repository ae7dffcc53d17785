#!/usr/bin/env python3
"""Stand-in for the game's ad server. Answers GET /adz/_call.php?game=N with the line of adz/games.txt
whose first field is N (404 for a game it does not know) and serves the other files under adz/ by name.
It takes proxy-form requests too, so a game run with http_proxy pointing here reaches it.
Usage: adz_server.py PORT"""
import http.server, os, sys, urllib.parse

HERE = os.path.join(os.path.dirname(os.path.abspath(__file__)), "adz")


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        body = None
        if url.path.endswith("/_call.php"):
            game = urllib.parse.parse_qs(url.query).get("game", [""])[0]
            with open(os.path.join(HERE, "games.txt")) as games:
                body = next((line.strip().encode() for line in games if line.split("###")[0] == game), None)
        elif os.path.isfile(os.path.join(HERE, os.path.basename(url.path))):
            with open(os.path.join(HERE, os.path.basename(url.path)), "rb") as f:
                body = f.read()
        if body is None:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
