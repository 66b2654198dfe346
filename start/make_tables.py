#!/usr/bin/env python3
"""Write start/AssetBundles/TableDatabase.assetbundle/<Table>.bytes from start/tables/<Table>.tsv.

The bytes are what Peldevio.GenericTable<T>.Load (src/Peldevio/TableEntry.cs) and each entry
class's OnVerifyHeader / OnDeserialize (src/EntityLibrary) read, all little-endian:
  header  for each column: string name, string type tag
  count   int32 number of rows
  rows    for each row, each column's value in column order
A string is a uint16 byte length followed by that many UTF-8 bytes.
Widths by type tag: NUM and UINT uint32, USHORT uint16, FLOAT float32, BOOL one byte, STRING string.

TSV layout: line 1 holds the columns as Name:TYPE, tab-separated, in the order the entry class
checks them; every further line is one row, tab-separated values in the same order. BOOL is
written 0 or 1; a STRING may be empty; no value may hold a tab or a line break.
All 22 tables are plain column lists (Parameter too: one wide row, key Index 1), so each TSV
maps 1:1 to the bytes. The first column is the row key; a repeated key is refused here, since
GenericTable.Load stops at it.
"""
import pathlib
import struct
import sys

HERE = pathlib.Path(__file__).resolve().parent
SRC = HERE / "tables"
OUT = HERE / "AssetBundles" / "TableDatabase.assetbundle"


def string(text):
    data = text.encode("utf-8")
    return struct.pack("<H", len(data)) + data


PACK = {
    "NUM": lambda v: struct.pack("<I", int(v)),
    "UINT": lambda v: struct.pack("<I", int(v)),
    "USHORT": lambda v: struct.pack("<H", int(v)),
    "FLOAT": lambda v: struct.pack("<f", float(v)),
    "BOOL": lambda v: struct.pack("<B", {"0": 0, "1": 1}[v]),
    "STRING": string,
}


def build(tsv):
    lines = tsv.read_text(encoding="utf-8").split("\n")
    lines = [line.rstrip("\r") for line in lines]
    while lines and lines[-1] == "":
        lines.pop()
    columns = [field.rsplit(":", 1) for field in lines[0].split("\t")]
    out = b"".join(string(name) + string(kind) for name, kind in columns)
    rows = [line.split("\t") for line in lines[1:]]
    out += struct.pack("<i", len(rows))
    keys = set()
    for number, row in enumerate(rows, 2):
        if len(row) != len(columns):
            sys.exit(f"{tsv.name}:{number}: {len(row)} values for {len(columns)} columns")
        if int(row[0]) in keys:
            sys.exit(f"{tsv.name}:{number}: repeated key {row[0]}")
        keys.add(int(row[0]))
        out += b"".join(PACK[kind](value) for (_, kind), value in zip(columns, row))
    return out, len(rows)


def main():
    OUT.mkdir(parents=True, exist_ok=True)
    for tsv in sorted(SRC.glob("*.tsv")):
        data, count = build(tsv)
        (OUT / (tsv.stem + ".bytes")).write_bytes(data)
        print(f"{tsv.stem}: {count} rows")


if __name__ == "__main__":
    main()
