#!/usr/bin/env python3
# Builds the Win32 .res that holds the pages' string resource (name id 101): the parts listed in
# resource/parts.txt, each padded with spaces to exactly its byte range, one after the other.
import os, struct, sys

here = os.path.dirname(os.path.abspath(__file__))
data = b""
for line in open(os.path.join(here, "resource", "parts.txt")):
    if not line.strip() or line.startswith("#"):
        continue
    offset, size, name = line.split()
    offset, size = int(offset), int(size)
    part = open(os.path.join(here, "resource", name), "rb").read()
    if offset != len(data) or len(part) > size:
        sys.exit("%s: %d bytes at %d, its range is %d bytes at %d" % (name, len(part), len(data), size, offset))
    data += part + b" " * (size - len(part))

def entry(type_id, name_id, body):
    header = struct.pack("<IIHHHHIHHII", len(body), 32, 0xFFFF, type_id, 0xFFFF, name_id, 0, 0x30, 0, 0, 0)
    return header + body + b"\0" * (-len(body) % 4)

with open(sys.argv[1], "wb") as out:
    out.write(entry(0, 0, b"") + entry(10, 101, data))
