/* Stand-in for HuffmanDll, the native decoder of the camera's compressed raw data and JPEG writer.
 * The raw decoders can't be had: each fills its output buffer (zeros, the size the call names)
 * and succeeds. WriteJPEGImage/WriteThumbnail encode the RGB buffer they are handed through
 * Debian's libjpeg. No certification check. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <jpeglib.h>

#define EXPORT __attribute__((visibility("default")))
typedef intptr_t RET;
enum { OK = 0, ERROR = -1 };

static RET fill(void *out, size_t bytes)
{
    if (!out) return ERROR;
    memset(out, 0, bytes);
    return OK;
}

EXPORT RET HuffmanDecode06(void *raw, uint32_t cols, uint32_t rows, uint32_t huffmanBits, void *codewordTable, void *rowPtrTable,
                           void *dpcmTable, uint32_t lutMode, void *lineDPCM, void *lineHuff, uint32_t sizeDPCM, uint32_t codewords, void *result)
{
    return fill(result, (size_t)cols * rows * 3 * sizeof(uint16_t));
}

EXPORT RET HuffmanDecode30(void *data, void *image, uint16_t width, uint16_t height, void *codeSize, void *code, void *length,
                           void *defInit, int decodeFloat32)
{
    return fill(image, (size_t)width * height * 3 * sizeof(uint16_t));
}

EXPORT RET HuffmanDecode31(void *data, void *image, uint16_t width, uint16_t height, void *codeSize, void *code, void *length,
                           void *defInit, int imageFormatVersion, int imageTypeData, int dataFormat, uint32_t rawSize,
                           void *pixInfoH, void *pixInfoV)
{
    return fill(image, (size_t)width * height * 3 * sizeof(uint16_t));
}

EXPORT RET HuffmanDecodeCAMF_forM7(void *data, void *image, uint32_t sectionFormatVersion, uint32_t typeOfCamfileData,
                                   uint32_t lengthOfDataInBytes, uint16_t initVal, uint16_t imageInitVal, uint32_t cambCol,
                                   uint32_t cambRow, void *code, void *length, void *reserved, uint32_t compDataLength)
{
    return fill(image, (size_t)cambCol * cambRow * sizeof(uint16_t));
}

EXPORT RET HuffmanDecode50(void *input, void *output, uint16_t width, uint16_t height, uint16_t bitPerPixel)
{
    return fill(output, (size_t)width * height * (bitPerPixel > 8 ? 2 : 1));
}

EXPORT RET HuffmanDecode51(void *raw, void *decoded, uint32_t rawLength, uint32_t decodedLength, uint16_t width, uint16_t height,
                           uint8_t rawBit, uint16_t compression, uint32_t stripOffset, uint32_t rowsPerStrip, uint32_t stripByteCount,
                           uint16_t tileWidth, uint16_t tileLength, void *tileOffsets, void *tileByteCounts, uint16_t tileCounts,
                           uint16_t whiteLevel, uint16_t processVersionMajor)
{
    return fill(decoded, decodedLength);
}

/* the lens data is handed on as it is */
EXPORT RET HuffmanDecodeLens(const void *raw, uint32_t dataSize, void *result)
{
    if (!raw || !result) return ERROR;
    memcpy(result, raw, dataSize);
    return OK;
}

/* quality: 0..12 as a level, 13..100 a percentage; a negative one (not set) keeps libjpeg's default */
static RET write_jpeg(const char *path, int quality, const uint8_t *image, int width, int height, int stride)
{
    struct jpeg_compress_struct c;
    struct jpeg_error_mgr e;
    FILE *f;
    int bpp;
    if (!path || !image || width <= 0 || height <= 0 || stride < width * 3) return ERROR;
    if (!(f = fopen(path, "wb"))) return ERROR;
    bpp = stride / width >= 4 ? 4 : 3;
    c.err = jpeg_std_error(&e);
    jpeg_create_compress(&c);
    jpeg_stdio_dest(&c, f);
    c.image_width = width; c.image_height = height; c.input_components = 3; c.in_color_space = JCS_RGB;
    jpeg_set_defaults(&c);
    if (quality >= 0) jpeg_set_quality(&c, quality <= 12 ? quality * 100 / 12 : quality > 100 ? 100 : quality, TRUE);
    jpeg_start_compress(&c, TRUE);
    uint8_t *row = malloc((size_t)width * 3);
    while (c.next_scanline < c.image_height) {
        const uint8_t *s = image + (size_t)stride * c.next_scanline;
        for (int x = 0; x < width; x++) {   /* the rows arrive in DIB order: B, G, R */
            row[x * 3] = s[x * bpp + 2]; row[x * 3 + 1] = s[x * bpp + 1]; row[x * 3 + 2] = s[x * bpp];
        }
        jpeg_write_scanlines(&c, &row, 1);
    }
    free(row);
    jpeg_finish_compress(&c);
    jpeg_destroy_compress(&c);
    fclose(f);
    return OK;
}

/* the callers hand the paths over as UTF-16 (Marshal.StringToHGlobalUni) */
static char *utf8_path(const uint16_t *w, const char *suffix)
{
    size_t n = 0, o = 0;
    while (w && w[n]) n++;
    char *s = malloc(n * 3 + strlen(suffix) + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) s[o++] = (char)c;
        else if (c < 0x800) { s[o++] = 0xC0 | (c >> 6); s[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { s[o++] = 0xE0 | (c >> 12); s[o++] = 0x80 | ((c >> 6) & 0x3F); s[o++] = 0x80 | (c & 0x3F); }
        else { s[o++] = 0xF0 | (c >> 18); s[o++] = 0x80 | ((c >> 12) & 0x3F); s[o++] = 0x80 | ((c >> 6) & 0x3F); s[o++] = 0x80 | (c & 0x3F); }
    }
    strcpy(s + o, suffix);
    return s;
}

EXPORT RET WriteJPEGImage(const uint16_t *outputFilePath, int quality, const uint8_t *inputImage, int width, int height, int stride)
{
    char *path = utf8_path(outputFilePath, "");
    RET r = write_jpeg(path, quality, inputImage, width, height, stride);
    free(path);
    return r;
}

/* the caller reads the thumbnail back from <tempThumbFolderPath>/thumb.jpg */
EXPORT RET WriteThumbnail(const uint16_t *outputFilePath, int quality, const uint8_t *inputImage, int width, int height, int stride,
                          const uint16_t *tempThumbFolderPath)
{
    (void)outputFilePath;
    char *path = utf8_path(tempThumbFolderPath, "/thumb.jpg");
    RET r = write_jpeg(path, quality, inputImage, width, height, stride);
    free(path);
    return r;
}
