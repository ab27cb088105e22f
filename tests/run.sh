#!/bin/bash
# Builds TextGuard, then runs it as a user would under an Xvfb display of its own, driven with xdotool,
# against the stand-in update host (stubs/update-server.py) reached as its HTTP proxy.
cd "$(dirname "$0")/.." || exit 1
dotnet build -nologo -v q || exit 1
tmp=$(mktemp -d)
port=$((20000 + RANDOM % 20000))
mkdir -p "$tmp/software"
python3 stubs/update-server.py $port "$tmp" 2>/dev/null & server=$!
Xvfb -displayfd 3 -nolisten tcp 3>"$tmp/display" 2>/dev/null & xvfb=$!
trap 'kill $server $xvfb; rm -rf "$tmp"' EXIT
timeout 10 bash -c "until [ -s $tmp/display ] && echo >/dev/tcp/127.0.0.1/$port; do sleep 0.1; done" 2>/dev/null
export DISPLAY=:$(cat "$tmp/display")
pass=0 fail=0

# run VERSION URL KEYS...: serves an update file offering VERSION at URL, starts the program,
# then for each of KEYS (WINDOW=KEY) waits for WINDOW and presses KEY; rc: the exit code, or the window not seen.
run() {
    printf '<TextGuardLite><version>%s</version><url>%s</url></TextGuardLite>' "$1" "$2" >"$tmp/software/SoftwareUpdate.xml"
    shift 2
    http_proxy=http://127.0.0.1:$port timeout 30 mono bin/Debug/net48/TextGuard.exe 2>"$tmp/err" & app=$!
    missing=
    for step in "$@"; do
        window="^${step%%=*}\$"
        timeout 20 xdotool search --sync --onlyvisible --name "$window" >/dev/null || { missing=${step%%=*}; continue; }
        # a key pressed before the window takes the focus is lost: press again while it stays
        for try in 1 2 3 4 5; do
            sleep 0.5; xdotool key ${step#*=}; sleep 1
            xdotool search --onlyvisible --name "$window" >/dev/null || break
        done
    done
    wait $app
    rc=$?
    [ -z "$missing" ] || rc="no window $missing"
}
check() {
    if eval "$2"; then pass=$((pass + 1)); echo "ok: $1"; else fail=$((fail + 1)); echo "FAIL: $1 (rc: $rc)"; cat "$tmp/err"; fi
}

run 3.0.0.2 http://x/ 'OK=Return'
check "trial: the running version offered, no update box, trial box, exit 1" '[ "$rc" = 1 ]'
run not.a.version http://x/ 'OK=Return'
check "update: a version that is not a version, no update box, trial box, exit 1" '[ "$rc" = 1 ]'
run 3.0.1.0 http://x/ 'Update Available=Tab Return' 'OK=Return'
check "update: newer, No goes on to the trial box, exit 1" '[ "$rc" = 1 ]'
run 3.0.1.0 http://www.updates.example/new.exe 'Update Available=Return'
check "update: newer, Yes with http hands it to Process.Start, exit 1" '[ "$rc" = 1 ] && grep -q Process.Start "$tmp/err"'
run 3.0.1.0 ftp://www.updates.example/new.exe 'Update Available=Return'
check "update: newer, Yes with ftp starts nothing, exit 1" '[ "$rc" = 1 ] && ! grep -q Exception "$tmp/err"'

echo "$pass passed, $fail failed"
[ $fail = 0 ]
