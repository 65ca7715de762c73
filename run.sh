#!/usr/bin/env bash
# ./run.sh start  installs what is missing, builds, and starts the whole program on 127.0.0.1:
#                 MariaDB (database dbo, loaded anew from src/App_Data), the TOCC stand-in behind
#                 nginx over TLS as api.tocc.example, fastcgi-mono-server4 with src/ as the
#                 application root, and nginx on http://127.0.0.1:8080/.
# ./run.sh test   does the same, then runs the tests in tests/.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD RUN=$PWD/.run PORT=8080
mkdir -p "$RUN"

install() {
  local packages="mono-complete mono-fastcgi-server4 nginx-light libgdiplus mariadb-server ca-certificates-mono openssl curl"
  if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
  fi
}

database() {
  service mariadb start >/dev/null || service mysql start >/dev/null
  mariadb < src/App_Data/schema.sql
  mariadb < src/App_Data/seed.sql
}

# api.tocc.example points at this machine, with a certificate of a CA that Mono and the system trust.
tocc_host() {
  grep -q "api.tocc.example" /etc/hosts || echo "127.0.0.1 api.tocc.example" >> /etc/hosts
  if ! openssl verify -CAfile /etc/ssl/certs/ca-certificates.crt "$RUN/tocc.crt" >/dev/null 2>&1; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj "/CN=SyriRen test CA" -keyout "$RUN/ca.key" -out "$RUN/ca.crt" 2>/dev/null
    openssl req -newkey rsa:2048 -nodes -subj "/CN=api.tocc.example" -keyout "$RUN/tocc.key" -out "$RUN/tocc.csr" 2>/dev/null
    printf "subjectAltName=DNS:api.tocc.example\n" > "$RUN/tocc.ext"
    openssl x509 -req -in "$RUN/tocc.csr" -CA "$RUN/ca.crt" -CAkey "$RUN/ca.key" -CAcreateserial -days 365 -extfile "$RUN/tocc.ext" -out "$RUN/tocc.crt" 2>/dev/null
    cp "$RUN/ca.crt" /usr/local/share/ca-certificates/syriren-test-ca.crt
    update-ca-certificates >/dev/null
    cert-sync --quiet /etc/ssl/certs/ca-certificates.crt
  fi
}

build() {
  dotnet build tests/SyriRen.Tests.csproj -nologo -v q
  dotnet build stubs/Tocc/Tocc.csproj -nologo -v q -o "$RUN/tocc"
}

# Ends what an earlier start left running, from this checkout or another.
stop() {
  pkill -f "nginx -c .*/.run/nginx.conf" || true
  pkill -f "fastcgi-mono-server4.exe /applications=" || true
  pkill -f "tocc/Tocc.exe http://127.0.0.1:8081/" || true
  rm -f "$RUN"/*.pid
  sleep 1
}

start() {
  stop
  cd "$RUN"
  nohup mono tocc/Tocc.exe http://127.0.0.1:8081/ "$RUN/tocc-data" > tocc.log 2>&1 &
  MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:9000 > fastcgi.log 2>&1 &
  cd "$ROOT"
  cat > "$RUN/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log off;
  server {
    listen 127.0.0.1:$PORT;
    root $ROOT/src;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:9000;
    }
  }
  server {
    listen 127.0.0.1:443 ssl;
    server_name api.tocc.example;
    ssl_certificate $RUN/tocc.crt;
    ssl_certificate_key $RUN/tocc.key;
    location / { proxy_pass http://127.0.0.1:8081; }
  }
}
CONF
  nginx -c "$RUN/nginx.conf"
  for i in $(seq 1 60); do
    curl -sf -o /dev/null "http://127.0.0.1:$PORT/Mobile/Example.aspx" && break
    sleep 2
  done
  echo "SyriRen is running on http://127.0.0.1:$PORT/ :"
  for page in HotelFinder/Track.aspx QuickBook/Default.aspx QuickBook_v3/Default.aspx Rates/Default.aspx \
      GoogleHotelFinder/Default.aspx Mobile/Detection.aspx Mobile/Example.aspx QuickBook/Buchen.aspx \
      QuickBook/Example.aspx GoogleHotelFinder/Test.aspx; do
    echo "  http://127.0.0.1:$PORT/$page"
  done
  echo "TOCC stand-in: https://api.tocc.example/v1/metasearch/set (interchanges in $RUN/tocc-data)"
}

case "${1:-}" in
  start)
    install; database; tocc_host; build; start ;;
  test)
    install; database; tocc_host; build; start
    runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
    mono "$runner" tests/bin/Debug/net48/SyriRen.Tests.dll -noappdomain ;;
  *)
    echo "usage: ./run.sh start|test"; exit 2 ;;
esac
