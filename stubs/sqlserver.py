#!/usr/bin/env python3
"""SQL Server stand-in for Bank Customer App: not SQL Server, but a small TDS 7.x server.

It listens on 127.0.0.1:1433 and speaks only the part of TDS that the program's
System.Data.SqlClient calls use: pre-login (no encryption), login (the SSPI token is taken
unchecked), SQL batches, sp_executesql RPCs and attention. Each statement, with its
parameters, runs for real on an in-memory SQLite database loaded from db/Sales.sql, and
what SQLite computed goes back as rows, row counts or errors. Changes last while it runs.
"""
import os, socketserver, sqlite3, struct, threading
from decimal import Decimal

PACKET = 4096
SCRIPT = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "db", "Sales.sql")
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # Latin1_General, case-insensitive


def recv_exact(sock, n):
	data = b""
	while len(data) < n:
		chunk = sock.recv(n - len(data))
		if not chunk:
			raise EOFError
		data += chunk
	return data


def read_message(sock):
	"""Joins packets up to the one with the end-of-message bit; returns (type, payload)."""
	payload = b""
	while True:
		kind, status, length = struct.unpack(">BBH", recv_exact(sock, 8)[:4])
		payload += recv_exact(sock, length - 8)
		if status & 0x01:
			return kind, payload


def send_message(sock, payload):
	size = PACKET - 8
	chunks = [payload[i:i + size] for i in range(0, len(payload), size)]
	for n, chunk in enumerate(chunks, 1):
		last = 1 if n == len(chunks) else 0
		sock.sendall(struct.pack(">BBHHBB", 0x04, last, len(chunk) + 8, 0, n % 256, 0) + chunk)


def b_varchar(s):
	return bytes([len(s)]) + s.encode("utf-16-le")


def token(kind, body):
	return struct.pack("<BH", kind, len(body)) + body


def done(status, command, count):
	return struct.pack("<BHHQ", 0xFD, status, command, count)


def error(message):
	body = struct.pack("<iBBH", 50000, 1, 16, len(message)) + message.encode("utf-16-le")
	return token(0xAA, body + b_varchar("localhost") + b_varchar("") + struct.pack("<i", 1)) + done(0x02, 0, 0)


def prelogin_reply():
	# VERSION, ENCRYPTION 0x02 (not supported: all traffic stays clear), INSTOPT, THREADID, MARS.
	options = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])), (0x01, b"\x02"), (0x02, b"\x00"), (0x03, b""), (0x04, b"\x00")]
	head, data = b"", b""
	for option, value in options:
		head += struct.pack(">BHH", option, 5 * len(options) + 1 + len(data), len(value))
		data += value
	return head + b"\xff" + data


def login_reply():
	ack = b"\x01" + bytes([0x74, 0, 0, 0x04]) + b_varchar("Sales stand-in") + bytes([15, 0, 0x07, 0xD0])
	packet_size = b"\x04" + b_varchar(str(PACKET)) + b_varchar(str(PACKET))
	collation = b"\x07\x05" + COLLATION + b"\x00"  # SqlClient writes it into nvarchar parameters
	return token(0xAD, ack) + token(0xE3, packet_size) + token(0xE3, collation) + done(0, 0, 0)


def batch(payload):
	"""A SQL batch: ALL_HEADERS, then the statement."""
	return payload[struct.unpack("<I", payload[:4])[0]:].decode("utf-16-le"), {}


def sp_executesql(payload):
	"""An RPC: ALL_HEADERS, procedure id 10, flags, then @stmt, the parameter list and the values."""
	pos = struct.unpack("<I", payload[:4])[0]
	name_length, procedure = struct.unpack("<HH", payload[pos:pos + 4])
	if (name_length, procedure) != (0xFFFF, 10):
		raise ValueError("this stand-in runs sp_executesql only")
	pos += 6
	values = []
	while pos < len(payload):
		name = payload[pos + 1:pos + 1 + 2 * payload[pos]].decode("utf-16-le")
		pos += 2 + 2 * payload[pos]
		if payload[pos] == 0x26:  # INTN: max length, then length and value
			length = payload[pos + 2]
			value = int.from_bytes(payload[pos + 3:pos + 3 + length], "little", signed=True) if length else None
			pos += 3 + length
		elif payload[pos] == 0xE7:  # NVARCHAR: max length and collation, then length and value
			length = struct.unpack("<H", payload[pos + 8:pos + 10])[0]
			pos += 10
			value = None if length == 0xFFFF else payload[pos:pos + length].decode("utf-16-le")
			pos += 0 if length == 0xFFFF else length
		else:
			raise ValueError("this stand-in takes nvarchar and int parameters only")
		values.append((name, value))
	return values[0][1], {name.lstrip("@"): value for name, value in values[2:]}


class Sales:
	def __init__(self):
		self.db = sqlite3.connect(":memory:", isolation_level=None, check_same_thread=False)
		with open(SCRIPT, encoding="utf-8") as script:
			self.db.executescript(script.read())
		self.types = dict(self.db.execute(
			"Select lower(p.name), lower(p.type) From sqlite_master m Join pragma_table_info(m.name) p Where m.type = 'table'"))
		self.lock = threading.Lock()

	def run(self, sql, params):
		with self.lock:
			cursor = self.db.execute(sql, params)
			rows = cursor.fetchall()
		if cursor.description is None:
			return done(0x10 if cursor.rowcount >= 0 else 0, 0xC4, max(cursor.rowcount, 0))
		kinds = [self.types.get(column[0].lower(), "nvarchar") for column in cursor.description]
		result = struct.pack("<BH", 0x81, len(kinds))
		for column, kind in zip(cursor.description, kinds):
			result += struct.pack("<IH", 0, 0x0001) + type_info(kind) + b_varchar(column[0])
		for row in rows:
			result += b"\xd1" + b"".join(encode(kind, value) for kind, value in zip(kinds, row))
		return result + done(0x10, 0xC1, len(rows))


def type_info(kind):
	if kind.startswith("int"):
		return b"\x26\x04"  # INTN(4)
	if kind == "money":
		return b"\x6e\x08"  # MONEYN(8)
	return b"\xe7" + struct.pack("<H", 8000) + COLLATION  # NVARCHAR(4000)


def encode(kind, value):
	if kind.startswith("int"):
		return b"\x00" if value is None else b"\x04" + struct.pack("<i", int(value))
	if kind == "money":
		if value is None:
			return b"\x00"
		units = int((Decimal(str(value)) * 10000).to_integral_value())
		return b"\x08" + struct.pack("<iI", units >> 32, units & 0xFFFFFFFF)
	if value is None:
		return b"\xff\xff"
	text = str(value).encode("utf-16-le")
	return struct.pack("<H", len(text)) + text


class Handler(socketserver.BaseRequestHandler):
	def handle(self):
		while True:
			try:
				kind, payload = read_message(self.request)
			except (EOFError, ConnectionError):
				return
			try:
				if kind == 0x12:
					reply = prelogin_reply()
				elif kind == 0x10:
					reply = login_reply()
				elif kind == 0x06:
					reply = done(0x20, 0, 0)  # attention acknowledged
				elif kind in (0x01, 0x03):
					sql, params = batch(payload) if kind == 0x01 else sp_executesql(payload)
					print(sql, params, flush=True)
					reply = SALES.run(sql, params)
				else:
					raise ValueError("packet type %d is not served by this stand-in" % kind)
			except (ValueError, sqlite3.Error) as e:
				reply = error(str(e))
			send_message(self.request, reply)


class Server(socketserver.ThreadingTCPServer):
	allow_reuse_address = True
	daemon_threads = True


if __name__ == "__main__":
	SALES = Sales()
	Server(("127.0.0.1", 1433), Handler).serve_forever()
