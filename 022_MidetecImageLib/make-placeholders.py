#!/usr/bin/env python3
"""Writes the placeholder PNGs of ImageLib: blank.png (16x16, transparent) stands in for every
image of the resource classes; images/image-missing.png (16x16, red cross) is the fallback."""
import os, struct, zlib

def png(path, pixel):
    rows = b"".join(b"\0" + b"".join(pixel(x, y) for x in range(16)) for y in range(16))
    chunk = lambda t, d: struct.pack(">I", len(d)) + t + d + struct.pack(">I", zlib.crc32(t + d))
    with open(path, "wb") as f:
        f.write(b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", 16, 16, 8, 6, 0, 0, 0))
                + chunk(b"IDAT", zlib.compress(rows)) + chunk(b"IEND", b""))

here = os.path.join(os.path.dirname(os.path.abspath(__file__)), "src", "images")
png(os.path.join(here, "blank.png"), lambda x, y: b"\0\0\0\0")
png(os.path.join(here, "image-missing.png"),
    lambda x, y: b"\xff\0\0\xff" if x == y or x == 15 - y else b"\0\0\0\0")
