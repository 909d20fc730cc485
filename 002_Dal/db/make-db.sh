#!/usr/bin/env bash
# Makes a fresh PRINTERY.FDB from schema.sql in the given folder (default: this one) with Firebird's
# isql (Debian: firebird3.0-utils), and on Linux links fbembed.dll there to Firebird's client library,
# which BaseDal loads as the embedded engine.
set -euo pipefail
dir=$(cd "${1:-$(dirname "$0")}" && pwd)
rm -f "$dir/PRINTERY.FDB"
echo "CREATE DATABASE '$dir/PRINTERY.FDB' USER 'SYSDBA' PASSWORD 'masterkey' DEFAULT CHARACTER SET UTF8;" | isql-fb -q
isql-fb -q -b -ch UTF8 -user SYSDBA -password masterkey -i "$(dirname "$0")/schema.sql" "$dir/PRINTERY.FDB"
lib=$(ls /usr/lib/*/libfbclient.so.2 2>/dev/null | head -1)
[ -n "$lib" ] && ln -sf "$lib" "$dir/fbembed.dll"
exit 0
