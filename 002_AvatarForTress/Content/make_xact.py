#!/usr/bin/env python3
# Writes silent placeholder XACT files (no audio art ships with the game).
#
# Usage: python3 make_xact.py OUTPUT_DIR
# Produces AvatarFortressSound2.xgs, "Sound Bank.xsb" and "Wave Bank.xwb" holding
# exactly what MonoGame 3.8's XACT reader parses (AudioEngine.cs, SoundBank.cs,
# XactSound.cs, WaveBank.cs); fields it skips are written as zeros.
# All numbers are little-endian.
import os
import struct
import sys

CUES = ["musicaMenus", "MenuMover", "menuBoton", "logro", "musicWorld1", "respirar",
        "FinalSalto", "recarga", "click", "salto", "paso", "Pistola", "Gun", "RifleB",
        "RifleC", "franco", "granada", "inspirar", "espirar"]
MUSIC_CUES = {"musicWorld1", "musicaMenus"}
CATEGORIES = ["Global", "Default", "Music"]  # XACT's order; sounds refer by index
WAVE_BANK = "Wave Bank"
RATE, SECONDS = 22050, 0.1
VOLUME_0DB = 0xB4  # XACT volume byte that MonoGame maps to 0 dB (linear 1.0)


def name64(s):
    return s.encode("ascii").ljust(64, b"\0")


def xgs():
    # Variables: (name, flags, init, min, max). Flag 0x1 = public, 0x4 = per-cue
    # (no 0x4 = global). Cue.Apply3D looks up the cue variables "Distance" and
    # "OrientationAngle" and fails if they are missing.
    variables = [("Distance", 0x5, 0.0, 0.0, 3.4e38),
                 ("OrientationAngle", 0x5, 0.0, 0.0, 180.0),
                 ("SpeedOfSound", 0x1, 343.5, 0.0, 1e6)]
    header_len = 77
    # Category record (10 bytes): maxInstances (0xFF = no limit), fadeIn ms,
    # fadeOut ms, instance flags, unknown u16, volume byte, visibility (0x2 public).
    cats = b"".join(struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, 0, VOLUME_0DB, 0x2)
                    for _ in CATEGORIES)
    # Variable record (13 bytes): flags, initial, min, max.
    vars_ = b"".join(struct.pack("<Bfff", f, i, lo, hi) for _, f, i, lo, hi in variables)
    cat_names = b"".join(c.encode() + b"\0" for c in CATEGORIES)
    var_names = b"".join(v[0].encode() + b"\0" for v in variables)
    cats_off = header_len
    vars_off = cats_off + len(cats)
    cat_names_off = vars_off + len(vars_)
    var_names_off = cat_names_off + len(cat_names)
    head = b"XGSF" + struct.pack(
        "<HHHIIB" "HHHHHHH" "IIIIIIIIIII",
        0, 42, 0, 0, 0, 1,                           # tool ver, format 42, crc, time, platform
        len(CATEGORIES), len(variables), 0, 0, 0, 0, 0,  # counts: no RPC curves, no DSP
        cats_off, vars_off, 0, 0, 0, 0,              # name index tables: unused by MonoGame
        cat_names_off, var_names_off, 0, 0, 0)       # rpc / dsp offsets: none
    assert len(head) == header_len
    return head + cats + vars_ + cat_names + var_names


def xsb():
    header_len = 74 + 64  # fixed fields + 64-byte bank name
    names = b"".join(c.encode() + b"\0" for c in CUES)
    wb_names_off = header_len
    names_off = wb_names_off + 64
    cues_off = names_off + len(names)
    sounds_off = cues_off + 5 * len(CUES)
    # Simple cue (5 bytes): flags, offset of its sound.
    cues = b"".join(struct.pack("<BI", 0, sounds_off + 12 * i) for i in range(len(CUES)))
    # Simple sound (12 bytes): flags 0 (one wave, no RPC/DSP), category index,
    # volume byte, pitch, priority, filter, track index, wave bank index.
    sounds = b"".join(
        struct.pack("<BHBhBHHB", 0, CATEGORIES.index("Music" if c in MUSIC_CUES else "Default"),
                    VOLUME_0DB, 0, 0, 0, 0, 0) for c in CUES)
    head = b"SDBK" + struct.pack(
        "<HHHIIB" "HHHHBHHH" "IIIIIIIIII",
        0, 43, 0, 0, 0, 1,                           # tool ver, format 43, crc, time, platform
        len(CUES), 0, 0, len(CUES), 1, len(CUES), len(names), 0,  # simple/complex cues, banks, sounds
        cues_off, 0, names_off, 0, 0, 0, wb_names_off, 0, 0, sounds_off) + name64("Sound Bank")
    assert len(head) == header_len
    return head + name64(WAVE_BANK) + names + cues + sounds


def xwb():
    samples = int(RATE * SECONDS)
    data = bytes(samples * 2)  # 16-bit mono silence
    # Header: "WBND", version, header version, 5 segments (offset, length):
    # 0 bank data, 1 entry metadata, 2 seek tables, 3 entry names, 4 wave data.
    bank_off, bank_len = 52, 96
    meta_off, meta_len = bank_off + bank_len, 24
    data_off = meta_off + meta_len
    segments = [(bank_off, bank_len), (meta_off, meta_len), (0, 0), (0, 0), (data_off, len(data))]
    head = b"WBND" + struct.pack("<ii", 44, 44) + b"".join(struct.pack("<ii", *s) for s in segments)
    # Bank data: flags (0 = in-memory, not compact), entry count, name,
    # metadata entry size, entry name size, alignment, compact format, build time.
    bank = struct.pack("<ii", 0, 1) + name64(WAVE_BANK) + struct.pack("<iiiiQ", 24, 0, 1, 0, 0)
    # Mini wave format: codec 0 = PCM (bits 0-1), channels (2-4), rate (5-22),
    # block align (23-30), bit 31 set = 16-bit samples.
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)
    # Entry (24 bytes): flags+duration (samples << 4), format, play offset
    # (relative to segment 4), play length, loop start, loop length.
    meta = struct.pack("<IIiiii", samples << 4, fmt, 0, len(data), 0, 0)
    out = head + bank + meta
    assert len(out) == data_off
    return out + data


def main():
    if len(sys.argv) != 2:
        sys.exit("usage: make_xact.py OUTPUT_DIR")
    out = sys.argv[1]
    os.makedirs(out, exist_ok=True)
    for name, blob in [("AvatarFortressSound2.xgs", xgs()), ("Sound Bank.xsb", xsb()),
                       ("Wave Bank.xwb", xwb())]:
        with open(os.path.join(out, name), "wb") as f:
            f.write(blob)


if __name__ == "__main__":
    main()
