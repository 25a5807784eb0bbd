#!/bin/sh
# Starts the device stand-in behind a pty pair made by socat; prints the pty path the app opens.
# usage: stubs/Device/start.sh STATE_DIR [TCP_PORT [device options...]]
# The app opens the printed path with LD_PRELOAD=STATE_DIR/ptyshim.so (Mono's SerialPort on a pty);
# the Bluetooth stand-in reaches the TCP port (default 7000). Stop with
# kill $(cat STATE_DIR/device.pid) $(cat STATE_DIR/socat.pid)
set -e
here=$(cd "$(dirname "$0")" && pwd)
state=${1:?usage: start.sh STATE_DIR [TCP_PORT [device options...]]}
port=${2:-7000}
shift; [ $# -gt 0 ] && shift
exe=${DEVICE_EXE:-$here/bin/Debug/net48/Device.exe}
mkdir -p "$state"
state=$(cd "$state" && pwd)
gcc -shared -fPIC -O2 -o "$state/ptyshim.so" "$here/ptyshim.c" -ldl
socat pty,raw,echo=0,link="$state/tool" pty,raw,echo=0,link="$state/app" 2>"$state/socat.log" &
echo $! > "$state/socat.pid"
while [ ! -e "$state/tool" ] || [ ! -e "$state/app" ]; do sleep 0.1; done
mono "$exe" --state "$state" --pty "$state/tool" --tcp "$port" "$@" > "$state/device.log" 2>&1 &
echo $! > "$state/device.pid"
until grep -q ready "$state/device.log" 2>/dev/null; do sleep 0.1; done
echo "$state/app"
