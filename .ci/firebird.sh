#!/usr/bin/env bash
# Installs (when missing), prepares and starts the local Firebird 3 server that the tests and
# the example use; `.ci/firebird.sh stop` stops it. Run as root (Debian 12).
set -euo pipefail
if [ "${1:-start}" = stop ]; then
  /etc/init.d/firebird3.0 stop || true
  exit 0
fi
if [ ! -x /usr/sbin/firebird ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y firebird3.0-server firebird3.0-utils libfbclient2
fi
# The password is set on the security database while the server is down (a package install
# may have started it).
/etc/init.d/firebird3.0 stop >/dev/null 2>&1 || true
echo "create or alter user sysdba password 'masterkey';" | isql-fb -user sysdba /var/lib/firebird/3.0/system/security3.fdb
chown -R firebird:firebird /var/lib/firebird/3.0
/etc/init.d/firebird3.0 start
