#!/usr/bin/env bash
# Starts the program: MariaDB (if it is not running), the build, and the site served on
# 127.0.0.1 by fastcgi-mono-server4 behind nginx. ./stop.sh stops the web host (same PORT).
set -euo pipefail
cd "$(dirname "$0")"
top=$(pwd)
port=${PORT:-8080}
fcgi=$((port + 1000))
run=/tmp/backend-run-$port
mkdir -p "$run"

mysqladmin ping >/dev/null 2>&1 || service mariadb start
dotnet build Backend.sln -nologo -v q
"$top/stop.sh" >/dev/null 2>&1 || true

cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run;
  fastcgi_temp_path $run;
  include /etc/nginx/mime.types;
  server {
    listen 127.0.0.1:$port;
    root $top/site;
    index cdxlogin.aspx;
    location / {
      fastcgi_pass 127.0.0.1:$fcgi;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF

# the rte.* settings name folders of this checkout: web.config reads them from site/rte.config
cat > site/rte.config <<CONF
<appSettings>
  <add key="rte.uppwd" value="$top/site" />
  <add key="rte.javaw" value="$top/stubs/javaw/javaw" />
  <add key="rte.upjar" value="updater.jar" />
  <add key="rte.wcjar" value="tcpip.jar" />
  <add key="rte.wcpwd" value="$top/site/interfaces/tcpip" />
  <add key="rte.sijar" value="serial.jar" />
  <add key="rte.sipwd" value="$top/site/interfaces/serial" />
</appSettings>
CONF

MONO_IOMAP=all PATH="$top/stubs/cmd:$PATH" nohup fastcgi-mono-server4 /applications=/:"$top/site/" /socket=tcp:127.0.0.1:$fcgi \
  > "$run/mono.log" 2>&1 &
echo $! > "$run/mono.pid"
nginx -c "$run/nginx.conf"
echo "Site: http://127.0.0.1:$port/cdxlogin.aspx"
