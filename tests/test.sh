#!/usr/bin/env bash
# Builds the solution and runs every test. Starts the local PostgreSQL first when it is not
# running, and gives its postgres user the password the tests use (PG_TEST_CONNECTION).
set -euo pipefail
cd "$(dirname "$0")/.."
if ! pg_isready -q -h localhost; then
  cluster=$(pg_lsclusters -h | awk 'NR==1 {print $1, $2}')
  if [ -z "$cluster" ]; then pg_createcluster "$(ls /usr/lib/postgresql | sort -n | tail -1)" main; cluster=$(pg_lsclusters -h | awk 'NR==1 {print $1, $2}'); fi
  pg_ctlcluster $cluster start
  for i in $(seq 30); do pg_isready -q -h localhost && break; sleep 1; done
fi
su postgres -c "psql -q -c \"ALTER USER postgres PASSWORD 'postgres'\"" >/dev/null
dotnet test Welletec.Pilot.slnx
