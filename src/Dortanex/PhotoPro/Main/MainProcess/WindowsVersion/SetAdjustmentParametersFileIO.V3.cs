/*
 * Fills a StructAdjustmentParametersFloat with values read from the tags of an ImageFileInfo. The
 * single method reads tags in a fixed order through getTagValue or the shared helper
 * FileIOToStructFloatData. It maps camera strings for sensor model, white balance and color mode
 * onto enum values, and unpacks packed bit fields for fringe correction. Optional tags are first
 * checked with fineIfdEntry; when one is missing, the field either keeps the caller's value or is
 * set to 0.5, depending on the field. The struct is passed by ref, so any field the method does
 * not write keeps what the caller put there.
 */
using System;
using System.Text;

using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Common.Const;
using Dortanex.PhotoPro.Common.Xml;
using Dortanex.PhotoPro.Common.Log;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

using GlobalCliManage = Dortanex.PhotoPro.Common.GlobalCliManage;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class SetAdjustmentParametersFileIO
    {
        /// <summary>
        /// Writes into stAdjustment and returns nothing. The order of steps matters once: the
        /// monochrome tone preset at the end is matched against the tone values written just before
        /// it, after their zero substitution. The defringe fields are written only when the packed
        /// defringe parameter is non-zero.
        /// </summary>
        public static void AdjustmentParametersFileIOToStructFloatDataV3(ImageFileInfo imageFileInfo, ref StructAdjustmentParametersFloat stAdjustment)
        {
            // Shared scratch values. dwTagValue holds the rotation first and is reset at the
            // defringe step before it is reused.
            uint dwTagValue = 0;
            string strTagValue = null;

            // Width and height are always set to zero here, whatever the file holds.
            stAdjustment.uiX3FileVersion = imageFileInfo.version;
            stAdjustment.usWidth = 0;       //くるくる回転叧畳女シ召盥D化されるので召盥D情篙を召盥D
            stAdjustment.usHeight = 0;      //くるくる回転叧畳女シ召盥D化されるので召盥D情篙を召盥D

            // The rotation tag is copied through as a raw uint with no mapping.
            imageFileInfo.getTagValue(EmTagID.TAG_IMAGE_ROTATE, ref dwTagValue);
            stAdjustment.eRotate = dwTagValue;

            // The camera model is read by ref straight into the struct field.
            imageFileInfo.getTagValue(EmTagID.TAG_CAMERA_MODEL, ref stAdjustment.pCamfileData);

            // strTagValue is reset before each string read, so a read that leaves it untouched
            // cannot pass on the previous tag's string.
            strTagValue = null;
            imageFileInfo.getTagValue(EmTagID.TAG_CAMERA_MODEL2_EXIF, ref strTagValue);
            // Matching is exact and case-sensitive. A C# switch on a null string goes to default,
            // so a missing tag gives NONE, as does any unlisted model string.
            switch (strTagValue)
            {
                case "F23":
                    stAdjustment.eSensorModel = (int)SensorModelTypeValueEntity.F23;
                    break;
                case "F20":
                    stAdjustment.eSensorModel = (int)SensorModelTypeValueEntity.F20;
                    break;
                case "F13":
                    stAdjustment.eSensorModel = (int)SensorModelTypeValueEntity.F13;
                    break;
                case "F7":
                    stAdjustment.eSensorModel = (int)SensorModelTypeValueEntity.F7;
                    break;
                default:
                    stAdjustment.eSensorModel = (int)SensorModelTypeValueEntity.NONE; //陶家定義女ない夯荷Д
                    break;
            }

            // Each call passes the field's current value as the third argument along with the tag
            // ID, and the result is assigned back to the same field.
            stAdjustment.ulIsoSpeed = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_ISO_SPEED, stAdjustment.ulIsoSpeed);
            stAdjustment.urFocalLength = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_EXIF_FOCAL_LENGTH, stAdjustment.urFocalLength);
            stAdjustment.urFNumber = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_EXIF_FNUMBER, stAdjustment.urFNumber);
            // Shutter speed uses its own helper instead of FileIOToStructFloatData and takes no
            // current value.
            stAdjustment.urShutterSpeed = getShutterValueFloat(imageFileInfo);
            stAdjustment.urObjectDistance = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_LENS_FOCUSDISTANCE, stAdjustment.urObjectDistance);
            stAdjustment.srExposureCamera = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_EXPOSURECOMPENSATION, stAdjustment.srExposureCamera);

            strTagValue = null;
            imageFileInfo.getTagValue(EmTagID.TAG_EXIF_FLASH, ref strTagValue);
            // Only the exact string "OFF" clears the flag. Every other value sets it to 1,
            // including the auto variants and a string left null.
            if ("OFF" == strTagValue)
            {
                stAdjustment.usFlash = 0x0000;
            }
            else
            {
                //ON_AUTO・・ON・・/・OFF_AUTO泚蝠蜴TAG_EXIF_FLASHゼ解簀データ崧s弌わまする為、FREASHと脇した片合仇・koToon()で払って欻よりUI仇なす。
                stAdjustment.usFlash = 0x0001;
            }

            // These are the color-mode tone adjustments. Each one is read unconditionally, with no
            // fineIfdEntry check first.
            stAdjustment.srExposureColor = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_EXPOSURE, stAdjustment.srExposureColor);
            stAdjustment.srContrastColor = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_CONTRAST, stAdjustment.srContrastColor);
            stAdjustment.srShadowColor = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_SHADOW, stAdjustment.srShadowColor);
            stAdjustment.srHighlightColor = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_HIGHLIGHT, stAdjustment.srHighlightColor);
            stAdjustment.srSaturationColor = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_SATURATION, stAdjustment.srSaturationColor);
            stAdjustment.srSharpnessColor = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_SHARPNESS, stAdjustment.srSharpnessColor);
            stAdjustment.srX3FillLightColor = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_X3_FILL_LIGHT, stAdjustment.srX3FillLightColor);

            // Highlight correction is read only when its IFD entry exists. Without the entry,
            // srHighlightCorrection keeps whatever the caller passed in.
            IfdEntry fineIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_X3COLOR_HIGHLIGHT_CORRECTION);
            if (fineIFdEntry != null)
            {
                stAdjustment.srHighlightCorrection = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_HIGHLIGHT_CORRECTION, stAdjustment.srHighlightCorrection);
            }


            // These are the monochrome counterparts of the color adjustments above, read the same
            // unconditional way.
            stAdjustment.srExposureMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3MONO_EXPOSURE, stAdjustment.srExposureMonochrome);
            stAdjustment.srContrastMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3MONO_CONTRAST, stAdjustment.srContrastMonochrome);
            stAdjustment.srShadowMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3MONO_SHADOW, stAdjustment.srShadowMonochrome);
            stAdjustment.srHighlightMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3MONO_HIGHLIGHT, stAdjustment.srHighlightMonochrome);
            stAdjustment.srSharpnessMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3MONO_SHARPNESS, stAdjustment.srSharpnessMonochrome);
            stAdjustment.srX3FillLightMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3MONO_X3_FILL_LIGHT, stAdjustment.srX3FillLightMonochrome);

            stAdjustment.usColorAdjustRed = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_PALEDOT_R, stAdjustment.usColorAdjustRed);
            // A value of exactly zero is replaced by 1, so none of the three color adjust channels
            // leaves this method as 0. Green and blue below follow the same rule.
            if (stAdjustment.usColorAdjustRed == 0)
            {
                stAdjustment.usColorAdjustRed = 1;
            }
            stAdjustment.usColorAdjustGreen = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_PALEDOT_G, stAdjustment.usColorAdjustGreen);
            if (stAdjustment.usColorAdjustGreen == 0)
            {
                stAdjustment.usColorAdjustGreen = 1;
            }
            stAdjustment.usColorAdjustBlue = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_PALEDOT_B, stAdjustment.usColorAdjustBlue);
            if (stAdjustment.usColorAdjustBlue == 0)
            {
                stAdjustment.usColorAdjustBlue = 1;
            }

            strTagValue = null;
            imageFileInfo.getTagValue(EmTagID.TAG_WHITE_BALANCE, ref strTagValue);
            // "Daylight" and "Sunlight" both map to DAYLIGHT. A null or unlisted string falls to
            // NONE.
            switch (strTagValue)
            {
                case "Daylight":
                case "Sunlight":
                    stAdjustment.eWhiteBalancePreset = (int)WhiteBalancePresetTypeValueEntity.DAYLIGHT;
                    break;
                case "Shade":
                    stAdjustment.eWhiteBalancePreset = (int)WhiteBalancePresetTypeValueEntity.SHADE;
                    break;
                case "Overcast":
                    stAdjustment.eWhiteBalancePreset = (int)WhiteBalancePresetTypeValueEntity.OVERCAST;
                    break;
                case "Incandescent":
                    stAdjustment.eWhiteBalancePreset = (int)WhiteBalancePresetTypeValueEntity.INCANDESCENT;
                    break;
                case "Fluorescent":
                    stAdjustment.eWhiteBalancePreset = (int)WhiteBalancePresetTypeValueEntity.FLUORESCENT;
                    break;
                case "Flash":
                    stAdjustment.eWhiteBalancePreset = (int)WhiteBalancePresetTypeValueEntity.FLASH;
                    break;
                case "Auto":
                    stAdjustment.eWhiteBalancePreset = (int)WhiteBalancePresetTypeValueEntity.AUTO;
                    break;
                case "Monochrome":
                    stAdjustment.eWhiteBalancePreset = (int)WhiteBalancePresetTypeValueEntity.MONO;
                    break;
                case "Custom":
                    stAdjustment.eWhiteBalancePreset = (int)WhiteBalancePresetTypeValueEntity.CUSTOM;
                    break;
                case "ColorTemp":
                    stAdjustment.eWhiteBalancePreset = (int)WhiteBalancePresetTypeValueEntity.TEMP;
                    break;
                case "Auto(Natural)":
                    stAdjustment.eWhiteBalancePreset = (int)WhiteBalancePresetTypeValueEntity.AUTONATURAL;
                    break;
                default:
                    stAdjustment.eWhiteBalancePreset = (int)WhiteBalancePresetTypeValueEntity.NONE; //陶家定義以外の始終Д
                    break;
            }

            strTagValue = null;
            imageFileInfo.getTagValue(EmTagID.TAG_COLOR_MODE, ref strTagValue);
            // "Standard" maps to NORMAL, and both "FCGreen" and "ForestGreen" map to FORESTGREEN.
            // Anything else, null included, gives NONE.
            switch (strTagValue)
            {
                case "Standard":
                    stAdjustment.eColorMode = (int)ColorModeTypeValueEntity.NORMAL;
                    break;
                case "Vivid":
                    stAdjustment.eColorMode = (int)ColorModeTypeValueEntity.VIVID;
                    break;
                case "Neutral":
                    stAdjustment.eColorMode = (int)ColorModeTypeValueEntity.NEUTRAL;
                    break;
                case "Portrait":
                    stAdjustment.eColorMode = (int)ColorModeTypeValueEntity.PORTRAIT;
                    break;
                case "Landscape":
                    stAdjustment.eColorMode = (int)ColorModeTypeValueEntity.LANDSCAPE;
                    break;
                case "FCBlue":
                    stAdjustment.eColorMode = (int)ColorModeTypeValueEntity.FCBLUE;
                    break;
                case "Cinematic":
                    stAdjustment.eColorMode = (int)ColorModeTypeValueEntity.CINEMATIC;
                    break;
                case "SunsetRed":
                    stAdjustment.eColorMode = (int)ColorModeTypeValueEntity.SUNSETRED;
                    break;
                case "FCGreen":
                case "ForestGreen":
                    stAdjustment.eColorMode = (int)ColorModeTypeValueEntity.FORESTGREEN;
                    break;
                case "FCYellow":
                    stAdjustment.eColorMode = (int)ColorModeTypeValueEntity.FCYELLOW;
                    break;
                default:
                    stAdjustment.eColorMode = (int)ColorModeTypeValueEntity.NONE; //陶家定義以外の始終Д
                    break;
            }

            // Unlike highlight correction, a missing noise-correction entry does not keep the
            // caller's value but sets 0.5F. The same pattern repeats for all seven color and
            // monochrome noise fields below.
            fineIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_C_CHROMANOISE_CORRECTION);
            if (fineIFdEntry != null)
            {
                stAdjustment.srChromaNoiseColor = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_C_CHROMANOISE_CORRECTION, stAdjustment.srChromaNoiseColor);
            }
            else
            {
                stAdjustment.srChromaNoiseColor = 0.5F;
            }

            fineIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_C_LUMANOISE_CORRECTION);
            if (fineIFdEntry != null)
            {
                stAdjustment.srLumaNoiseColor = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_C_LUMANOISE_CORRECTION, stAdjustment.srLumaNoiseColor);
            }
            else
            {
                stAdjustment.srLumaNoiseColor = 0.5F;
            }

            fineIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_C_BANDINGNOISE_CORRECTION);
            if (fineIFdEntry != null)
            {
                stAdjustment.srBandingNoiseColor = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_C_BANDINGNOISE_CORRECTION, stAdjustment.srBandingNoiseColor);
            }
            else
            {
                stAdjustment.srBandingNoiseColor = 0.5F;
            }

            fineIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_C_RESIDUAL_CORRECTION);
            if (fineIFdEntry != null)
            {
                stAdjustment.srResidualColor = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_C_RESIDUAL_CORRECTION, stAdjustment.srResidualColor);
            }
            else
            {
                stAdjustment.srResidualColor = 0.5F;
            }

            fineIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_M_LUMANOISE_CORRECTION);
            if (fineIFdEntry != null)
            {
                stAdjustment.srLumaNoiseMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_M_LUMANOISE_CORRECTION, stAdjustment.srLumaNoiseMonochrome);
            }
            else
            {
                stAdjustment.srLumaNoiseMonochrome = 0.5F;
            }

            fineIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_M_BANDINGNOISE_CORRECTION);
            if (fineIFdEntry != null)
            {
                stAdjustment.srBandingNoiseMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_M_BANDINGNOISE_CORRECTION, stAdjustment.srBandingNoiseMonochrome);
            }
            else
            {
                stAdjustment.srBandingNoiseMonochrome = 0.5F;
            }

            fineIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_M_RESIDUAL_CORRECTION);
            if (fineIFdEntry != null)
            {
                stAdjustment.srResidualMonochrome = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_M_RESIDUAL_CORRECTION, stAdjustment.srResidualMonochrome);
            }
            else
            {
                stAdjustment.srResidualMonochrome = 0.5F;
            }


            // The switch tags are read as floats. A zero switch gives OFF; otherwise the
            // defringe-low switch decides between ON_AUTO (zero) and ON (non-zero).
            float fltTagValue = 0;
            imageFileInfo.getTagValue(EmTagID.TAG_PACKAGE_CA_CORRECTION_SW, ref fltTagValue);
            if (0 == fltTagValue)
            {
                stAdjustment.eColorAberrationSwitch = (int)CorrectionOnOffFlagValueEntity.OFF;
            }
            else
            {
                float fltTagValue2 = 0;
                imageFileInfo.getTagValue(EmTagID.TAG_PACKAGE_DEFRINGE_LOW_SW, ref fltTagValue2);
                if (0 == fltTagValue2)
                {
                    stAdjustment.eColorAberrationSwitch = (int)CorrectionOnOffFlagValueEntity.ON_AUTO;
                }
                else
                {
                    stAdjustment.eColorAberrationSwitch = (int)CorrectionOnOffFlagValueEntity.ON;
                }
            }

            // The aberration profile and red/blue amounts are read unconditionally, whatever the
            // switch turned out to be.
            stAdjustment.srColorAberrationProfile = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_PACKAGE_CA_FACTOR, stAdjustment.srColorAberrationProfile);
            stAdjustment.srColorAberrationRed = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_PACKAGE_CA_RED, stAdjustment.srColorAberrationRed);
            stAdjustment.srColorAberrationBlue = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_PACKAGE_CA_BLUE, stAdjustment.srColorAberrationBlue);

            // Both scratch values are cleared before the defringe read, so a tag that is not
            // written cannot reuse the rotation value.
            dwTagValue = 0;
            fltTagValue = 0;

            imageFileInfo.getTagValue(EmTagID.TAG_PACKAGE_DEFRINGE_LOW_PARAM, ref dwTagValue);
            // A zero packed parameter skips the whole block. All defringe fields, including
            // eDefringeSwitch, then keep the caller's values, and the magenta tag is never read.
            if (0 != dwTagValue)
            {
                // The uint's bytes are reinterpreted as a float with the same byte order both
                // ways. The float's numeric value is what carries the packed fields.
                byte[] bytes = System.BitConverter.GetBytes(dwTagValue);
                fltTagValue = System.BitConverter.ToSingle(bytes, 0);
                // Casting the float back to uint drops any fraction. The bit fields below are
                // taken from this integer, not from the raw tag bits.
                dwTagValue = (uint)fltTagValue;

                // Bits 24–27 of the integer hold the green on/off nibble.
                uint dwOnOffGreen = (dwTagValue >> 24) & 0xf;

                // --- Magenta Fringe Data ---
                uint dwTagValue2 = 0;
                float fltTagValue2 = 0;
                // The magenta tag is decoded the same way but with no zero check. If it is zero,
                // the magenta flag is off, the hue is 0, and both steps get getFringeStep(0).
                imageFileInfo.getTagValue(EmTagID.TAG_PACKAGE_DEFRINGE_FLAG, ref dwTagValue2);
                byte[] bytes2 = System.BitConverter.GetBytes(dwTagValue2);
                fltTagValue2 = System.BitConverter.ToSingle(bytes2, 0);
                dwTagValue2 = (uint)fltTagValue2;

                uint dwOnOffMagenta = (dwTagValue2 >> 24) & 0xf;
                // The switch starts at OFF and adds 1 for green and 2 for magenta. Green alone
                // gives OFF+1, magenta alone OFF+2, and both give OFF+3.
                stAdjustment.eDefringeSwitch = (int)CorrectionOnOffFlagValueEntity.OFF;
                if (0 != dwOnOffGreen)
                {
                    stAdjustment.eDefringeSwitch = (int)stAdjustment.eDefringeSwitch + 1;
                }
                if (0 != dwOnOffMagenta)
                {
                    stAdjustment.eDefringeSwitch = (int)stAdjustment.eDefringeSwitch + 2;
                }

                // Layout: hue in bits 16–23, range in bits 8–11, fuzziness in bits 1–4. For
                // example, 0x01200A06 gives on=1, hue 0x20=32, range 0xA=10, and fuzziness
                // (0x0A06>>1)&0xf = 0x503&0xf = 3.
                stAdjustment.ssDefringeGreenHue = (int)(dwTagValue >> 16) & 0xff;
                stAdjustment.srDefringeGreenRange = getFringeStep((int)(dwTagValue >> 8) & 0xf);
                stAdjustment.srDefringeGreenFuzziness = getFringeStep((int)(dwTagValue >> 1) & 0xf);

                // The magenta fields use the same bit layout as green, applied to the second
                // decoded integer.
                stAdjustment.ssDefringeMagentaHue = (int)(dwTagValue2 >> 16) & 0xff;
                stAdjustment.srDefringeMagentaRange = getFringeStep((int)(dwTagValue2 >> 8) & 0xf);
                stAdjustment.srDefringeMagentaFuzziness = getFringeStep((int)(dwTagValue2 >> 1) & 0xf);
            }


            // The channel mixing values are optional. Each is read only when its entry exists, and
            // otherwise keeps the caller's value.
            IfdEntry getIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_X3COLOR_R_CHANNEL_MIXING);
            if (getIFdEntry != null)
            {
                stAdjustment.usColorMixingRed = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_R_CHANNEL_MIXING, stAdjustment.usColorMixingRed);
            }
            getIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_X3COLOR_G_CHANNEL_MIXING);
            if (getIFdEntry != null)
            {
                stAdjustment.usColorMixingGreen = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_G_CHANNEL_MIXING, stAdjustment.usColorMixingGreen);
            }
            getIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_X3COLOR_B_CHANNEL_MIXING);
            if (getIFdEntry != null)
            {
                stAdjustment.usColorMixingBlue = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3COLOR_B_CHANNEL_MIXING, stAdjustment.usColorMixingBlue);
            }


            // The film grain switch is read unconditionally, unlike grain size and roughness
            // below.
            stAdjustment.usFilmGrainSwitch = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3_FILM_GRAIN_SW, stAdjustment.usFilmGrainSwitch);


            getIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_X3_FILM_GRAIN_SIZE);
            if (getIFdEntry != null)
            {
                // Here the helper is given 0.0f instead of the current field. Only a positive
                // result is stored, so zero or a negative value leaves srFilmGrainSize as it came
                // in.
                float sample = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3_FILM_GRAIN_SIZE, 0.0f);
                if (sample > 0.0)
                {
                    stAdjustment.srFilmGrainSize = sample;
                }
            }

            getIFdEntry = imageFileInfo.fineIfdEntry(EmTagID.TAG_X3_FILM_GRAIN_ROUGHNESS);
            if (getIFdEntry != null)
            {
                // Roughness follows the same rule: the entry must exist and the value must be
                // above zero, or the field is untouched.
                float sample = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3_FILM_GRAIN_ROUGHNESS, 0.0f);
                if(sample > 0.0)
                {
                    stAdjustment.srFilmGrainRoughness = sample;
                }
            }

            // The vignetting switch, midpoint and amount are all read unconditionally.
            stAdjustment.usVignettingEffectSwitch = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3_VIGNETTING_EFFECT_SW, stAdjustment.usVignettingEffectSwitch);
            stAdjustment.srVignettingEffectMidpoint = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3_VIGNETTING_EFFECT_MIDPOINT, stAdjustment.srVignettingEffectMidpoint);
            stAdjustment.srVignettingEffectAmount = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3_VIGNETTING_EFFECT_AMOUNT, stAdjustment.srVignettingEffectAmount);


            stAdjustment.usMonochromeToneRed = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3MONO_TORN_DISP_R, stAdjustment.usMonochromeToneRed);
            // As with the color adjust channels, a zero monochrome tone is replaced by 1 for each
            // of red, green and blue. This happens before the preset match below.
            if (stAdjustment.usMonochromeToneRed == 0)
            {
                stAdjustment.usMonochromeToneRed = 1;
            }
            stAdjustment.usMonochromeToneGreen = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3MONO_TORN_DISP_G, stAdjustment.usMonochromeToneGreen);
            if (stAdjustment.usMonochromeToneGreen == 0)
            {
                stAdjustment.usMonochromeToneGreen = 1;
            }
            stAdjustment.usMonochromeToneBlue = FileIOToStructFloatData(imageFileInfo, EmTagID.TAG_X3MONO_TORN_DISP_B, stAdjustment.usMonochromeToneBlue);
            if (stAdjustment.usMonochromeToneBlue == 0)
            {
                stAdjustment.usMonochromeToneBlue = 1;
            }

            // The preset defaults to USER and changes only if a table entry matches the tone
            // values just read.
            stAdjustment.eMonochromeTonePreset = (int)MonoTornDispDatasIndex.USER;
            // The color is built from the tone fields after their zero substitution. A zero in the
            // file is therefore compared as 1.
            FColorFloat monotone = new FColorFloat(stAdjustment.usMonochromeToneRed, stAdjustment.usMonochromeToneGreen, stAdjustment.usMonochromeToneBlue);
            foreach (MonoTornDispData monotoneDispData in MONOTONE_DISP_DATAS)
            {
                // Entries with a null color are skipped. The comparison passes 0.025 as its
                // tolerance, and the break makes the first matching entry in table order win.
                if (monotoneDispData.color != null && monotone.roundValueCompareTo(monotoneDispData.color, 0.025) == true)
                {
                    stAdjustment.eMonochromeTonePreset = (int)monotoneDispData.preset;
                    break;
                }
            }
        }
    }
}
