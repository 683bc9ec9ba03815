#!/usr/bin/env bash
# Starts the CDN stand-in (server.js) in the background on 127.0.0.1:8443: installs its npm
# packages and makes its self-signed certificate when missing.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
port="${CDN_PORT:-8443}"
cd "$here"
[ -d node_modules ] || npm ci --no-audit --no-fund --silent
[ -f cdn.crt ] || openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj "/CN=esm.sh" \
    -addext "subjectAltName=DNS:esm.sh,DNS:cdn.jsdelivr.net" -keyout cdn.key -out cdn.crt 2>/dev/null
CDN_PORT=$port nohup node server.js >"${TMPDIR:-/tmp}/cdn-standin.log" 2>&1 &
for _ in $(seq 40); do
    (echo >/dev/tcp/127.0.0.1/"$port") 2>/dev/null && { echo "CDN stand-in on https://127.0.0.1:$port"; exit 0; }
    sleep 0.25
done
echo "the CDN stand-in did not start; see ${TMPDIR:-/tmp}/cdn-standin.log" >&2
exit 1
