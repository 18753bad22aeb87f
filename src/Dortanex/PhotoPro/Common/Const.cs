/*
 * Holds constants shared by the managers and builds several tables once, when the class is first
 * used. CropTable centres every ratio of ASPECT_RATIOS in an image size. Sizes applies it to the
 * fixed size families, and BySize to the Bayer tables keyed by enum. IccProfile assembles the five
 * RGB colour-space profiles byte by byte from chromaticities and a gamma, using the 3x3 helpers
 * Mul, MulM and Inv. The monochrome toning colours are given once as display fractions and then
 * converted into the fixed-point calculation table.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// Index of the print tables in Const.BAYER_IMAGE_DATAS / BAYER_FRAME_DATAS.
    /// </summary>
    public enum E_ASPECT_RATIO_PRINT_WARNING
    {
        E_ASPECT_RATIO_PRINT_NONE_WARNING = 0,
        E_USUALLY_PRINT_DNG_VER_7 = 1,
    }

    /// <summary>Button style of the message box an exception asks for (Exception.Data "MsgBoxStyle").</summary>
    public enum E_Common_ButtonStyleInfo
    {
        MSGB_OK = 0,
    }

    /// <summary>
    /// Developing designation of an edit request (ClassAdjustmentParameters.uiDevelopingDesignation), joined to EDevelopingDesignation.
    /// </summary>
    public enum EAdjustmentParametersDevelopingDesignation : uint
    {
        /// <summary>
        /// Each member takes its value from EDevelopingDesignation, so the two enums stay
        /// numerically equal. The four members from 0x100 on are set directly instead.
        /// </summary>
        EDIT_IMAGE_NOT_REFLECTING = EDevelopingDesignation.E_PREVIEW_DEVELOPING,
        EDIT_IMAGE_REFLECTING = EDevelopingDesignation.E_FURUREZO_DEVELOPMENT,
        EDIT_IMAGE_LOUPE = EDevelopingDesignation.E_LOUPE,
        EDIT_IMAGE_LOUPE_LOCK = EDevelopingDesignation.E_LOUPE_LOCK,
        EDIT_IMAGE_NOT_REFLECTING_QUICK = EDevelopingDesignation.E_QUICKPREVIEW_DEVELOPING,
        EDIT_IMAGE_CROPPING = EDevelopingDesignation.E_ZOOM_DEVELOPING,
        EDIT_IMAGE_NOT_REFLECTING_AUTO = EDevelopingDesignation.E_PREVIEW_AUTO_DEVELOPING,
        EDIT_IMAGE_REFLECTING_AUTO = EDevelopingDesignation.E_FURUREZO_AUTO_DEVELOPING,
        RESUME_EMBED_PROCESSING__NO_PARAM_CHANGE = EDevelopingDesignation.E_PRELIMINARY_DEVELOPING,
        EDIT_IMAGE_AUTO_ADJUST_PARAM = 0x100,
        EDIT_IMAGE_AUTO_ADJUST_PARAM_FOR_PRINT = 0x101,
        EDIT_IMAGE_ORIGINAL_AUTO = 0x102,
        EDIT_IMAGE_ORIGINAL_AUTO_FOR_PRINT = 0x103,
    }

    /// <summary>
    /// Constants shared by the managers: folders and temporary file names, crop tables per image size
    /// (indexed by E_ASPECT_RATIO_SETTING, entry 0 = whole image), ICC profiles of the output colour spaces.
    /// </summary>
    public class Const
    {
        public const string LIBRALY_DIRECTORY = "/Library";
        public const string APP_SUPPORT_DIRECTORY = "/Application Support";
        public const string DORTANEX_DIRECTORY = "/Dortanex";
        public const string TMP_DIRECTORY = "/Temp";
        /// <summary>
        /// Unlike the other temp names, this one has no leading slash; the examples join it to the
        /// temp folder with Path.Combine.
        /// </summary>
        public const string TMP_INPUT_NAME = "input.tmp";
        public const string TMP_THUMB_NAME = "/thumb.jpg";
        public const string TMP_JPEG_NAME = "/tmp.jpg";
        public const string TMP_JPEG_FHD_NAME = "/tmp_fhd.jpg";
        public const string TMP_CACHE_EXT = ".cache";
        public const string TMP_CACHE_BIN = "cache.bin";

        public const int DORTANEX_BUFFER_SIZE = 28000;
        /// <summary>
        /// 14 + 40 = 54, the header size ToBmp writes before the pixel data.
        /// </summary>
        public const int BITMAPFILEHEADER_SIZE = 14;
        public const int BITMAPINFOHEADER_SIZE = 40;
        public const int BITMAPINFOHEADER_BIRSPERPIXEL_48 = 48;

        public const float DNG_IMAGE_SCALING_RATE_NORMAL = 1.0f;
        public const float DNG_IMAGE_SCALING_RATE_ONE_DOT_FOUR = 1.4f;
        public const float DNG_IMAGE_SCALING_RATE_HALF = 0.5f;

        /// <summary>Number of memory surfaces for the 1-based size kind in bits 16..23 of a surface number.</summary>
        public static readonly int[] SURFACE_NUMSIZETABLE = { 1, 2, 4, 8, 16, 32, 64, 128 };

        public enum E_X3_FORMAT : uint
        {
            FORMAT_TYPE_X3F = 0,
            FORMAT_TYPE_X3I = 1,
            FORMAT_TYPE_DNG = 2,
            FORMAT_TYPE_AVI = 3,
        }

        /// <summary>
        /// Right and bottom are edge coordinates, not widths: (0, 248, 4800, 2952) keeps rows 248
        /// up to 2952.
        /// </summary>
        public struct ASPECT_CROP_VALUE
        {
            public ushort usLeft;
            public ushort usTop;
            public ushort usRight;
            public ushort usBottom;

            public ASPECT_CROP_VALUE(int left, int top, int right, int bottom)
            {
                // Values are narrowed to ushort without a check, so sizes must stay below 65536.
                usLeft = (ushort)left; usTop = (ushort)top; usRight = (ushort)right; usBottom = (ushort)bottom;
            }
        }

        public enum CropType { HIGH, MIDDLE, LOW }
        public enum CropTypeBF { HIGH, MIDDLE, LOW }
        public enum CropZoomType { HIGH, MIDDLE, LOW }

        public class AspectData
        {
            public E_ASPECT_RATIO_SETTING Aspect;
            public string sAspect;
            public bool isDcCrop;
        }

        public class MonoTornDispData
        {
            public enMonochromeTorningPreset preset;
            public FColorFloat color;
        }

        #region crop tables

        /// <summary>Width / height of each E_ASPECT_RATIO_SETTING index; 0 keeps the whole image.</summary>
        private static readonly double[] ASPECT_RATIOS = { 0, 21 / 9d, 16 / 9d, 3 / 2d, 4 / 3d, 1, 5 / 4d, 7 / 6d, 21 / 9d, 16 / 9d, 3 / 2d, 4 / 3d, 1, 7 / 6d, Math.Sqrt(2), Math.Sqrt(2), 0 };

        /// <summary>Centred crop of every aspect ratio in a w x h image, edges on multiples of 8 (as getTrimmingPos).</summary>
        private static ReadOnlyCollection<ASPECT_CROP_VALUE> CropTable(double w, double h)
        {
            // Sizes are truncated to whole pixels first, for example 4800 * 1.4 = 6720 and 2400 *
            // 0.5 = 1200.
            int iW = (int)w, iH = (int)h;
            return ASPECT_RATIOS.Select(r =>
            {
                // A ratio wider than the image keeps the full width and cuts the height; a
                // narrower one keeps the height and cuts the width; r = 0 keeps both. For
                // 4800x3200 at 16:9, 4800 <= 5688 keeps width 4800, and the height becomes
                // (int)(4800 / (16/9)) = 2700.
                int cw = r == 0 || iW <= iH * r ? iW : (int)(iH * r);
                int ch = r == 0 || iW > iH * r ? iH : (int)(iW / r);
                // Each margin is half the unused size rounded to the nearest multiple of 8: (3200
                // - 2700) / 2 = 250, then (250 + 4) / 8 * 8 = 248.
                int left = ((iW - cw) / 2 + 4) / 8 * 8, top = ((iH - ch) / 2 + 4) / 8 * 8;
                // Right and bottom mirror the left and top margins, giving (0, 248, 4800, 2952) in
                // the example. Entry 0, with r = 0, always comes out as (0, 0, w, h).
                return new ASPECT_CROP_VALUE(left, top, iW - left, iH - top);
            }).ToList().AsReadOnly();
        }

        private static ReadOnlyCollection<ASPECT_CROP_VALUE>[] Sizes(int w, int h)
        {
            // Builds four tables per sensor size, for the size scaled by 1, 0.5, 1.4 and 1.6 in
            // that order. The LO families publish only the first three.
            return new[] { CropTable(w, h), CropTable(w * 0.5, h * 0.5), CropTable(w * 1.4, h * 1.4), CropTable(w * 1.6, h * 1.6) };
        }

        /// <summary>
        /// Static field initialisers run in textual order. These arrays need ASPECT_RATIOS above
        /// them, and the public tables below read these arrays, so moving a table above its source
        /// would leave it reading null.
        /// </summary>
        private static readonly ReadOnlyCollection<ASPECT_CROP_VALUE>[] F23_HI = Sizes(4800, 3200), F23_LO = Sizes(2400, 1600);
        private static readonly ReadOnlyCollection<ASPECT_CROP_VALUE>[] TIGER_HI_ON = Sizes(5376, 3584), TIGER_HI_OFF = Sizes(6048, 4032);
        private static readonly ReadOnlyCollection<ASPECT_CROP_VALUE>[] TIGER_LO_ON = Sizes(2688, 1792), TIGER_LO_OFF = Sizes(3024, 2016);

        public static readonly ReadOnlyCollection<ASPECT_CROP_VALUE> F23_HI_IMAGE_SIZE_NORMAL = F23_HI[0], F23_HI_IMAGE_SIZE_HALF = F23_HI[1], F23_HI_IMAGE_SIZE_DOUBLE = F23_HI[2], F23_HI_IMAGE_SIZE_S_HI = F23_HI[3];
        public static readonly ReadOnlyCollection<ASPECT_CROP_VALUE> F23_LO_IMAGE_SIZE_NORMAL = F23_LO[0], F23_LO_IMAGE_SIZE_HALF = F23_LO[1], F23_LO_IMAGE_SIZE_DOUBLE = F23_LO[2];
        public static readonly ReadOnlyCollection<ASPECT_CROP_VALUE> TIGER_HI_CROP_ON_IMAGE_SIZE_NORMAL = TIGER_HI_ON[0], TIGER_HI_CROP_ON_IMAGE_SIZE_HALF = TIGER_HI_ON[1], TIGER_HI_CROP_ON_IMAGE_SIZE_DOUBLE = TIGER_HI_ON[2], TIGER_HI_CROP_ON_IMAGE_SIZE_S_HI = TIGER_HI_ON[3];
        public static readonly ReadOnlyCollection<ASPECT_CROP_VALUE> TIGER_HI_CROP_OFF_IMAGE_SIZE_NORMAL = TIGER_HI_OFF[0], TIGER_HI_CROP_OFF_IMAGE_SIZE_HALF = TIGER_HI_OFF[1], TIGER_HI_CROP_OFF_IMAGE_SIZE_DOUBLE = TIGER_HI_OFF[2], TIGER_HI_CROP_OFF_IMAGE_SIZE_S_HI = TIGER_HI_OFF[3];
        public static readonly ReadOnlyCollection<ASPECT_CROP_VALUE> TIGER_LO_CROP_ON_IMAGE_SIZE_NORMAL = TIGER_LO_ON[0], TIGER_LO_CROP_ON_IMAGE_SIZE_HALF = TIGER_LO_ON[1], TIGER_LO_CROP_ON_IMAGE_SIZE_DOUBLE = TIGER_LO_ON[2];
        public static readonly ReadOnlyCollection<ASPECT_CROP_VALUE> TIGER_LO_CROP_OFF_IMAGE_SIZE_NORMAL = TIGER_LO_OFF[0], TIGER_LO_CROP_OFF_IMAGE_SIZE_HALF = TIGER_LO_OFF[1], TIGER_LO_CROP_OFF_IMAGE_SIZE_DOUBLE = TIGER_LO_OFF[2];

        private static Dictionary<T, ReadOnlyCollection<ASPECT_CROP_VALUE>> BySize<T>(params int[] wh) where T : Enum
        {
            // Pairs the enum's values, in Enum.GetValues order, with consecutive width/height
            // pairs. For CropType, HIGH gets 6000x4000, MIDDLE 4176x2784 and LOW 3008x2000. wh
            // needs two numbers per enum value, or the type initialiser throws.
            return Enum.GetValues(typeof(T)).Cast<T>().Select((k, i) => new { k, i }).ToDictionary(e => e.k, e => CropTable(wh[e.i * 2], wh[e.i * 2 + 1]));
        }

        // Bayer sensors (DNG Process6): stills 3:2, frames 16:9
        public static readonly Dictionary<CropType, ReadOnlyCollection<ASPECT_CROP_VALUE>> BAYER_IMAGE_NOMAL_DATAS = BySize<CropType>(6000, 4000, 4176, 2784, 3008, 2000);
        public static readonly Dictionary<CropType, ReadOnlyCollection<ASPECT_CROP_VALUE>> BAYER_FRAME_NOMAL_DATAS = BySize<CropType>(6000, 3376, 4176, 2352, 3008, 1688);
        public static readonly Dictionary<CropTypeBF, ReadOnlyCollection<ASPECT_CROP_VALUE>> BAYER_BF_IMAGE_NOMAL_DATAS = BySize<CropTypeBF>(6072, 4048, 4320, 2880, 3024, 2016);
        public static readonly Dictionary<CropZoomType, ReadOnlyCollection<ASPECT_CROP_VALUE>> BAYER_CROP_ZOOM_IMAGE_NOMAL_DATAS = BySize<CropZoomType>(4800, 3200, 3344, 2224, 2400, 1600);
        public static readonly Dictionary<CropZoomType, ReadOnlyCollection<ASPECT_CROP_VALUE>> BAYER_CROP_ZOOM_FRAME_NOMAL_DATAS = BySize<CropZoomType>(4800, 2704, 3344, 1880, 2400, 1352);
        /// <summary>
        /// Holds two entries, indexed by E_ASPECT_RATIO_PRINT_WARNING, and both are the same
        /// dictionary object.
        /// </summary>
        public static readonly List<Dictionary<CropType, ReadOnlyCollection<ASPECT_CROP_VALUE>>> BAYER_IMAGE_DATAS = new List<Dictionary<CropType, ReadOnlyCollection<ASPECT_CROP_VALUE>>> { BAYER_IMAGE_NOMAL_DATAS, BAYER_IMAGE_NOMAL_DATAS };
        public static readonly List<Dictionary<CropType, ReadOnlyCollection<ASPECT_CROP_VALUE>>> BAYER_FRAME_DATAS = new List<Dictionary<CropType, ReadOnlyCollection<ASPECT_CROP_VALUE>>> { BAYER_FRAME_NOMAL_DATAS, BAYER_FRAME_NOMAL_DATAS };
        /// <summary>Stills of Process 6.00.1: 7:5 crop without and 15:9 crop with DC crop, per size.</summary>
        public static readonly Dictionary<CropType, ASPECT_CROP_VALUE> BAYER_IMAGE_NOMAL_DATAS_6001_OR_LATER = BAYER_IMAGE_NOMAL_DATAS.ToDictionary(e => e.Key, e => CropTable(e.Value[0].usRight, e.Value[0].usBottom * 15 / 14)[3]);
        /// <summary>
        /// Entry 0 of each table gives the full width and height in usRight and usBottom. Here the
        /// width is cut to 9/10 in integer arithmetic (6000 to 5400 for HIGH), and ratio index 2 is
        /// centred in that size. The table above instead raises the height by 15/14 (4000 to 4285)
        /// and takes index 3, giving (0, 144, 6000, 4141) for HIGH.
        /// </summary>
        public static readonly Dictionary<CropType, ASPECT_CROP_VALUE> BAYER_IMAGE_NOMAL_DATAS_6001_OR_LATER_DC = BAYER_IMAGE_NOMAL_DATAS.ToDictionary(e => e.Key, e => CropTable(e.Value[0].usRight * 9 / 10, e.Value[0].usBottom)[2]);

        #endregion

        /// <summary>
        /// Distinct drops repeated enum values, so aliases that share a value produce one entry,
        /// named by ToString. isDcCrop is true when that name contains _DC_.
        /// </summary>
        public static readonly List<AspectData> ASPECT_STRING_DATAS = Enum.GetValues(typeof(E_ASPECT_RATIO_SETTING)).Cast<E_ASPECT_RATIO_SETTING>().Distinct()
            .Select(a => new AspectData { Aspect = a, sAspect = a.ToString(), isDcCrop = a.ToString().Contains("_DC_") }).ToList();

        /// <summary>
        /// Display colours are given as RGB fractions. CUSTOM has no fixed colour (null) and is
        /// left out of MONOTONE_CALC_DATAS.
        /// </summary>
        public static readonly List<MonoTornDispData> MONOTONE_DISP_DATAS = new List<MonoTornDispData>
        {
            new MonoTornDispData { preset = enMonochromeTorningPreset.E_MONOTONING_RED,        color = new FColorFloat(1.0, 0.85, 0.85) },
            new MonoTornDispData { preset = enMonochromeTorningPreset.E_MONOTONING_WARMTONE,   color = new FColorFloat(1.0, 0.95, 0.85) },
            new MonoTornDispData { preset = enMonochromeTorningPreset.E_MONOTONING_SEPIA,      color = new FColorFloat(1.0, 0.9, 0.75) },
            new MonoTornDispData { preset = enMonochromeTorningPreset.E_MONOTONING_GREEN,      color = new FColorFloat(0.85, 1.0, 0.85) },
            new MonoTornDispData { preset = enMonochromeTorningPreset.E_MONOTONING_BLUEGREEN,  color = new FColorFloat(0.8, 1.0, 0.95) },
            new MonoTornDispData { preset = enMonochromeTorningPreset.E_MONOTONING_BLUE,       color = new FColorFloat(0.85, 0.85, 1.0) },
            new MonoTornDispData { preset = enMonochromeTorningPreset.E_MONOTONING_COLDTONE,   color = new FColorFloat(0.9, 0.95, 1.0) },
            new MonoTornDispData { preset = enMonochromeTorningPreset.E_MONOTONING_BLUEPURPLE, color = new FColorFloat(0.9, 0.85, 1.0) },
            new MonoTornDispData { preset = enMonochromeTorningPreset.E_MONOTONING_PURPLE,     color = new FColorFloat(1.0, 0.85, 1.0) },
            new MonoTornDispData { preset = enMonochromeTorningPreset.E_MONOTONING_BW,         color = new FColorFloat(1.0, 1.0, 1.0) },
            new MonoTornDispData { preset = enMonochromeTorningPreset.E_MONOTONING_CUSTOM,     color = null },
        };

        /// <summary>
        /// R, G and B are the display fractions times 0x8000, truncated: 0.85 gives 27852 and 1.0
        /// gives 32768.
        /// </summary>
        public class MonoTornCalcData
        {
            public enMonochromeTorningPreset PRESET;
            public ushort R;
            public ushort G;
            public ushort B;
        }

        /// <summary>The RGB tone of each preset, on the usMonochromeTone* scale (0x8000 = 1.0).</summary>
        public static readonly List<MonoTornCalcData> MONOTONE_CALC_DATAS = MONOTONE_DISP_DATAS.Where(d => d.color != null)
            .Select(d => new MonoTornCalcData { PRESET = d.preset, R = (ushort)(d.color.R * 0x8000), G = (ushort)(d.color.G * 0x8000), B = (ushort)(d.color.B * 0x8000) }).ToList();

        #region ICC profiles

        /// <summary>
        /// Each profile is built once at type initialisation. The arguments are white x and y, the
        /// gamma, then the x and y of red, green and blue.
        /// </summary>
        public static readonly byte[] ICCProfile_sRGB = IccProfile("sRGB", 0.3127, 0.3290, 2.2, 0.64, 0.33, 0.30, 0.60, 0.15, 0.06);
        public static readonly byte[] ICCProfile_AdobeRGB = IccProfile("Adobe RGB (1998)", 0.3127, 0.3290, 563 / 256d, 0.64, 0.33, 0.21, 0.71, 0.15, 0.06);
        public static readonly byte[] ICCProfile_AppleRGB = IccProfile("Apple RGB", 0.3127, 0.3290, 1.8, 0.625, 0.34, 0.28, 0.595, 0.155, 0.07);
        public static readonly byte[] ICCProfile_ColorMatchRGB = IccProfile("ColorMatch RGB", 0.3457, 0.3585, 1.8, 0.63, 0.34, 0.295, 0.605, 0.15, 0.075);
        public static readonly byte[] ICCProfile_ROMMRGB = IccProfile("ROMM RGB", 0.3457, 0.3585, 1.8, 0.7347, 0.2653, 0.1596, 0.8404, 0.0366, 0.0001);

        /// <summary>
        /// ICC v2 RGB matrix/TRC display profile from the primaries' and white point's xy chromaticities
        /// (colorants adapted to D50 by Bradford, one gamma for the three curves).
        /// </summary>
        private static byte[] IccProfile(string desc, double wx, double wy, double gamma, params double[] xy)
        {
            // Converts a chromaticity to XYZ with Y fixed at 1.
            Func<double, double, double[]> XYZ = (x, y) => new[] { x / y, 1, (1 - x - y) / y };
            double[][] p = Enumerable.Range(0, 3).Select(i => XYZ(xy[i * 2], xy[i * 2 + 1])).ToArray();
            double[] w = XYZ(wx, wy), d50 = { 0.9642, 1, 0.8249 };
            // P holds the primaries' XYZ as columns. s = P^-1 w then gives the scale of each
            // primary that makes full red, green and blue add up to the white point.
            double[][] P = { new[] { p[0][0], p[1][0], p[2][0] }, new[] { p[0][1], p[1][1], p[2][1] }, new[] { p[0][2], p[1][2], p[2][2] } };
            double[] s = Mul(Inv(P), w);
            // B is the Bradford cone-response matrix. D scales each cone response from the source
            // white to D50, and A = B^-1 D B applies that scaling in XYZ.
            double[][] B = { new[] { 0.8951, 0.2664, -0.1614 }, new[] { -0.7502, 1.7135, 0.0367 }, new[] { 0.0389, -0.0685, 1.0296 } };
            double[] cs = Mul(B, w), cd = Mul(B, d50);
            double[][] D = { new[] { cd[0] / cs[0], 0, 0 }, new[] { 0, cd[1] / cs[1], 0 }, new[] { 0, 0, cd[2] / cs[2] } };
            double[][] A = MulM(Inv(B), MulM(D, B));

            var tags = new List<KeyValuePair<string, byte[]>>();
            // t is one scratch stream shared by every piece. take returns its bytes and empties
            // it, so each tag, then the tag table, then the header is built alone in t.
            var t = new MemoryStream(); var tw = new BinaryWriter(t);
            Action<string> sig = v => tw.Write(Encoding.ASCII.GetBytes(v));
            Action<uint> u32 = v => tw.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
            // Writes an s15Fixed16 value: the number times 65536, rounded and written big-endian
            // like every ICC number. For example, 0.9642 becomes 63190 = 0x0000F6D6.
            Action<double> s15 = v => u32((uint)(int)Math.Round(v * 65536));
            Func<byte[]> take = () => { var b = t.ToArray(); t.SetLength(0); return b; };
            // In the text description, the ASCII count includes the terminating zero. The 1 + 11 +
            // 67 zero bytes are that terminator, empty Unicode and ScriptCode headers, and the
            // 67-byte Macintosh field.
            sig("desc"); u32(0); u32((uint)desc.Length + 1); sig(desc); tw.Write(new byte[1 + 11 + 67]); tags.Add(new KeyValuePair<string, byte[]>("desc", take()));
            sig("text"); u32(0); sig("No copyright"); tw.Write((byte)0); tags.Add(new KeyValuePair<string, byte[]>("cprt", take()));
            sig("XYZ "); u32(0); foreach (double v in d50) s15(v); tags.Add(new KeyValuePair<string, byte[]>("wtpt", take()));
            for (int i = 0; i < 3; i++)
            {
                // Each colorant is the primary's XYZ scaled by s and then adapted to D50 by A. The
                // tag name is the primary's letter followed by XYZ, for example rXYZ.
                sig("XYZ "); u32(0); foreach (double v in Mul(A, p[i].Select(v => v * s[i]).ToArray())) s15(v);
                tags.Add(new KeyValuePair<string, byte[]>("rgb"[i] + "XYZ", take()));
            }
            // A curv with count 1 holds one u8Fixed8 gamma: the integer part, then the fraction
            // times 256, so 1.8 gives bytes 1 and 205. The same bytes are stored for all three TRC
            // tags.
            sig("curv"); u32(0); u32(1); tw.Write(new[] { (byte)(int)gamma, (byte)Math.Round((gamma - (int)gamma) * 256) });
            byte[] curv = take();
            foreach (string c in new[] { "rTRC", "gTRC", "bTRC" }) tags.Add(new KeyValuePair<string, byte[]>(c, curv));

            // Tag data start after the 128-byte header, the 4-byte tag count and 12 bytes per
            // table entry. With 9 tags that is 128 + 4 + 108 = 240.
            uint offset = (uint)(128 + 4 + tags.Count * 12);
            var body = new MemoryStream();
            u32((uint)tags.Count);
            foreach (var tag in tags)
            {
                // Each entry records the signature, the offset from the start of the profile and
                // the unpadded size. The body is then padded so the next tag starts on a 4-byte
                // boundary.
                sig(tag.Key); u32(offset + (uint)body.Length); u32((uint)tag.Value.Length);
                body.Write(tag.Value, 0, tag.Value.Length);
                while (body.Length % 4 != 0) body.WriteByte(0);
            }
            byte[] table = take(), data = body.ToArray();
            // The header holds the total size, CMM 0, version 2.1.0, then device class mntr,
            // colour space RGB and connection space XYZ. After that come 12 zero date bytes, acsp,
            // 28 zero bytes, the D50 illuminant and 48 zero bytes, for 128 bytes in all.
            u32((uint)(128 + table.Length + data.Length)); u32(0); u32(0x02100000); sig("mntrRGB XYZ ");
            tw.Write(new byte[12]); sig("acsp"); tw.Write(new byte[28]);
            s15(d50[0]); s15(d50[1]); s15(d50[2]); tw.Write(new byte[48]);
            return take().Concat(table).Concat(data).ToArray();
        }

        private static double[] Mul(double[][] m, double[] v)
        {
            // Multiplies a 3x3 matrix by a 3-vector. Only the first three entries of each row and
            // of v are used.
            return m.Select(r => r[0] * v[0] + r[1] * v[1] + r[2] * v[2]).ToArray();
        }

        private static double[][] MulM(double[][] a, double[][] b)
        {
            // Computes the 3x3 matrix product a*b, row by column.
            return a.Select(r => Enumerable.Range(0, 3).Select(j => r[0] * b[0][j] + r[1] * b[1][j] + r[2] * b[2][j]).ToArray()).ToArray();
        }

        private static double[][] Inv(double[][] m)
        {
            // Inverts the matrix as its adjugate over its determinant. c(i, j) is the cofactor of
            // m[j][i], which places the transpose directly. For a singular matrix det is 0, and
            // the double division yields infinities or NaN rather than an exception.
            double det = m[0][0] * (m[1][1] * m[2][2] - m[1][2] * m[2][1]) - m[0][1] * (m[1][0] * m[2][2] - m[1][2] * m[2][0]) + m[0][2] * (m[1][0] * m[2][1] - m[1][1] * m[2][0]);
            Func<int, int, double> c = (i, j) => m[(j + 1) % 3][(i + 1) % 3] * m[(j + 2) % 3][(i + 2) % 3] - m[(j + 1) % 3][(i + 2) % 3] * m[(j + 2) % 3][(i + 1) % 3];
            return Enumerable.Range(0, 3).Select(i => Enumerable.Range(0, 3).Select(j => c(i, j) / det).ToArray()).ToArray();
        }

        #endregion
    }
}
