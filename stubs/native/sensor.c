/* Stand-in for the sensor developing libraries (this product's renderer, which can't be had).
 * Exports the entry points that the DynamicProgramLoad* classes look up, with their delegates'
 * signatures, and does plain work: fills the capability data, renders a BMP of the requested
 * size from a BMP input (nearest pixel, exposure as gain) or grey from anything else, answers
 * auto adjustment from the input's mean levels, calls the progress callback (a develop stops with Cancel_Success (1)
 * when the callback answers nonzero).
 * Built once per process version (-DPROCESS_VERSION) by native.targets. No certification check. */
#include <math.h>
#include <stdint.h>
#include <string.h>
#include "dpstructs.h"

#ifndef PROCESS_VERSION
#define PROCESS_VERSION 0x0002000100010000ULL
#endif
#define EXPORT __attribute__((visibility("default")))
typedef intptr_t RET;
typedef int (*GETSURF)(uint32_t, void *, void *);
typedef int (*RETSURF)(void *, uint32_t);
typedef int (*PROGRESS)(int, void *);
enum { OK = 0, COMPOSE_COMPLETE = 2, INVALID_PARAMETER = -2, MEMORY_FULL = -13, CANCEL_SUCCESS = 1 };

static PROGRESS g_progress;
static void *g_progressData;

/* the callback's answer: nonzero asks the library to stop (the host's cancel) */
static int progress(PROGRESS cb, void *data, int percent)
{
    if (!cb) { cb = g_progress; data = g_progressData; }
    return cb ? cb(percent, data) : 0;
}

/* input BMP: width, height, bytes per pixel, pixel offset, top-down; 0 when not a BMP */
typedef struct { int w, h, bpp, off, topdown; } BMPINFO;
static int bmp_info(const uint8_t *in, BMPINFO *b)
{
    int32_t w, h; int16_t bits; uint32_t off;
    if (!in || in[0] != 'B' || in[1] != 'M') return 0;
    memcpy(&off, in + 10, 4); memcpy(&w, in + 18, 4); memcpy(&h, in + 22, 4); memcpy(&bits, in + 28, 2);
    if (w <= 0 || h == 0 || bits < 24) return 0;
    b->w = w; b->h = h < 0 ? -h : h; b->topdown = h < 0; b->bpp = bits / 8; b->off = (int)off;
    return 1;
}
static const uint8_t *bmp_pixel(const uint8_t *in, const BMPINFO *b, int x, int y)
{
    long row = ((long)b->w * b->bpp + 3) & ~3L;
    int r = b->topdown ? y : b->h - 1 - y;
    return in + b->off + row * r + (long)x * b->bpp + (b->bpp == 6 ? 1 : 0);  /* 48 bit: high bytes */
}
#define PX(p, c, b) ((p)[(c) * ((b)->bpp == 6 ? 2 : 1)])

static int is_16bit(uint32_t designation) { return designation == 5 || designation == 7; }

/* the size the output is asked for: loupe rectangle, else the adjustment's size, else the input's */
static void out_size(const ADJUSTMENT_PARAMETERS *p, stRECT loupe, uint32_t designation, int inW, int inH, int *w, int *h)
{
    if ((designation == 2 || designation == 3) && loupe.right > loupe.left && loupe.bottom > loupe.top) {
        *w = loupe.right - loupe.left; *h = loupe.bottom - loupe.top;
    } else if (p->usWidth && p->usHeight) {
        *w = p->usWidth; *h = p->usHeight;
    } else {
        *w = inW; *h = inH;
    }
}

EXPORT RET initialize(const char *certification, DLL_CAPABILITY_DATA *cd, const char *temporaryPath)
{
    (void)certification; (void)temporaryPath;
    if (!cd) return INVALID_PARAMETER;
    memset(cd, 0, sizeof *cd);
    cd->ulProcessVersion = PROCESS_VERSION;
#define SR(n) cd->n##Max = (SRATIONAL){ 20, 10 }; cd->n##Min = (SRATIONAL){ -20, 10 }; cd->n##Step = (SRATIONAL){ 1, 10 };
    CAP_SR_STEPPED(SR)
#define IR(n) cd->n##Max = (__typeof__(cd->n##Max))~0u; cd->n##Min = 0;
    CAP_INT_RANGE(IR)
#define IS(n) cd->n = 1;
    CAP_INT_STEP(IS)
#define FL(n) cd->n = 1;
    CAP_FLAGS(FL)
    cd->ssDefringeGreenHueMax = cd->ssDefringeMagentaHueMax = 180;
    cd->ssDefringeGreenHueMin = cd->ssDefringeMagentaHueMin = -180;
    return OK;
}

EXPORT RET finalize(void) { return OK; }

EXPORT RET callBackProcess(PROGRESS cb, void *data)
{
    g_progress = cb; g_progressData = data;
    return OK;
}

EXPORT RET queryAllocationSize(ADJUSTMENT_PARAMETERS adj, stRECT input, uint32_t designation, stRECT *output, uint16_t *bytesPerPixel)
{
    int w, h;
    if (!output || !bytesPerPixel) return INVALID_PARAMETER;
    out_size(&adj, (stRECT){ 0, 0, 0, 0 }, designation, input.right - input.left, input.bottom - input.top, &w, &h);
    *output = (stRECT){ 0, 0, w, h };
    *bytesPerPixel = is_16bit(designation) ? 6 : 3;
    return OK;
}

EXPORT RET requestEstimate(ADJUSTMENT_PARAMETERS adj, stRECT loupe, uint32_t designation, uint32_t *usableTemporaryMemorySize)
{
    int w, h;
    if (!usableTemporaryMemorySize) return INVALID_PARAMETER;
    out_size(&adj, loupe, designation, 0, 0, &w, &h);
    *usableTemporaryMemorySize = (uint32_t)w * h * (is_16bit(designation) ? 6 : 3);
    return OK;
}

/* writes a bottom-up B,G,R 24-bit BMP into out; for the 16-bit saves the 48-bit form the TIFF writer reads:
 * the 54-byte header, then rows top down, each pixel R,G,B 16-bit little-endian */
static RET render(const ADJUSTMENT_PARAMETERS *p, stRECT loupe, uint32_t designation, const uint8_t *in,
                  PROGRESS cb, void *data, uint16_t outputBufSize, uint8_t *out)
{
    BMPINFO b; int hasBmp, w, h, x, y, c, bpp = is_16bit(designation) ? 6 : 3;
    uint32_t u; uint16_t s;
    if (!p || !out) return INVALID_PARAMETER;
    hasBmp = bmp_info(in, &b);
    out_size(p, loupe, designation, hasBmp ? b.w : 0, hasBmp ? b.h : 0, &w, &h);
    if (w <= 0 || h <= 0) return INVALID_PARAMETER;
    long row = ((long)w * bpp + 3) & ~3L, size = row * h + 54;
    if (outputBufSize && size > (long)outputBufSize * 1000000L) return MEMORY_FULL;
    double gain = p->srExposureColor.slDen ? exp2((double)p->srExposureColor.slNum / p->srExposureColor.slDen) : 1.0;

    memset(out, 0, 54);
    out[0] = 'B'; out[1] = 'M';
    u = (uint32_t)size; memcpy(out + 2, &u, 4);
    u = 54; memcpy(out + 10, &u, 4);
    u = 40; memcpy(out + 14, &u, 4);
    memcpy(out + 18, &w, 4); memcpy(out + 22, &h, 4);
    s = 1; memcpy(out + 26, &s, 2);
    s = (uint16_t)(bpp * 8); memcpy(out + 28, &s, 2);
    u = (uint32_t)(row * h); memcpy(out + 34, &u, 4);
    progress(cb, data, 0);
    for (y = 0; y < h; y++) {
        uint8_t *d = out + 54 + row * (bpp == 6 ? y : h - 1 - y);
        memset(d, 0, row);
        for (x = 0; x < w; x++) {
            const uint8_t *sp = hasBmp ? bmp_pixel(in, &b, (int)((long)x * b.w / w), (int)((long)y * b.h / h)) : 0;
            for (c = 0; c < 3; c++) {
                double v = (sp ? PX(sp, c, &b) : 128) * gain;
                int iv = v > 255 ? 255 : (int)v;
                if (bpp == 6) { d[x * 6 + (2 - c) * 2] = (uint8_t)iv; d[x * 6 + (2 - c) * 2 + 1] = (uint8_t)iv; }
                else d[x * 3 + c] = (uint8_t)iv;
            }
        }
        if (y == h / 2 && progress(cb, data, 50)) return CANCEL_SUCCESS;
    }
    progress(cb, data, 100);
    return OK;
}

EXPORT RET requestProcess(ADJUSTMENT_PARAMETERS *adj, stRECT loupe, uint32_t designation, const uint8_t *input,
                          GETSURF getSurface, RETSURF returnSurface, PROGRESS cb, void *data, uint16_t outputBufSize, uint8_t *output)
{
    (void)getSurface; (void)returnSurface;
    if (!output) return progress(cb, data, 100) ? CANCEL_SUCCESS : OK;   /* preliminary develop: the host keeps the cache, no image is handed back */
    return render(adj, loupe, designation, input, cb, data, outputBufSize, output);
}

EXPORT RET requestProcess_quickdisplay(ADJUSTMENT_PARAMETERS adj, stRECT loupe, uint32_t designation, const uint8_t *input,
                                       GETSURF getSurface, RETSURF returnSurface, PROGRESS cb, void *data, uint16_t outputBufSize, uint8_t *output)
{
    (void)getSurface; (void)returnSurface;
    return render(&adj, loupe, designation, input, cb, data, outputBufSize, output);
}

EXPORT RET requestCompose(ADJUSTMENT_PARAMETERS adj, stRECT loupe, uint32_t designation, const uint8_t *input,
                          GETSURF getSurface, RETSURF returnSurface, PROGRESS cb, void *data,
                          uint16_t totalImage, uint16_t currentImageNumber, float shortestShutterSpeed)
{
    (void)adj; (void)loupe; (void)designation; (void)input; (void)getSurface; (void)returnSurface; (void)shortestShutterSpeed;
    if (!totalImage) return INVALID_PARAMETER;
    progress(cb, data, currentImageNumber * 100 / totalImage);
    return currentImageNumber >= totalImage ? COMPOSE_COMPLETE : OK;
}

/* presence bit n of the six presence words (EAdjustmentParameters numbering) */
static void set_present(ADJUSTMENT_PARAMETERS *p, int n)
{
    uint32_t *words[] = { &p->ulFieldPresents0, &p->ulFieldPresents1, &p->ulFieldPresents2,
                          &p->ulFieldPresents3, &p->ulFieldPresents4, &p->ulFieldPresents5 };
    *words[n / 32] |= 1u << (n % 32);
}
enum { FID_srExposureColor = 15, FID_srExposureMonochrome = 22, FID_usColorAdjustRed = 29 };
enum { AUTO_COLOR, AUTO_MONOCHROME, EXPOSURE_COLOR, EXPOSURE_MONOCHROME, COLOR_BALANCE, DEFRINGE };

EXPORT RET querySelfAdjustment(ADJUSTMENT_PARAMETERS *p, uint32_t designation, const uint8_t *input, uint32_t type,
                               uint16_t positionX, uint16_t positionY, GETSURF getSurface, RETSURF returnSurface,
                               PROGRESS cb, void *data)
{
    BMPINFO b; double mean[3] = { 118, 118, 118 }, all; int x, y, c, n = 0;
    (void)designation; (void)getSurface; (void)returnSurface;
    if (!p) return INVALID_PARAMETER;
    progress(cb, data, 0);
    if (bmp_info(input, &b)) {
        int x0 = 0, y0 = 0, x1 = b.w, y1 = b.h;
        if (type == COLOR_BALANCE && positionX < b.w && positionY < b.h && (positionX || positionY)) {
            x0 = positionX; y0 = positionY; x1 = x0 + 1; y1 = y0 + 1;      /* spot */
        }
        mean[0] = mean[1] = mean[2] = 0;
        for (y = y0; y < y1; y += 1 + (y1 - y0) / 256)
            for (x = x0; x < x1; x += 1 + (x1 - x0) / 256, n++)
                for (c = 0; c < 3; c++) mean[c] += PX(bmp_pixel(input, &b, x, y), c, &b);
        for (c = 0; c < 3; c++) mean[c] = n ? mean[c] / n : 118;
    }
    all = (mean[0] + mean[1] + mean[2]) / 3;
    if (all < 1) all = 1;
    if (type == AUTO_COLOR || type == AUTO_MONOCHROME || type == EXPOSURE_COLOR || type == EXPOSURE_MONOCHROME) {
        double ev = log2(118.0 / all);
        int tenths = (int)lround((ev > 2 ? 2 : ev < -2 ? -2 : ev) * 10);
        int mono = type == AUTO_MONOCHROME || type == EXPOSURE_MONOCHROME;
        SRATIONAL *t = mono ? &p->srExposureMonochrome : &p->srExposureColor;
        *t = (SRATIONAL){ tenths, 10 };
        set_present(p, mono ? FID_srExposureMonochrome : FID_srExposureColor);
    }
    if (type == AUTO_COLOR || type == COLOR_BALANCE) {
        uint16_t *adjust[3] = { &p->usColorAdjustBlue, &p->usColorAdjustGreen, &p->usColorAdjustRed };  /* BMP order */
        for (c = 0; c < 3; c++) {
            double v = 32768.0 * all / (mean[c] < 1 ? 1 : mean[c]);
            *adjust[c] = (uint16_t)(v > 65535 ? 65535 : v);
        }
        for (c = 0; c < 3; c++) set_present(p, FID_usColorAdjustRed + c);
    }
    progress(cb, data, 100);
    return OK;
}

EXPORT RET freeDllMemory(uint32_t freeType, uint16_t windowID, RETSURF returnSurface)
{
    (void)freeType; (void)windowID; (void)returnSurface;
    return OK;
}
