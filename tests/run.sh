#!/usr/bin/env bash
# Builds all, starts the API stand-in and the site (fastcgi-mono-server4 behind nginx), runs the
# tests and stops what it started.
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/DelivraApi
dotnet build tests
dotnet stubs/DelivraApi/bin/Debug/net10.0/DelivraApi.dll --urls http://127.0.0.1:5081 & api=$!
fastcgi-mono-server4 /applications=/:src /socket=tcp:127.0.0.1:9081 & site=$!
nginx -c "$PWD/stubs/nginx.conf"
trap 'kill $api $site; nginx -s stop -c "$PWD/stubs/nginx.conf"' EXIT
curl -s -o /dev/null --retry 60 --retry-delay 1 --retry-connrefused http://127.0.0.1:5081/
curl -s -o /dev/null --retry 60 --retry-delay 1 --retry-connrefused http://127.0.0.1:8081/Views/Admin/Settings.aspx
dotnet test tests --no-build
