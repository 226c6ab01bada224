#!/usr/bin/env bash
# Serves SampleService.asmx on http://127.0.0.1:8080/ (build it first with dotnet build):
# fastcgi-mono-server4 behind nginx, both on 127.0.0.1. Ctrl+C or SIGTERM stops both.
set -eu
FASTCGI_PORT=9000 # the same as fastcgi_pass in nginx.conf
site="$(cd "$(dirname "$0")" && pwd)"
trap 'kill $(jobs -p) 2>/dev/null' EXIT
trap exit INT TERM
fastcgi-mono-server4 --applications=/:"$site" --socket=tcp:127.0.0.1:$FASTCGI_PORT &
nginx -p "$site" -c nginx.conf -g 'daemon off;' &
wait
