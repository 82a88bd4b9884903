#!/usr/bin/env python3
# Stand-in for JD's price server (the host that PX_Cpy_JD.GetPrice asks), reached through http_proxy:
# "python3 price_server.py PORT" serves on 127.0.0.1:PORT. It reads skuids from the query, looks the
# price up in prices.txt beside it ("id price" a line), and answers a JSONP reply in GB2312 with the
# price in its fourth field; an id it doesn't know gets a reply without a price.
import os, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "prices.txt")) as f:
    PRICES = dict(line.split() for line in f if line.strip())


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        query = parse_qs(urlsplit(self.path).query)
        sku = query.get("skuids", [""])[0]
        fields = ['"id":"J_%s"' % sku, '"skuid":"%s"' % sku, '"area":"%s"' % query.get("area", [""])[0]]
        if sku in PRICES:
            fields.append('"p":"%s"' % PRICES[sku])
        body = ("%s([{%s}]);" % (query.get("callback", ["callback"])[0], ",".join(fields))).encode("gb2312")
        self.send_response(200)
        self.send_header("Content-Type", "text/html;charset=GBK")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
