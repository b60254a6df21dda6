#!/usr/bin/env bash
# Runs an example against the stand-in server: bash stubs/run.sh <example folder> [arguments]
set -e
cd "$(dirname "$0")/.."
bash stubs/hosts.sh
dotnet build LocationClient.slnx -v q -nologo > /dev/null
dotnet build "$1" -v q -nologo > /dev/null
dotnet stubs/Server/bin/Debug/net10.0/StandInServer.dll &
server=$!
trap 'kill $server' EXIT
until (echo > /dev/tcp/www.lobby.example/4502) 2> /dev/null; do sleep 0.2; done
dotnet run --no-build --project "$1" -- "${@:2}"
