#!/usr/bin/env bash
# Builds and runs the tests against the SQL Server stand-in, which it starts on 1433 and stops after.
set -e
cd "$(dirname "$0")"
python3 stubs/sqlserver.py --port 1433 2> sqlserver.log &
server=$!
trap 'kill $server' EXIT
for i in $(seq 50); do
	(exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break
	sleep 0.2
done
dotnet test tests/Security.Tests/Security.Tests.csproj
