#!/bin/bash
# Starts or stops Quaderia's central XMPP server: prosody with tools/prosody/prosody.cfg.lua
# (quaderia.example on 127.0.0.1:5222) and registers the Facebook stand-in's sample users
# fa_1001..fa_1004 with the client's default password, and jabbertest_a/_b for tests/Jabber (so those
# tests' rosters and sessions stay apart from the sample users').
# Usage: tools/prosody.sh start|stop
cd "$(dirname "$0")"
DIR=/tmp/quaderia-prosody
# prosody reads a copy in its own folder: the prosody user may not read this checkout.
CFG=$DIR/prosody.cfg.lua
PID=$DIR/prosody.pid
HOST=quaderia.example
PASSWORD=DEFAULT_PASSWORD_PLACEHOLDER
USERS="fa_1001 fa_1002 fa_1003 fa_1004 jabbertest_a jabbertest_b"

listening() {
    (exec 3<>/dev/tcp/127.0.0.1/5222) 2>/dev/null
}

ours_running() {
    [ -f "$PID" ] && kill -0 "$(cat "$PID")" 2>/dev/null
}

case "$1" in
start)
    if ours_running && listening && [ -f "$DIR/data/quaderia%2eexample/accounts/jabbertest%5fb.dat" ]; then
        exit 0
    fi
    mkdir -p "$DIR/data" "$DIR/certs"
    cp prosody/prosody.cfg.lua "$CFG"
    if [ "$(id -u)" = 0 ] && id prosody >/dev/null 2>&1; then
        # prosody and prosodyctl drop root for the prosody user.
        chown -R prosody: "$DIR"
    fi
    if ! ours_running && listening; then
        # Another server (the system's prosody service) holds the port.
        echo "prosody.sh: port 5222 is taken; stopping the system prosody" >&2
        service prosody stop >/dev/null 2>&1 || prosodyctl stop >/dev/null 2>&1
        for i in $(seq 50); do listening || break; sleep 0.1; done
    fi
    # prosodyctl drops root for the prosody user and daemonizes.
    ours_running || prosodyctl --config "$CFG" start >/dev/null 2>&1
    for i in $(seq 100); do listening && break; sleep 0.1; done
    if ! listening; then
        echo "prosody.sh: prosody did not start; see $DIR/prosody.log" >&2
        exit 1
    fi
    for u in $USERS; do
        prosodyctl --config "$CFG" register "$u" "$HOST" "$PASSWORD" >/dev/null || exit 1
    done
    ;;
stop)
    if ours_running; then
        pid=$(cat "$PID")
        prosodyctl --config "$CFG" stop >/dev/null 2>&1 || kill "$pid"
        for i in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
    fi
    ;;
*)
    echo "usage: $0 start|stop" >&2
    exit 2
    ;;
esac
