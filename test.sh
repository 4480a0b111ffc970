#!/bin/bash
# Builds everything and runs all tests under Mono (and Xvfb for the window tests).
# Starts the servers the tests need (prosody) when they are not running.
set -e
cd "$(dirname "$0")"
dotnet build Quaderia.slnx -c Debug -nologo -v q
export MONO_IOMAP=all
[ -x tools/prosody.sh ] && tools/prosody.sh start
OUT=tests/bin/Debug/net48
RUNNER=$(cat $OUT/xunit-runner.path)
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$RUNNER" $OUT/Quaderia.Tests.dll -noshadow -parallel none "$@"
