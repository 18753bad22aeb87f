/* Stand-in for SurfaceManager, the native library that lends the developing libraries their big
 * work buffers ("surfaces"). Plain work: InitSurface records how many surfaces of which size
 * (in units of 1,000,000 bytes) each of the 10 slots has, GetSurface allocates or reuses one and
 * hands back its address and number (bits 16..23: 1-based size kind, 2^(kind-1) units usable;
 * bits 8..15: slot; bits 0..7: surface), ReturnSurface takes it back by address. No certification check. */
#include <stdint.h>
#include <stdlib.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))
typedef intptr_t RET;
enum { OK = 0, ERROR = -1, MEMORY_FULL = -13 };
#define SLOTS 10
#define MAXSURF 64

typedef struct { uint32_t num, size; } SLOT;
typedef struct { uint32_t osArchitect; uint64_t memSixeMax; } HWINFO;
typedef struct { void *mem; uint32_t index; int busy; } SURFACE;

static SLOT g_slots[SLOTS], g_initSlots[SLOTS];
static SURFACE g_surf[MAXSURF];

static uint32_t kind_of(uint32_t size)
{
    uint32_t k = 1;
    while (k < 8 && (1u << k) <= size) k++;
    return k;
}

static void free_surfaces(int onlyIdle)
{
    for (int i = 0; i < MAXSURF; i++)
        if (g_surf[i].mem && !(onlyIdle && g_surf[i].busy)) { free(g_surf[i].mem); g_surf[i] = (SURFACE){ 0 }; }
}

EXPORT RET InitSurface(SLOT *slots)
{
    if (!slots) return ERROR;
    free_surfaces(0);
    for (int i = 0; i < SLOTS; i++) g_slots[i] = g_initSlots[i] = slots[i];
    return OK;
}

EXPORT RET GetSurface(uint32_t requestSize, void **address, uint32_t *index)
{
    int slot = -1, i, n = 0, freeEntry = -1;
    if (!address || !index) return ERROR;
    for (i = 0; i < SLOTS; i++)   /* the smallest slot that holds the request */
        if (g_slots[i].num && g_slots[i].size >= requestSize && (slot < 0 || g_slots[i].size < g_slots[slot].size)) slot = i;
    if (slot < 0) return MEMORY_FULL;
    for (i = 0; i < MAXSURF; i++) {
        if (g_surf[i].mem && ((g_surf[i].index >> 8) & 0xFF) == (uint32_t)slot + 1) {
            if (!g_surf[i].busy) { g_surf[i].busy = 1; *address = g_surf[i].mem; *index = g_surf[i].index; return OK; }
            n++;
        } else if (!g_surf[i].mem && freeEntry < 0) freeEntry = i;
    }
    if ((uint32_t)n >= g_slots[slot].num || freeEntry < 0) return MEMORY_FULL;
    void *mem = calloc(g_slots[slot].size, 1000000);
    if (!mem) return MEMORY_FULL;
    g_surf[freeEntry] = (SURFACE){ mem, (kind_of(g_slots[slot].size) << 16) | ((uint32_t)(slot + 1) << 8) | (uint32_t)n, 1 };
    *address = mem;
    *index = g_surf[freeEntry].index;
    return OK;
}

EXPORT RET ReturnSurface(void *address, uint32_t index)
{
    (void)index;
    for (int i = 0; i < MAXSURF; i++)
        if (g_surf[i].mem && g_surf[i].mem == address) { g_surf[i].busy = 0; return OK; }
    return ERROR;
}

/* one more surface in the slot named by bits 8..15 of *index */
EXPORT RET AddSurface(uint32_t *index)
{
    uint32_t slot;
    if (!index) return ERROR;
    slot = (*index >> 8) & 0xFF;
    if (slot < 1 || slot > SLOTS) return ERROR;
    *index = (kind_of(g_slots[slot - 1].size) << 16) | (slot << 8) | g_slots[slot - 1].num;
    g_slots[slot - 1].num++;
    return OK;
}

EXPORT RET DeleteAddSurface(void)
{
    for (int i = 0; i < SLOTS; i++) g_slots[i] = g_initSlots[i];
    free_surfaces(1);
    return OK;
}

EXPORT RET EndSurface(void)
{
    free_surfaces(0);
    return OK;
}

EXPORT RET GetHwInfo(const char *certification, HWINFO *info)
{
    (void)certification;
    if (!info) return ERROR;
    info->osArchitect = (uint32_t)(sizeof(void *) * 8);
    info->memSixeMax = (uint64_t)sysconf(_SC_PHYS_PAGES) * (uint64_t)sysconf(_SC_PAGESIZE);
    return OK;
}
