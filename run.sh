#!/usr/bin/env bash
# Installs what the machine lacks, builds every part into bin/, then either runs the tests
# (./run.sh test) or starts the program (./run.sh start).
set -euo pipefail
cd "$(dirname "$0")"

need=()
command -v mono >/dev/null || need+=(mono-devel)
command -v xvfb-run >/dev/null || need+=(xvfb)
command -v xauth >/dev/null || need+=(xauth)
command -v gcc >/dev/null || need+=(gcc)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}"
fi

dotnet build Athena2.slnx -nologo -v q
export MONO_IOMAP=all

case "${1:-test}" in
  test)
    runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
    cd bin
    set +e
    # The tests keep their registry and settings in a home of their own.
    HOME="$(mktemp -d)" timeout -s KILL 1800 xvfb-run -a mono "$runner" Athena2.Tests.dll -noshadow | tee ../obj-test.log
    rc=${PIPESTATUS[0]}
    set -e
    # One plain closing line: "N passed, N failed".
    sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' ../obj-test.log |
      awk '{ print $1-$2-$3-$4 " passed, " $2+$3 " failed" }'
    rm -f ../obj-test.log
    exit $rc
    ;;
  start)
    mkdir -p bin/Logs
    cd bin
    PATH="$PWD/../stubs:$PATH" exec mono Athena2.exe
    ;;
esac
