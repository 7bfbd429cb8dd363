#!/usr/bin/env bash
# Builds the whole solution and, with "test", runs every test project.
#   ./build.sh          build Welletec.slnx
#   ./build.sh test     build, start a throwaway PostgreSQL 15 on 127.0.0.1 (unless WELLETEC_TEST_PG is set), run all tests
#   ./build.sh pg       only start the throwaway PostgreSQL and print its connection string (stop: ./build.sh pgstop)
#   ./build.sh mq       only start the throwaway RabbitMQ broker on 127.0.0.1 and print its address, and on stderr the address of
#                       its management HTTP API (rabbitmq_management, 127.0.0.1:$MQAPIPORT_TEST) (stop: ./build.sh mqstop)
set -euo pipefail
cd "$(dirname "$0")"
PGPORT_TEST=${PGPORT_TEST:-55432}
PGDIR=${PGDIR:-/tmp/welletec-pg}
MQPORT_TEST=${MQPORT_TEST:-55682}
MQDIR=${MQDIR:-/tmp/welletec-mq}
MQAPIPORT_TEST=${MQAPIPORT_TEST:-$((MQPORT_TEST + 2))}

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

mq_env() {
  export RABBITMQ_NODE_IP_ADDRESS=127.0.0.1 RABBITMQ_NODE_PORT=$MQPORT_TEST RABBITMQ_DIST_PORT=$((MQPORT_TEST + 1)) \
    RABBITMQ_NODENAME=welletec$MQPORT_TEST@localhost RABBITMQ_MNESIA_BASE=$MQDIR/mnesia RABBITMQ_LOG_BASE=$MQDIR/log \
    RABBITMQ_ENABLED_PLUGINS_FILE=$MQDIR/plugins RABBITMQ_CONFIG_FILE=$MQDIR/rabbitmq.conf ERL_EPMD_ADDRESS=127.0.0.1 HOME=$MQDIR \
    RABBITMQ_SERVER_ADDITIONAL_ERL_ARGS="-kernel inet_dist_use_interface {127,0,0,1}"
}
mq_start() {
  command -v rabbitmq-server >/dev/null || return 0
  rm -rf "$MQDIR"; mkdir -p "$MQDIR/mnesia" "$MQDIR/log"; echo "[rabbitmq_management]." > "$MQDIR/plugins"
  printf 'management.tcp.ip = 127.0.0.1\nmanagement.tcp.port = %s\n' "$MQAPIPORT_TEST" > "$MQDIR/rabbitmq.conf"
  if [ "$(id -u)" = 0 ]; then chown -R rabbitmq: "$MQDIR"; fi
  ( mq_env; setsid rabbitmq-server > "$MQDIR/server.log" 2>&1 & )
  for port in $MQPORT_TEST $MQAPIPORT_TEST; do
    for _ in $(seq 60); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 1; done
  done
  export WELLETEC_TEST_RABBITMQ="amqp://guest:guest@127.0.0.1:$MQPORT_TEST/" WELLETEC_TEST_RABBITMQ_API="http://127.0.0.1:$MQAPIPORT_TEST/"
}
mq_stop() {
  command -v rabbitmqctl >/dev/null || return 0
  ( mq_env; rabbitmqctl -n "$RABBITMQ_NODENAME" stop >/dev/null 2>&1 ) || true
}

case "${1:-build}" in
  build) dotnet build Welletec.slnx -nologo -v:q ;;
  pg) pg_start; echo "$WELLETEC_TEST_PG" ;;
  pgstop) pg_stop ;;
  mq) mq_start; echo "${WELLETEC_TEST_RABBITMQ:-}"; echo "management API: ${WELLETEC_TEST_RABBITMQ_API:-} (WELLETEC_TEST_RABBITMQ_API)" >&2 ;;
  mqstop) mq_stop ;;
  test)
    stops=()
    if [ -z "${WELLETEC_TEST_PG:-}" ]; then pg_start; stops+=(pg_stop); fi
    if [ -z "${WELLETEC_TEST_RABBITMQ:-}" ]; then mq_start; stops+=(mq_stop); fi
    trap 'for s in "${stops[@]}"; do $s; done' EXIT
    dotnet build Welletec.slnx -nologo -v:q
    log=$(mktemp); rc=0
    dotnet test Welletec.slnx --no-build -nologo -v:q -m:1 --logger "console;verbosity=minimal" 2>&1 | tee "$log" || rc=$?
    awk '/(Passed|Failed)! +- +Failed: +[0-9]+, Passed: +[0-9]+/ { gsub(",", ""); f += $4; p += $6; s += $8 }
         END { printf "tests: %d passed, %d failed, %d skipped\n", p, f, s }' "$log"
    rm -f "$log"; exit $rc
    ;;
  *) echo "usage: $0 [build|test|pg|pgstop]" >&2; exit 2 ;;
esac
