#!/usr/bin/env bash
# Starts the server stand-in on 127.0.0.1 and the app on the phone stand-in, pointed at it.
# Type commands at the phone's prompt (see README); quit ends both.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build MemberShip.sln -v q -nologo >/dev/null
port=${POINTSERVER_PORT:-5080}
dotnet stubs/PointServer/bin/Debug/net10.0/PointServer.dll --urls "http://127.0.0.1:$port" >/dev/null &
server=$!
disown
trap 'kill $server 2>/dev/null' EXIT
until curl -s -o /dev/null "http://127.0.0.1:$port/"; do sleep 0.2; done
export POINTAPP_API_URL="http://127.0.0.1:$port/CustomerAPI/api/PointApp/"
export JUSO_API_URL="http://127.0.0.1:$port/addrlink/addrLinkApi.do"
export KORCHAM_API_URL="http://127.0.0.1:$port/RetailWF/api/Korcham"
dotnet stubs/Phone/bin/Debug/net10.0/Phone.dll
