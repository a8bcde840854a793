#!/usr/bin/env bash
# Builds the site (src/) and serves it on http://127.0.0.1:8080/ with fastcgi-mono-server4 behind
# nginx, both on loopback, until stopped. Creates the SQLite database when it is missing.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
site="$root/src"
db="$site/App_Data/elevator.db"

dotnet build "$site/ElevatorWebApi.csproj" -nologo -v q
[ -f "$db" ] || cat "$site/App_Data/schema.sql" "$root/stubs/users.sql" | sqlite3 "$db"

run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        root $site;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF

fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 &
fastcgi=$!
trap 'kill $fastcgi' EXIT
echo "Serving http://127.0.0.1:8080/ (Ctrl+C stops)"
nginx -p "$run" -e "$run/error.log" -c "$run/nginx.conf" -g 'daemon off;'
