#!/bin/bash
# Installs what is missing, starts the stand-ins (stubs/hosts.sh), builds and runs the tests.
set -e
cd "$(dirname "$0")"
missing=""
for package in mono-devel xvfb xauth krb5-kdc krb5-user krb5-admin-server; do
	dpkg -s $package > /dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
	sudo=$([ "$(id -u)" = 0 ] || echo sudo)
	$sudo apt-get update
	$sudo env DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
# The tests expect the customers of db/Sales.sql: a fresh stand-in server loads them anew.
pkill -f stubs/sqlserver.py && sleep 1
source stubs/hosts.sh
# -noreset: Windows Forms under Mono connects, disconnects and connects again, and a server that
# resets when its last client leaves can refuse the second connection.
xvfb-run -a -s "-screen 0 1024x768x24 -noreset" dotnet test
