/* Stand-in for the native engine's network host (the EnetSocket_* entry points that 002's EnetSocket
 * calls through DllImport("__Internal")). It hands every call on to Debian's ENet library (libenet),
 * so a server and its clients really exchange UDP packets. A packet carries the managed channel id
 * (a 32-bit number, 0xFFFFFFFF for the control channel) in front of its bytes; ENet's own channel 0
 * carries reliable packets and channel 1 unreliable ones. Peers are named by their index in the
 * host's peer table: a client's first connection, to its server, is peer 0. */
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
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
