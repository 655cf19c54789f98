#!/usr/bin/env bash
# Builds the solution and runs all tests under Mono; ends with "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
stubs/ActiveDirectory/slapd.sh start
trap 'stubs/ActiveDirectory/slapd.sh stop' EXIT
dotnet build Ecert.sln -c Release -nologo -v q -clp:ErrorsOnly
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=$(mktemp)
status=0
# Mono 6.8 (seen on aarch64) can crash or lose LDAP search results when the GC finalizes
# System.DirectoryServices connections; a large nursery keeps collections out of the LDAP tests.
export MONO_GC_PARAMS=nursery-size=256m
# Tests that create web-service clients run in a process of their own: Mono then swaps the
# process's configuration system, and later tests would no longer see Tests.dll.config.
# The LDAP tests too: Mono's finalizers of LDAP connections hang a later AppDomain unload.
# They run on one CPU: Mono's Novell LDAP library races its reader thread when a bound
# connection closes (NullReferenceException in Connection.shutdown, in about one run of three).
for filter in "-notrait Process=WebServiceClient -notrait Process=Ldap" "-trait Process=WebServiceClient" "-trait Process=Ldap"; do
  pin=""; [ "$filter" = "-trait Process=Ldap" ] && pin="taskset -c 0"
  xvfb-run -a $pin mono "$runner" tests/bin/Release/net48/Tests.dll -noshadow -parallel none $filter 2>&1 | tee -a "$out" || status=$?
done
sum() { grep -E 'Total: [0-9]+' "$out" | sed -E "s/.*$1: ([0-9]+).*/\1/" | paste -sd+ | bc; }
total=$(sum Total); failed=$(sum Failed); errors=$(sum Errors); skipped=$(sum Skipped)
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $status
