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
MONO_GC_PARAMS=nursery-size=256m xvfb-run -a mono "$runner" tests/bin/Release/net48/Tests.dll -noshadow -parallel none 2>&1 | tee "$out" || status=$?
line=$(grep -E 'Total: [0-9]+' "$out" | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$line")
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $status
