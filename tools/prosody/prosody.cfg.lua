-- Quaderia's central XMPP server (prosody), for this machine only: loopback, no TLS, plain
-- passwords; data, pid and log under /tmp/quaderia-prosody. Started by tools/prosody.sh.

local dir = "/tmp/quaderia-prosody"

data_path = dir .. "/data"
certificates = dir .. "/certs"
pidfile = dir .. "/prosody.pid"
log = { info = dir .. "/prosody.log" }

interfaces = { "127.0.0.1" }
c2s_interfaces = { "127.0.0.1" }
c2s_ports = { 5222 }

admins = { }

modules_enabled = {
    "roster";
    "saslauth";
    "disco";
    "posix";
}
-- No federation, no offline store (a message to someone offline bounces), no HTTP.
modules_disabled = {
    "s2s";
    "offline";
}

c2s_require_encryption = false
allow_unencrypted_plain_auth = true
authentication = "internal_plain"
storage = "internal"
allow_registration = false

VirtualHost "quaderia.example"
