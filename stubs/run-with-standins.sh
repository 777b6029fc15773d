#!/usr/bin/env bash
# Starts the stand-ins for the EUCC board (eucc_board.py) and the firmware server (Python's own
# http.server serving firmware/), runs the given command with the pty preload library
# (ptyioctl.c) in LD_PRELOAD and the board's port in EUCC_PORT, then stops the stand-ins.
set -e
here=$(cd "$(dirname "$0")" && pwd)
lib=$here/ptyioctl.so
[ "$lib" -nt "$here/ptyioctl.c" ] || gcc -shared -fPIC -O2 -o "$lib" "$here/ptyioctl.c" -ldl
url=$(grep -o 'http://127\.0\.0\.1:[0-9]*' "$here/../src/TORRIVAN/Properties/Settings.settings")
export EUCC_PORT=${EUCC_PORT:-/dev/ttyUSB42}

python3 -m http.server "${url##*:}" --bind 127.0.0.1 --directory "$here/firmware" >/dev/null 2>&1 &
server=$!
python3 "$here/eucc_board.py" "$EUCC_PORT" &
board=$!
trap 'kill $server $board 2>/dev/null; rm -f "$EUCC_PORT"' EXIT
for _ in $(seq 50); do
    [ -e "$EUCC_PORT" ] && python3 -c "import urllib.request; urllib.request.urlopen('$url/firmware.txt')" 2>/dev/null && break
    sleep 0.1
done
LD_PRELOAD=$lib "$@"
