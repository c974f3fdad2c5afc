#!/bin/bash
# Starts the stand-ins (stubs/hosts.sh) when they are not running, builds, and runs the program:
# on the user's display, or under Xvfb where there is none.
set -e
cd "$(dirname "$0")"
source stubs/hosts.sh
dotnet build src/BankCustomerApp/BankCustomerApp.csproj -nologo -v q
cd src/BankCustomerApp/bin/Debug/net48
if [ -n "$DISPLAY" ]; then exec mono BankCustomerApp.exe; fi
exec xvfb-run -a -s "-screen 0 1024x768x24 -noreset" mono BankCustomerApp.exe
