#!/usr/bin/env bash
# Stops the web host started by ./start.sh (MariaDB keeps running).
run=/tmp/backend-run-${PORT:-8080}
[ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null
[ -f "$run/mono.pid" ] && kill "$(cat "$run/mono.pid")" 2>/dev/null
rm -f "$run/nginx.pid" "$run/mono.pid"
exit 0
