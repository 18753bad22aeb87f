/*
 * Static helpers convert adjustment values between floats, ints and signed rationals held as a
 * numerator and denominator. Going to a rational, the value is scaled by the denominator of a
 * capability-data rational, and that denominator is copied into the result, so it sets the step
 * size. Going back, the numerator is divided by that denominator, and 0 is returned whenever the
 * denominator is 0.
 */
using System;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public class AdjustmentParametersItemChange
    {

        #region 数値変換

        /// <summary>
        /// 変換操作（float→SRATIONAL）
        /// </summary>
        /// <param name="floatItem">変換値</param>
        /// <param name="srCapabilityData">変換するMettaInfaの値</param>
        /// <returns>FLOATから変換したSRATIONAL</returns>
        public static ClassAdjustmentParameters.SRATIONAL FLOATtoSRATIONAL(
            Single floatItem, ClassDllCapabilityData.SRATIONAL srCapabilityData)
        {
            // The float is scaled into numerator units: 0.25 with a capability denominator of 100
            // gives a numerator of 25 over 100.
            ClassAdjustmentParameters.SRATIONAL srAdjustmentParameters = new ClassAdjustmentParameters.SRATIONAL();
            // FLOATからSRATIONALへの変換
            Single tmp = (floatItem) * (Single)srCapabilityData.slDen;

            // NANは取り扱えないので0にして丸める。
            if (Single.IsNaN(tmp))
            {
                // A NaN input makes the product NaN, and casting that to int gives no meaningful
                // value, so the numerator becomes 0 instead.
                tmp = 0;
            }
            // Math.Round defaults to rounding midpoints to even, so 0.125 with denominator 100
            // gives 12.5, which becomes 12 rather than 13.
            srAdjustmentParameters.slNum = (int)Math.Round(tmp);
            srAdjustmentParameters.slDen = srCapabilityData.slDen;

            return srAdjustmentParameters;
        }

        /// <summary>
        /// 変換操作（SRATIONAL→float）
        /// </summary>
        /// <param name="srAdjustmentParameters">変換値</param>
        /// <returns>SRATIONALから変換したFLOAT</returns>
        public static Single SRATIONALtoFLOAT(ClassAdjustmentParameters.SRATIONAL srAdjustmentParameters)
        {
            // With a zero denominator the division would yield infinity or NaN, so 0 is returned
            // instead.
            if (srAdjustmentParameters.slDen != 0)
            {
                return ((Single)srAdjustmentParameters.slNum / (Single)srAdjustmentParameters.slDen);
            }
            else
            {
                return (0);
            }
        }

        /// <summary>
        /// 変換操作（int→SRATIONAL）
        /// </summary>
        /// <param name="intItem">変換値</param>
        /// <param name="srCapabilityData">変換するMettaInfaの値</param>
        /// <returns>INTから変換したSRATIONAL</returns>
        public static ClassAdjustmentParameters.SRATIONAL INTtoSRATIONAL(
            int intItem, ClassDllCapabilityData.SRATIONAL srCapabilityData)
        {
            ClassAdjustmentParameters.SRATIONAL srAdjustmentParameters = new ClassAdjustmentParameters.SRATIONAL();

            // INTからSATIONALへの変換
            srAdjustmentParameters.slNum = intItem;
            // The int is stored unscaled as the numerator, so 3 with denominator 10 stands for
            // 0.3; callers pass values already in numerator units.
            srAdjustmentParameters.slDen = srCapabilityData.slDen;

            return srAdjustmentParameters;
        }

        /// <summary>
        /// 変換操作（int→float）
        /// </summary>
        /// <param name="intItem">変換値</param>
        /// <param name="srCapabilityData">変換するMettaInfaの値</param>
        /// <returns>INTから変換したFLOAT</returns>
        public static Single INTtoFLOAT(
            int   intItem,
            ClassDllCapabilityData.SRATIONAL srCapabilityData)
        {
            if (srCapabilityData.slDen != 0)
            {
                // This reverses INTtoSRATIONAL: 25 over a denominator of 100 gives 0.25.
                return ((Single)intItem / (Single)srCapabilityData.slDen);
            }
            else
            {
                return (0);
            }
        }

        /// <summary>
        /// 変換操作（SRATIONAL→int）
        /// </summary>
        /// <param name="srAdjustmentParameters">変換値</param>
        /// <returns>SRATIONALから変換したINT</returns>
        public static Int32 SRATIONALtoINT(ClassAdjustmentParameters.SRATIONAL srAdjustmentParameters)
        {
            // The raw numerator is returned without dividing, which matches how INTtoSRATIONAL
            // stores ints.
            return (srAdjustmentParameters.slNum);
        }

        /// <summary>
        /// 変換操作（float→int）
        /// </summary>
        /// <param name="floatItem">変換値</param>
        /// <param name="srCapabilityData">変換するMettaInfaの値</param>
        /// <returns>FLOATから変換したINT</returns>
        public static Int32 FLOATtoINT(Single floatItem, ClassDllCapabilityData.SRATIONAL srCapabilityData)
        {
            // The cast truncates toward zero instead of rounding, so 0.259 with denominator 100
            // gives 25.9 and then 25, while FLOATtoSRATIONAL would give 26.
            return ((int)(floatItem * srCapabilityData.slDen));
        }
       
               #endregion
    }
}
