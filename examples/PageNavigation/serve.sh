#!/usr/bin/env bash
# Serves this example at http://127.0.0.1:8091/Default.aspx (Ctrl+C stops it).
# Debian 12's xsp4 does not start on its Mono 6.8 (it needs TLS types Mono.Security no longer has),
# so the page runs on Mono's ASP.NET FastCGI server (mono-fastcgi-server4) behind nginx.
set -e
cd "$(dirname "$0")"
mkdir -p bin && cp ../../008_TorravioCommon/bin/Debug/net48/Torravio.Common.dll bin/
sed "s#@ROOT@#$PWD#" nginx.conf > /tmp/pagenavigation-nginx.conf
fastcgi-mono-server4 --applications=/:"$PWD" --socket=tcp:127.0.0.1:9091 &
trap 'kill $!' EXIT
nginx -c /tmp/pagenavigation-nginx.conf
