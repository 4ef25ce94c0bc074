#!/usr/bin/env bash
# Stand-in for SQL Server: MariaDB from Debian's packages, run in its MSSQL SQL mode.
# It installs mariadb-server when it is missing, starts it on 127.0.0.1:3306 with its data
# outside the work tree, creates the database "backend" anew with a SCOPE_IDENTITY() function
# (LAST_INSERT_ID() under SQL Server's name) and loads db/schema.sql.
# Running it again with the server up only recreates the database.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$here/../.." && pwd)
data=/tmp/backend-mariadb
socket=$data/mysqld.sock
client=(mariadb --protocol=socket --socket="$socket" -uroot)

if ! command -v mariadbd >/dev/null; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mariadb-server
fi

if ! "${client[@]}" -e 'SELECT 1' >/dev/null 2>&1; then
    if [ ! -d "$data/mysql" ]; then
        mkdir -p "$data"
        mariadb-install-db --user=root --datadir="$data" --auth-root-authentication-method=socket >"$data/install.log" 2>&1
    fi
    nohup mariadbd --user=root --datadir="$data" --socket="$socket" --pid-file="$data/mysqld.pid" \
        --bind-address=127.0.0.1 --port=3306 \
        --sql-mode=MSSQL,NO_BACKSLASH_ESCAPES >"$data/server.log" 2>&1 &
    for _ in $(seq 60); do
        "${client[@]}" -e 'SELECT 1' >/dev/null 2>&1 && break
        sleep 1
    done
fi

"${client[@]}" <<SQL
SET GLOBAL sql_mode = 'MSSQL,NO_BACKSLASH_ESCAPES';
SET SESSION sql_mode = @@GLOBAL.sql_mode;
DROP DATABASE IF EXISTS backend;
CREATE DATABASE backend CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
GRANT ALL ON backend.* TO 'backend'@'127.0.0.1';
USE backend;
CREATE FUNCTION SCOPE_IDENTITY() RETURNS BIGINT RETURN LAST_INSERT_ID();
SOURCE $root/db/schema.sql;
SQL
echo "SQL Server stand-in (MariaDB) ready on 127.0.0.1:3306, database backend"
