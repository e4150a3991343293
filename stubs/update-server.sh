#!/usr/bin/env bash
# Stand-in for the update server: MariaDB from Debian's packages on this machine, serving the
# database selnerel-update as update-server.example (pointed at 127.0.0.1 in /etc/hosts), TLS on
# with a self-signed certificate, user patchUser with DataMod's password. Run as root; where the
# server already runs it only makes sure of the rest.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
schema="$here/../002_CalroNia/db/selnerel-update.sql"
certs=/etc/mysql/update-server

if ! command -v mariadbd >/dev/null || ! command -v openssl >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server openssl
fi

grep -q '[[:space:]]update-server\.example\b' /etc/hosts || echo '127.0.0.1 update-server.example' >> /etc/hosts

if [ ! -f "$certs/server-key.pem" ]; then
    mkdir -p "$certs"
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=update-server.example \
        -keyout "$certs/server-key.pem" -out "$certs/server-cert.pem" 2>/dev/null
    chown -R mysql:mysql "$certs"
fi
cat > /etc/mysql/mariadb.conf.d/99-update-server.cnf <<CNF
[mariadbd]
bind-address = 127.0.0.1
port = 3306
ssl-cert = $certs/server-cert.pem
ssl-key = $certs/server-key.pem
CNF

if ! mariadb-admin ping --silent >/dev/null 2>&1; then
    service mariadb start >/dev/null
elif [ "$(mariadb -N -e 'SELECT @@have_ssl')" != YES ]; then
    service mariadb restart >/dev/null
fi
for i in $(seq 1 60); do
    mariadb-admin ping --silent >/dev/null 2>&1 && break
    sleep 1
done
mariadb-admin ping --silent >/dev/null

mariadb <<'SQL'
DELETE FROM mysql.global_priv WHERE User = '';
FLUSH PRIVILEGES;
CREATE DATABASE IF NOT EXISTS `selnerel-update`;
CREATE USER IF NOT EXISTS 'patchUser'@'%' IDENTIFIED BY '<DB_PASSWORD>';
GRANT SELECT, INSERT, UPDATE, DELETE, EXECUTE ON `selnerel-update`.* TO 'patchUser'@'%';
SQL
mariadb selnerel-update < "$schema"
