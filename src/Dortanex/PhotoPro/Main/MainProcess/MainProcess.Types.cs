/*
 * Declares the return codes and private helper types of the MainProcess partial class: layout-free
 * structs, an old/new order index, an order entry that pairs an event ID with its parameter and
 * handler, wrappers that pass a cast FuncImagePram to the image routines, and the color/mono mode
 * enum.
 */
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using SkiaSharp;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public enum EmMainReturn
    {
        OK = 0,
        /// <summary>
        /// ERROR_OTHER_ERROR below has the same value, -1, so the two names compare equal, and one
        /// switch cannot list both as separate cases.
        /// </summary>
        OTHER_ERROR = -1,
        NOSUPPORT = -2,
        ERROR_SKIP_FILE_INVALID_FILE_FORMAT = -3,
        ERROR_OTHER_ERROR = OTHER_ERROR,
    }

    public partial class MainProcess
    {
        /// <summary>
        /// LayoutKind.Auto lets the runtime reorder fields, so this struct cannot be marshaled to
        /// native code.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct stCapabilityParams
        {
            public ClassDllCapabilityData capability;
            public ClassAdjustmentParameters FileParam;
            public AdjustmentParametersIF IfParamTemp;
            public ClassAdjustmentParameters BatchParam;
        }

        [StructLayout(LayoutKind.Auto)]
        private struct stUShortRect
        {
            public ushort usLeft;
            public ushort usTop;
            public ushort usRight;
            public ushort usBottom;
        }

        /// <summary>
        /// With E_OLD = 0 and E_NEW = 1, E_MAX equals 2 and can size an array with one slot per
        /// entry.
        /// </summary>
        private enum E_RPOrderNo : byte
        {
            E_OLD,
            E_NEW,
            E_MAX,
        }

        /// <summary>
        /// アイコン更新用のデリゲート
        /// </summary>
        public delegate void PreliminaryIconUpdate();

        /// <summary>
        /// Each wrapper casts its object argument to FuncImagePram, so any other argument type
        /// throws InvalidCastException; the three DNG wrappers and the three image wrappers differ
        /// only in name.
        /// </summary>
        private int runDngProcess1(object o) => funcImageDNGProcess6((FuncImagePram)o);
        private int runImageProcess1(object o) => funcImage((FuncImagePram)o);
        private int runDngProcess2(object o) => funcImageDNGProcess6((FuncImagePram)o);

        private int runImageProcess2(object o) => funcImage((FuncImagePram)o);
        private int runDngProcess3(object o) => funcImageDNGProcess6((FuncImagePram)o);
        private int runImageProcess3(object o) => funcImage((FuncImagePram)o);

        // RP PkgOrder
        private struct stRpOrder
        {
            public E_RPEventID m_eRpOrder;
            public FuncImagePram m_OrderParam;
            // The order table in MainProcess.cs names the event m_eRpEventTable and adds its handler.
            public E_RPEventID m_eRpEventTable { get => m_eRpOrder; set => m_eRpOrder = value; }
            public funcRpOrderPtr m_pFunc;
        };
        /// <summary>
        /// カラーモード
        /// </summary>
        public enum EmAdjustColorMode
        {
            /// <summary>
            /// カラー
            /// </summary>
            COLOR = 0,

            /// <summary>
            /// モノクロ
            /// </summary>
            MONO = 1,
        }
    };
}
