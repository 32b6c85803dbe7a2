/* Stand-in for the native navigation mesh (the builder and its path queries), as Ixtarex.Engine's
 * NavMeshComponent and NavQueryComponent reach it through DllImport("__Internal"). It builds no nav
 * mesh from geometry: a nav mesh is the saved data it is given, in this stand-in's own form (a 32-bit
 * triangle count, then each triangle's three corners as x, y, z floats), and it gives that data back.
 * Triangles that share an edge are neighbours; an obstacle (a polygon or a cylinder standing on its
 * position, up to its height) blocks the triangles whose middle it holds. A path goes from the
 * triangle under the start to the one under the end over unblocked neighbours (A* between triangle
 * middles) and passes the middle of each edge it crosses; with no such triangles or no way between
 * them it is not found. A point is snapped to the nearest point of the mesh, and a ray hits the mesh
 * where the segment first crosses one of its triangles. */
#include <math.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct { float x, y, z; } Vec3;

#define MAX_OBSTACLE_CORNERS 16

typedef struct {
    int ref;
    Vec3 position;
    int cornerCount;            /* 0 for a cylinder */
    Vec3 corners[MAX_OBSTACLE_CORNERS];
    float radius, height;
} Obstacle;

typedef struct {
    unsigned char *saved;
    int savedSize;
    int triangleCount;
    Vec3 *corners;              /* three a triangle */
    int *neighbours;            /* three a triangle, across the edge from corner i to i + 1; -1 none */
    Obstacle *obstacles;
    int obstacleCount, nextObstacleRef;
} NavMesh;

typedef struct {
    NavMesh *mesh;
    Vec3 *points;
    int pointCount;
    int includeFlags;
} NavQuery;

static Vec3 middle(const Vec3 *c) { Vec3 m = { (c[0].x + c[1].x + c[2].x) / 3, (c[0].y + c[1].y + c[2].y) / 3, (c[0].z + c[1].z + c[2].z) / 3 }; return m; }
static float distance(Vec3 a, Vec3 b) { return sqrtf((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z)); }
static int same(Vec3 a, Vec3 b) { return fabsf(a.x - b.x) < 1e-4f && fabsf(a.y - b.y) < 1e-4f && fabsf(a.z - b.z) < 1e-4f; }

/* Twice the signed area of the triangle a, b, p seen from above. */
static float side(Vec3 a, Vec3 b, Vec3 p) { return (b.x - a.x) * (p.z - a.z) - (b.z - a.z) * (p.x - a.x); }

void *NavMeshComponent_Construct(void) { return calloc(1, sizeof(NavMesh)); }

static void navmesh_clear(NavMesh *m)
{
    free(m->saved);
    free(m->corners);
    free(m->neighbours);
    m->saved = NULL;
    m->corners = NULL;
    m->neighbours = NULL;
    m->savedSize = m->triangleCount = 0;
}

/* The handle itself stays valid (emptied): a blocker destroyed after the nav mesh still takes its
 * obstacle back from it. */
void NavMeshComponent_Destruct(void *self)
{
    NavMesh *m = self;
    navmesh_clear(m);
    free(m->obstacles);
    m->obstacles = NULL;
    m->obstacleCount = 0;
}

uint8_t NavMeshComponent_BuildFromSavedData(void *self, const unsigned char *data, int size, uint8_t swapEndianness)
{
    NavMesh *m = self;
    navmesh_clear(m);
    if (size < 4)
        return 0;
    m->saved = malloc(size);
    memcpy(m->saved, data, size);
    m->savedSize = size;

    unsigned char *words = malloc(size);
    memcpy(words, data, size);
    if (swapEndianness)
        for (int i = 0; i + 3 < size; i += 4)
        {
            unsigned char t = words[i]; words[i] = words[i + 3]; words[i + 3] = t;
            t = words[i + 1]; words[i + 1] = words[i + 2]; words[i + 2] = t;
        }
    int32_t count;
    memcpy(&count, words, 4);
    if (count < 0 || (size - 4) / (int)(9 * sizeof(float)) < count)
    {
        free(words);
        return 0;
    }
    m->triangleCount = count;
    m->corners = malloc(sizeof(Vec3) * 3 * (count ? count : 1));
    memcpy(m->corners, words + 4, sizeof(Vec3) * 3 * count);
    free(words);

    m->neighbours = malloc(sizeof(int) * 3 * (count ? count : 1));
    for (int t = 0; t < count; t++)
        for (int e = 0; e < 3; e++)
        {
            Vec3 a = m->corners[t * 3 + e], b = m->corners[t * 3 + (e + 1) % 3];
            m->neighbours[t * 3 + e] = -1;
            for (int u = 0; u < count && m->neighbours[t * 3 + e] < 0; u++)
                for (int f = 0; u != t && f < 3; f++)
                {
                    Vec3 c = m->corners[u * 3 + f], d = m->corners[u * 3 + (f + 1) % 3];
                    if ((same(a, d) && same(b, c)) || (same(a, c) && same(b, d)))
                        m->neighbours[t * 3 + e] = u;
                }
        }
    return 1;
}

uint8_t NavMeshComponent_BuildFromSavedTileCacheData(void *self, const unsigned char *data, int size, uint8_t swapEndianness)
{
    return NavMeshComponent_BuildFromSavedData(self, data, size, swapEndianness);
}

int NavMeshComponent_GetSaveDataSize(void *self) { return ((NavMesh *)self)->savedSize; }

void NavMeshComponent_GetSaveData(void *self, unsigned char *data)
{
    NavMesh *m = self;
    if (m->savedSize)
        memcpy(data, m->saved, m->savedSize);
}

/* The triangles left after pruning: this stand-in prunes none, so they are the nav mesh's own. */
int NavMeshComponent_GetPrunedTriangleCount(void *self) { return ((NavMesh *)self)->triangleCount; }

void NavMeshComponent_GetPrunedTriangles(void *self, Vec3 *triangles)
{
    NavMesh *m = self;
    memcpy(triangles, m->corners, sizeof(Vec3) * 3 * m->triangleCount);
}

/* The nav mesh's counts (NavMeshComponent.CountInfo): each triangle is a polygon of its own, and
 * there are no links. */
typedef struct { int32_t globalPolyCount, linkPolyCount, triangleCount; } NavCounts;

void NavMeshComponent_GetCounts(void *self, NavCounts *ret)
{
    NavMesh *m = self;
    ret->globalPolyCount = m->triangleCount;
    ret->linkPolyCount = 0;
    ret->triangleCount = m->triangleCount;
}

/* Each polygon's tile (the one tile, 0) and its index there, then the triangles' corners (none pruned). */
void NavMeshComponent_GetNavMeshTileIdxPolyIdxTriangles(void *self, int32_t *tileIdx, int32_t *polyIdx, Vec3 *triangles)
{
    NavMesh *m = self;
    for (int t = 0; t < m->triangleCount; t++)
    {
        tileIdx[t] = 0;
        polyIdx[t] = t;
    }
    NavMeshComponent_GetPrunedTriangles(self, triangles);
}

static Obstacle *obstacle_new(NavMesh *m, const Vec3 *position, float height)
{
    m->obstacles = realloc(m->obstacles, sizeof(Obstacle) * (m->obstacleCount + 1));
    Obstacle *o = &m->obstacles[m->obstacleCount++];
    memset(o, 0, sizeof *o);
    o->ref = ++m->nextObstacleRef;
    o->position = *position;
    o->height = height;
    return o;
}

int NavMeshComponent_AddObstacle(void *self, const Vec3 *position, const Vec3 *basePolygon, int numVertices, float height)
{
    Obstacle *o = obstacle_new(self, position, height);
    o->cornerCount = numVertices < MAX_OBSTACLE_CORNERS ? numVertices : MAX_OBSTACLE_CORNERS;
    for (int i = 0; i < o->cornerCount; i++)
    {
        o->corners[i] = basePolygon[i];
        o->corners[i].x += position->x;
        o->corners[i].z += position->z;
    }
    return o->ref;
}

int NavMeshComponent_AddCylinderObstacle(void *self, const Vec3 *position, float radius, float height)
{
    Obstacle *o = obstacle_new(self, position, height);
    o->radius = radius;
    return o->ref;
}

void NavMeshComponent_RemoveObstacle(void *self, int obstacleRef)
{
    NavMesh *m = self;
    for (int i = 0; i < m->obstacleCount; i++)
        if (m->obstacles[i].ref == obstacleRef)
        {
            m->obstacles[i] = m->obstacles[--m->obstacleCount];
            return;
        }
}

static int blocked(const NavMesh *m, int triangle)
{
    Vec3 p = middle(&m->corners[triangle * 3]);
    for (int i = 0; i < m->obstacleCount; i++)
    {
        const Obstacle *o = &m->obstacles[i];
        if (p.y < o->position.y || p.y > o->position.y + o->height)
            continue;
        if (o->cornerCount == 0)
        {
            float dx = p.x - o->position.x, dz = p.z - o->position.z;
            if (dx * dx + dz * dz <= o->radius * o->radius)
                return 1;
            continue;
        }
        int inside = 1, sign = 0;
        for (int c = 0; c < o->cornerCount && inside; c++)
        {
            float s = side(o->corners[c], o->corners[(c + 1) % o->cornerCount], p);
            if (s != 0)
            {
                if (sign == 0)
                    sign = s > 0 ? 1 : -1;
                else if ((s > 0 ? 1 : -1) != sign)
                    inside = 0;
            }
        }
        if (inside)
            return 1;
    }
    return 0;
}

/* The unblocked triangle under p (seen from above) nearest to it in height, within extents->y. */
static int triangle_at(const NavMesh *m, Vec3 p, const Vec3 *extents)
{
    int best = -1;
    float bestHeight = extents ? extents->y : INFINITY;
    for (int t = 0; t < m->triangleCount; t++)
    {
        const Vec3 *c = &m->corners[t * 3];
        float s0 = side(c[0], c[1], p), s1 = side(c[1], c[2], p), s2 = side(c[2], c[0], p);
        if (!((s0 >= 0 && s1 >= 0 && s2 >= 0) || (s0 <= 0 && s1 <= 0 && s2 <= 0)))
            continue;
        float height = fabsf(middle(c).y - p.y);
        if (height <= bestHeight && !blocked(m, t))
        {
            best = t;
            bestHeight = height;
        }
    }
    return best;
}

static Vec3 sub(Vec3 a, Vec3 b) { Vec3 d = { a.x - b.x, a.y - b.y, a.z - b.z }; return d; }
static Vec3 add_scaled(Vec3 a, Vec3 d, float s) { Vec3 r = { a.x + d.x * s, a.y + d.y * s, a.z + d.z * s }; return r; }
static float dot(Vec3 a, Vec3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
static Vec3 cross3(Vec3 a, Vec3 b) { Vec3 c = { a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x }; return c; }

/* The point of the triangle nearest to p (by the triangle's regions: corners, edges, inside). */
static Vec3 nearest_on_triangle(const Vec3 *c, Vec3 p)
{
    Vec3 ab = sub(c[1], c[0]), ac = sub(c[2], c[0]), ap = sub(p, c[0]);
    float d1 = dot(ab, ap), d2 = dot(ac, ap);
    if (d1 <= 0 && d2 <= 0)
        return c[0];
    Vec3 bp = sub(p, c[1]);
    float d3 = dot(ab, bp), d4 = dot(ac, bp);
    if (d3 >= 0 && d4 <= d3)
        return c[1];
    float vc = d1 * d4 - d3 * d2;
    if (vc <= 0 && d1 >= 0 && d3 <= 0)
        return add_scaled(c[0], ab, d1 / (d1 - d3));
    Vec3 cp = sub(p, c[2]);
    float d5 = dot(ab, cp), d6 = dot(ac, cp);
    if (d6 >= 0 && d5 <= d6)
        return c[2];
    float vb = d5 * d2 - d1 * d6;
    if (vb <= 0 && d2 >= 0 && d6 <= 0)
        return add_scaled(c[0], ac, d2 / (d2 - d6));
    float va = d3 * d6 - d5 * d4;
    if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0)
        return add_scaled(c[1], sub(c[2], c[1]), (d4 - d3) / ((d4 - d3) + (d5 - d6)));
    float denominator = 1 / (va + vb + vc);
    return add_scaled(add_scaled(c[0], ab, vb * denominator), ac, vc * denominator);
}

/* The nearest point of the nav mesh (the point itself when there is no mesh). */
void NavMeshComponent_SnapToNavMesh_private(void *self, const Vec3 *point, int includeFlags, Vec3 *ret)
{
    NavMesh *m = self;
    float best = INFINITY;
    (void)includeFlags;
    *ret = *point;
    for (int t = 0; t < m->triangleCount; t++)
    {
        Vec3 q = nearest_on_triangle(&m->corners[t * 3], *point);
        float d = distance(q, *point);
        if (d < best)
        {
            best = d;
            *ret = q;
        }
    }
}

/* Whether the segment from..to crosses a triangle of the mesh; result is the first crossing. */
uint8_t NavMeshComponent_Raycast_private(void *self, const Vec3 *from, const Vec3 *to, int flags, Vec3 *result)
{
    NavMesh *m = self;
    Vec3 d = sub(*to, *from);
    float first = INFINITY;
    (void)flags;
    for (int t = 0; t < m->triangleCount; t++)
    {
        const Vec3 *c = &m->corners[t * 3];
        Vec3 e1 = sub(c[1], c[0]), e2 = sub(c[2], c[0]), h = cross3(d, e2);
        float a = dot(e1, h);
        if (fabsf(a) < 1e-8f)
            continue;
        Vec3 s = sub(*from, c[0]), q = cross3(s, e1);
        float u = dot(s, h) / a, v = dot(d, q) / a, along = dot(e2, q) / a;
        if (u >= 0 && v >= 0 && u + v <= 1 && along >= 0 && along <= 1 && along < first)
            first = along;
    }
    if (first == INFINITY)
        return 0;
    *result = add_scaled(*from, d, first);
    return 1;
}

void *NavQueryComponent_Construct(void) { return calloc(1, sizeof(NavQuery)); }

void NavQueryComponent_Destruct(void *self)
{
    free(((NavQuery *)self)->points);
    free(self);
}

void NavQueryComponent_SetNavMesh(void *self, void *navMesh) { ((NavQuery *)self)->mesh = navMesh; }

/* The area flags a path may cross; kept as set: the saved triangles carry no area flags to filter. */
void NavQueryComponent_SetIncludeFlags(void *self, int areaFlag) { ((NavQuery *)self)->includeFlags = areaFlag; }

uint8_t NavQueryComponent_ComputePath(void *self, const Vec3 *start, const Vec3 *end, const Vec3 *extents, const float *polyWeights)
{
    NavQuery *q = self;
    NavMesh *m = q->mesh;
    (void)polyWeights;
    q->pointCount = 0;
    if (!m || !m->triangleCount)
        return 0;
    int from = triangle_at(m, *start, extents), to = triangle_at(m, *end, extents);
    if (from < 0 || to < 0)
        return 0;

    int n = m->triangleCount;
    float *cost = malloc(sizeof(float) * n);
    int *previous = malloc(sizeof(int) * n);
    unsigned char *state = calloc(n, 1); /* 1 open, 2 closed */
    for (int t = 0; t < n; t++)
        cost[t] = INFINITY;
    cost[from] = 0;
    previous[from] = -1;
    state[from] = 1;
    for (;;)
    {
        int current = -1;
        float best = INFINITY;
        for (int t = 0; t < n; t++)
            if (state[t] == 1)
            {
                float f = cost[t] + distance(middle(&m->corners[t * 3]), *end);
                if (f < best)
                {
                    best = f;
                    current = t;
                }
            }
        if (current < 0 || current == to)
            break;
        state[current] = 2;
        Vec3 here = current == from ? *start : middle(&m->corners[current * 3]);
        for (int e = 0; e < 3; e++)
        {
            int next = m->neighbours[current * 3 + e];
            if (next < 0 || state[next] == 2 || blocked(m, next))
                continue;
            float c = cost[current] + distance(here, middle(&m->corners[next * 3]));
            if (c < cost[next])
            {
                cost[next] = c;
                previous[next] = current;
                state[next] = 1;
            }
        }
    }

    int found = state[to] == 1;
    if (found)
    {
        int steps = 0;
        for (int t = to; t != from; t = previous[t])
            steps++;
        free(q->points);
        q->points = malloc(sizeof(Vec3) * (steps + 2));
        q->pointCount = steps + 2;
        q->points[0] = *start;
        q->points[steps + 1] = *end;
        for (int t = to, i = steps; t != from; t = previous[t], i--)
        {
            int p = previous[t];
            for (int e = 0; e < 3; e++)
                if (m->neighbours[p * 3 + e] == t)
                {
                    Vec3 a = m->corners[p * 3 + e], b = m->corners[p * 3 + (e + 1) % 3];
                    Vec3 edge = { (a.x + b.x) / 2, (a.y + b.y) / 2, (a.z + b.z) / 2 };
                    q->points[i] = edge;
                }
        }
    }
    free(cost);
    free(previous);
    free(state);
    return found;
}

int NavQueryComponent_GetPathPointCount(void *self) { return ((NavQuery *)self)->pointCount; }

void NavQueryComponent_GetPathPoints(void *self, Vec3 *pathPoints)
{
    NavQuery *q = self;
    memcpy(pathPoints, q->points, sizeof(Vec3) * q->pointCount);
}
