/* Stand-in for the native engine's network layer, as Ixtarex.Engine reaches it through DllImport("__Internal"):
 * - the network host (the EnetSocket_* entry points of EnetSocket). It hands every call on to
 *   Debian's ENet library (libenet), so a server and its clients really exchange UDP packets. A
 *   packet carries the managed channel id (a 32-bit number, 0xFFFFFFFF for the control channel) in
 *   front of its bytes; ENet's own channel 0 carries reliable packets and channel 1 unreliable ones.
 *   Peers are named by their index in the host's peer table: a client's first connection, to its
 *   server, is peer 0.
 * - the game server's listener (ServerManager_*): it accepts TCP clients on a port (or a unix
 *   socket at a path) on its own thread, reads each client's first framed lobby message (the
 *   header of Ixtarex.Engine's MessageReader: 0xbb, type 2, body length) and hands it, with the client's
 *   socket, to the managed side.
 * - the sockets the listener hands over (TcpNativeSocket_*), plain non-blocking BSD sockets. */
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <errno.h>
#include <pthread.h>
#include <poll.h>
#include <unistd.h>
#include <sys/ioctl.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <netinet/in.h>
#include <enet/enet.h>

typedef void (*EnetConnectionFunction)(int instance, int peerId);
typedef void (*EnetPacketFunction)(int instance, int peerId, uint32_t channelId, const void *data, int length, int roundTripTime);

typedef struct
{
    int instance;
    EnetConnectionFunction onConnected;
    EnetConnectionFunction onDisconnected;
    EnetPacketFunction onPacketReceived;
    ENetHost *host;
} EnetSocket;

static int enetInitialized;

void *EnetSocket_Construct(int instance, EnetConnectionFunction onConnected, EnetConnectionFunction onDisconnected, EnetPacketFunction onPacketReceived)
{
    if (!enetInitialized && enet_initialize() == 0)
        enetInitialized = 1;
    EnetSocket *self = calloc(1, sizeof(EnetSocket));
    self->instance = instance;
    self->onConnected = onConnected;
    self->onDisconnected = onDisconnected;
    self->onPacketReceived = onPacketReceived;
    return self;
}

void EnetSocket_Destruct(EnetSocket *self)
{
    if (self->host)
        enet_host_destroy(self->host);
    free(self);
}

static unsigned char CreateHost(EnetSocket *self, const ENetAddress *address, uint32_t peers, uint32_t channels)
{
    if (self->host)
        enet_host_destroy(self->host);
    /* Reliable and unreliable packets need ENet channels 0 and 1. */
    self->host = enet_host_create(address, peers, channels < 2 ? 2 : channels, 0, 0);
    return self->host != NULL;
}

unsigned char EnetSocket_StartServer_private(EnetSocket *self, uint32_t connections, int listenPort, uint32_t channelLimit)
{
    ENetAddress address;
    address.host = ENET_HOST_ANY;
    address.port = (enet_uint16)listenPort;
    return CreateHost(self, &address, connections, channelLimit);
}

unsigned char EnetSocket_StartClient_private(EnetSocket *self, uint32_t serverCount, uint32_t channelCount)
{
    return CreateHost(self, NULL, serverCount, channelCount);
}

int EnetSocket_Connect_private(EnetSocket *self, const char *ip, int port, uint32_t channelCount)
{
    ENetAddress address;
    if (!self->host || enet_address_set_host(&address, ip) != 0)
        return -1;
    address.port = (enet_uint16)port;
    ENetPeer *peer = enet_host_connect(self->host, &address, channelCount < 2 ? 2 : channelCount, 0);
    return peer ? (int)(peer - self->host->peers) : -1;
}

static ENetPeer *Peer(EnetSocket *self, int peerId)
{
    if (!self->host || peerId < 0 || (size_t)peerId >= self->host->peerCount)
        return NULL;
    return &self->host->peers[peerId];
}

unsigned char EnetSocket_Disconnect(EnetSocket *self, int peerId)
{
    ENetPeer *peer = Peer(self, peerId);
    if (!peer || peer->state == ENET_PEER_STATE_DISCONNECTED)
        return 0;
    enet_peer_disconnect(peer, 0);
    enet_host_flush(self->host);
    return 1;
}

unsigned char EnetSocket_Disconnect0(EnetSocket *self)
{
    return EnetSocket_Disconnect(self, 0);
}

/* Every connected peer is told at once, and the host stops listening. */
unsigned char EnetSocket_Shutdown(EnetSocket *self)
{
    if (!self->host)
        return 0;
    for (size_t i = 0; i < self->host->peerCount; i++)
        if (self->host->peers[i].state != ENET_PEER_STATE_DISCONNECTED)
            enet_peer_disconnect_now(&self->host->peers[i], 0);
    enet_host_destroy(self->host);
    self->host = NULL;
    return 1;
}

/* type 0 is reliable, 1 unreliable; peerId -1 sends to every peer. */
unsigned char EnetSocket_SendPacket(EnetSocket *self, const void *data, int length, int peerId, uint32_t channelId, int type)
{
    if (!self->host || length < 0)
        return 0;
    ENetPacket *packet = enet_packet_create(NULL, (size_t)length + 4, type == 0 ? ENET_PACKET_FLAG_RELIABLE : 0);
    if (!packet)
        return 0;
    for (int i = 0; i < 4; i++)
        packet->data[i] = (enet_uint8)(channelId >> (8 * i));
    if (length > 0)
        memcpy(packet->data + 4, data, (size_t)length);
    enet_uint8 enetChannel = type == 0 ? 0 : 1;
    if (peerId < 0)
    {
        enet_host_broadcast(self->host, enetChannel, packet);
        return 1;
    }
    ENetPeer *peer = Peer(self, peerId);
    if (!peer || enet_peer_send(peer, enetChannel, packet) != 0)
    {
        if (packet->referenceCount == 0)
            enet_packet_destroy(packet);
        return 0;
    }
    return 1;
}

void EnetSocket_FlushHost(EnetSocket *self)
{
    if (self->host)
        enet_host_flush(self->host);
}

/* Handles at most one pending event, without waiting; answers whether there was one. */
unsigned char EnetSocket_ProcessEvent_private(EnetSocket *self)
{
    ENetEvent event;
    if (!self->host || enet_host_service(self->host, &event, 0) <= 0)
        return 0;
    int peerId = (int)(event.peer - self->host->peers);
    switch (event.type)
    {
    case ENET_EVENT_TYPE_CONNECT:
        self->onConnected(self->instance, peerId);
        break;
    case ENET_EVENT_TYPE_DISCONNECT:
        self->onDisconnected(self->instance, peerId);
        break;
    case ENET_EVENT_TYPE_RECEIVE:
        if (event.packet->dataLength >= 4)
        {
            uint32_t channelId = 0;
            for (int i = 0; i < 4; i++)
                channelId |= (uint32_t)event.packet->data[i] << (8 * i);
            self->onPacketReceived(self->instance, peerId, channelId, event.packet->data + 4,
                                   (int)event.packet->dataLength - 4, (int)event.peer->roundTripTime);
        }
        enet_packet_destroy(event.packet);
        break;
    default:
        break;
    }
    return 1;
}

void EnetSocket_Update_private(EnetSocket *self)
{
    while (EnetSocket_ProcessEvent_private(self))
        ;
}

int EnetSocket_GetPort(EnetSocket *self)
{
    return self->host ? self->host->address.port : 0;
}

int EnetSocket_GetConnectedPeers(EnetSocket *self)
{
    return self->host ? (int)self->host->connectedPeers : 0;
}

unsigned char EnetSocket_IsPeerConnected(EnetSocket *self, int peerId)
{
    ENetPeer *peer = Peer(self, peerId);
    return peer && peer->state == ENET_PEER_STATE_CONNECTED;
}

int EnetSocket_GetTimeoutLimit(EnetSocket *self, int peerId)
{
    ENetPeer *peer = Peer(self, peerId);
    return peer ? (int)peer->timeoutLimit : 0;
}

int EnetSocket_GetTimeoutMinimum(EnetSocket *self, int peerId)
{
    ENetPeer *peer = Peer(self, peerId);
    return peer ? (int)peer->timeoutMinimum : 0;
}

int EnetSocket_GetTimeoutMaximum(EnetSocket *self, int peerId)
{
    ENetPeer *peer = Peer(self, peerId);
    return peer ? (int)peer->timeoutMaximum : 0;
}

void EnetSocket_SetTimeoutLimit(EnetSocket *self, int peerId, int timeoutLimit)
{
    ENetPeer *peer = Peer(self, peerId);
    if (peer)
        enet_peer_timeout(peer, (enet_uint32)timeoutLimit, peer->timeoutMinimum, peer->timeoutMaximum);
}

void EnetSocket_SetTimeoutMinimum(EnetSocket *self, int peerId, int timeoutMinimum)
{
    ENetPeer *peer = Peer(self, peerId);
    if (peer)
        enet_peer_timeout(peer, peer->timeoutLimit, (enet_uint32)timeoutMinimum, peer->timeoutMaximum);
}

void EnetSocket_SetTimeoutMaximum(EnetSocket *self, int peerId, int timeoutMaximum)
{
    ENetPeer *peer = Peer(self, peerId);
    if (peer)
        enet_peer_timeout(peer, peer->timeoutLimit, peer->timeoutMinimum, (enet_uint32)timeoutMaximum);
}

void EnetSocket_SetPingInterval(EnetSocket *self, int peerId, int pingInterval)
{
    ENetPeer *peer = Peer(self, peerId);
    if (peer)
        enet_peer_ping_interval(peer, (enet_uint32)pingInterval);
}

void EnetSocket_ConfigureThrottle(EnetSocket *self, int peerId, uint32_t interval, uint32_t acceleration, uint32_t deceleration)
{
    ENetPeer *peer = Peer(self, peerId);
    if (peer)
        enet_peer_throttle_configure(peer, interval, acceleration, deceleration);
}

/* ServerManager */

typedef void (*AnubisMessageFunction)(const char *clientData, int socket);
typedef void (*ConnectionClosedFunction)(void);

static int listenSocket = -1;
static int listenPort;
static int listenIsLocal;
static pthread_t acceptThread;
static AnubisMessageFunction onAnubisMessage;
static ConnectionClosedFunction onConnectionClosed;

/* Reads exactly count bytes, waiting at most five seconds for each part; 0 on success. */
static int ReadFull(int fd, unsigned char *buffer, size_t count)
{
    while (count > 0)
    {
        struct pollfd wait = { fd, POLLIN, 0 };
        if (poll(&wait, 1, 5000) <= 0)
            return -1;
        ssize_t read = recv(fd, buffer, count, 0);
        if (read <= 0)
            return -1;
        buffer += read;
        count -= (size_t)read;
    }
    return 0;
}

static void *AcceptLoop(void *unused)
{
    (void)unused;
    for (;;)
    {
        int client = accept(listenSocket, NULL, NULL);
        if (client < 0)
        {
            if (errno == EINTR)
                continue;
            return NULL;
        }
        unsigned char header[6];
        int32_t length;
        if (ReadFull(client, header, sizeof header) != 0 || header[0] != 0xbb || header[1] != 2)
        {
            close(client);
            continue;
        }
        memcpy(&length, header + 2, sizeof length);
        char *body = length >= 0 && length <= (1 << 20) ? malloc((size_t)length + 1) : NULL;
        if (!body || ReadFull(client, (unsigned char *)body, (size_t)length) != 0)
        {
            free(body);
            close(client);
            continue;
        }
        body[length] = 0;
        onAnubisMessage(body, client);
        free(body);
    }
}

/* Listens on path when one is given, else on localPort of every address (0: a free port);
 * answers the port, 0 for a unix socket, -1 on failure. */
int ServerManager_private_StartServer(const char *path, AnubisMessageFunction onMessage, ConnectionClosedFunction onClosed, int localPort, unsigned char tunneling)
{
    (void)tunneling;
    if (listenSocket >= 0)
        return listenPort;
    int local = path && *path;
    int fd = socket(local ? AF_UNIX : AF_INET, SOCK_STREAM, 0);
    if (fd < 0)
        return -1;
    int yes = 1;
    setsockopt(fd, SOL_SOCKET, SO_REUSEADDR, &yes, sizeof yes);
    int bound;
    if (local)
    {
        struct sockaddr_un address = { .sun_family = AF_UNIX };
        strncpy(address.sun_path, path, sizeof address.sun_path - 1);
        unlink(path);
        bound = bind(fd, (struct sockaddr *)&address, sizeof address);
    }
    else
    {
        struct sockaddr_in address = { .sin_family = AF_INET, .sin_port = htons((uint16_t)localPort), .sin_addr.s_addr = htonl(INADDR_ANY) };
        bound = bind(fd, (struct sockaddr *)&address, sizeof address);
    }
    if (bound != 0 || listen(fd, 16) != 0)
    {
        close(fd);
        return -1;
    }
    listenPort = 0;
    if (!local)
    {
        struct sockaddr_in address;
        socklen_t size = sizeof address;
        getsockname(fd, (struct sockaddr *)&address, &size);
        listenPort = ntohs(address.sin_port);
    }
    listenIsLocal = local;
    onAnubisMessage = onMessage;
    onConnectionClosed = onClosed;
    listenSocket = fd;
    if (pthread_create(&acceptThread, NULL, AcceptLoop, NULL) != 0)
    {
        close(fd);
        listenSocket = -1;
        return -1;
    }
    return listenPort;
}

void ServerManager_private_Shutdown(void)
{
    if (listenSocket < 0)
        return;
    shutdown(listenSocket, SHUT_RDWR);
    close(listenSocket);
    pthread_join(acceptThread, NULL);
    listenSocket = -1;
    if (onConnectionClosed)
        onConnectionClosed();
}

unsigned char ServerManager_IsLocalServer(void)
{
    return listenSocket >= 0 && listenIsLocal;
}

/* TcpNativeSocket */

typedef struct
{
    int fd;
    int peerClosed;
    unsigned char *buffer;
    int capacity;
} NativeSocket;

typedef struct { int32_t Size; int32_t LastError; void *Data; } ReceiveDataInfo;
typedef struct { int32_t Size; int32_t LastError; } SendDataInfo;
typedef struct { uint32_t IP; uint16_t Port; } SocketAddressInfo;

void *TcpNativeSocket_Construct(int socket)
{
    NativeSocket *self = calloc(1, sizeof(NativeSocket));
    self->fd = socket;
    return self;
}

unsigned char TcpNativeSocket_CloseSocket(NativeSocket *self)
{
    if (self->fd < 0)
        return 0;
    shutdown(self->fd, SHUT_RDWR);
    close(self->fd);
    self->fd = -1;
    return 1;
}

void TcpNativeSocket_Destruct(NativeSocket *self)
{
    TcpNativeSocket_CloseSocket(self);
    free(self->buffer);
    free(self);
}

/* Data points into the socket's own buffer, good until the next receive. */
void TcpNativeSocket_ReceiveData(NativeSocket *self, int size, ReceiveDataInfo *ret)
{
    ret->Size = 0;
    ret->LastError = 0;
    ret->Data = NULL;
    if (self->fd < 0 || size <= 0)
        return;
    if (size > self->capacity)
    {
        unsigned char *grown = realloc(self->buffer, (size_t)size);
        if (!grown)
            return;
        self->buffer = grown;
        self->capacity = size;
    }
    ssize_t read = recv(self->fd, self->buffer, (size_t)size, MSG_DONTWAIT);
    if (read > 0)
    {
        ret->Size = (int32_t)read;
        ret->Data = self->buffer;
    }
    else if (read == 0)
        self->peerClosed = 1;
    else if (errno != EAGAIN && errno != EWOULDBLOCK)
        ret->LastError = errno;
}

void TcpNativeSocket_SendData(NativeSocket *self, const unsigned char *data, int offset, int size, SendDataInfo *ret)
{
    ret->Size = 0;
    ret->LastError = 0;
    while (self->fd >= 0 && ret->Size < size)
    {
        ssize_t sent = send(self->fd, data + offset + ret->Size, (size_t)(size - ret->Size), MSG_NOSIGNAL);
        if (sent < 0)
        {
            if (errno == EINTR)
                continue;
            ret->LastError = errno;
            return;
        }
        ret->Size += (int32_t)sent;
    }
}

/* The bytes waiting to be read; -1 once the peer closed its side. */
int TcpNativeSocket_GetAvailable(NativeSocket *self)
{
    int available = 0;
    if (self->fd < 0)
        return 0;
    if (ioctl(self->fd, FIONREAD, &available) != 0)
        return 0;
    if (available == 0 && !self->peerClosed)
    {
        struct pollfd wait = { self->fd, POLLIN, 0 };
        if (poll(&wait, 1, 0) > 0 && (wait.revents & (POLLIN | POLLHUP)))
            self->peerClosed = 1;
    }
    return available == 0 && self->peerClosed ? -1 : available;
}

unsigned char TcpNativeSocket_GetPollWrite(NativeSocket *self, int microseconds)
{
    if (self->fd < 0)
        return 0;
    struct pollfd wait = { self->fd, POLLOUT, 0 };
    return poll(&wait, 1, microseconds / 1000) > 0 && (wait.revents & POLLOUT);
}

unsigned char TcpNativeSocket_GetHasSocket(NativeSocket *self)
{
    return self->fd >= 0;
}

static void EndPoint(int fd, int remote, SocketAddressInfo *ret)
{
    struct sockaddr_in address;
    socklen_t size = sizeof address;
    memset(ret, 0, sizeof *ret);
    if (fd < 0 || (remote ? getpeername(fd, (struct sockaddr *)&address, &size) : getsockname(fd, (struct sockaddr *)&address, &size)) != 0 || address.sin_family != AF_INET)
        return;
    ret->IP = address.sin_addr.s_addr;
    ret->Port = ntohs(address.sin_port);
}

void TcpNativeSocket_GetLocalEndPoint(NativeSocket *self, SocketAddressInfo *ret)
{
    EndPoint(self->fd, 0, ret);
}

void TcpNativeSocket_GetRemoteEndPoint(NativeSocket *self, SocketAddressInfo *ret)
{
    EndPoint(self->fd, 1, ret);
}
