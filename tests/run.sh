#!/usr/bin/env bash
# Builds every part, serves the site and an X display for the desktop programs, and runs all tests.
set -euo pipefail
cd "$(dirname "$0")/.."
export PORT=${TEST_PORT:-8180} DISPLAY=${TEST_DISPLAY:-:91}
export SITE_URL=http://127.0.0.1:$PORT
dotnet build GWABrowser/GWABrowser.csproj -nologo -v q
dotnet build GWAUninstall/GWAUninstall.csproj -nologo -v q
(cd tests && npm ci --no-audit --no-fund --loglevel=error)
rm -rf out/site/work && mkdir -p out
./start.sh > out/test-site.log 2>&1 &
SITE_PID=$!
Xvfb "$DISPLAY" -screen 0 1280x1024x24 > /dev/null 2>&1 &
XVFB_PID=$!
trap 'kill $SITE_PID $XVFB_PID 2>/dev/null; wait $SITE_PID 2>/dev/null || true' EXIT
for i in $(seq 120); do
  curl -sf -o /dev/null "$SITE_URL/SessionEnd.aspx" && break
  kill -0 $SITE_PID 2>/dev/null || { cat out/test-site.log; exit 1; }
  sleep 1
done
status=0
node --test --test-concurrency=1 tests/*.test.js || status=$?
exit $status
