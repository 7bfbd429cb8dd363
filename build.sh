#!/usr/bin/env bash
# Builds the whole solution and, with "test", runs every test project.
#   ./build.sh          build Welletec.slnx
#   ./build.sh test     build, start a throwaway PostgreSQL 15 on 127.0.0.1 (unless WELLETEC_TEST_PG is set), run all tests
#   ./build.sh pg       only start the throwaway PostgreSQL and print its connection string (stop: ./build.sh pgstop)
set -euo pipefail
cd "$(dirname "$0")"
PGPORT_TEST=${PGPORT_TEST:-55432}
PGDIR=${PGDIR:-/tmp/welletec-pg}

pg_start() {
  local bin; bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n1)
  rm -rf "$PGDIR"; mkdir -p "$PGDIR"
  local run=(); if [ "$(id -u)" = 0 ]; then chown postgres "$PGDIR"; run=(runuser -u postgres --); fi
  "${run[@]}" "$bin/initdb" -D "$PGDIR/data" -U postgres -A trust -E UTF8 --locale=C.UTF-8 >/dev/null
  "${run[@]}" "$bin/pg_ctl" -D "$PGDIR/data" -l "$PGDIR/log" -w \
     -o "-c listen_addresses=127.0.0.1 -c port=$PGPORT_TEST -c unix_socket_directories=$PGDIR -c max_connections=300 -c fsync=off" start >/dev/null
  export WELLETEC_TEST_PG="Host=127.0.0.1;Port=$PGPORT_TEST;Username=postgres;Password=postgres"
}
pg_stop() {
  local bin; bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n1)
  local run=(); if [ "$(id -u)" = 0 ]; then run=(runuser -u postgres --); fi
  [ -d "$PGDIR/data" ] && "${run[@]}" "$bin/pg_ctl" -D "$PGDIR/data" -m fast stop >/dev/null 2>&1 || true
}

case "${1:-build}" in
  build) dotnet build Welletec.slnx -nologo -v:q ;;
  pg) pg_start; echo "$WELLETEC_TEST_PG" ;;
  pgstop) pg_stop ;;
  test)
    if [ -z "${WELLETEC_TEST_PG:-}" ]; then pg_start; trap pg_stop EXIT; fi
    dotnet build Welletec.slnx -nologo -v:q
    log=$(mktemp); rc=0
    dotnet test Welletec.slnx --no-build -nologo -v:q -m:1 --logger "console;verbosity=minimal" 2>&1 | tee "$log" || rc=$?
    awk '/(Passed|Failed)! +- +Failed: +[0-9]+, Passed: +[0-9]+/ { gsub(",", ""); f += $4; p += $6; s += $8 }
         END { printf "tests: %d passed, %d failed, %d skipped\n", p, f, s }' "$log"
    rm -f "$log"; exit $rc
    ;;
  *) echo "usage: $0 [build|test|pg|pgstop]" >&2; exit 2 ;;
esac
