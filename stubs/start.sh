#!/usr/bin/env bash
# Builds the program and the stand-ins, maps the vendor and QQ host names to loopback addresses in
# /etc/hosts (needs root), starts the stand-ins there (vendor and QQ on port 80, the auction relay
# on Args Host:Port 127.0.0.1:6888), then starts 106.exe under the current DISPLAY. The stand-ins
# stop when the program ends. An update release for the vendor stand-in goes into
# stubs/release/release.txt (see stubs/VendorService.cs).
set -e
cd "$(dirname "$0")/.."
dotnet build -v q -nologo 106.csproj
dotnet build -v q -nologo stubs/StandIns.csproj
grep -q ' www.vendor.example$' /etc/hosts || echo '127.0.0.2 www.vendor.example' >> /etc/hosts
grep -q ' w.qq.com$' /etc/hosts || echo '127.0.0.3 w.qq.com' >> /etc/hosts
mkdir -p stubs/release
mono stubs/bin/Debug/net48/StandIns.exe http://www.vendor.example:80/ stubs/release/release.txt http://w.qq.com:80/ 127.0.0.1:6888 &
standins=$!
trap 'kill $standins' EXIT
sleep 2
cd bin/Debug/net48
MONO_IOMAP=all mono 106.exe
