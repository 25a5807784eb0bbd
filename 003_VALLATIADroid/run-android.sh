#!/bin/sh
# Runs the Android app in the host of the Android stand-in against the web-service stand-in; with --device, the tool
# stand-in too, behind a pty (attach it with the command printed). Commands come from standard input (stubs/Android/Host.cs):
# show, type ID TEXT, click ID [N], check ID, select ID INDEX|TEXT, ime ID, back, menu [ITEM], dialog positive|negative,
# usb attach|detach NAME [VENDOR PRODUCT], wait MS, quit. Build first: dotnet build VALLATIA.sln
# usage: 003_VALLATIADroid/run-android.sh [--device [TOOL OPTIONS]], e.g. --device --serial 88500000002 --version 10.2
# (the tool stand-in's options, stubs/Device/Device.cs)
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
state=$(mktemp -d)
mono "$root/stubs/Server/bin/Debug/net48/Server.exe" --port 0 --data "$root/stubs/Server/seed.json" > "$state/server.log" 2>&1 &
echo $! > "$state/server.pid"
trap 'kill $(cat "$state"/*.pid "$state"/device/*.pid 2>/dev/null) 2>/dev/null; rm -rf "$state"' EXIT
until grep -q "listening on" "$state/server.log"; do sleep 0.1; done
VALLATIA_SERVER_URI=$(sed -n 's|listening on \(.*\)/$|\1|p' "$state/server.log")
export VALLATIA_SERVER_URI
if [ "$1" = "--device" ]; then
  shift
  "$root/stubs/Device/start.sh" "$state/device" 7000 "$@" > "$state/pty"
  pty=$(cat "$state/pty")
  export LD_PRELOAD="$state/device/ptyshim.so"
  echo "tool stand-in: usb attach $pty 65535 2" >&2
fi
mono "$root/stubs/Android/Host/bin/Debug/net48/AndroidHost.exe" "$root/003_VALLATIADroid/bin/Debug/net48/VALLATIA.Droid.dll"
