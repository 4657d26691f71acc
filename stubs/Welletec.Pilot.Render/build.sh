#!/usr/bin/env bash
# Builds the always-refusing stand-in of the native licence layer (license_refuse.c) into the given
# output folder as libWelletec.Pilot.Render.so.
set -euo pipefail
out="${1:?usage: build.sh <output folder>}"
mkdir -p "$out"
gcc -shared -fPIC -O2 -o "$out/libWelletec.Pilot.Render.so" "$(dirname "$0")/license_refuse.c"
