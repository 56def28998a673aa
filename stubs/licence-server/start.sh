#!/usr/bin/env bash
# Starts the licence server stand-in (server.py) in the background: makes a self-signed
# certificate for the two host names the code uses, trusts it for Mono with cert-sync, maps both
# names to 127.0.0.1 in /etc/hosts. Ends the stand-in it started before (server.pid). Needs root and openssl.
set -e
here=$(cd "$(dirname "$0")" && pwd)
dir=${TMPDIR:-/tmp}/licence-server
names="lic.licensing.example lic.license-host.example"
mkdir -p "$dir"
# Mono's store finds a certificate by its subject, so each new one gets a subject of its own.
openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj "/O=Licence server stand-in $(date +%s%N)/CN=lic.licensing.example" \
  -addext "subjectAltName=DNS:lic.licensing.example,DNS:lic.license-host.example" \
  -addext "basicConstraints=critical,CA:TRUE" \
  -keyout "$dir/key.pem" -out "$dir/cert.pem" 2>/dev/null
# cert-sync makes Mono's trust store match the bundle it is given, so the system's CAs go with it.
cat /etc/ssl/certs/ca-certificates.crt "$dir/cert.pem" > "$dir/bundle.pem"
cert-sync --quiet "$dir/bundle.pem"
grep -q "lic.license-host.example" /etc/hosts || echo "127.0.0.1 $names" >> /etc/hosts
if [ -f "$dir/server.pid" ] && kill "$(cat "$dir/server.pid")" 2>/dev/null; then
  while kill -0 "$(cat "$dir/server.pid")" 2>/dev/null; do sleep 0.1; done
fi
python3 "$here/server.py" "$dir/cert.pem" "$dir/key.pem" >"$dir/server.log" 2>&1 &
echo $! > "$dir/server.pid"
for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/4631) 2>/dev/null && exit 0; sleep 0.1; done
echo "licence server stand-in did not start" >&2; exit 1
