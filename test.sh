#!/usr/bin/env bash
# Builds everything and runs every test assembly under Mono (Windows Forms under xvfb-run).
set -eo pipefail
cd "$(dirname "$0")"
dotnet build Backend.sln -nologo -v q
export MONO_IOMAP=all
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
tests=$(ls tests/*/bin/Debug/*.Tests.dll)
status=0
xvfb-run -a mono "$runner" $tests -noshadow -parallel none -xml TestResults.xml || status=$?
total=$(grep -o '<assembly [^>]* total="[0-9]*"' TestResults.xml | grep -o 'total="[0-9]*"' | grep -o '[0-9]*' | paste -sd+ | bc)
failed=$(grep -o '<assembly [^>]* failed="[0-9]*"' TestResults.xml | grep -o 'failed="[0-9]*"' | grep -o '[0-9]*' | paste -sd+ | bc)
echo "$((total - failed)) passed, $failed failed"
exit $status
