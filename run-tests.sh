#!/usr/bin/env bash
# Sets up what this machine lacks, builds the solution and runs the tests under Mono.
# Prints "N passed, N failed" at the end; exits non-zero when a step or a test fails.
set -euo pipefail
cd "$(dirname "$0")"

export RT_DB_PORT="${RT_DB_PORT:-3307}"
# Mono maps the code's Windows paths (attachments, XSLT) onto this file system.
export MONO_IOMAP=all
trap './start.sh stop' EXIT
# start.sh sets up what is missing, builds the solution and starts the site, which the tests that
# GET its pages use (RT_WEB_PORT, RT_FCGI_PORT).
./start.sh
# The tests run against a private MariaDB created anew from db/, and an empty mailbox.
db/server.sh reset
rm -f .run/mailbox/new/*

runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
results="tests/results.xml"
status=0
mono "$runner" tests/RemoteTech.Tests/bin/Debug/RemoteTech.Tests.dll -xml "$results" -noshadow || status=$?

grep -o '<assembly [^>]*>' "$results" | awk '
    { match($0, / passed="[0-9]+"/); p += substr($0, RSTART + 9, RLENGTH - 10)
      match($0, / failed="[0-9]+"/); f += substr($0, RSTART + 9, RLENGTH - 10) }
    END { printf "%d passed, %d failed\n", p, f }' 
exit $status
