#!/usr/bin/env bash
# ./run.sh test     installs what is missing, starts MariaDB and the SQL Server stand-in, builds and runs the tests
# ./run.sh example  the same services, then builds and runs the README's example
# Everything started here is stopped by PID on exit.
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v mariadbd >/dev/null || need="$need mariadb-server"
if [ -n "$need" ]; then
  apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need
fi

run=/tmp/enterprise-run
pids=()
stop() { for p in "${pids[@]}"; do kill "$p" 2>/dev/null || true; wait "$p" 2>/dev/null || true; done; }
trap stop EXIT
rm -rf "$run" && mkdir -p "$run/data"

# MariaDB on loopback, with a data folder of its own
mariadb-install-db --no-defaults --datadir="$run/data" --user=root --auth-root-authentication-method=normal --skip-test-db >"$run/install.log" 2>&1
mariadbd --no-defaults --datadir="$run/data" --user=root --bind-address=127.0.0.1 --port=3307 \
  --socket="$run/mysql.sock" --pid-file="$run/mysql.pid" --lower_case_table_names=1 \
  --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci --log-error="$run/mariadb.err" &
pids+=($!)
for i in $(seq 60); do mariadb-admin --socket="$run/mysql.sock" -uroot ping >/dev/null 2>&1 && break; sleep 0.5; done
sql() { mariadb --socket="$run/mysql.sock" -uroot --default-character-set=utf8mb4 "$@"; }
sql -e "CREATE USER 'sa'@'127.0.0.1' IDENTIFIED BY 'Enterprise1'; GRANT ALL ON *.* TO 'sa'@'127.0.0.1';"
# db/<catalog>/*.sql: one database per catalog the connection strings name
for dir in db/*/; do
  cat=$(basename "$dir")
  sql -e "CREATE DATABASE \`$cat\`"
  for f in "$dir"*.sql; do [ -e "$f" ] && sql --database="$cat" < "$f"; done
done
for f in stubs/SqlServer/*.sql; do [ -e "$f" ] && sql < "$f"; done

# the SQL Server stand-in on 127.0.0.1:1433, handing statements on to MariaDB on port 3307
dotnet build stubs/SqlServer -c Release -o "$run/sqlserver" -nologo -v q
dotnet "$run/sqlserver/SqlServer.dll" 1433 3307 >"$run/sqlserver.log" 2>&1 &
pids+=($!)
for i in $(seq 60); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break; sleep 0.5; done

case "${1:-test}" in
  test) dotnet test tests/Enterprise.Tests ;;
  example) dotnet build example -nologo -v q -o "$run/example" && mono "$run/example/Example.exe" ;;
esac
