#!/bin/bash
# Builds the whole solution and runs the xunit tests under Mono and Xvfb.
set -eo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build LocBuilder.slnx -nologo -v q
xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -noappdomain -parallel none | tee /tmp/xunit.out
awk '/Tests  Total:/ { gsub(",", ""); t=$3; f=$7; s=$9 } END { print t-f-s " passed, " f " failed, " s " skipped" }' /tmp/xunit.out
