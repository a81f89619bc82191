#!/usr/bin/env bash
# Sets up what this machine lacks, builds and serves RemoteTech on http://127.0.0.1:$RT_WEB_PORT/
# (default 8080): the private MariaDB (db/server.sh), fastcgi-mono-server4, nginx and the local SMTP
# server whose messages land in .run/mailbox, all on 127.0.0.1, with their pids, logs and temp files
# in .run/.
#   ./start.sh         starts the site (restarts the web servers when they run)
#   ./start.sh stop    stops the web servers, the SMTP server and the database
# Ports: RT_WEB_PORT (8080), RT_FCGI_PORT (9080), RT_DB_PORT (3307), RT_SMTP_PORT (2525).
set -euo pipefail
cd "$(dirname "$0")"
root="$(pwd)"
run="$root/.run"
web="$root/RT.UI/web"
web_port="${RT_WEB_PORT:-8080}"
fcgi_port="${RT_FCGI_PORT:-9080}"
export RT_DB_PORT="${RT_DB_PORT:-3307}"
export RT_SMTP_PORT="${RT_SMTP_PORT:-2525}"
export MONO_IOMAP=all

stop_web() {
    local name pid
    for name in nginx fastcgi smtp; do
        [ -f "$run/$name.pid" ] || continue
        pid="$(cat "$run/$name.pid")"
        kill "$pid" 2>/dev/null || true
        # the next start needs the port free
        for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
        rm -f "$run/$name.pid"
    done
}

if [ "${1:-start}" = stop ]; then
    stop_web
    db/server.sh stop
    exit 0
fi

need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v mariadbd >/dev/null || need+=(mariadb-server)
command -v nginx >/dev/null || need+=(nginx-light)
command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
command -v aiosmtpd >/dev/null || need+=(python3-aiosmtpd)
if [ ${#need[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi

dotnet build RemoteTech.sln -nologo -v quiet -clp:ErrorsOnly

mkdir -p "$run/nginx-temp"
db/server.sh start

# The database port goes into the site's settings (appSettings.local.config overrides Web.config).
cat > "$web/appSettings.local.config" <<XML
<?xml version="1.0" encoding="utf-8"?>
<appSettings>
  <add key="SqlServer" value="127.0.0.1,$RT_DB_PORT" />
</appSettings>
XML

stop_web
# The demo company's e-mail settings point at this server (db/server.sh writes RT_SMTP_PORT).
aiosmtpd -n -l 127.0.0.1:"$RT_SMTP_PORT" -c aiosmtpd.handlers.Mailbox "$run/mailbox" >"$run/smtp.out" 2>&1 &
echo $! > "$run/smtp.pid"
fastcgi-mono-server4 /applications=/:"$web"/ /socket=tcp:127.0.0.1:"$fcgi_port" \
    /logfile="$run/fastcgi.log" /loglevels=Standard >"$run/fastcgi.out" 2>&1 &
echo $! > "$run/fastcgi.pid"

sed -e "s|@RUN@|$run|g" -e "s|@WEBROOT@|$web|g" -e "s|@WEB_PORT@|$web_port|g" -e "s|@FCGI_PORT@|$fcgi_port|g" \
    nginx.conf > "$run/nginx.conf"
nginx -e "$run/nginx-error.log" -c "$run/nginx.conf"

for _ in $(seq 60); do
    code="$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$web_port/Probe" || true)"
    [ "$code" = 200 ] && break
    sleep 1
done

cat <<TEXT
RemoteTech runs on http://127.0.0.1:$web_port/
Sign in with company demo, user admin, password demo (the administrator's pages), or tech1/demo
(a technician: refused, as no licence is installed). Logs: .run/. Stop it with: ./start.sh stop
TEXT
