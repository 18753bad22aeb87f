/*
 * Helpers for building batch adjustment parameters. The three aberration helpers share one
 * signature and set the file's colour aberration switch only when the capability bits allow it.
 * trimmingByProperty fills four crop edges from an aspect-ratio table when a check passes, and
 * simpleTrimming copies four edges into the batch parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// Bits of ClassDllCapabilityData.usColorAberrationSwitch: bit n-1 for EColorAberrationSwitch value n,
    /// as DortanexPhotoProUtility.IsSuportAberrationSwitch reads them.
    /// </summary>
    public enum EColorAberrationTurnOn : ushort
    {
        /// <summary>
        /// These are the values 2 and 4. A capability value of 0x0002 allows turnOn, but not
        /// turnOnAdjustment, since 0x0002 &amp; 0x0004 is 0.
        /// </summary>
        On = 1 << 1,
        On_Adjust = 1 << 2,
    }

    public partial class MainProcess
    {
        // createAdjustParamBatch: the batch's colour aberration switch as far as the file's engine takes it.
        private static bool isTurnOff(ref ClassDllCapabilityData capability, ref ClassAdjustmentParameters BatchParam, ref ClassAdjustmentParameters FileParam)
        {
            // Turning the switch off needs no capability bit, so this helper always sets it and
            // returns true.
            FileParam.eColorAberrationSwitch = EColorAberrationSwitch.turnOff;
            return true;
        }

        private static bool isTurnOn(ref ClassDllCapabilityData capability, ref ClassAdjustmentParameters BatchParam, ref ClassAdjustmentParameters FileParam)
            => setAberrationSwitch(capability, EColorAberrationTurnOn.On, EColorAberrationSwitch.turnOn, FileParam);

        private static bool isTurnOnWithAdjust(ref ClassDllCapabilityData capability, ref ClassAdjustmentParameters BatchParam, ref ClassAdjustmentParameters FileParam)
            => setAberrationSwitch(capability, EColorAberrationTurnOn.On_Adjust, EColorAberrationSwitch.turnOnAdjustment, FileParam);

        private static bool setAberrationSwitch(ClassDllCapabilityData capability, EColorAberrationTurnOn bit, EColorAberrationSwitch eSwitch, ClassAdjustmentParameters FileParam)
        {
            // If the capability lacks the bit, false is returned and FileParam's switch is left as
            // it was; otherwise the switch is set and true is returned.
            if ((capability.usColorAberrationSwitch & (ushort)bit) == 0)
            {
                return false;
            }
            FileParam.eColorAberrationSwitch = eSwitch;
            return true;
        }

        // createAdjustParamBatch: the crop of the batch's aspect ratio from the table of the file's image size.
        private static void trimmingByProperty(Dictionary<Const.CropType, ReadOnlyCollection<Const.ASPECT_CROP_VALUE>> table, Func<bool> isTarget,
            ref AdjustmentParametersIF IfParamTemp, ref ClassAdjustmentParameters BatchParam, ref ushort usLeft, ref ushort usTop, ref ushort usRight, ref ushort usBottom)
        {
            // The edges are changed only when isTarget returns true; otherwise the four ref values
            // keep what the caller passed. imageRows is passed as height and imageColumns as
            // width, with the batch's aspect ratio.
            if (isTarget())
            {
                DortanexPhotoProUtility.getCropPosFromAspectRateTable(table, (int)IfParamTemp.cFileInfo.FileHeader.imageRows, (int)IfParamTemp.cFileInfo.FileHeader.imageColumns,
                    BatchParam.eAspectRatio, ref usLeft, ref usTop, ref usRight, ref usBottom);
            }
        }

        private static void simpleTrimming(ref ClassAdjustmentParameters BatchParam, ref ushort usLeft, ref ushort usTop, ref ushort usRight, ref ushort usBottom)
        {
            // Copies the four edge values into the batch parameters as they are, without checking
            // them.
            BatchParam.usTrimmingLeft = usLeft;
            BatchParam.usTrimmingTop = usTop;
            BatchParam.usTrimmingRight = usRight;
            BatchParam.usTrimmingBottom = usBottom;
        }
    }
}
