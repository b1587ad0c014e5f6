#!/usr/bin/env bash
# Builds, starts the Contracts service host, runs the tests against it, and stops the host.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build src/Guaranting.Tests.csproj
mono src/bin/Debug/AlneDex.Guaranting.exe &
host=$!
trap 'kill $host' EXIT
for _ in $(seq 60); do
  (echo > /dev/tcp/localhost/8731) 2>/dev/null && break
  sleep 1
done
dotnet test src/Guaranting.Tests.csproj --no-build
