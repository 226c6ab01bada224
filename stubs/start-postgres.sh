#!/usr/bin/env bash
# Starts the local PostgreSQL that stands in for the Oracle server (installing it when missing) and
# creates the role and database named by the connection strings. Running it twice does no harm.
set -e
if ! command -v pg_ctlcluster >/dev/null; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
pg_ctlcluster 15 main start 2>/dev/null || pg_ctlcluster 15 main status >/dev/null
cd /
su postgres -c "psql -qtAc \"SELECT 1 FROM pg_roles WHERE rolname = 'datatransfer'\"" | grep -q 1 ||
    su postgres -c "psql -qc \"CREATE ROLE datatransfer LOGIN PASSWORD 'datatransfer'\""
su postgres -c "psql -qtAc \"SELECT 1 FROM pg_database WHERE datname = 'datatransfer'\"" | grep -q 1 ||
    su postgres -c "createdb -O datatransfer datatransfer"
