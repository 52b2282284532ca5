#!/usr/bin/env python3
"""PKI stand-in for the signing tests: time-stamp authority, OCSP responder and CRL server on
127.0.0.1, handing the real work to Debian's openssl over the folder made by make-test-pki.sh.
  POST /tsa                (application/timestamp-query) -> RFC 3161 reply (openssl ts -reply)
  POST /ocsp               (application/ocsp-request)    -> OCSP answer (openssl ocsp -index)
  GET  /crl/ca.crl                                       -> the CA's CRL, DER (openssl ca -gencrl)
Usage: pki-server.py [folder (default stubs/pki/work)] [port (default 8781)]"""
import os, subprocess, sys, tempfile, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

DIR = os.path.abspath(sys.argv[1] if len(sys.argv) > 1 else os.path.join(os.path.dirname(__file__), 'work'))
PORT = int(sys.argv[2]) if len(sys.argv) > 2 else 8781
LOCK = threading.Lock()  # openssl ts/ca update serial files in DIR


def openssl(args, data):
    with LOCK, tempfile.TemporaryDirectory() as tmp:
        req, resp = os.path.join(tmp, 'req'), os.path.join(tmp, 'resp')
        with open(req, 'wb') as f:
            f.write(data)
        subprocess.run(['openssl'] + [a.replace('@IN', req).replace('@OUT', resp) for a in args],
                       cwd=DIR, check=True, capture_output=True)
        with open(resp, 'rb') as f:
            return f.read()


def tsa(data):
    return openssl(['ts', '-reply', '-config', 'ca.cnf', '-queryfile', '@IN', '-out', '@OUT'], data)


def ocsp(data):
    return openssl(['ocsp', '-index', 'index.txt', '-CA', 'ca.pem', '-rsigner', 'ocsp.pem',
                    '-rkey', 'ocsp.key', '-ndays', '1', '-reqin', '@IN', '-respout', '@OUT'], data)


class Handler(BaseHTTPRequestHandler):
    def answer(self, func, data, ctype):
        try:
            body, code = func(data), 200
        except (subprocess.CalledProcessError, ValueError) as e:
            body, code, ctype = str(getattr(e, 'stderr', e) or e).encode(), 400, 'text/plain'
        self.send_response(code)
        self.send_header('Content-Type', ctype)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        data = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        path = self.path.rstrip('/')
        if path == '/tsa':
            self.answer(tsa, data, 'application/timestamp-reply')
        elif path == '/ocsp':
            self.answer(ocsp, data, 'application/ocsp-response')
        else:
            self.send_error(404)

    def do_GET(self):
        if self.path == '/crl/ca.crl':
            with open(os.path.join(DIR, 'ca.crl'), 'rb') as f:
                self.answer(lambda d: d, f.read(), 'application/pkix-crl')
        else:
            self.send_error(404)


if __name__ == '__main__':
    # A fresh CRL at every start, so its nextUpdate is never past.
    subprocess.run(['openssl', 'ca', '-batch', '-config', 'ca.cnf', '-gencrl', '-out', 'ca.crl.pem'],
                   cwd=DIR, check=True, capture_output=True)
    subprocess.run(['openssl', 'crl', '-in', 'ca.crl.pem', '-outform', 'DER', '-out', 'ca.crl'],
                   cwd=DIR, check=True)
    print('PKI stand-in on http://127.0.0.1:%d/ (tsa, ocsp, crl/ca.crl) using %s' % (PORT, DIR), flush=True)
    ThreadingHTTPServer(('127.0.0.1', PORT), Handler).serve_forever()
