/*
 * Converts adjustment values between float, int and the numerator/denominator SRATIONAL pair,
 * using the denominator from capability data as the scale. A float becomes a numerator by
 * multiplying by that denominator. An int is taken as an already-scaled numerator and is never
 * multiplied. The reverse conversions divide by the denominator and return 0 when it is zero. All
 * methods are static and keep no state. FLOATtoSRATIONAL rounds but FLOATtoINT truncates, so the
 * same float can give different numerators.
 */
using System;

using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// [UC1・2共用]調整パラメータ構造体の項目の型を変更するクラス
    /// </summary>
    public class AdjustmentParametersItemChange
    {
        /// <summary>
        /// [UC・2共用]調整パラメータ構造体の項目の型を変更(FLOAT⇒SRATIONAL)する
        /// </summary>
        /// <param name="floatItem">FLOAT型変数</param>
        /// <param name="srCapabilityData">Capabilityデータ</param>
        /// <returns>SRATIONAL型変数</returns>
        public static ClassAdjustmentParameters.SRATIONAL FLOATtoSRATIONAL(float floatItem, ClassDllCapabilityData.SRATIONAL srCapabilityData)
        {
            // Freshly created result; only slNum and slDen are set below.
            ClassAdjustmentParameters.SRATIONAL srAdjustmentParameters = new ClassAdjustmentParameters.SRATIONAL();

            // Scales the value into numerator units, e.g. 0.25 with slDen 100 gives 25.
            float slNum = floatItem * (float)(srCapabilityData.slDen);

            // Remote化したら形式の送受に問題あり。（error : invalid token）
            if (float.IsNaN(slNum)) slNum = 0;


            // Math.Round rounds halves to the even neighbour, e.g. 0.5 with slDen 5 gives 2.5,
            // stored as 2, not 3.
            srAdjustmentParameters.slNum = (int)System.Math.Round(slNum);
            // The capability denominator is copied unchanged, so SRATIONALtoFLOAT on the result
            // gives back about the original float.
            srAdjustmentParameters.slDen = srCapabilityData.slDen;

            return srAdjustmentParameters;
        }
        
        /// <summary>
        /// [UC・2共用]調整パラメータ構造体の項目の型を変更(SRATIONAL⇒FLOAT)する
        /// </summary>
        /// <param name="srAdjustmentParameters">SRATIONAL型変数</param>
        /// <returns>FLOAT型変数</returns>
        public static float SRATIONALtoFLOAT(ClassAdjustmentParameters.SRATIONAL srAdjustmentParameters)
        {
            
            // A zero denominator yields 0 rather than a division by zero, which in float would
            // give infinity or NaN.
            if (srAdjustmentParameters.slDen != 0)
            {
                //Remotingで浮動小数点がエラーになる。
                float dblNum = srAdjustmentParameters.slNum;
                float dblDen = srAdjustmentParameters.slDen;
                // Float division, e.g. 25/100 gives 0.25.
                return (dblNum / dblDen);
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// [UC・2共用]調整パラメータ構造体の項目の型を変更(INT⇒SRATIONAL)する
        /// </summary>
        /// <param name="intItem">INT型変数</param>
        /// <param name="srCapabilityData">Capabilityデータ</param>
        /// <returns>SRATIONAL型変数</returns>
        public static ClassAdjustmentParameters.SRATIONAL INTtoSRATIONAL(int intItem, ClassDllCapabilityData.SRATIONAL srCapabilityData)
        {
            ClassAdjustmentParameters.SRATIONAL srTemp;

            srTemp = new ClassAdjustmentParameters.SRATIONAL();
            // Used as the numerator without scaling: INTtoSRATIONAL(25, den 100) stands for 0.25,
            // which matches INTtoFLOAT(25, den 100); SRATIONALtoINT returns the 25.
            srTemp.slNum = intItem;
            srTemp.slDen = srCapabilityData.slDen;

            return srTemp;
        }

        /// <summary>
        /// [UC・2共用]調整パラメータ構造体の項目の型を変更(INT⇒FLOAT)する
        /// </summary>
        /// <param name="intItem">INT型変数</param>
        /// <param name="srCapabilityData">Capabilityデータ</param>
        /// <returns>FLOAT型変数</returns>
        public static float INTtoFLOAT(int intItem, ClassDllCapabilityData.SRATIONAL srCapabilityData)
        {
            if (srCapabilityData.slDen != 0)
            {
                //Remotingで値が変わるから
                float intNum = intItem;
                float intDen = srCapabilityData.slDen;
                // Both operands are already float, so this is not integer division: 25 and 100
                // give 0.25, not 0.
                return (float)(intNum / intDen);
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// [UC・2共用]調整パラメータ構造体の項目の型を変更(SRATIONAL⇒INT)する
        /// </summary>
        /// <param name="srAdjustmentParameters">SRATIONAL型変数</param>
        /// <returns>INT型変数</returns>
        public static int SRATIONALtoINT(ClassAdjustmentParameters.SRATIONAL srAdjustmentParameters)
        {
            // DEN(分母)は不要
            return srAdjustmentParameters.slNum;
        }

        /// <summary>
        /// [UC・2共用]調整パラメータ構造体の項目の型を変更(FLOAT⇒INT)する
        /// </summary>
        /// <param name="floatItem">FLOAT型変数</param>
        /// <param name="srCapabilityData">Capabilityデータ</param>
        /// <returns>INT型変数</returns>
        public static int FLOATtoINT(float floatItem, ClassDllCapabilityData.SRATIONAL srCapabilityData)
        {
            // No zero check is needed here because the denominator only multiplies; zero gives a
            // result of 0.
            int intDen = srCapabilityData.slDen;
            float intNum = floatItem * intDen;
            // The cast drops the fraction toward zero, e.g. 0.37 with den 10 gives 3.7, then 3,
            // and -3.7 gives -3, unlike the rounding in FLOATtoSRATIONAL.
            int retItem = (int)intNum;
            return retItem;
        }
}
}
