#!/usr/bin/env python3
"""Stand-in for the game's online score server (http://scores.example/*.php), which can't be had here.

python3 stubs/scores.py PORT serves on 127.0.0.1 (PORT 0: a free port), records in memory, `code` not
checked. It answers plain requests and proxy-style ones (GET http://scores.example/x.php?... HTTP/1.1),
so the game reaches it with http_proxy=http://127.0.0.1:PORT. Prints its address once it listens.
"""
import itertools
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

user_ids = itertools.count(1)
records = []  # (userid, distance, car), as inserted


class Scores(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        query = {key: values[0] for key, values in parse_qs(url.query).items()}
        page = url.path.rsplit("/", 1)[-1]
        car = query.get("car")
        best = sorted((r for r in records if car is None or r[2] == car), key=lambda r: -r[1])
        if page == "insert_user.php":
            body = str(next(user_ids))
        elif page == "insert_record.php":
            records.append((query["userid"], int(float(query["distance"])), query["car"]))
            body = ""
        elif page == "list_records.php":
            body = "".join("Player%s: %d m\n" % (user, distance) for user, distance, _ in best[:10])
        elif page == "list_record_user.php":
            body = str(max([r[1] for r in best if r[0] == query["userid"]], default=0))
        else:
            self.send_error(404)
            return
        data = body.encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Scores)
print("listening on 127.0.0.1:%d" % server.server_port, flush=True)
server.serve_forever()
