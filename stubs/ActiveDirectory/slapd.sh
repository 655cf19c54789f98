#!/usr/bin/env bash
# Stand-in for Active Directory: starts/stops OpenLDAP's slapd on 127.0.0.1:${AD_PORT:-3389} with the
# domain corp.example, its own data folder under /tmp (fresh seed data on every start); no system
# configuration is touched. Installs slapd and ldap-utils with apt-get when missing.
#   stubs/ActiveDirectory/slapd.sh start|stop
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
dir="${AD_DIR:-/tmp/ecert-ad-slapd}"
port="${AD_PORT:-3389}"
PATH="$PATH:/usr/sbin"
stop() {
  if [ -f "$dir/slapd.pid" ]; then
    pid=$(cat "$dir/slapd.pid")
    kill "$pid" 2>/dev/null || true
    for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
    rm -f "$dir/slapd.pid"
  fi
}
case "${1:-}" in
  start)
    if ! command -v slapd >/dev/null || ! command -v ldapsearch >/dev/null; then
      apt-get update -qq
      DEBIAN_FRONTEND=noninteractive apt-get install -y -qq slapd ldap-utils >/dev/null
    fi
    stop
    rm -rf "$dir/db"; mkdir -p "$dir/db"
    sed -e "s#@DIR@#$dir#g" -e "s#@HERE@#$here#g" -e "s#@SCHEMA@#/etc/ldap/schema#g" "$here/slapd.conf.in" > "$dir/slapd.conf"
    slapadd -q -f "$dir/slapd.conf" -l "$here/data.ldif"
    slapd -f "$dir/slapd.conf" -h "ldap://127.0.0.1:$port/"
    for _ in $(seq 50); do
      ldapsearch -x -H "ldap://127.0.0.1:$port/" -b "dc=corp,dc=example" -s base >/dev/null 2>&1 && exit 0
      sleep 0.1
    done
    echo "slapd did not answer on 127.0.0.1:$port" >&2; exit 1 ;;
  stop) stop ;;
  *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
