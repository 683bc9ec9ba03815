#!/usr/bin/env bash
# Starts the SQL Server stand-in: PostgreSQL (from Debian's packages, installed when missing) with
# the database recreated from schema.sql (and seed.sql when called with --seed), then the TDS
# listener (this folder's program) in the background on 127.0.0.1:14330.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
db=wintap
port="${SQLSERVER_STANDIN_PORT:-14330}"
as_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else sudo -u postgres "$@"; fi; }
sudo_cmd=""; [ "$(id -u)" = 0 ] || sudo_cmd=sudo

if ! compgen -G "/usr/lib/postgresql/*/bin/postgres" >/dev/null; then
    $sudo_cmd apt-get update -q && DEBIAN_FRONTEND=noninteractive $sudo_cmd apt-get install -y -q postgresql
fi
if [ -z "$(pg_lsclusters -h)" ]; then
    as_postgres pg_createcluster "$(ls /usr/lib/postgresql | sort -n | tail -1)" main
fi
read -r version cluster _ <<<"$(pg_lsclusters -h | head -1)"
# As root, so that the socket folder under /run is made again after a reboot.
$sudo_cmd pg_ctlcluster "$version" "$cluster" start &>/dev/null || true
for _ in $(seq 120); do as_postgres pg_isready -q && break; sleep 0.5; done
as_postgres pg_isready -q || { echo "PostgreSQL $version/$cluster did not start" >&2; exit 1; }

export PGOPTIONS='-c client_min_messages=warning'
as_postgres psql -q -v ON_ERROR_STOP=1 <<SQL
SELECT 'CREATE ROLE $db LOGIN PASSWORD ''$db''' WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = '$db') \gexec
DROP DATABASE IF EXISTS $db WITH (FORCE);
CREATE DATABASE $db OWNER $db ENCODING 'UTF8' TEMPLATE template0;
SQL
files=(-f "$here/compat.sql" -f "$here/schema.sql")
[ "${1:-}" = "--seed" ] && files+=(-f "$here/seed.sql")
PGPASSWORD=$db psql -q -h 127.0.0.1 -U $db -d $db -v ON_ERROR_STOP=1 "${files[@]}" >/dev/null

# The listener: rebuilt, and restarted when one is already running.
pid_file="${TMPDIR:-/tmp}/sqlserver-standin.pid"
[ -f "$pid_file" ] && kill "$(cat "$pid_file")" 2>/dev/null && sleep 0.5 || true
dotnet build -c Release -v q --nologo "$here/SqlServerStandIn.csproj" >/dev/null
SQLSERVER_STANDIN_PORT=$port nohup dotnet "$here/bin/Release/net10.0/SqlServerStandIn.dll" \
    >"${TMPDIR:-/tmp}/sqlserver-standin.log" 2>&1 &
echo $! >"$pid_file"
for _ in $(seq 120); do
    (echo >/dev/tcp/127.0.0.1/"$port") 2>/dev/null && { echo "SQL Server stand-in on 127.0.0.1:$port"; exit 0; }
    sleep 0.5
done
echo "the stand-in did not start; see ${TMPDIR:-/tmp}/sqlserver-standin.log" >&2
exit 1
