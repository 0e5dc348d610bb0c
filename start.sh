#!/usr/bin/env bash
# Builds and stages the site, then serves it on 127.0.0.1:$PORT (default 8080) with Debian's
# fastcgi-mono-server4 behind nginx; Ctrl-C stops both. The same nginx serves the stand-in for the
# version server (stubs/version-server) on $VERSION_PORT, which the web process reaches as its HTTP
# proxy; VERSION_SERVER=off leaves it out. SITE names another staged copy of the site.
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-$((PORT + 1))}
VERSION_PORT=${VERSION_PORT:-$((PORT + 2))}
VERSION_DIR=${VERSION_DIR:-$PWD/stubs/version-server}
dotnet build web/GWA.Web.csproj -nologo -v q
SITE=${SITE:-$PWD/out/site}
RUN=$PWD/out/run-$PORT
mkdir -p "$RUN/logs"
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/logs/error.log;
events { worker_connections 64; }
http {
  access_log $RUN/logs/access.log;
  client_body_temp_path $RUN/body; fastcgi_temp_path $RUN/fastcgi; proxy_temp_path $RUN/proxy;
  uwsgi_temp_path $RUN/uwsgi; scgi_temp_path $RUN/scgi;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE;
    # the pages are UTF-8; fastcgi-mono-server4 sends text/html without saying so
    charset utf-8;
    location / {
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
$( [ "${VERSION_SERVER:-on}" = off ] || echo "server { listen 127.0.0.1:$VERSION_PORT; root $VERSION_DIR; }" )
}
CONF
export MONO_IOMAP=all http_proxy=http://127.0.0.1:$VERSION_PORT no_proxy=127.0.0.1,localhost
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FASTCGI_PORT > "$RUN/logs/fastcgi.log" 2>&1 &
FASTCGI_PID=$!
nginx -c "$RUN/nginx.conf" -p "$RUN" &
NGINX_PID=$!
trap 'kill $FASTCGI_PID $NGINX_PID 2>/dev/null' INT TERM EXIT
echo "Editor: http://127.0.0.1:$PORT/Generator.aspx"
wait
