#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb, PostgreSQL), starts PostgreSQL with the role and database
# that the tests' App.config names, starts Xvfb for the message boxes, then builds and runs the
# tests, or the command given instead (the example: ./test.sh examples/Export/run.sh ...). The Xvfb
# that it starts is stopped when it ends.
set -euo pipefail
cd "$(dirname "$0")"

missing=()
command -v mono >/dev/null || missing+=(mono-complete)
command -v Xvfb >/dev/null || missing+=(xvfb)
command -v pg_ctlcluster >/dev/null || missing+=(postgresql)
if [ ${#missing[@]} -gt 0 ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y "${missing[@]}"
fi

pg_lsclusters -h | while read -r version cluster _ status _; do
  [ "$status" = online ] || pg_ctlcluster "$version" "$cluster" start
done
setting() { sed -n "s/.*key=\"$1\" value=\"\([^\"]*\)\".*/\1/p" tests/DTSInterface.Tests/App.config; }
user=$(setting pSQLUserName) password=$(setting pSQLUserPassword) db=$(setting pSQLDBName)
su postgres -c "psql -q -v ON_ERROR_STOP=1 -v user='$user' -v password='$password' -v db='$db'" <<'SQL'
SELECT format('CREATE ROLE %I LOGIN PASSWORD %L', :'user', :'password') WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = :'user') \gexec
SELECT format('CREATE DATABASE %I OWNER %I', :'db', :'user') WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = :'db') \gexec
SQL
export PGHOST=localhost PGUSER="$user" PGPASSWORD="$password" PGDATABASE="$db"

display=99
while [ -e "/tmp/.X$display-lock" ]; do display=$((display + 1)); done
Xvfb ":$display" -nolisten tcp >/dev/null 2>&1 &
xvfb=$!
trap 'kill $xvfb 2>/dev/null || true' EXIT
for _ in $(seq 100); do [ -e "/tmp/.X11-unix/X$display" ] && break; sleep 0.1; done
export DISPLAY=":$display"

export MSBUILDDISABLENODEREUSE=1 DOTNET_CLI_USE_MSBUILD_SERVER=0
if [ $# -gt 0 ]; then
  "$@"
else
  dotnet test tests/DTSInterface.Tests -p:UseSharedCompilation=false
fi
