#!/bin/bash
# Runs Quaderia here as a user would, for a named user profile:
#   tools/start.sh PROFILE [Quaderia.exe arguments, e.g. /minimize]
# Starts the Facebook stand-in (stubs/FacebookServer, data file stubs/FacebookServer/data.xml) and prosody
# when they are not running, then Quaderia.exe under Mono with MONO_IOMAP=all and the profile's own HOME
# (~/.quaderia-profiles/PROFILE) and ports, so that two profiles run side by side and see each other as near.
# Each start writes the profile's connection settings (hosts, ports, domain) into its settings file; a new
# profile gets the settings file first, so the first-run wizard is skipped: start it with
# QUADERIA_FIRST_RUN=1 to get the wizard instead (it then runs with the built-in connection defaults until
# the next start).
# Uses $DISPLAY when set, else an Xvfb display of its own (:${QUADERIA_XVFB_DISPLAY:-77}). Links the program
# opens (the Facebook login page) are printed and logged in ~/.quaderia-profiles/PROFILE/browser.log.
set -e
cd "$(dirname "$0")/.."
ROOT=$PWD
PROFILE=$1
if [ -z "$PROFILE" ] || [[ "$PROFILE" == */* ]]; then
    echo "usage: tools/start.sh PROFILE [Quaderia arguments]" >&2
    exit 2
fi
shift

PROFILES=${QUADERIA_PROFILES:-$HOME/.quaderia-profiles}
PROFILE_HOME=$PROFILES/$PROFILE
FB_PORT=${QUADERIA_FACEBOOK_PORT:-8085}
# prosody's domain and port (tools/prosody/prosody.cfg.lua)
XMPP_DOMAIN=quaderia.example
XMPP_PORT=5222
EXE=$ROOT/Quaderia.Client/bin/Debug/net48/Quaderia.exe
FB_EXE=$ROOT/stubs/FacebookServer/bin/Debug/net48/FacebookServer.exe
mkdir -p "$PROFILES"

[ -f "$EXE" ] || dotnet build Quaderia.Client/QuaderiaClient.csproj -nologo -v q
[ -f "$FB_EXE" ] || dotnet build stubs/FacebookServer/FacebookServer.csproj -nologo -v q

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

# Facebook stand-in
if ! port_open "$FB_PORT"; then
    nohup mono "$FB_EXE" --port "$FB_PORT" --data "$ROOT/stubs/FacebookServer/data.xml" \
        > "$PROFILES/facebook.log" 2>&1 &
    for i in $(seq 50); do port_open "$FB_PORT" && break; sleep 0.2; done
    port_open "$FB_PORT" || { echo "Facebook stand-in did not start, see $PROFILES/facebook.log" >&2; exit 1; }
fi
export QUADERIA_FACEBOOK_API=http://127.0.0.1:$FB_PORT
export QUADERIA_FACEBOOK_WWW=http://127.0.0.1:$FB_PORT

# central XMPP server
[ -x tools/prosody.sh ] && tools/prosody.sh start

# the profile: its own HOME and ports (port: the local server the client logs in to; xmpp_port: its peers)
if [ ! -f "$PROFILE_HOME/ports" ]; then
    n=$(ls "$PROFILES"/*/ports 2>/dev/null | wc -l)
    mkdir -p "$PROFILE_HOME"
    echo "$((15200 + 10 * n)) $((15201 + 10 * n))" > "$PROFILE_HOME/ports"
fi
read -r LOCAL_PORT PEER_PORT < "$PROFILE_HOME/ports"

SETTINGS_DIR="$PROFILE_HOME/.config/Quaderia/Quaderia Client/Settings"
SETTINGS="$SETTINGS_DIR/settings.xml"
mkdir -p "$SETTINGS_DIR" "$PROFILE_HOME/Desktop" "$PROFILE_HOME/Music"
if [ ! -f "$SETTINGS" ] && [ -z "$QUADERIA_FIRST_RUN" ]; then
    printf '<?xml version="1.0" encoding="utf-8"?>\n<settings>\n</settings>\n' > "$SETTINGS"
fi
if [ -f "$SETTINGS" ]; then
    set_setting() {
        if grep -q "<$1>" "$SETTINGS"; then
            sed -i "s|<$1>[^<]*</$1>|<$1>$2</$1>|" "$SETTINGS"
        else
            sed -i "s|</settings>|  <$1>$2</$1>\n</settings>|" "$SETTINGS"
        fi
    }
    set_setting network_host 127.0.0.1
    set_setting port "$LOCAL_PORT"
    set_setting xmpp_port "$PEER_PORT"
    set_setting auth_host 127.0.0.1
    set_setting auth_port "$XMPP_PORT"
    set_setting to "$XMPP_DOMAIN"
fi

# display
if [ -z "$DISPLAY" ]; then
    XVFB=${QUADERIA_XVFB_DISPLAY:-77}
    if [ ! -e "/tmp/.X11-unix/X$XVFB" ]; then
        nohup Xvfb ":$XVFB" -screen 0 1280x1024x24 -nolisten tcp > "$PROFILES/xvfb.log" 2>&1 &
        for i in $(seq 50); do [ -e "/tmp/.X11-unix/X$XVFB" ] && break; sleep 0.1; done
    fi
    export DISPLAY=:$XVFB
fi

# the browser: Quaderia opens links (the Facebook login page, profiles) with xdg-open; this one prints the
# address and hands it on to the machine's browser when there is one
REAL_OPEN=$(command -v xdg-open || true)
mkdir -p "$PROFILE_HOME/bin"
cat > "$PROFILE_HOME/bin/xdg-open" <<OPEN
#!/bin/bash
echo "[\$(date +%T)] Quaderia ($PROFILE) opens: \$1" | tee -a "$PROFILE_HOME/browser.log" >&2
[ -n "$REAL_OPEN" ] && exec "$REAL_OPEN" "\$@"
exit 0
OPEN
chmod +x "$PROFILE_HOME/bin/xdg-open"
export PATH="$PROFILE_HOME/bin:$PATH"

cd "$PROFILE_HOME"
unset XDG_CONFIG_HOME XDG_DATA_HOME XDG_MUSIC_DIR
echo "Quaderia for profile $PROFILE (HOME=$PROFILE_HOME, port $LOCAL_PORT, peer port $PEER_PORT, DISPLAY=$DISPLAY)"
HOME=$PROFILE_HOME MONO_IOMAP=all exec mono "$EXE" "$@"
