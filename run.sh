#!/usr/bin/env bash
# bash run.sh test  : installs what is missing, builds, brings up the service stand-in, runs the tests.
# bash run.sh start : the same, then starts the program (on $DISPLAY, or under Xvfb where there is none).
set -e
cd "$(dirname "$0")"
faltan=""
for paquete in mono-devel libgdiplus xvfb; do
    dpkg -s "$paquete" >/dev/null 2>&1 || faltan="$faltan $paquete"
done
if [ -n "$faltan" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $faltan
fi
dotnet build SYVODEXResidente.slnx -nologo -v q

mono stubs/wsFarmaResV2/bin/Debug/net48/wsFarmaResV2.Stub.exe &
servicio=$!
trap 'kill $servicio' EXIT
for intento in $(seq 50); do
    (exec 3<>/dev/tcp/127.0.0.1/50123) 2>/dev/null && break
    sleep 0.2
done

export MONO_IOMAP=all
pantalla=""
[ -n "$DISPLAY" ] || pantalla="xvfb-run -a"
case "$1" in
    test) $pantalla dotnet test SYVODEXResidente.slnx --no-build ;;
    start)
        # Mono names another process after its runtime's file: the runtime under the program's
        # name lets a second copy find the first by ProcessNameResidente.
        programa=003_SYVODEXResidenteWin/bin/Debug/net48/SYVODEX.Residente.Win
        [ -e "$programa" ] || cp "$(readlink -f "$(command -v mono)")" "$programa"
        $pantalla "$programa" "$programa.exe" ;;
    *) echo "uso: bash run.sh test|start"; exit 2 ;;
esac
