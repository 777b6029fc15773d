#!/usr/bin/env python3
"""Stand-in for the EUCC board: a pseudo-terminal that behaves like the unit behind its USB serial port.

It answers as an STK500v1 bootloader while the port is set to the bootloader's baud rate, keeps
32 KiB of flash, and otherwise sends the running firmware's $DATA line every 500 ms, carrying the
version text that stands at flash address 0.
"""
import argparse
import os
import pty
import select
import termios
import time
import tty

INSYNC, OK, EOP = b'\x14', b'\x10', 0x20

parser = argparse.ArgumentParser(description=__doc__)
parser.add_argument('link', help='name under /dev to link the port to, e.g. /dev/ttyUSB42')
parser.add_argument('--signature', default='1E-95-0F')
parser.add_argument('--baud', type=int, default=57600, help='bootloader baud rate')
parser.add_argument('--version', default='1.0', help='firmware version at start')
parser.add_argument('--travel', default='0')
args = parser.parse_args()

master, slave = pty.openpty()
tty.setraw(slave)
os.set_blocking(master, False)
if os.path.lexists(args.link):
    os.remove(args.link)
os.symlink(os.ttyname(slave), args.link)

signature = bytes.fromhex(args.signature.replace('-', ''))
bootloader_speed = getattr(termios, 'B%d' % args.baud)
flash = bytearray(b'\xff' * 32768)
flash[:len(args.version) + 1] = args.version.encode() + b'\0'
address = 0


def send(data):
    """Never blocks: what does not fit is dropped."""
    try:
        os.write(master, data)
    except BlockingIOError:
        pass


def command(buffer):
    """Answers the first complete command in buffer and returns how many bytes it took, 0 if incomplete."""
    global address
    need = {0x55: 4, 0x74: 5, 0x64: 5 + (buffer[1] << 8 | buffer[2] if len(buffer) > 2 else 0)}.get(buffer[0])
    if need is None:
        need = buffer.find(bytes([EOP])) + 1
    if need == 0 or len(buffer) < need:
        return 0
    op = buffer[0]
    if op == 0x75:
        send(INSYNC + signature + OK)
    elif op == 0x55:
        address = (buffer[1] | buffer[2] << 8) * 2
        send(INSYNC + OK)
    elif op == 0x64:
        size = need - 5
        flash[address:address + size] = buffer[4:4 + size]
        send(INSYNC + OK)
    elif op == 0x74:
        size = buffer[1] << 8 | buffer[2]
        send(INSYNC + bytes(flash[address:address + size]) + OK)
    else:  # GET_SYNC, ENTER_PROGMODE, LEAVE_PROGMODE and anything else
        send(INSYNC + OK)
    return need


buffer = b''
last_bootloader = 0.0
next_line = time.monotonic()
while True:
    if select.select([master], [], [], 0.05)[0]:
        data = os.read(master, 4096)
        # A real board only understands its bootloader at the bootloader's baud rate.
        if termios.tcgetattr(slave)[4] == bootloader_speed:
            buffer += data
            last_bootloader = time.monotonic()
            while buffer:
                taken = command(buffer)
                if not taken:
                    break
                buffer = buffer[taken:]
    now = time.monotonic()
    if now - last_bootloader > 1.0 and now >= next_line:
        buffer = b''
        version = bytes(flash).split(b'\0')[0].split(b'\xff')[0].decode('ascii', 'replace')
        send(('$DATA,0,0,0,0,0,%s,0,%s\n' % (args.travel, version)).encode())
        next_line = now + 0.5
