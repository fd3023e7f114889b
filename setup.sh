#!/usr/bin/env bash
# One-time setup on Debian 12 (as root): installs the web host, MariaDB and its ODBC driver,
# starts MariaDB and (re)creates database nexosmdr from db/schema.sql and db/seed.sql.
set -euo pipefail
[ "$(id -u)" -eq 0 ] || exec sudo "$0" "$@"
cd "$(dirname "$0")"
apt-get update
apt-get install -y mono-complete mono-fastcgi-server4 nginx-light mariadb-server odbc-mariadb unixodbc curl
# the connection strings name this ODBC driver
grep -q '^\[MySQL ODBC 3.51 Driver\]' /etc/odbcinst.ini ||
  printf '[MySQL ODBC 3.51 Driver]\nDriver=libmaodbc.so\n' >> /etc/odbcinst.ini
# the pages send '' for empty numbers and the summaries group without ONLY_FULL_GROUP_BY
printf '[mariadb]\nsql_mode=NO_ENGINE_SUBSTITUTION\n' > /etc/mysql/mariadb.conf.d/90-nexosmdr.cnf
service mariadb restart
# root logs in with the password of the connection strings
mysql -uroot -e "ALTER USER root@localhost IDENTIFIED VIA unix_socket OR mysql_native_password USING PASSWORD('YOUR_DB_PASSWORD')"
# wsPlatformWebService finds the site as IIS had it: nexocdx under the web root that the registry names
mkdir -p /etc/mono/registry/LocalMachine/software/microsoft/inetstp /var/www/backend
ln -sfn "$(pwd)/site" /var/www/backend/nexocdx
echo '<values><value name="PathWWWRoot" type="string">/var/www/backend</value></values>' > /etc/mono/registry/LocalMachine/software/microsoft/inetstp/values.xml
mysql -uroot < db/schema.sql
mysql -uroot < db/seed.sql
echo "setup: database nexosmdr loaded"
