#!/bin/sh
set -e
dotnet build src/SelraNia.Mobile.Service.csproj
run=/tmp/selrania-mobile
mkdir -p $run
kill $(cat $run/*.pid 2>/dev/null) 2>/dev/null || true
sleep 1
fastcgi-mono-server4 /applications=/:$PWD/src/SelraNia.Mobile.Service/ /socket=tcp:127.0.0.1:9000 > server.log 2>&1 &
echo $! > $run/fastcgi.pid
nginx -p $run -c $PWD/stubs/nginx.conf
curl -s --retry 20 --retry-delay 1 -u ann:ann-pass http://127.0.0.1:8080/MobileSerevice.svc > /dev/null
