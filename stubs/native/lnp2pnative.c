/*
 * Stand-in for the native P2P engine lnp2pnative.dll, which 002 p2pclient
 * (P2PClientManager.cs) calls through DllImport and which can't be had here.
 *
 * This is a plain stand-in: it builds no tunnels (nothing is encrypted or relayed) and talks
 * to no server. It keeps the state the calls ask for (parameters, listeners, connections,
 * route rules) and runs the callbacks the real engine would run, so that the project's code
 * can go on:
 *  - own IP (get_ip_p2p_native): engine parameter "peer_host" if set, else the environment
 *    variable LEAF_P2P_IP, else "127.0.0.1" (a host name is resolved to IPv4 locally);
 *  - a peer's tunnel IP (get_ip_p2pconn_native): only while a connection to the peer is
 *    open; parameter "peer_ip_<peer>" (engine or peer parameters), else the environment
 *    variable LEAF_P2P_PEER_IP_<peer>, else the address the peer's engine last spoke from,
 *    else "127.0.0.1"; -1 and "" when no tunnel is open;
 *  - an open this engine starts (the open calls without a connection name) fails, as the real
 *    engine's does with no route to the peer, when none of those addresses is known or it is
 *    the engine's own IP: the handler's progress_error, no connection kept, -1;
 *  - the peer learns of a connection as from the real engine's server: while started, the
 *    engine listens on UDP <own IP>:<"peer_port", else 6886>; opening a connection to a peer
 *    sends it "OPEN" (its engine calls new_connection, and the peer accepts with
 *    open_named_p2pconn or refuses with reject_named_p2pconn), closing or refusing one sends
 *    "CLOSE" (its engine drops the connection and calls close_connection). The open itself
 *    does not wait for the answer. Messages from the engine's own name are ignored;
 *  - packets go the same way: one sent to a peer with an open connection (or, with no peer
 *    named, to each peer of the active outbound route rules) goes to that peer's engine as
 *    "PKT" (the packet's bytes as they are), and that engine hands it to the incoming-packet
 *    callbacks of its active inbound route rules for the sender while it has a connection to
 *    the sender open. A packet to the engine's own name (the name given to start) goes to its
 *    own callbacks the same way; one to a peer with no open connection is dropped. Rules are
 *    matched by direction and peer only, not by the packet's addresses or ports.
 * Strings passed back through the callback structs are UTF-16, as on Windows.
 * stubs/native.targets builds it into bin/liblnp2pnative.so, where Mono finds it.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <pthread.h>
#include <unistd.h>
#include <netdb.h>
#include <arpa/inet.h>
#include <sys/socket.h>
#include <sys/time.h>

#define API __attribute__((visibility("default")))
typedef int BOOL;
typedef uint16_t wchar16;

typedef struct {
    void (*license_error)(int, const wchar16 *);
    void (*new_connection)(const wchar16 *, const wchar16 *, int, const wchar16 *);
    void (*close_connection)(const wchar16 *peer, const wchar16 *conn);
    void (*lost_server_connection)(void);
    void (*restore_server_connection)(void);
    void (*terminate)(int flag);
    void (*terminated)(void);
    void *data;
} P2PListener;

typedef struct {
    void (*opened)(void);
    BOOL (*network_data_changed)(const wchar16 *, const wchar16 *, const wchar16 *, int);
    void (*closed)(void);
    void *data;
} P2PAdapterListener;

typedef struct {
    void (*new_try)(void);
    void (*progress_max)(int);
    void (*progress_next)(void);
    void (*progress_done)(void);
    void (*progress_error)(int, int, const wchar16 *);
    void (*encryption_none)(void);
    void (*encryption_error)(int);
    void (*connected)(void);
    void *data;
} P2PConnPgrsHandler;

typedef void (*PktProc)(void *buf, int nbytes, const char *peer);

typedef struct Param { char *name, *val; struct Param *next; } Param;
typedef struct Conn { char *peer, *conn; struct Conn *next; } Conn;
typedef struct Rule {
    char *src, *dst, *peer; int sport, dport, proto, dir; PktProc in, out; struct Rule *next;
} Rule;

#define PROGRESS_STEPS 3

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Param *params, *p2pparams;
static Param *learned;          /* peer -> the address its engine last spoke from */
static Conn *conns;
static Rule *rules;
static int rules_active = 1;
static char *own_name;          /* non-NULL while started */
static P2PListener listener;
static P2PAdapterListener adapter;

static char *dup_or_null(const char *s) { return s ? strdup(s) : NULL; }
static void conn_free(Conn *c) { free(c->peer); free(c->conn); free(c); }
static void rule_free(Rule *r) { free(r->src); free(r->dst); free(r->peer); free(r); }
static int same(const char *a, const char *b) { return (!a || !b) ? a == b : strcmp(a, b) == 0; }

/* UTF-8 -> NUL-terminated UTF-16 (malloc'd; NULL in gives NULL out). */
static wchar16 *to_w16(const char *s) {
    if (!s) return NULL;
    size_t n = strlen(s), o = 0;
    wchar16 *w = malloc((n + 1) * sizeof(wchar16));
    if (!w) return NULL;
    const unsigned char *p = (const unsigned char *)s;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) c &= 0x3F >> more;
        while (more-- > 0 && (*p & 0xC0) == 0x80) c = (c << 6) | (*p++ & 0x3F);
        if (c >= 0x10000 && c <= 0x10FFFF) {
            c -= 0x10000;
            w[o++] = (wchar16)(0xD800 | (c >> 10));
            w[o++] = (wchar16)(0xDC00 | (c & 0x3FF));
        } else w[o++] = (wchar16)(c > 0xFFFF ? 0xFFFD : c);
    }
    w[o] = 0;
    return w;
}

/* ---- parameters (name -> value as text) ---- */
static void param_set(Param **tab, const char *name, const char *val) {
    if (!name) return;
    pthread_mutex_lock(&lock);
    Param **pp = tab;
    while (*pp && strcmp((*pp)->name, name) != 0) pp = &(*pp)->next;
    if (*pp) {
        Param *p = *pp;
        free(p->val);
        if (val) p->val = strdup(val);
        else { *pp = p->next; free(p->name); free(p); }
    } else if (val) {
        Param *p = calloc(1, sizeof *p);
        if (p) { p->name = strdup(name); p->val = strdup(val); p->next = *tab; *tab = p; }
    }
    pthread_mutex_unlock(&lock);
}

/* Caller holds the lock; the result stays valid while it does. */
static const char *param_get(Param *tab, const char *name) {
    for (; tab; tab = tab->next) if (strcmp(tab->name, name) == 0) return tab->val;
    return NULL;
}

static void params_free(Param **tab) {
    while (*tab) { Param *p = *tab; *tab = p->next; free(p->name); free(p->val); free(p); }
}

static void param_set_int(Param **tab, const char *name, int val) {
    char buf[16];
    snprintf(buf, sizeof buf, "%d", val);
    param_set(tab, name, buf);
}

API void set_param_strn_p2p_native(const char *n, const char *v) { param_set(&params, n, v); }
API void set_param_intn_p2p_native(const char *n, int v) { param_set_int(&params, n, v); }
API void set_p2pparam_strn_p2p_native(const char *n, const char *v) { param_set(&p2pparams, n, v); }
API void set_p2pparam_intn_p2p_native(const char *n, int v) { param_set_int(&p2pparams, n, v); }
API void cleanup_param_all_p2p_native(void) {
    pthread_mutex_lock(&lock);
    params_free(&params);
    params_free(&p2pparams);
    pthread_mutex_unlock(&lock);
}

/* Writes an IPv4 address for host (a dotted address or a name resolved locally) into
 * out, which holds 16 bytes (the default StringBuilder). Returns 0, or -1 with "". */
static int write_ip(const char *host, char *out) {
    struct in_addr a;
    char buf[INET_ADDRSTRLEN] = "";
    if (host && inet_pton(AF_INET, host, &a) == 1) {
        inet_ntop(AF_INET, &a, buf, sizeof buf);
    } else if (host && *host) {
        struct addrinfo hints = {0}, *res = NULL;
        hints.ai_family = AF_INET;
        if (getaddrinfo(host, NULL, &hints, &res) == 0 && res) {
            inet_ntop(AF_INET, &((struct sockaddr_in *)res->ai_addr)->sin_addr, buf, sizeof buf);
            freeaddrinfo(res);
        }
    }
    if (out) strcpy(out, buf);
    return buf[0] ? 0 : -1;
}

/* ---- signalling between engines (UDP) ---- */
#define DEFAULT_PEER_PORT 6886

static int sig_fd = -1;
static pthread_t sig_thread;
static volatile int sig_running;

/* Caller holds the lock. */
static int peer_port(void) {
    const char *p = param_get(params, "peer_port");
    return p && atoi(p) > 0 ? atoi(p) : DEFAULT_PEER_PORT;
}

/* Caller holds the lock. The address the engine knows for the peer, or NULL. */
static const char *known_addr(const char *peer) {
    char key[256];
    snprintf(key, sizeof key, "peer_ip_%s", peer);
    const char *ip = param_get(params, key);
    if (!ip) ip = param_get(p2pparams, key);
    snprintf(key, sizeof key, "LEAF_P2P_PEER_IP_%s", peer);
    if (!ip) ip = getenv(key);
    if (!ip) ip = param_get(learned, peer);
    return ip && *ip ? ip : NULL;
}

/* Caller holds the lock. The peer's address (malloc'd). */
static char *peer_addr(const char *peer) {
    const char *ip = known_addr(peer);
    return strdup(ip ? ip : "127.0.0.1");
}

/* The largest message: a UDP datagram's payload over IPv4. */
#define MAX_MSG 65507

static Conn *conn_find(const char *peer);

/* Sends "<kind>\t<own name>\t<body>" to the peer's engine, the body as bytes (a packet goes
 * as it is); nothing when not listening, or, with conn_only, when no connection to the peer
 * is open. A message too long for one datagram is dropped. */
static void send_msg(const char *kind, const char *peer, const void *body, size_t blen, int conn_only) {
    char ip[INET_ADDRSTRLEN], *msg = NULL;
    size_t len = 0;
    pthread_mutex_lock(&lock);
    int fd = sig_fd, port = peer_port();
    char *host = own_name && peer && (!conn_only || conn_find(peer)) ? peer_addr(peer) : NULL;
    if (host) {
        size_t head = strlen(kind) + strlen(own_name) + 2;
        if (head + blen <= MAX_MSG && (msg = malloc(head + blen + 1)) != NULL) {
            snprintf(msg, head + 1, "%s\t%s\t", kind, own_name);
            if (blen) memcpy(msg + head, body, blen);
            len = head + blen;
        }
    }
    pthread_mutex_unlock(&lock);
    if (msg && fd >= 0 && write_ip(host, ip) == 0) {
        struct sockaddr_in to = {0};
        to.sin_family = AF_INET;
        to.sin_port = htons((uint16_t)port);
        inet_pton(AF_INET, ip, &to.sin_addr);
        sendto(fd, msg, len, 0, (struct sockaddr *)&to, sizeof to);
    }
    free(msg);
    free(host);
}

static void signal_peer(const char *kind, const char *peer, const char *nconn) {
    if (!nconn) nconn = "";
    send_msg(kind, peer, nconn, strlen(nconn), 0);
}

static Conn *conn_take(const char *peer, const char *nconn);
static void deliver(const char *from, const uint8_t *data, int len);
API int get_ip_p2p_native(char *out);
static void report_closed(void (*cb)(const wchar16 *, const wchar16 *), Conn *c);

/* OPEN from a peer: new_connection; CLOSE: the connection is dropped and close_connection;
 * PKT (while a connection to the peer is open): the packet to the inbound rules for it. */
static void *signal_loop(void *arg) {
    (void)arg;
    char buf[MAX_MSG + 1], addr[INET_ADDRSTRLEN];
    while (sig_running) {
        struct sockaddr_in from;
        socklen_t len = sizeof from;
        ssize_t n = recvfrom(sig_fd, buf, sizeof buf - 1, 0, (struct sockaddr *)&from, &len);
        if (n <= 0) continue;
        buf[n] = 0;
        /* kind and peer end at a tab; the rest (the connection's name, or a packet) is bytes */
        char *kind = buf, *peer = memchr(buf, '\t', (size_t)n), *body = NULL;
        if (!peer) continue;
        *peer++ = 0;
        if ((body = memchr(peer, '\t', (size_t)(buf + n - peer))) != NULL) *body++ = 0;
        else body = buf + n;
        int blen = (int)(buf + n - body);
        char *nconn = body;
        inet_ntop(AF_INET, &from.sin_addr, addr, sizeof addr);
        pthread_mutex_lock(&lock);
        int ours = own_name && strcmp(peer, own_name) != 0;
        P2PListener l = listener;
        Conn *c = ours && strcmp(kind, "CLOSE") == 0 ? conn_take(peer, NULL) : NULL;
        int pkt = ours && strcmp(kind, "PKT") == 0 && conn_find(peer);
        pthread_mutex_unlock(&lock);
        if (!ours) continue;
        param_set(&learned, peer, addr);
        if (pkt) deliver(peer, (const uint8_t *)body, blen);
        else if (strcmp(kind, "OPEN") == 0 && l.new_connection) {
            wchar16 *wp = to_w16(peer), *wc = to_w16(nconn), *wa = to_w16("");
            l.new_connection(wp, wc, 0, wa);
            free(wp); free(wc); free(wa);
        } else if (c) report_closed(l.close_connection, c);
    }
    return NULL;
}

/* Listens on <own IP>:<peer port>; without the port (taken by another engine on this
 * machine) there is no signalling. */
static void signal_start(void) {
    char ip[INET_ADDRSTRLEN];
    if (sig_fd >= 0 || get_ip_p2p_native(ip) != 0) return;
    pthread_mutex_lock(&lock);
    int port = peer_port();
    pthread_mutex_unlock(&lock);
    int fd = socket(AF_INET, SOCK_DGRAM, 0);
    struct sockaddr_in me = {0};
    struct timeval tv = {0, 200000};
    me.sin_family = AF_INET;
    me.sin_port = htons((uint16_t)port);
    inet_pton(AF_INET, ip, &me.sin_addr);
    setsockopt(fd, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
    if (fd < 0 || bind(fd, (struct sockaddr *)&me, sizeof me) != 0) {
        if (fd >= 0) close(fd);
        return;
    }
    sig_fd = fd;
    sig_running = 1;
    if (pthread_create(&sig_thread, NULL, signal_loop, NULL) != 0) {
        sig_running = 0; close(fd); sig_fd = -1;
    }
}

static void signal_stop(void) {
    if (sig_fd < 0) return;
    sig_running = 0;
    if (!pthread_equal(pthread_self(), sig_thread)) pthread_join(sig_thread, NULL);
    else pthread_detach(sig_thread);
    close(sig_fd);
    sig_fd = -1;
}

/* ---- engine life ---- */
API int init_p2p_native(void) { return 0; }

static void forget_all(void) {
    while (conns) { Conn *c = conns; conns = c->next; conn_free(c); }
    while (rules) { Rule *r = rules; rules = r->next; rule_free(r); }
    rules_active = 1;
    free(own_name); own_name = NULL;
    memset(&listener, 0, sizeof listener);
    memset(&adapter, 0, sizeof adapter);
}

API void destroy_p2p_native(void) {
    signal_stop();
    pthread_mutex_lock(&lock); forget_all(); params_free(&learned); pthread_mutex_unlock(&lock);
}

API int start_p2p_alstnr_native(const char *name, const char *pwd, const P2PListener *l,
                                const P2PAdapterListener *al) {
    if (!name || !*name || !pwd) return -1;
    pthread_mutex_lock(&lock);
    free(own_name);
    own_name = strdup(name);
    if (l) listener = *l; else memset(&listener, 0, sizeof listener);
    if (al) adapter = *al; else memset(&adapter, 0, sizeof adapter);
    void (*opened)(void) = adapter.opened;
    pthread_mutex_unlock(&lock);
    signal_start();
    if (opened) opened();
    return 0;
}

/* The licence is accepted as given: the stand-in checks no licences. */
API int start_p2p_alstnr_lkey_native(const char *name, const char *pwd, const void *lic /* {int id; char *str;} */,
                                     const P2PListener *l, const P2PAdapterListener *al) {
    (void)lic; return start_p2p_alstnr_native(name, pwd, l, al);
}

/* Reports a connection closed through the listener (outside the lock) and frees it. */
static void report_closed(void (*cb)(const wchar16 *, const wchar16 *), Conn *c) {
    wchar16 *wp = to_w16(c->peer), *wc = to_w16(c->conn);
    if (cb) cb(wp, wc);
    free(wp); free(wc); conn_free(c);
}

/* Closes every connection (its peer is told, close_connection for each), the adapter
 * (closed), then reports terminated. */
API void stop_p2p_native(void) {
    pthread_mutex_lock(&lock);
    Conn *list = conns;
    conns = NULL;
    pthread_mutex_unlock(&lock);
    for (Conn *c = list; c; c = c->next) signal_peer("CLOSE", c->peer, c->conn);
    signal_stop();
    pthread_mutex_lock(&lock);
    P2PListener l = listener;
    void (*closed)(void) = own_name ? adapter.closed : NULL;
    forget_all();
    pthread_mutex_unlock(&lock);
    while (list) { Conn *c = list; list = c->next; report_closed(l.close_connection, c); }
    if (closed) closed();
    if (l.terminated) l.terminated();
}

API int get_ip_p2p_native(char *out) {
    pthread_mutex_lock(&lock);
    const char *host = param_get(params, "peer_host");
    if (!host || !*host) host = getenv("LEAF_P2P_IP");
    char *h = strdup(host && *host ? host : "127.0.0.1");
    pthread_mutex_unlock(&lock);
    int r = write_ip(h, out);            /* may resolve a name: not under the lock */
    free(h);
    return r;
}

/* ---- connections ---- */
static Conn *conn_find(const char *peer) {
    Conn *c = conns;
    while (c && strcmp(c->peer, peer) != 0) c = c->next;
    return c;
}

/* Whether an open that this engine starts reaches the peer: its address is known and is not
 * the engine's own IP. */
static int reachable(const char *peer) {
    char own[INET_ADDRSTRLEN], ip[INET_ADDRSTRLEN];
    if (get_ip_p2p_native(own) != 0) return 0;
    pthread_mutex_lock(&lock);
    char *host = dup_or_null(known_addr(peer));
    pthread_mutex_unlock(&lock);
    int r = host && write_ip(host, ip) == 0 && strcmp(ip, own) != 0;
    free(host);
    return r;
}

/* enc < 0: not given, so the peer parameter "encryption" decides. */
static int open_conn(const char *peer, int enc, const char *nconn, const P2PConnPgrsHandler *h) {
    P2PConnPgrsHandler hd;
    if (h) hd = *h; else memset(&hd, 0, sizeof hd); /* the caller frees *h on return */
    if (!nconn && peer && *peer && !reachable(peer)) {
        wchar16 *w = to_w16("The peer can't be reached.");
        if (hd.progress_error) hd.progress_error(0, -1, w);
        free(w);
        return -1;
    }
    pthread_mutex_lock(&lock);
    if (!own_name || !peer || !*peer) { pthread_mutex_unlock(&lock); return -1; }
    if (enc < 0) {
        const char *e = param_get(p2pparams, "encryption");
        enc = e && (atoi(e) != 0 || strcasecmp(e, "true") == 0);
    }
    Conn *c = conn_find(peer);
    if (!c && (c = calloc(1, sizeof *c)) != NULL) {
        c->peer = strdup(peer); c->next = conns; conns = c;
    }
    if (c) { free(c->conn); c->conn = strdup(nconn ? nconn : ""); }
    pthread_mutex_unlock(&lock);
    if (!c) return -1;
    if (!nconn) signal_peer("OPEN", peer, "");   /* a named open answers the peer's OPEN */
    if (hd.new_try) hd.new_try();
    if (hd.progress_max) hd.progress_max(PROGRESS_STEPS);
    for (int i = 0; i < PROGRESS_STEPS; i++) if (hd.progress_next) hd.progress_next();
    if (hd.progress_done) hd.progress_done();
    if (enc == 0 && hd.encryption_none) hd.encryption_none();
    if (hd.connected) hd.connected();
    return 0;
}

API int open_p2pconn_native(const char *p, P2PConnPgrsHandler *h) { return open_conn(p, -1, NULL, h); }
API int open_mtype_p2pconn_native(const char *p, int m, P2PConnPgrsHandler *h) { (void)m; return open_conn(p, -1, NULL, h); }
API int open_enc_p2pconn_native(const char *p, int e, P2PConnPgrsHandler *h) { return open_conn(p, e, NULL, h); }
API int open_enc_mtype_p2pconn_native(const char *p, int e, int m, P2PConnPgrsHandler *h) { (void)m; return open_conn(p, e, NULL, h); }
API int open_adata_p2pconn_native(const char *p, const char *a, P2PConnPgrsHandler *h) { (void)a; return open_conn(p, -1, NULL, h); }
API int open_adata_mtype_p2pconn_native(const char *p, const char *a, int m, P2PConnPgrsHandler *h) { (void)a; (void)m; return open_conn(p, -1, NULL, h); }
API int open_enc_adata_p2pconn_native(const char *p, int e, const char *a, P2PConnPgrsHandler *h) { (void)a; return open_conn(p, e, NULL, h); }
API int open_enc_adata_mtype_p2pconn_native(const char *p, int e, const char *a, int m, P2PConnPgrsHandler *h) { (void)a; (void)m; return open_conn(p, e, NULL, h); }
API int open_named_p2pconn_native(const char *p, const char *n, P2PConnPgrsHandler *h) { return open_conn(p, -1, n, h); }

/* Unlinks the connection to peer (and, if nconn is given, only with that name). */
static Conn *conn_take(const char *peer, const char *nconn) {
    if (!peer) return NULL;
    for (Conn **pp = &conns; *pp; pp = &(*pp)->next) {
        Conn *c = *pp;
        if (strcmp(c->peer, peer) == 0 && (!nconn || strcmp(c->conn, nconn) == 0)) { *pp = c->next; return c; }
    }
    return NULL;
}

/* The peer that asked is told (CLOSE) whether or not the connection was kept here. */
API int reject_named_p2pconn_native(const char *peer, const char *nconn, const char *str) {
    (void)str;
    signal_peer("CLOSE", peer, nconn);
    pthread_mutex_lock(&lock);
    Conn *c = conn_take(peer, nconn);
    pthread_mutex_unlock(&lock);
    if (c) conn_free(c);
    return c ? 0 : -1;
}

API int close_p2pconn_native(const char *peer) {
    pthread_mutex_lock(&lock);
    Conn *c = conn_take(peer, NULL);
    void (*cb)(const wchar16 *, const wchar16 *) = listener.close_connection;
    pthread_mutex_unlock(&lock);
    if (c) signal_peer("CLOSE", c->peer, c->conn);
    if (c) report_closed(cb, c);
    return c ? 0 : -1;
}

API int get_ip_p2pconn_native(const char *peer, char *out) {
    char *h = NULL;
    if (out) out[0] = 0;
    if (!peer || !*peer) return -1;
    pthread_mutex_lock(&lock);
    if (conn_find(peer)) h = peer_addr(peer);
    pthread_mutex_unlock(&lock);
    int r = h ? write_ip(h, out) : -1;
    free(h);
    return r;
}

/* ---- route rules ---- */
API void apply_route_rules_p2p_native(BOOL on) {
    pthread_mutex_lock(&lock);
    rules_active = on != 0;
    pthread_mutex_unlock(&lock);
}

API int add_route_rule_inoutproc_p2p_native(const char *src, int sport, const char *dst, int dport,
                                            int proto, int dir, const char *peer, PktProc in, PktProc out) {
    Rule *r = calloc(1, sizeof *r);
    if (!r) return -1;
    r->src = dup_or_null(src); r->dst = dup_or_null(dst); r->peer = dup_or_null(peer);
    r->sport = sport; r->dport = dport; r->proto = proto; r->dir = dir; r->in = in; r->out = out;
    pthread_mutex_lock(&lock);
    Rule **pp = &rules;                 /* keep them in the order added */
    while (*pp) pp = &(*pp)->next;
    *pp = r;
    pthread_mutex_unlock(&lock);
    return 0;
}

API int add_route_rule_inproc_p2p_native(const char *src, int sport, const char *dst, int dport,
                                         int proto, int dir, const char *peer, PktProc in)
{ return add_route_rule_inoutproc_p2p_native(src, sport, dst, dport, proto, dir, peer, in, NULL); }

API int add_route_rule_p2p_native(const char *src, int sport, const char *dst, int dport,
                                  int proto, int dir, const char *peer)
{ return add_route_rule_inoutproc_p2p_native(src, sport, dst, dport, proto, dir, peer, NULL, NULL); }

/* Removes the first rule with the same seven fields; -1 if there is none. */
API int del_route_rule_p2p_native(const char *src, int sport, const char *dst, int dport,
                                  int proto, int dir, const char *peer) {
    Rule *found = NULL;
    pthread_mutex_lock(&lock);
    for (Rule **pp = &rules; *pp; pp = &(*pp)->next) {
        Rule *r = *pp;
        if (same(r->src, src) && r->sport == sport && same(r->dst, dst) && r->dport == dport &&
            r->proto == proto && r->dir == dir && same(r->peer, peer)) {
            *pp = r->next; found = r; break;
        }
    }
    pthread_mutex_unlock(&lock);
    if (found) rule_free(found);
    return found ? 0 : -1;
}

/* ---- packets ---- */
#define MAX_PROCS 32
#define MAX_PEERS 32

/* A packet from peer (another engine, or this one's own name) arrives here: it goes once to
 * each distinct incoming-packet callback of the active inbound rules for that peer (or for
 * any peer). */
static void deliver(const char *from, const uint8_t *data, int len) {
    PktProc procs[MAX_PROCS];
    int n = 0;
    if (!from || !data || len <= 0) return;
    pthread_mutex_lock(&lock);
    if (own_name && rules_active) {
        for (Rule *r = rules; r && n < MAX_PROCS; r = r->next) {
            if (r->dir != 1 || !r->in || (r->peer && strcmp(r->peer, from) != 0)) continue;
            int dup = 0;
            for (int i = 0; i < n; i++) dup |= procs[i] == r->in;
            if (!dup) procs[n++] = r->in;
        }
    }
    pthread_mutex_unlock(&lock);
    uint8_t *copy = n ? malloc((size_t)len) : NULL;
    for (int i = 0; copy && i < n; i++) {
        memcpy(copy, data, (size_t)len);  /* the receiver gets the engine's buffer, not ours */
        procs[i](copy, len, from);
    }
    free(copy);
}

/* To the engine's own name: its own inbound rules; to another peer: that peer's engine, while
 * a connection to it is open. */
API void send_peer_p2ppkt_native(const char *peer, const uint8_t *data, int len) {
    if (!peer || !data || len <= 0) return;
    pthread_mutex_lock(&lock);
    int self = own_name && strcmp(peer, own_name) == 0;
    pthread_mutex_unlock(&lock);
    if (self) deliver(peer, data, len);
    else send_msg("PKT", peer, data, (size_t)len, 1);
}

/* No peer given: the packet goes once to each peer of the active outbound rules. */
API void send_p2ppkt_native(const uint8_t *data, int len) {
    char *peers[MAX_PEERS];
    int n = 0;
    if (!data || len <= 0) return;
    pthread_mutex_lock(&lock);
    if (own_name && rules_active)
        for (Rule *r = rules; r && n < MAX_PEERS; r = r->next) {
            if (r->dir != 0 || !r->peer) continue;
            int dup = 0;
            for (int i = 0; i < n; i++) dup |= strcmp(peers[i], r->peer) == 0;
            if (!dup && (peers[n] = strdup(r->peer)) != NULL) n++;
        }
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < n; i++) { send_peer_p2ppkt_native(peers[i], data, len); free(peers[i]); }
}

/* Packets from other engines go to the inbound rules' callbacks as they arrive, so there is
 * nothing to read here: the buffer is left as it is. */
API void recv_p2ppkt_native(const char *peer, uint8_t *buf, int len) { (void)peer; (void)buf; (void)len; }
