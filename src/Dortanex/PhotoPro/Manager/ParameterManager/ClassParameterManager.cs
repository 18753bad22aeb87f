/*
 * Turns adjustment parameters received from a server into a struct, and requests automatic
 * adjustment parameters through an image processing manager. That manager sits in a static field,
 * is created by the first constructor call and is shared by every instance, so
 * getAutoAdjustmentParameters relies on a constructor having run first. Both methods pass
 * exceptions on to the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace Dortanex.PhotoPro.Manager.ParameterManager
{
	public class ClassParameterManager
    {
        #region define private variable

        /// <summary>
        /// Stays null until the first ClassParameterManager is constructed, then serves all
        /// instances.
        /// </summary>
        private static Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassImageProcessingManager clsImageProcessingManager = null;
        #endregion define private variable

        #region define Structure or Enumeration
        #endregion define Structure or Enumeration

        #region define public method

        public ClassParameterManager()
        {
            // Later instances skip creation and reuse the manager that already exists.
            if (clsImageProcessingManager == null)
            {
                clsImageProcessingManager = new Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassImageProcessingManager();
            }
        }

        ~ClassParameterManager()
        {
        }

        /// <summary>
        /// 数字画像処理調整パラメータのリストを作成する。
        /// </summary>
        /// <param name="stAdjustmentParameters">[Out]作成パラメータ</param>
        /// <param name="clsAdjustmentParameters">[In]サーバー受信パラメータ</param>
        /// <remarks>
        /// データ作成
        /// </remarks>
        public int makeAdjustmentParametersList(ref Dortanex.PhotoPro.Manager.ImageProcessingManager.StructAdjustmentParameters stAdjustmentParameters, Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassAdjustmentParameters clsAdjustmentParameters)
        {
            // This value is never changed, so a call that does not throw returns 0.
            int iRtn = 0;

            try
            {
                // Fills the caller's struct in place, through the ref parameter, from the class
                // form of the parameters.
                Dortanex.PhotoPro.Manager.ImageProcessingManager.SetAdjustmentParameters.AdjustmentParametersClassDataToStructData(ref stAdjustmentParameters, clsAdjustmentParameters);
            }
            catch(Exception err)
            {
                throw err;
            }
            return iRtn;
        }

        public int getAutoAdjustmentParameters(Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassAdjustmentParameters clsAdjustmentParameters, Dortanex.PhotoPro.Manager.ImageProcessingManager.ClassDllCapabilityData clsDllCapabilityData, IntPtr cpInputImage, Dortanex.PhotoPro.Common.E_SELF_ADJ eType, UInt16 usPositionX, UInt16 usPositionY, Dortanex.PhotoPro.Manager.ImageProcessingManager.funcPtrPercentage funcCallBack, IntPtr objData, UInt32 uiDevelopingDesignation)
        {
            int iRtn = 0;

            try
            {
                if (clsDllCapabilityData == null)
                {
                    // With no capability data there is no DLL handle to call, so the method
                    // returns code 3 without touching the manager.
                    return 3; //自動調整失敗
                }

                // Passes the handle from the capability data, moves the developing designation
                // ahead of the image pointer, and returns the manager's result code unchanged.
                iRtn = clsImageProcessingManager.getAutoAdjustmentParameters(clsDllCapabilityData.hdlDortanexDll, clsAdjustmentParameters, uiDevelopingDesignation, cpInputImage, eType, usPositionX, usPositionY, funcCallBack, objData);
            }
            catch (Exception err)
            {
                throw err;
            }
            return iRtn;
        }

        #endregion define public method

        #region define private method
        #endregion define private method
    }
}
