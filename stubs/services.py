# Stand-in for the maker's SOAP web services: the version service (isCurrentVersion, getCurrentVersion,
# getCurrentDownloadURL at POST /version) and the bug-report service (ReportBug at POST /bugs), SOAP 1.1
# document/literal in namespace urn:PowerBlogServices. Bug reports are stored in BUGDIR and shown at GET /bugs/N.
# Usage: python3 services.py PORT CURRENT_VERSION DOWNLOAD_URL [BUGDIR]   (binds 127.0.0.1)
import base64, html, json, os, sys
import xml.etree.ElementTree as ET
from http.server import HTTPServer, BaseHTTPRequestHandler

port, current, download = int(sys.argv[1]), sys.argv[2], sys.argv[3]
bugdir = sys.argv[4] if len(sys.argv) > 4 else "bugreports"
NS = "urn:PowerBlogServices"
FIELDS = ["email", "name", "shortDesc", "longDesc", "steps", "log"]


def parse_version(v):
	return tuple(int(x) for x in v.split("+")[0].split("."))


def is_current(args):
	try:
		return parse_version(args.get("version", "")) >= parse_version(current)
	except ValueError:
		return args.get("version", "") == current


def report_bug(args):
	os.makedirs(bugdir, exist_ok=True)
	n = len([f for f in os.listdir(bugdir) if f.endswith(".json")]) + 1
	with open(os.path.join(bugdir, "%d.json" % n), "w") as f:
		json.dump({k: args.get(k, "") for k in FIELDS}, f)
	if args.get("screenshotPng"):
		with open(os.path.join(bugdir, "%d.png" % n), "wb") as f:
			f.write(base64.b64decode(args["screenshotPng"]))
	return "http://127.0.0.1:%d/bugs/%d" % (port, n)


METHODS = {
	"/version": {
		"isCurrentVersion": lambda a: "true" if is_current(a) else "false",
		"getCurrentVersion": lambda a: current,
		"getCurrentDownloadURL": lambda a: download,
	},
	"/bugs": {"ReportBug": report_bug},
}


class Handler(BaseHTTPRequestHandler):
	def send(self, code, ctype, body):
		body = body.encode("utf-8") if isinstance(body, str) else body
		self.send_response(code)
		self.send_header("Content-Type", ctype)
		self.send_header("Content-Length", str(len(body)))
		self.end_headers()
		self.wfile.write(body)

	def envelope(self, inner):
		return ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/">'
			'<soap:Body>%s</soap:Body></soap:Envelope>' % inner)

	def do_POST(self):
		data = self.rfile.read(int(self.headers.get("Content-Length", 0)))
		try:
			call = ET.fromstring(data).find("{http://schemas.xmlsoap.org/soap/envelope/}Body")[0]
			method = call.tag.split("}")[-1]
			args = {p.tag.split("}")[-1]: p.text or "" for p in call}
			result = METHODS[self.path][method](args)
		except Exception as e:
			fault = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>%s</faultstring></soap:Fault>" % html.escape(repr(e))
			return self.send(500, "text/xml; charset=utf-8", self.envelope(fault))
		self.send(200, "text/xml; charset=utf-8", self.envelope('<%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse>'
			% (method, NS, method, html.escape(result), method, method)))

	def do_GET(self):
		name = self.path[len("/bugs/"):] if self.path.startswith("/bugs/") else ""
		path = os.path.join(bugdir, os.path.basename(name))
		if name.endswith(".png") and os.path.exists(path):
			with open(path, "rb") as f:
				return self.send(200, "image/png", f.read())
		if not name.isdigit() or not os.path.exists(path + ".json"):
			return self.send(404, "text/plain", "Not found")
		with open(path + ".json") as f:
			report = json.load(f)
		page = "<html><head><title>Bug report %s</title></head><body><h1>Bug report %s received</h1>" % (name, name)
		page += "".join("<h3>%s</h3><pre>%s</pre>" % (k, html.escape(report[k])) for k in FIELDS)
		if os.path.exists(path + ".png"):
			page += '<h3>screenshot</h3><img src="/bugs/%s.png">' % name
		self.send(200, "text/html; charset=utf-8", page + "</body></html>")


HTTPServer(("127.0.0.1", port), Handler).serve_forever()
