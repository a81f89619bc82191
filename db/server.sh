#!/usr/bin/env bash
# The private MariaDB server of RemoteTech: its own data folder, 127.0.0.1 and a port of ours,
# sql_mode=MSSQL, lower_case_table_names=1, case-insensitive collation.
#   db/server.sh start   starts it; a new data folder gets the databases from db/[0-9]*.sql
#   db/server.sh stop    stops it
#   db/server.sh reset   stops it, drops the data folder and starts it anew
# RT_DB_PORT (default 3307) and RT_DB_DIR (default .run/mariadb) choose the port and the folder;
# RT_SMTP_PORT (default 2525) is the local SMTP server's port that the demo company sends to.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
port="${RT_DB_PORT:-3307}"
dir="${RT_DB_DIR:-$root/.run/mariadb}"
sock="$dir/mysqld.sock"

client() { mariadb --no-defaults -uroot --socket="$sock" "$@"; }

stop() {
    if [ -f "$dir/mysqld.pid" ]; then
        kill "$(cat "$dir/mysqld.pid")" 2>/dev/null || true
        for _ in $(seq 50); do [ -f "$dir/mysqld.pid" ] || break; sleep 0.2; done
    fi
}

start() {
    if client -e "SELECT 1" >/dev/null 2>&1; then return; fi
    local fresh=0
    if [ ! -d "$dir/data/mysql" ]; then
        mkdir -p "$dir/data"
        mariadb-install-db --no-defaults --datadir="$dir/data" --user=root --skip-test-db \
            --auth-root-authentication-method=socket --lower-case-table-names=1 >"$dir/install.log" 2>&1
        fresh=1
    fi
    mariadbd --no-defaults --user=root --datadir="$dir/data" --socket="$sock" --port="$port" \
        --bind-address=127.0.0.1 --pid-file="$dir/mysqld.pid" --log-error="$dir/error.log" \
        --sql-mode=MSSQL --lower-case-table-names=1 \
        --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci >/dev/null 2>&1 &
    for _ in $(seq 100); do client -e "SELECT 1" >/dev/null 2>&1 && break; sleep 0.2; done
    client -e "SELECT 1" >/dev/null
    if [ $fresh = 1 ]; then
        # the demo company's attachments folder (DBFileSettings in db/14-demo.sql)
        mkdir -p /tmp/remotetech-attachments
        for f in "$root"/db/[0-9]*.sql; do
            [ -e "$f" ] || continue
            client < "$f" || { echo "db/server.sh: $f failed" >&2; exit 1; }
        done
        client rt_demo -e "UPDATE RTCoOptions SET Value = '${RT_SMTP_PORT:-2525}' WHERE Name = 'SmtpPort'"
    fi
}

case "${1:-start}" in
    start) start ;;
    stop) stop ;;
    reset) stop; rm -rf "$dir"; start ;;
    *) echo "usage: $0 start|stop|reset" >&2; exit 2 ;;
esac
