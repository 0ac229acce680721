# Stand-in for a weblog server speaking the Blogger API 1.0 over XML-RPC (the publishing plop's remote end).
# blogger.newPost/editPost/deletePost/getRecentPosts/getTemplate/setTemplate; remote scripts are kept as
# templates named "script:<id>". The stored posts are served as an HTML page at GET /.
# Usage: python3 blogserver.py PORT USER PASSWORD [DATAFILE.json]
import datetime, json, os, sys
from xmlrpc.server import SimpleXMLRPCServer, SimpleXMLRPCRequestHandler
from xmlrpc.client import Fault

port, user, password = int(sys.argv[1]), sys.argv[2], sys.argv[3]
datafile = sys.argv[4] if len(sys.argv) > 4 else None
data = {"next": 1, "posts": {}, "templates": {}}
if datafile and os.path.exists(datafile):
	with open(datafile) as f:
		data = json.load(f)


def save():
	if datafile:
		with open(datafile, "w") as f:
			json.dump(data, f)


def check(u, p):
	if u != user or p != password:
		raise Fault(3, "Wrong user name or password.")


def post(pid):
	if pid not in data["posts"]:
		raise Fault(4, "No such post: " + pid)
	return data["posts"][pid]


def newPost(appkey, blogid, u, p, content, publish):
	check(u, p)
	pid = str(data["next"])
	data["next"] += 1
	data["posts"][pid] = {"content": content, "dateCreated": datetime.datetime.utcnow().strftime("%Y%m%dT%H:%M:%S"), "userid": u}
	save()
	return pid


def editPost(appkey, pid, u, p, content, publish):
	check(u, p)
	post(pid)["content"] = content
	save()
	return True


def deletePost(appkey, pid, u, p, publish):
	check(u, p)
	post(pid)
	del data["posts"][pid]
	save()
	return True


def getRecentPosts(appkey, blogid, u, p, count):
	check(u, p)
	ids = sorted(data["posts"], key=int, reverse=True)[:count]
	return [{"postid": i, "content": data["posts"][i]["content"], "userid": data["posts"][i]["userid"],
		"dateCreated": datetime.datetime.strptime(data["posts"][i]["dateCreated"], "%Y%m%dT%H:%M:%S")} for i in ids]


def getTemplate(appkey, blogid, u, p, kind):
	check(u, p)
	return data["templates"].get(kind, "")


def setTemplate(appkey, blogid, u, p, text, kind):
	check(u, p)
	data["templates"][kind] = text
	save()
	return True


class Handler(SimpleXMLRPCRequestHandler):
	rpc_paths = ()

	def do_GET(self):
		body = "".join("<div class=\"post\" id=\"%s\">%s</div>\n" % (i, data["posts"][i]["content"].replace("<title>", "<h2>").replace("</title>", "</h2>"))
			for i in sorted(data["posts"], key=int, reverse=True))
		page = ("<html><head><title>Weblog</title></head><body>\n%s</body></html>" % body).encode("utf-8")
		self.send_response(200)
		self.send_header("Content-Type", "text/html; charset=utf-8")
		self.send_header("Content-Length", str(len(page)))
		self.end_headers()
		self.wfile.write(page)


server = SimpleXMLRPCServer(("127.0.0.1", port), Handler, logRequests=False, use_builtin_types=True)
for f in (newPost, editPost, deletePost, getRecentPosts, getTemplate, setTemplate):
	server.register_function(f, "blogger." + f.__name__)
print("blogserver listening on 127.0.0.1:%d" % port, flush=True)
server.serve_forever()
