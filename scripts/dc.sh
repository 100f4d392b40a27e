#!/usr/bin/env bash
# The directory server for branoza: Debian's Samba AD DC on 127.0.0.1 (realm EXAMPLE.TEST,
# base DC=example,DC=test). Installs it if missing, provisions it once, trusts its CA system-wide
# (so LDAPS and StartTLS validate), starts it and waits until it answers.
#   scripts/dc.sh        install/provision/start (idempotent); prints the administrator's bind name
#   scripts/dc.sh stop   stops it by the pid it wrote and waits until it has ended
set -euo pipefail
DIR=${BRANOZA_DC_DIR:-/var/tmp/branoza-dc}
PASS=${BRANOZA_DC_PASSWORD:-Branoza-Admin-2026}
PIDFILE=$DIR/run/samba.pid
SUDO=; [ "$(id -u)" = 0 ] || SUDO=sudo

running() { [ -f "$PIDFILE" ] && kill -0 "$(cat "$PIDFILE")" 2>/dev/null; }

if [ "${1:-}" = stop ]; then
  if running; then $SUDO kill -TERM -- "-$(cat "$PIDFILE")" 2>/dev/null || $SUDO kill -TERM "$(cat "$PIDFILE")"; fi
  while running; do sleep 0.2; done
  exit 0
fi

if ! command -v samba-tool >/dev/null || ! command -v ldapsearch >/dev/null; then
  $SUDO apt-get update -qq
  DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq samba samba-ad-provision samba-ad-dc samba-dsdb-modules \
    samba-vfs-modules winbind ldap-utils krb5-user openssl ca-certificates >/dev/null
fi

if [ ! -f "$DIR/etc/smb.conf" ]; then
  $SUDO rm -rf "$DIR"; $SUDO mkdir -p "$DIR/run" "$DIR/tls"
  $SUDO samba-tool domain provision --realm=EXAMPLE.TEST --domain=EXAMPLE --server-role=dc --host-name=dc1 \
    --dns-backend=NONE --adminpass="$PASS" --targetdir="$DIR" \
    --option="interfaces=127.0.0.1" --option="bind interfaces only=yes" \
    --option="pid directory=$DIR/run" --option="ncalrpc dir=$DIR/run/ncalrpc" \
    --option="winbindd socket directory=$DIR/run/winbindd" --option="ntp signd socket directory=$DIR/run/ntp_signd" >"$DIR/provision.log" 2>&1
  cd "$DIR/tls"
  $SUDO openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=branoza test CA" -keyout ca.key -out ca.crt 2>/dev/null
  $SUDO openssl req -newkey rsa:2048 -nodes -subj "/CN=127.0.0.1" -keyout key.pem -out server.csr 2>/dev/null
  printf 'subjectAltName=IP:127.0.0.1,DNS:localhost,DNS:%s\n' "$(hostname)" | $SUDO tee san.ext >/dev/null
  $SUDO openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 3650 -extfile san.ext -out cert.pem 2>/dev/null
  $SUDO chmod 600 key.pem
  $SUDO sed -i "/^\[global\]/a\\
\tldap server require strong auth = no\\
\ttls enabled = yes\\
\ttls keyfile = $DIR/tls/key.pem\\
\ttls certfile = $DIR/tls/cert.pem\\
\ttls cafile = $DIR/tls/ca.crt" "$DIR/etc/smb.conf"
  cd - >/dev/null
fi

if [ ! -f /usr/local/share/ca-certificates/branoza-dc.crt ] || ! cmp -s "$DIR/tls/ca.crt" /usr/local/share/ca-certificates/branoza-dc.crt; then
  $SUDO cp "$DIR/tls/ca.crt" /usr/local/share/ca-certificates/branoza-dc.crt
  $SUDO update-ca-certificates >/dev/null 2>&1
fi

running || $SUDO samba -s "$DIR/etc/smb.conf" -D
for i in $(seq 1 120); do
  if ldapsearch -x -LLL -H ldap://127.0.0.1 -D Administrator@example.test -w "$PASS" -b "" -s base dn >/dev/null 2>&1; then
    echo "Samba AD DC on 127.0.0.1 (DC=example,DC=test). Sign in as: CN=Administrator,CN=Users  password: $PASS"
    exit 0
  fi
  sleep 0.5
done
echo "Samba AD DC did not answer on 127.0.0.1" >&2
exit 1
