#!/bin/bash
# Sets up the local PostgreSQL store named by the default connection string: installs PostgreSQL
# from Debian's packages if it is missing, starts it, makes the login and database "trust" and
# applies src/schema.sql. Run as root; safe to run again.
set -e
cd "$(dirname "$0")"
if ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
version=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$version main" || pg_createcluster "$version" main
if ! pg_isready -q; then
    # A server that was killed can stay behind as a zombie process whose lock files still name it.
    datadir=$(pg_lsclusters -h | awk -v v="$version" '$1 == v && $2 == "main" { print $6 }')
    rm -f "$datadir/postmaster.pid" /var/run/postgresql/.s.PGSQL.*.lock
    pg_ctlcluster "$version" main start
fi
sql() { runuser -u postgres -- psql -tAc "$1"; }
sql "SELECT 1 FROM pg_roles WHERE rolname = 'trust'" | grep -q 1 || sql "CREATE ROLE trust LOGIN PASSWORD 'trust'"
sql "SELECT 1 FROM pg_database WHERE datname = 'trust'" | grep -q 1 || sql "CREATE DATABASE trust OWNER trust"
PGPASSWORD=trust PGOPTIONS="-c client_min_messages=warning" psql -q -v ON_ERROR_STOP=1 -h localhost -U trust -d trust -f src/schema.sql
