#!/usr/bin/env bash
# Stand-in for the platform's data and meta database servers: a private MariaDB on 127.0.0.1 in a
# temporary folder, with the schema from src/FilterSchema.sql. It exports FILTER_DATA_DB and
# FILTER_META_DB (connection strings for VoucherSrv), runs the command given, stops the server and
# exits with the command's status.  Usage: stubs/db.sh CMD [ARG...]
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)

if ! command -v mariadbd >/dev/null 2>&1; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -qq >/dev/null
    apt-get install -y -qq mariadb-server >/dev/null
fi

dir=$(mktemp -d)
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
sql() { mariadb --no-defaults --socket="$dir/sock" -uroot "$@"; }
stop() {
    mariadb-admin --no-defaults --socket="$dir/sock" -uroot shutdown >/dev/null 2>&1 || true
    wait 2>/dev/null || true
    rm -rf "$dir"
}
trap stop EXIT

mariadb-install-db --no-defaults --user=root --datadir="$dir/data" --skip-test-db >"$dir/install.log" 2>&1
mariadbd --no-defaults --user=root --datadir="$dir/data" --socket="$dir/sock" --pid-file="$dir/pid" \
    --port="$port" --bind-address=127.0.0.1 --skip-name-resolve --lower-case-table-names=1 \
    --log-error="$dir/error.log" 2>>"$dir/error.log" &
for _ in $(seq 1 120); do
    mariadb-admin --no-defaults --socket="$dir/sock" -uroot ping >/dev/null 2>&1 && break
    sleep 0.5
done

sql < "$here/../src/FilterSchema.sql"
sql -e "CREATE USER 'filter'@'127.0.0.1' IDENTIFIED BY 'filter'; GRANT ALL ON filter_data.* TO 'filter'@'127.0.0.1'; GRANT ALL ON filter_meta.* TO 'filter'@'127.0.0.1';"

export FILTER_DATA_DB="Server=127.0.0.1;Port=$port;User ID=filter;Password=filter;Database=filter_data"
export FILTER_META_DB="Server=127.0.0.1;Port=$port;User ID=filter;Password=filter;Database=filter_meta"

set +e
"$@"
status=$?
exit $status
