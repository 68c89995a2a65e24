#!/usr/bin/env bash
# Builds every project of ELMEVEX.sln and runs the xunit tests under Mono inside a virtual X server.
set -e
cd "$(dirname "$0")"
dotnet build ELMEVEX.sln -c Release -nologo -v q
packages=${NUGET_PACKAGES:-$HOME/.nuget/packages}
runner=$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
results=$(mktemp -d)/results.xml
status=0
xvfb-run -a mono "$runner" tests/ELMEVEX.Tests/bin/Release/net48/ELMEVEX.Tests.dll -noshadow -parallel none -xml "$results" || status=$?
passed=$(grep -o 'passed="[0-9]*"' "$results" | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' "$results" | head -1 | tr -dc 0-9)
echo "${passed:-0} passed, ${failed:-0} failed"
exit $status
