#!/usr/bin/env bash
# Runs the example after test.sh's setup: ./test.sh examples/Export/run.sh <class> <table> <query>.
# Loads hq.sql into the server, makes the local file beside Export.exe from db/pos.sql when it is
# missing, runs the export under Mono, then prints the local table's rows.
set -euo pipefail
cd "$(dirname "$0")/../.."
command -v sqlite3 >/dev/null || { apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y sqlite3; }
psql -q -v ON_ERROR_STOP=1 -f examples/Export/hq.sql
dotnet build examples/Export -nologo -v q -clp:"ErrorsOnly;NoSummary" -p:UseSharedCompilation=false
out=examples/Export/bin/Debug/net48
local="$out/DB/$(sed -n 's/.*key="pAccessDBName1" value="\([^"]*\)".*/\1/p' "$out/Export.exe.config")"
[ -e "$local" ] || { mkdir -p "$out/DB"; sqlite3 "$local" < db/pos.sql; }
mono "$out/Export.exe" "$@"
sqlite3 -header -column "$local" "SELECT * FROM \"$2\""
