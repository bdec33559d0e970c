#!/usr/bin/env bash
# Starts the app on the Android device stand-in (stubs/Screen), with the school's web services
# stand-in (stubs/WebServices) running behind its proxy. The arguments are launch extras
# (key=value, as a tapped notification gives them); commands are read from standard input:
# tap TEXT, type FIELD TEXT, pick PICKER ITEM, back, menu, answer BUTTON, push key=value ...,
# open, quit. The web services stop when the app ends.
set -euo pipefail
cd "$(dirname "$0")"

log=$(mktemp)
if ! dotnet build stubs/WebServices -nologo -v q >"$log" 2>&1 || ! dotnet build stubs/Screen -nologo -v q >>"$log" 2>&1; then
    cat "$log" >&2
    rm -f "$log"
    exit 1
fi

dotnet stubs/WebServices/bin/Debug/net10.0/WebServices.dll >"$log" 2>&1 &
webservices=$!
trap 'kill "$webservices" 2>/dev/null || true; wait "$webservices" 2>/dev/null || true; rm -f "$log"' EXIT

proxy=""
for _ in $(seq 1 600); do
    proxy=$(sed -n 's/^proxy //p' "$log" | head -n 1)
    [ -n "$proxy" ] && break
    if ! kill -0 "$webservices" 2>/dev/null; then
        cat "$log" >&2
        exit 1
    fi
    sleep 0.1
done
if [ -z "$proxy" ]; then
    echo "the web services did not start" >&2
    exit 1
fi

export HTTPS_PROXY="$proxy"
dotnet stubs/Screen/bin/Debug/net10.0/Screen.dll "$@"
