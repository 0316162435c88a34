#!/usr/bin/env bash
# bash run.sh test      builds everything and runs the tests against the SQL Server stand-in
# bash run.sh example   builds and runs the example program against the stand-in
# The stand-in (stubs/SqlServer) is started on the port that the program's configuration.ini
# names, with db/schema.sql, and stopped by its process id when the program ends.
set -euo pipefail
cd "$(dirname "$0")"
case "${1:-}" in
  test) project=tests/DataAccess.Tests; exe=DataAccess.Tests.exe ;;
  example) project=examples/Example; exe=Example.exe ;;
  *) echo "usage: bash run.sh test|example" >&2; exit 2 ;;
esac
port=$(sed -n 's/^Server=.*,\([0-9]*\).*/\1/p' "$project/configuration.ini")
user=$(sed -n 's/^UserId=\(.*\)/\1/p' "$project/configuration.ini")

dotnet build stubs/SqlServer -nologo -v q
dotnet build "$project" -nologo -v q

dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$port" "$user" surveyPass db/schema.sql &
stub=$!
trap 'kill $stub' EXIT
for attempt in $(seq 100); do
  (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
  sleep 0.2
done

MONO_IOMAP=all mono "$project/bin/Debug/net48/$exe"
