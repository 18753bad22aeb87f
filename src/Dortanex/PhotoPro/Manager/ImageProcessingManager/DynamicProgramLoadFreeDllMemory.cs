/*
 * Asks the native export freeDllMemory to release memory of kind eFreeType for window usWindowID,
 * handing it funcReturnSurface, and logs both values before the call. The method is static, so no
 * instance is needed, and the constructor and finalizer do nothing.
 */
using System;

using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
	public class DynamicProgramLoadFreeDllMemory
	{
		//==============================
		//   FreeDllMemory用C♯定義

		private delegate IntPtr ProcDelegateFreeDllMemory(E_FREE_DLL eFreeType, ushort usWindowID, funcPtrReturnSurface funcReturnSurface);

		private const string methodName = "freeDllMemory";

		public DynamicProgramLoadFreeDllMemory()
		{
		}

		~DynamicProgramLoadFreeDllMemory()
		{
		}

		public static int dllExecuteFreeDllMemory(UnManagedDll hdlDortanexDll, E_FREE_DLL eFreeType, ushort usWindowID, funcPtrReturnSurface funcReturnSurface)
		{
			int returnValue = 0;
			try
			{
				//delegate関数を生成する
				ProcDelegateFreeDllMemory methodCall = hdlDortanexDll.GetProcDelegate<ProcDelegateFreeDllMemory>(methodName);
				if (methodCall != null)
				{
					// The kind is logged both by name and as its unsigned number, so a value with
					// no enum name still shows up as a number on both sides of the colon.
					DortanexPhotoProUtility.LogDebug("Release Kind[" + eFreeType.ToString() + ":" + ((uint)eFreeType) + "]");
					DortanexPhotoProUtility.LogDebug("Release WindowID[" + usWindowID.ToString() + "]");
					//アドレスの取得
					if (IntPtr.Size == 4)
					{
						returnValue = methodCall(eFreeType, usWindowID, funcReturnSurface).ToInt32();
					}
					else
					{
						returnValue = (int)methodCall(eFreeType, usWindowID, funcReturnSurface).ToInt64();
					}
				}
				else
				{
					returnValue = (int)E_RETURN_CODE_DLL.RTCDLL_ARGUMENT_ERROR;
				}

				return returnValue;
			}
			catch (SystemException e)
			{
				throw e;
			}
		}
	}
}
