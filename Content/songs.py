#!/usr/bin/env python3
"""Writes the placeholder songs Music/track01..03: eight seconds of silence as .ogg (Debian's
ffmpeg), and the Song .xnb beside each, which MonoGame's SongReader reads: the .ogg's file name
and the duration in milliseconds."""
import os
import struct
import subprocess

SECONDS = 8


def string(s):
    return bytes([len(s)]) + s.encode()


os.chdir(os.path.join(os.path.dirname(os.path.abspath(__file__)), "Music"))
for i in (1, 2, 3):
    name = "track%02d" % i
    subprocess.run(["ffmpeg", "-loglevel", "error", "-y", "-f", "lavfi", "-i", "anullsrc=r=44100:cl=stereo",
                    "-t", str(SECONDS), "-c:a", "libvorbis", name + ".ogg"], check=True)
    body = (bytes([2]) + string("Microsoft.Xna.Framework.Content.SongReader") + struct.pack("<i", 0)
            + string("Microsoft.Xna.Framework.Content.Int32Reader") + struct.pack("<i", 0)
            + bytes([0, 1]) + string(name + ".ogg") + bytes([2]) + struct.pack("<i", SECONDS * 1000))
    with open(name + ".xnb", "wb") as f:
        f.write(b"XNBd" + bytes([5, 0]) + struct.pack("<i", 10 + len(body)) + body)
