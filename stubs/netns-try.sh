#!/bin/bash
# Tries the peer jobs with two clients on this machine, each in a network namespace of
# its own (a client owns TCP 6887/6888 and UDP 6886, so two can't share one namespace):
#   leafA 10.77.0.1 <- veth pair -> leafB 10.77.0.2
# The datastore stand-in runs in the root namespace on 127.0.0.1:18780; a small forwarder makes it
# 127.0.0.1:8780 inside each namespace, where Leaf.exe.config points. The users ann (A) and bob (B)
# are signed up with the password secret1, and ann's network "Home" holds bob as a joined member.
# Each client has its own HOME, XDG and temporary folders (registry, user database, shares, the
# single-instance lock; the engine's own IP LEAF_P2P_IP) and its own display (Xvfb :71 for A, :72 for B); each is started at its login
# window (with its log file, in <data>/ZalnoRix/*.log). Then sign in, Connect, chat, share and Disconnect as a user does (screenshots with
#   DISPLAY=:71 import -window root a.png).
# Usage (as root, after the build):  stubs/netns-try.sh up | down
# "up" leaves everything running (logs and pids in /tmp/leaf-netns); "down" stops it and removes
# the namespaces.
set -e
cd "$(dirname "$0")/.."
ROOT=$(pwd)
T=/tmp/leaf-netns

down() {
    for f in "$T"/*.pid; do
        [ -f "$f" ] && kill "$(cat "$f")" 2>/dev/null || true
    done
    rm -f "$T"/*.pid
    ip netns del leafA 2>/dev/null || true
    ip netns del leafB 2>/dev/null || true
}

up() {
    down
    mkdir -p "$T"
    ip netns add leafA
    ip netns add leafB
    ip link add leafvA type veth peer name leafvB
    ip link set leafvA netns leafA
    ip link set leafvB netns leafB
    ip netns exec leafA ip addr add 10.77.0.1/24 dev leafvA
    ip netns exec leafB ip addr add 10.77.0.2/24 dev leafvB
    for n in A B; do
        ip netns exec leaf$n ip link set lo up
        ip netns exec leaf$n ip link set leafv$n up
    done

    # The datastore stand-in, and 127.0.0.1:8780 of each namespace forwarded to it.
    mono bin/LeafDataStore.exe --port 18780 --accounts "$T/accounts.xml" --version-file "$ROOT/bin/version2.xml" \
        > "$T/datastore.log" 2>&1 &
    echo $! > "$T/datastore.pid"
    cat > "$T/forward.py" <<'EOF'
# Listens on 127.0.0.1:8780 in each namespace named and forwards to 127.0.0.1:18780 of the
# namespace it was started in (setns: a socket stays in the namespace it was made in).
import ctypes, os, socket, sys, threading
libc = ctypes.CDLL("libc.so.6", use_errno=True)
home = os.open("/proc/self/ns/net", os.O_RDONLY)
listeners = []
for name in sys.argv[1:]:
    fd = os.open("/var/run/netns/" + name, os.O_RDONLY)
    libc.setns(fd, 0x40000000)
    s = socket.socket(); s.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    s.bind(("127.0.0.1", 8780)); s.listen(16); listeners.append(s)
    libc.setns(home, 0x40000000)
def pipe(a, b):
    try:
        while True:
            d = a.recv(65536)
            if not d: break
            b.sendall(d)
    except OSError: pass
    finally:
        for x in (a, b):
            try: x.shutdown(socket.SHUT_RDWR)
            except OSError: pass
def serve(s):
    while True:
        c, _ = s.accept()
        u = socket.create_connection(("127.0.0.1", 18780))
        threading.Thread(target=pipe, args=(c, u), daemon=True).start()
        threading.Thread(target=pipe, args=(u, c), daemon=True).start()
for s in listeners[1:]:
    threading.Thread(target=serve, args=(s,), daemon=True).start()
serve(listeners[0])
EOF
    python3 "$T/forward.py" leafA leafB > "$T/forward.log" 2>&1 &
    echo $! > "$T/forward.pid"
    for i in $(seq 50); do
        (exec 3<>/dev/tcp/127.0.0.1/18780) 2>/dev/null && break
        sleep 0.2
    done

    # What the installer would have set (as start.sh does), the install folder this checkout's bin/.
    mkdir -p "$T/install/Leaf CE"
    ln -sfn "$ROOT/bin" "$T/install/Leaf CE/bin"
    LEAF_INSTALL="$T/install" csharp -e 'Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZalnoRix\Leaf Community Edition", "CURRENT_VERSION", "3.0.0");
        Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZalnoRix\Leaf Community Edition", "Install_Dir", System.Environment.GetEnvironmentVariable("LEAF_INSTALL"));' >/dev/null
    getent group Administrator >/dev/null || groupadd Administrator
    id -nG "$(id -un)" | grep -qw Administrator || usermod -aG Administrator "$(id -un)"

    # The users and ann's network with bob, through the datastore's own calls.
    cat > "$T/setup.cs" <<'EOF'
var s = new LeafClient.CalmeTroervice();
s.Url = "http://127.0.0.1:18780/peernetwork/services/CalmeTroService";
s.signup(new LeafClient.CalmeTrovc.Contact { username = "ann", fname = "Ann", lname = "Lee", email = "ann@example.org" }, "secret1");
s.signup(new LeafClient.CalmeTrovc.Contact { username = "bob", fname = "Bob", lname = "Ek", email = "bob@example.org" }, "secret1");
long id = s.createNetwork("ann", "Home");
s.inviteMember(id, "ann", "bob");
s.acceptNetwork(id, "bob");
print(id);
EOF
    (cd bin && csharp -r:Leaf.exe -r:System.Web.Services "$T/setup.cs") > "$T/setup.log" 2>&1

    local n=1
    for c in A B; do
        mkdir -p "$T/$c/home" "$T/$c/data/ZalnoRix/data" "$T/$c/config" "$T/$c/tmp"
        touch "$T/$c/data/ZalnoRix/data/hstorage.lfn"
        Xvfb :7$n -screen 0 1024x768x24 > "$T/$c/xvfb.log" 2>&1 &
        echo $! > "$T/xvfb$c.pid"
        sleep 1
        ip netns exec leaf$c env HOME="$T/$c/home" XDG_DATA_HOME="$T/$c/data" XDG_CONFIG_HOME="$T/$c/config" TMPDIR="$T/$c/tmp" \
            DISPLAY=:7$n MONO_IOMAP=all LEAF_P2P_IP=10.77.0.$n \
            sh -c 'csharp -e '\''Microsoft.Win32.Registry.SetValue(@"HKEY_USERS\.DEFAULT\SOFTWARE\ZalnoRix", "RemObj_URL", "http://127.0.0.1:6888/RallaLix.LeafService");
                       Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\ZalnoRix\Leaf Community Edition", "Enable Log File", "True");'\'' >/dev/null
                   cd bin && exec mono Leaf.exe /nonautologin' > "$T/$c/client.log" 2>&1 &
        echo $! > "$T/client$c.pid"
        n=$((n + 1))
    done
    echo "A: DISPLAY=:71 (ann, 10.77.0.1)  B: DISPLAY=:72 (bob, 10.77.0.2)  logs in $T"
}

case "$1" in
    up) up ;;
    down) down ;;
    *) echo "usage: $0 up|down" >&2; exit 1 ;;
esac
