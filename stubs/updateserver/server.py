#!/usr/bin/env python3
# Stand-in for the suite's update and news servers (the real ones can't be had), for runs and tests.
# Python 3 standard library only; listens on 127.0.0.1 only. Start: python3 server.py [port] [--data FILE]
# (port 8780 by default, data file data.json beside this file). Programs reach it through MISATO_SERVER.
#   POST /cgi-bin/products/index.php         update check of the center (body data=<url-encoded JSON>)
#   GET  /cgi-bin/products/downloads.php?id=C file list of product C for the updater (Actualizador)
#   GET  /files/C/NAME                        the files of files/C/ beside the data file (Range supported)
#   GET  /products/suite/news/rss/?lang=es|en  RSS 2.0 news feed
import hashlib, json, os, re, sys
from http.server import HTTPServer, BaseHTTPRequestHandler
from socketserver import ThreadingMixIn
from urllib.parse import urlsplit, parse_qs, quote, unquote_plus
from xml.sax.saxutils import escape

HERE = os.path.dirname(os.path.abspath(__file__))
DATA = os.path.join(HERE, "data.json")


def load():
    with open(DATA, encoding="utf-8") as f:
        return json.load(f)


class Handler(BaseHTTPRequestHandler):
    def send(self, body, ctype, status=200, extra=None):
        if isinstance(body, str):
            body = body.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        for k, v in (extra or {}).items():
            self.send_header(k, v)
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(body)

    def do_POST(self):
        if urlsplit(self.path).path != "/cgi-bin/products/index.php":
            return self.send("not found", "text/plain", 404)
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("ascii", "replace")
        # HttpUtility.UrlEncodeUnicode writes non-ASCII characters as %uXXXX.
        body = re.sub(r"%u([0-9a-fA-F]{4})", lambda m: quote(chr(int(m.group(1), 16))), body)
        form = {k: unquote_plus(v) for k, _, v in (p.partition("=") for p in body.split("&"))}
        request = json.loads(form.get("data", "{}"))
        products = load()["products"]
        answer = {}
        for entry in request.values():
            p = products.get(entry.get("code"))
            if p is not None:
                answer[entry["code"]] = {k: p.get(k, d) for k, d in
                                         (("minVersion", "0"), ("lastVersion", "0"), ("URLUpdate", ""), ("forDelete", 0))}
        self.send(json.dumps(answer), "application/json")

    def do_GET(self):
        url = urlsplit(self.path)
        query = parse_qs(url.query)
        if url.path == "/cgi-bin/products/downloads.php":
            return self.downloads(query.get("id", [""])[0])
        if url.path.rstrip("/") == "/products/suite/news/rss":
            return self.rss(query.get("lang", ["es"])[0])
        m = re.fullmatch(r"/files/([^/]+)/([^/]+)", url.path)
        if m and m.group(1) not in ("..", ".") and m.group(2) not in ("..", "."):
            return self.file(os.path.join(os.path.dirname(DATA), "files", unquote_plus(m.group(1)), unquote_plus(m.group(2))))
        self.send("not found", "text/plain", 404)

    do_HEAD = do_GET

    def downloads(self, code):
        p = load()["products"].get(code)
        if p is None:
            return self.send("unknown product", "text/plain", 404)
        base = "http://%s/files/%s/" % (self.headers.get("Host", "127.0.0.1"), p.get("folder", code))
        files = []
        for f in p.get("files", []):
            path = os.path.join(os.path.dirname(DATA), "files", p.get("folder", code), f["name"])
            content = open(path, "rb").read() if os.path.exists(path) else b""
            files.append({"downloadURL": base + f["name"], "name": f["name"], "size": str(len(content)),
                          "SHA1": f.get("SHA1") or hashlib.sha1(content).hexdigest().upper()})
        self.send(json.dumps({"files": files, "command": p.get("command", ""), "params": p.get("params", "")}),
                  "application/json")

    def file(self, path):
        if not os.path.isfile(path):
            return self.send("not found", "text/plain", 404)
        content = open(path, "rb").read()
        m = re.fullmatch(r"bytes=(\d+)-(\d*)", self.headers.get("Range", ""))
        if not m:
            return self.send(content, "application/octet-stream", extra={"Accept-Ranges": "bytes"})
        start, end = int(m.group(1)), int(m.group(2) or len(content) - 1)
        if start >= len(content):
            return self.send(b"", "application/octet-stream", 416, {"Content-Range": "bytes */%d" % len(content)})
        end = min(end, len(content) - 1)
        self.send(content[start:end + 1], "application/octet-stream", 206,
                  {"Content-Range": "bytes %d-%d/%d" % (start, end, len(content))})

    def rss(self, lang):
        items = load().get("news", {}).get(lang) or []
        xml = "".join("<item><title>%s</title><link>%s</link></item>" % (escape(i["title"]), escape(i["link"]))
                      for i in items)
        self.send('<?xml version="1.0" encoding="utf-8"?><rss version="2.0"><channel><title>MisaTo</title>'
                  '<link>http://www.vendor.example/</link><description>News</description>%s</channel></rss>' % xml,
                  "application/rss+xml; charset=utf-8")


class Server(ThreadingMixIn, HTTPServer):
    daemon_threads = True


if __name__ == "__main__":
    args = sys.argv[1:]
    if "--data" in args:
        i = args.index("--data")
        DATA = os.path.abspath(args[i + 1])
        del args[i:i + 2]
    port = int(args[0]) if args else 8780
    server = Server(("127.0.0.1", port), Handler)
    print("update stand-in on http://127.0.0.1:%d (data %s)" % (port, DATA), flush=True)
    server.serve_forever()
