#!/usr/bin/env python3
"""Stand-in for the library's server: builds library.db from library.sql in this folder, then
serves this folder (library.db, version.txt, and an Atheneum.exe put here) over HTTP on
127.0.0.1. Usage: python3 stubs/server.py [port], port 8000 unless another is given."""
import functools, http.server, os, sqlite3, sys

here = os.path.dirname(os.path.abspath(__file__))
db = os.path.join(here, "library.db")
if os.path.exists(db):
    os.remove(db)
with open(os.path.join(here, "library.sql"), encoding="utf-8") as sql, sqlite3.connect(db) as connection:
    connection.executescript(sql.read())
port = int(sys.argv[1]) if len(sys.argv) > 1 else 8000
handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=here)
print(f"serving {here} on http://127.0.0.1:{port}/", flush=True)
http.server.ThreadingHTTPServer(("127.0.0.1", port), handler).serve_forever()
