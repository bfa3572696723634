#!/usr/bin/env bash
# Starts the app on the phone stand-in; type commands at its prompt (see README).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build MemberShip.sln -v q -nologo >/dev/null
exec dotnet stubs/Phone/bin/Debug/net10.0/Phone.dll
