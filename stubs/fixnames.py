#!/usr/bin/env python3
"""Writes '@' over every '!' in the dynamic string table of the engine stand-in, whose export
names the linker can't take with '@', and rebuilds the SysV .hash table for the new names."""
import struct, sys

path = sys.argv[1]
elf = bytearray(open(path, 'rb').read())
shoff, = struct.unpack_from('<Q', elf, 0x28)
shentsize, shnum = struct.unpack_from('<HH', elf, 0x3a)
sections = [struct.unpack_from('<IIQQQQIIQQ', elf, shoff + i * shentsize) for i in range(shnum)]
dynsym = next(s for s in sections if s[1] == 11)
hashtab = next(s for s in sections if s[1] == 5)
dynstr = sections[dynsym[6]]
start, end = dynstr[4], dynstr[4] + dynstr[5]
elf[start:end] = elf[start:end].replace(b'!', b'@')


def elf_hash(name):
	h = 0
	for c in name:
		h = ((h << 4) + c) & 0xffffffff
		h = (h ^ (h >> 24 & 0xf0)) & ~(h & 0xf0000000)
	return h


nbucket, nchain = struct.unpack_from('<II', elf, hashtab[4])
bucket = [0] * nbucket
chain = [0] * nchain
for i in range(1, nchain):
	name_at = start + struct.unpack_from('<I', elf, dynsym[4] + i * dynsym[9])[0]
	h = elf_hash(elf[name_at:elf.index(b'\0', name_at)]) % nbucket
	chain[i] = bucket[h]
	bucket[h] = i
struct.pack_into(f'<II{nbucket}I{nchain}I', elf, hashtab[4], nbucket, nchain, *bucket, *chain)
open(path, 'wb').write(elf)
