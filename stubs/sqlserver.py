#!/usr/bin/env python3
"""Stand-in for SQL Server, for running and testing Security here (no SQL Server can be had).

Speaks the part of TDS 7.4 that Mono's SqlClient uses (prelogin, login, SQL batches and
sp_executesql calls) on 127.0.0.1 and runs each statement for real on SQLite, built from
db/schema.sql when the database has no tables. Each statement is printed to standard error.
Usage: python3 stubs/sqlserver.py [--port 1433] [--db FILE]
"""
import argparse, datetime, os, re, socketserver, sqlite3, struct, sys, threading

COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
EPOCH = datetime.datetime(1900, 1, 1)
DATE_TEXT = re.compile(r"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$")
lock = threading.Lock()


def us(text):  # B_VARCHAR: 1-byte character count, then UTF-16LE
    return bytes([len(text)]) + text.encode("utf-16-le")


def token(kind, body):
    return bytes([kind]) + struct.pack("<H", len(body)) + body


def done(status, curcmd=0, count=0):
    return b"\xfd" + struct.pack("<HHQ", status, curcmd, count)


def date_text(value):
    return value.strftime("%Y-%m-%d %H:%M:%S.") + "%03d" % (value.microsecond // 1000)


class Reader:
    def __init__(self, data, pos=0):
        self.data, self.pos = data, pos

    def take(self, n):
        self.pos += n
        return self.data[self.pos - n:self.pos]

    def unpack(self, fmt):
        return struct.unpack("<" + fmt, self.take(struct.calcsize("<" + fmt)))[0]


def read_param(r):
    """Reads one RPC parameter: name, status, type info, value."""
    name = r.take(r.unpack("B") * 2).decode("utf-16-le")
    r.take(1)
    kind = r.unpack("B")
    if kind == 0xE7:  # NVARCHAR, or PLP when its maximum length is FFFF
        maxlen = r.unpack("H")
        r.take(5)
        if maxlen == 0xFFFF:
            if r.unpack("Q") == 0xFFFFFFFFFFFFFFFF:
                return name, None
            chunks = []
            while True:
                size = r.unpack("I")
                if size == 0:
                    return name, b"".join(chunks).decode("utf-16-le")
                chunks.append(r.take(size))
        size = r.unpack("H")
        return name, None if size == 0xFFFF else r.take(size).decode("utf-16-le")
    if kind == 0x63:  # NTEXT
        r.take(4 + 5)
        size = r.unpack("i")
        return name, None if size < 0 else r.take(size).decode("utf-16-le")
    r.take(1)  # INTN, FLTN, BITN, DATETIMN: maximum length, then the value's own
    value = r.take(r.unpack("B"))
    if not value:
        return name, None
    if kind == 0x26:
        return name, int.from_bytes(value, "little", signed=True)
    if kind == 0x6D:
        return name, struct.unpack("<d", value)[0]
    if kind == 0x68:
        return name, value[0]
    days, ticks = struct.unpack("<iI", value)
    when = EPOCH + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3))
    return name, date_text(when)


def column_kind(values):
    present = [v for v in values if v is not None]
    if present and all(isinstance(v, int) for v in present):
        return 0x26
    if present and all(isinstance(v, (int, float)) for v in present):
        return 0x6D
    if present and all(isinstance(v, str) and DATE_TEXT.match(v) for v in present):
        return 0x6F
    return 0xE7


def encode(kind, value):
    if kind == 0xE7:
        if value is None:
            return b"\xff\xff"
        data = str(value).encode("utf-16-le")
        return struct.pack("<H", len(data)) + data
    if value is None:
        return b"\x00"
    if kind == 0x26:
        return b"\x08" + struct.pack("<q", value)
    if kind == 0x6D:
        return b"\x08" + struct.pack("<d", value)
    when = datetime.datetime.strptime(value, "%Y-%m-%d %H:%M:%S.%f")
    since = when - EPOCH
    return b"\x08" + struct.pack("<iI", since.days, round((since.seconds + since.microseconds / 1e6) * 300))


def results(cursor):
    if cursor.description is None:
        return done(0x10, 0, max(cursor.rowcount, 0))
    rows = cursor.fetchall()
    kinds = [column_kind([row[i] for row in rows]) for i in range(len(cursor.description))]
    out = b"\x81" + struct.pack("<H", len(kinds))
    for kind, column in zip(kinds, cursor.description):
        info = b"\xe7\x40\x1f" + COLLATION if kind == 0xE7 else bytes([kind, 8])
        out += struct.pack("<IH", 0, 1) + info + us(column[0])
    for row in rows:
        out += b"\xd1" + b"".join(encode(k, v) for k, v in zip(kinds, row))
    return out + done(0x10, 0xC1, len(rows))


def run(db, sql, params):
    print(sql.strip(), params or "", file=sys.stderr, flush=True)
    try:
        with lock:
            return results(db.execute(sql, params))
    except sqlite3.Error as error:
        message = str(error).encode("utf-16-le")
        body = struct.pack("<iBB", 50000, 1, 16) + struct.pack("<H", len(message) // 2) + message
        return token(0xAA, body + b"\x00\x00" + struct.pack("<i", 0)) + done(0x02)


class Handler(socketserver.BaseRequestHandler):
    def receive(self, n):
        data = b""
        while len(data) < n:
            part = self.request.recv(n - len(data))
            if not part:
                raise EOFError
            data += part
        return data

    def send(self, payload):
        for start in range(0, max(len(payload), 1), 4088):
            last = start + 4088 >= len(payload)
            chunk = payload[start:start + 4088]
            self.request.sendall(struct.pack(">BBHHBB", 4, 1 if last else 0, len(chunk) + 8, 0, 1, 0) + chunk)

    def handle(self):
        try:
            while True:
                message, status = b"", 0
                while not status & 1:
                    kind, status, length = struct.unpack(">BBH", self.receive(4))
                    self.receive(4)
                    message += self.receive(length - 8)
                self.send(self.answer(kind, message))
        except (EOFError, ConnectionError):
            pass

    def answer(self, kind, message):
        if kind == 0x12:  # PRELOGIN: version, and encryption not supported
            return b"\x00\x00\x0b\x00\x06\x01\x00\x11\x00\x01\xff" + b"\x0c\x00\x00\x00\x00\x00" + b"\x02"
        if kind == 0x10:  # LOGIN7
            collation = token(0xE3, b"\x07\x05" + COLLATION + b"\x00")
            ack = token(0xAD, b"\x01\x74\x00\x00\x04" + us("sqlserver.py") + b"\x01\x00\x00\x00")
            return collation + ack + done(0)
        r = Reader(message, struct.unpack("<I", message[:4])[0])  # skips ALL_HEADERS
        if kind == 0x01:
            return run(self.server.db, message[r.pos:].decode("utf-16-le"), {})
        r.take(4 + 2)  # FF FF 0A 00 (sp_executesql) and the option flags
        sql = read_param(r)[1]
        read_param(r)
        params = {}
        while r.pos < len(message):
            name, value = read_param(r)
            params[name.lstrip("@")] = value
        return run(self.server.db, sql, params)


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=1433)
    parser.add_argument("--db", default=":memory:")
    args = parser.parse_args()
    db = sqlite3.connect(args.db, check_same_thread=False, isolation_level=None)
    db.create_function("GETDATE", 0, lambda: date_text(datetime.datetime.now()))
    if not db.execute("SELECT name FROM sqlite_master WHERE type = 'table'").fetchall():
        with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "db", "schema.sql")) as schema:
            db.executescript(schema.read())
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    server = socketserver.ThreadingTCPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    server.db = db
    server.serve_forever()


if __name__ == "__main__":
    main()
