#!/usr/bin/env bash
# Stand-in for the SQL Server / Oracle database the library targets: a local PostgreSQL
# (Debian's package) that the tests and the example site reach through Npgsql.
# Starts the cluster if it is down, creates the role and database that the config files
# point at, and loads the library's schema. SQL Server and Oracle convert text values for
# numeric and date columns; implicit casts from text do it here, created when missing on
# every run, so a database left from an earlier run gets them too.
set -euo pipefail
cd "$(dirname "$0")/.."
DB=velvetro
psql_admin() { su postgres -c "psql -v ON_ERROR_STOP=1 -qtA $*"; }

if ! pg_lsclusters -h | grep -q online; then
    cluster=$(pg_lsclusters -h | head -n 1)
    pg_ctlcluster $(echo "$cluster" | cut -d' ' -f1) $(echo "$cluster" | cut -d' ' -f2) start
fi

if [ -z "$(psql_admin "-c \"select 1 from pg_roles where rolname='$DB'\"")" ]; then
    psql_admin "-c \"create role $DB login password '$DB'\""
fi
if [ -z "$(psql_admin "-c \"select 1 from pg_database where datname='$DB'\"")" ]; then
    psql_admin "-c \"create database $DB owner $DB\""
    PGPASSWORD=$DB psql -h localhost -U $DB -d $DB -v ON_ERROR_STOP=1 -q -f Velvetro.DataAccess.Common/schema.sql
fi
for type in integer numeric date timestamp; do
    if [ -z "$(psql_admin "-d $DB -c \"select 1 from pg_cast where castsource='text'::regtype and casttarget='$type'::regtype\"")" ]; then
        psql_admin "-d $DB -c \"create cast (text as $type) with inout as implicit\""
    fi
done
echo "PostgreSQL ready: database $DB on localhost:5432"
