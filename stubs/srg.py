# Stand-in for the formfill.example server, on localhost.
import json, os, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlparse, parse_qs

jobs = json.load(open(sys.argv[1]))
queue = jobs['queue']
os.makedirs('/var/www/formfill.example/results', exist_ok=True)


class Srg(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query).items()}
        page = url.path.split('/')[-1]
        if page == 'query.php':
            out = ', '.join(queue[0]) if queue else 'NULL'
        elif q.get('api') != jobs['key']:
            out = 'Invalid API'
        elif page == 'query_det.php':
            out = jobs['records'].get(q['id'], {}).get(q['key'], 'NULL')
        else:
            assert b'%%EOF' in open('/var/www/formfill.example/' + q['fname'], 'rb').read()
            queue[:] = [r for r in queue if r[2] != q['id']]
            out = 'OK'
        self.send_response(200)
        self.end_headers()
        self.wfile.write(out.encode())


HTTPServer(('localhost', int(sys.argv[2])), Srg).serve_forever()
