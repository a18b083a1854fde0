#!/bin/bash
# Starts the Leaf client on this machine the way a user starts it (after the build, see README):
#  - an X display: Xvfb :99 when DISPLAY is unset; MONO_IOMAP=all for the paths the code writes
#    with backslashes;
#  - what the installer would have set: the installed version in the registry (CURRENT_VERSION,
#    which the version check compares with the version file), the address of the client's
#    remote-control object (RemObj_URL) on 127.0.0.1 (Mono's HTTP channel bound to 127.0.0.1
#    answers only requests addressed to 127.0.0.1, not to the default's "localhost"), and the user
#    in the group the administrator check asks about (Mono reads roles from the Unix groups), and
#    the install folder (Install_Dir; the client's folder is <Install_Dir>\Leaf CE\bin, here a link
#    to bin/ kept beside the accounts), where lnscrunner and the service find Leaf.exe;
#  - the stand-in servers (stubs/DataStore: the datastore web service, the config service and the
#    version file, LEAF_VERSION_FILE or bin/version2.xml) on 127.0.0.1:8780, where Leaf.exe.config
#    points; the accounts are kept in ~/.local/share/LeafDataStore/accounts.xml;
#  - the client in its install folder bin/, with the arguments given (/autologin, /nonautologin,
#    /silentmode). When it exits, the stand-ins (and an Xvfb started here) are stopped.
set -e
cd "$(dirname "$0")"

if [ -z "$DISPLAY" ]; then
    Xvfb :99 -screen 0 1280x1024x24 >/dev/null 2>&1 &
    xvfb=$!
    export DISPLAY=:99
fi
export MONO_IOMAP=all

data="${XDG_DATA_HOME:-$HOME/.local/share}/LeafDataStore"
mkdir -p "$data/install/Leaf CE"
ln -sfn "$(pwd)/bin" "$data/install/Leaf CE/bin"
LEAF_INSTALL="$data/install" csharp -e 'Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZalnoRix\Leaf Community Edition", "CURRENT_VERSION", "3.0.0");
    Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZalnoRix\Leaf Community Edition", "Install_Dir", System.Environment.GetEnvironmentVariable("LEAF_INSTALL"));
    Microsoft.Win32.Registry.SetValue(@"HKEY_USERS\.DEFAULT\SOFTWARE\ZalnoRix", "RemObj_URL", "http://127.0.0.1:6888/RallaLix.LeafService");' >/dev/null
getent group Administrator >/dev/null || groupadd Administrator
id -nG "$(id -un)" | grep -qw Administrator || usermod -aG Administrator "$(id -un)"

mono bin/LeafDataStore.exe --port 8780 --accounts "$data/accounts.xml" \
    --version-file "$(realpath "${LEAF_VERSION_FILE:-bin/version2.xml}")" &
server=$!
trap 'kill $server ${xvfb:-} 2>/dev/null' EXIT
for i in $(seq 50); do
    (exec 3<>/dev/tcp/127.0.0.1/8780) 2>/dev/null && break
    sleep 0.2
done

cd bin
# The client ends its own process (it kills itself), so its exit status says nothing.
mono Leaf.exe "$@" || true
