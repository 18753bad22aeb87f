/*
 * Wraps two kinds of native image-processing libraries: a surface-manager library that is loaded
 * once and held in static fields, and per-engine libraries whose handles callers pass in as
 * arguments or through ClassDllCapabilityData. The first constructor call builds a certification
 * buffer, loads the surface library from a path relative to the entry assembly and reads hardware
 * information from it. The last instance to be finalized ends the surface manager and releases
 * that shared state. Self-adjustment and editing copy parameter structs into native buffers and
 * read them back on success. The processing calls give the engine two static callbacks that
 * forward surface get and return requests to the surface library, and the output-size methods turn
 * the engine's allocation query into a padded buffer size.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using ObjCRuntime;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.PreferenceManager;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    #region " C O N S T "

    /// <summary>
    /// Holds the constants the manager uses: the certification string and the byte range copied
    /// from it, the surface library file name, camera model strings, X3F and process version codes
    /// with their masks, bit ranges for the adjustment parameter structure, and size thresholds.
    /// </summary>
    public class ClassImageProcessingConst
    {
        // Certification character String for sdll
        public const String sCertificationCharacter = "PLACEHOLDER";

        /// <summary>
        /// Element count of the char array whose marshalled size sets the length of the native
        /// certification buffer the constructor allocates; only the first 12 bytes of that buffer
        /// are written.
        /// </summary>
        public static Int32 iCertificationCharacterSize = 128;

        /// <summary>
        /// Passed to Encoding.GetEncoding as a code page; 0 selects the default encoding, which
        /// turns the certification string into bytes.
        /// </summary>
        public static Int32 iGetEncodingCode = 0;

        /// <summary>
        /// Start offset into the encoded certification bytes, used by both Marshal.Copy calls in
        /// the constructor.
        /// </summary>
        public static Int32 iByteArrayCopyStartIndex = 0;

        /// <summary>
        /// Used as a byte count, not an index: the constructor zeroes this value plus one bytes
        /// (12) of the native buffer and then copies this many (11) encoded bytes, so the byte
        /// after the copied text stays zero. If the encoding yields fewer than 11 bytes,
        /// Marshal.Copy throws.
        /// </summary>
        public static Int32 iByteArrayCopyEndIndex = 11;

        #region " Dll file name "
        /// <summary>
        /// Appended to the entry assembly's directory plus two parent steps to form the path the
        /// constructor loads the surface library from.
        /// </summary>
        public const string sDllFileNameSurface = "SurfaceManager.dylib";

        public const string sDllFileNameSurfaceNotException = "SurfaceManager.dll Not Found";
        #endregion

        #region " Camera model "
        public const String sCammodelF7_SD9 = "DORTANEX SD9";
        public const String sCammodelF7N_SD10 = "DORTANEX SD10";
        public const String sCammodelF13B_SD14 = "DORTANEX SD14";
        public const String sCammodelF13M4_DP1 = "DORTANEX DP1";
        public const String sCammodelF13M4_DP1s = "DORTANEX DP1S";
        public const String sCammodelF13M5A_SD15 = "DORTANEX SD15";
        public const String sCammodelF13M5A_DP1x = "DORTANEX DP1X";
        public const String sCammodelF13M5A_DP2x = "DORTANEX DP2X";
        public const String sCammodelF13M5_DP2 = "DORTANEX DP2";
        public const String sCammodelF13M5_DP2s = "DORTANEX DP2S";
        public const String sCammodelF20M5_SD1 = "DORTANEX SD1";
        public const String sCammodelF20M5_SD1Merrill = "DORTANEX SD1 Merrill";
        public const String sCammodelDP20M6_DP1Merrill = "DORTANEX DP1 Merrill";
        public const String sCammodelDP20M6_DP2Merrill = "DORTANEX DP2 Merrill";
        public const String sCammodelDP20M6_DP3Merrill = "DORTANEX DP3 Merrill";
        public const String sCammodelF23_TBD = "F23_TBD";
        // the same models under the names SelectDllCapabilityData uses
        public const String CammodelNameSD9 = sCammodelF7_SD9, CammodelNameSD10 = sCammodelF7N_SD10, CammodelNameSD14 = sCammodelF13B_SD14;
        public const String CammodelNameDP1 = sCammodelF13M4_DP1, CammodelNameDP1S = sCammodelF13M4_DP1s, CammodelNameSD15 = sCammodelF13M5A_SD15;
        public const String CammodelNameDP1X = sCammodelF13M5A_DP1x, CammodelNameDP2X = sCammodelF13M5A_DP2x, CammodelNameDP2 = sCammodelF13M5_DP2;
        public const String CammodelNameDP2S = sCammodelF13M5_DP2s, CammodelNameSD1 = sCammodelF20M5_SD1, CammodelNameSD1_Merrill = sCammodelF20M5_SD1Merrill;
        public const String CammodelNameDP1_Merrill = sCammodelDP20M6_DP1Merrill, CammodelNameDP2_Merrill = sCammodelDP20M6_DP2Merrill, CammodelNameDP3_Merrill = sCammodelDP20M6_DP3Merrill;
        #endregion

        #region " X3F file version (the four that selectDllCapabilityDataSub maps by camera model) "
        public const UInt32 uiX3FileVersion_v20 = 0x00020002, uiX3FileVersion_v23 = 0x00020003, uiX3FileVersion_v30 = 0x00030000, uiX3FileVersion_v31 = 0x00030001;
        #endregion

        #region " GPU card strings (SAVED_GPU_CARD buffers) "
        public static Int32 iDRIVER_VERSION_MAX_SIZE = 64;
        public static Int32 iOPENCL_PLATFORM_CONF_ITEM_MAX_SIZE = 256;
        #endregion

        #region " Process Version "
        /// <summary>
        /// Process versions split into 16-bit groups: the masks below keep the top group as the
        /// major family and the top two as major plus minor, while the third group separates
        /// variants such as F13M5 (0x0001000200000000) and F13M5S (0x0001000200010000).
        /// </summary>
        public static UInt64 ulProcessVersionF7 = 0x0000000000000000;
        public static UInt64 ulProcessVersionF7N = 0x0000000100000000;
        public static UInt64 ulProcessVersionF13B = 0x0001000000000000;
        public static UInt64 ulProcessVersionF13M4 = 0x0001000100000000;
        public static UInt64 ulProcessVersionF13M4S = 0x0001000100010000;
        public static UInt64 ulProcessVersionF13M5 = 0x0001000200000000;
        public static UInt64 ulProcessVersionF13M5S = 0x0001000200010000;
        public static UInt64 ulProcessVersionF13M5A = 0x0001000300000000;
        public static UInt64 ulProcessVersionF13M5X1 = 0x0001000300010000;
        public static UInt64 ulProcessVersionF13M5X2 = 0x0001000300020000;
        public static UInt64 ulProcessVersionF20M5 = 0x0002000000000000;
        public static UInt64 ulProcessVersionF20M5_2 = 0x0002000000010000;
        public static UInt64 ulProcessVersionF20M5_3 = 0x0002000000020000;
        public static UInt64 ulProcessVersionDP20M6 = 0x0002000100000000;
        public static UInt64 ulProcessVersionDP20M6_2 = 0x0002000100010000;
        public static UInt64 ulProcessVersionF23M7 = 0x0003000000000000;
        public static UInt64 ulProcessVersionTiger = 0x0004000000000000;
        public static UInt64 ulProcessVersionKN410 = 0x0006000000000000;
        /// <summary>
        /// The two high values mark non-RAW inputs (the values MainProcess gives 16-bit and 8-bit
        /// files); ILLEGAL sets every bit and so matches every mask.
        /// </summary>
        public static UInt64 ulProcessVersionTIFF16 = 0xFFFE000000000000;
        public static UInt64 ulProcessVersionJPEGTIFF8 = 0xFFFF000000000000;
        public static UInt64 ulProcessVersionILLEGAL = 0xFFFFFFFFFFFFFFFF;

        /// <summary>
        /// Masking keeps only the family: F13M4S 0x0001000100010000 &amp; ulMajorVersionMask gives
        /// 0x0001000000000000, which equals ulMajorVersionF13.
        /// </summary>
        public static UInt64 ulMajorVersionMask = 0xFFFF000000000000;
        /// <summary>
        /// Keeps major and minor only, so F13M5X2 0x0001000300020000 reduces to 0x0001000300000000,
        /// the value of F13M5A.
        /// </summary>
        public static UInt64 ulMajorMinorVersionMask = 0xFFFFFFFF00000000;
        /// <summary>
        /// These derived fields read static fields declared above them; static initializers run in
        /// textual order, so moving them above their sources would compute them from zero.
        /// </summary>
        public static UInt64 ulMajorVersionF7 = ulProcessVersionF7 & ulMajorVersionMask;
        public static UInt64 ulMajorVersionF13 = ulProcessVersionF13B & ulMajorVersionMask;
        /// <summary>
        /// F20 and DP20 share one major value: DP20M6 0x0002000100000000 masked with
        /// ulMajorVersionMask gives 0x0002000000000000, the same as F20M5.
        /// </summary>
        public static UInt64 ulMajorVersionF20DP20 = ulProcessVersionF20M5 & ulMajorVersionMask;
        public static UInt64 ulMajorVersionF23 = ulProcessVersionF23M7 & ulMajorVersionMask;
        #endregion

        #region " For stADJUSTMENT_PARAMETERS "
        /// <summary>
        /// Each start and end pair bounds one 32-bit span of bit numbers, and the six spans run on
        /// from 0x0 to 0xBF, 192 bits in all. Bit 0x45, for example, falls in span 2 (0x40 to 0x5F)
        /// at position 5 within it.
        /// </summary>
        public static Int32 ulFieldPresents0SBit = 0x0;
        public static Int32 ulFieldPresents0EBit = 0x1F;
        public static Int32 ulFieldPresents1SBit = 0x20;
        public static Int32 ulFieldPresents1EBit = 0x3F;
        public static Int32 ulFieldPresents2SBit = 0x40;
        public static Int32 ulFieldPresents2EBit = 0x5F;
        public static Int32 ulFieldPresents3SBit = 0x60;
        public static Int32 ulFieldPresents3EBit = 0x7F;
        public static Int32 ulFieldPresents4SBit = 0x80;
        public static Int32 ulFieldPresents4EBit = 0x9F;
        public static Int32 ulFieldPresents5SBit = 0xA0;
        public static Int32 ulFieldPresents5EBit = 0xBF;
        #endregion

        #region HeaderOffset
        /// <summary>
        /// Added to the padded pixel size in both output-size methods; 54 bytes is a BMP file
        /// header plus its info header.
        /// </summary>
        public static Int32 iBMPHeaderOffset = 54;
        #endregion

        #region F20 FW Version Boundary
        /// <summary>
        /// These boundaries are stored as Single, which cannot hold 0.47, 1.03 or 1.04 exactly, so
        /// they compare equal only to firmware values converted to Single in the same way.
        /// </summary>
        public static Single fSD1_FWVersion_1stGen = (Single)0.47;
        public static Single fSD1_FWVersion_2ndGen = (Single)1.03;
        public static Single fSD1_FWVersion_3rdGen = (Single)1.04;
        public static Single fDP2m_FWVersion_1stGen = 1;
        public static Single fDP2m_FWVersion_2ndGen = (Single)1.01;
        #endregion

        public static int NEED_TO_USE_SURFACE_SIZE = 15000000;

        /// <summary>
        /// 1024*1024*3 evaluates to 3,145,728.
        /// </summary>
        public static int NEED_TO_USE_SURFACE_SIZE_QUICK = 1024*1024*3;
    }
    #endregion

    #region " C L A S S "

    #region " Class Manager "
    /// <summary>
    /// All native resources and surface state live in static fields, so every instance shares one
    /// surface library, one certification buffer and one surface layout; instances mainly carry the
    /// methods that use them.
    /// </summary>
    public class ClassImageProcessingManager
    {
        #region " C L A S S   V A R I A B L E "
        #region " Au t h e n t i c a t i o n "
        // For parameter of authentication.
        private static IntPtr pCertificationCharacter;
        #endregion

        #region " S u r f a c e M a n a g e r "

        #region " P r i v a t e   D a t a "
        /// <summary>
        /// Native copy of the surface layout, allocated by initSurface and freed by the finalizer
        /// after EndSurface; it stays zero until initSurface runs.
        /// </summary>
        private static IntPtr stpSurface;
        /// <summary>
        /// Native buffer the constructor passes to the surface library's hardware query; its
        /// contents are read back into m_stHwInfo.
        /// </summary>
        private static IntPtr stpHwInfo;
        #endregion

        #region " F u n c t i o n   D e l e g a t e "
        /// <summary>
        /// Keeping the callbacks in static fields keeps these delegate objects reachable for as
        /// long as the class is loaded, while native code may still call them.
        /// </summary>
        private static funcPtrGetSurface funcGetSurfaceCallBack;
        private static funcPtrReturnSurface funcReturnSurfaceCallBack;
        #endregion

        #region " H a n d l e "
        /// <summary>
        /// Shared handle to the loaded surface library; null means not loaded, and the constructor
        /// tries to load again whenever it finds null.
        /// </summary>
        private static UnManagedDll hdlDortanexSurfaceDll;
        /// <summary>
        /// Counts constructed instances: each constructor increments it and each finalizer
        /// decrements it, and the shared teardown runs only when it reaches zero.
        /// </summary>
        private static int iInstanceCount;
        #endregion

        #region " D l l   C a p a b i l i t y   D a t a "
        /// <summary>
        /// A static field backs an instance property, so setting stNumberOfSurface on one instance
        /// changes it for all of them.
        /// </summary>
        private static StructNumberOfSurface m_stNumberOfSurface;
        public StructNumberOfSurface stNumberOfSurface
        {
            get { return m_stNumberOfSurface; }
            set { m_stNumberOfSurface = value; }
        }
        #endregion

        #region " H w   I n f o "
        /// <summary>
        /// Filled from the surface library during the first successful load and shared by all
        /// instances through the stHwInfo property.
        /// </summary>
        private static StructHwInfo m_stHwInfo;
        public StructHwInfo stHwInfo
        {
            get { return m_stHwInfo; }
            set { m_stHwInfo = value; }
        }
        #endregion
        #endregion
        #endregion

        #region " C O N S T R U C T O R   D E S T R U C T O R "
        /// <summary>
        /// ImageProcessingManager Constructor.
        ///  - Initialize certification code.
        ///  - Load Surface manager modules.
        /// </summary>
        public ClassImageProcessingManager()
        {
            // The count rises before any initialization step, so it also includes an instance
            // whose constructor throws later on.
            Interlocked.Increment(ref iInstanceCount);
            //  If ImageProcessingManager class is new manufacturing, then
            if (ClassImageProcessingManager.pCertificationCharacter == IntPtr.Zero)
            {
                /*
                 * ImageProcessingManager class initialization:  Initialize certification code.
                 */
                Char[] cCertificationCharacter = new Char[ClassImageProcessingConst.iCertificationCharacterSize];
                // Allocated only while the pointer is zero, so the buffer is built once and reused
                // by every later instance until the last finalizer frees it.
                ClassImageProcessingManager.pCertificationCharacter = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(char)) * cCertificationCharacter.Length);
                //[Change for x86_64]
                Byte[] bConvertCharacter = Encoding.GetEncoding(ClassImageProcessingConst.iGetEncodingCode).GetBytes(ClassImageProcessingConst.sCertificationCharacter);
                // Zeroes the first 12 bytes from a fresh all-zero array before the text is copied,
                // so the byte after the 11 copied bytes is zero.
                Marshal.Copy(new Byte[Marshal.SizeOf(typeof(Byte)) * cCertificationCharacter.Length], ClassImageProcessingConst.iByteArrayCopyStartIndex, ClassImageProcessingManager.pCertificationCharacter, ClassImageProcessingConst.iByteArrayCopyEndIndex + 1);
                Marshal.Copy(bConvertCharacter, ClassImageProcessingConst.iByteArrayCopyStartIndex, ClassImageProcessingManager.pCertificationCharacter, ClassImageProcessingConst.iByteArrayCopyEndIndex);
            }

            // Initialize DLL I/F function 
            if (funcGetSurfaceCallBack == null)
            {
                // Each method group is wrapped in a delegate once; the null checks keep the same
                // delegate objects for every later instance.
                funcGetSurfaceCallBack = funcGetSurface;
            }

            if (funcReturnSurfaceCallBack == null)
            {
                funcReturnSurfaceCallBack = funcReturnSurface;
            }

            // Only the first construction, or one after a failed load, loads the library; later
            // instances reuse the shared handle.
            if (hdlDortanexSurfaceDll == null)
            {
                ///  Load surface manager module from DLL
                string libralyFolderPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                // The path is built by concatenation with '/' separators: the entry assembly's
                // directory, two levels up, then the library file name.
                hdlDortanexSurfaceDll = new UnManagedDll(libralyFolderPath + "/../../" + ClassImageProcessingConst.sDllFileNameSurface);
                // A zero module handle means the load failed; the field is reset to null before
                // throwing, so the next constructor tries again.
                if (hdlDortanexSurfaceDll.ipModuleHandle.Equals(IntPtr.Zero))
                {
                    hdlDortanexSurfaceDll = null;
                    throw new NotSupportedException("Surface");
                }
                else
                {
                    int returnCode = 0;

                    try
                    {
                        // The current m_stHwInfo is copied into the buffer before the query, and
                        // the result is read back and copied into the shared utility settings for
                        // OS architecture and maximum memory size.
                        stpHwInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(StructHwInfo)));
                        Marshal.StructureToPtr(m_stHwInfo, stpHwInfo, false);
                        returnCode = DynamicProgramLoadGetHwInfo.dllExecuteGetHwInfo(hdlDortanexSurfaceDll, pCertificationCharacter, stpHwInfo);
                        m_stHwInfo = (StructHwInfo)Marshal.PtrToStructure(stpHwInfo, typeof(StructHwInfo));
                        Common.DortanexPhotoProUtility.iOsArchitect = m_stHwInfo.osArchitect;
                        Common.DortanexPhotoProUtility.ulMemMaxSize = m_stHwInfo.memSixeMax;
                    }
                    catch (SystemException e)
                    {
                        // On an exception the library is disposed and the handle cleared, so no
                        // half-initialized handle stays shared, and the exception is then
                        // rethrown.
                        hdlDortanexSurfaceDll.Dispose();
                        hdlDortanexSurfaceDll = null;
                        throw e;
                    }

                    // A nonzero result from the hardware query is also reported as unsupported,
                    // although m_stHwInfo and the utility settings have already been updated from
                    // the buffer.
                    if (returnCode != 0)
                    {
                        hdlDortanexSurfaceDll.Dispose();
                        hdlDortanexSurfaceDll = null;
                        throw new NotSupportedException("Surface");
                    }
                }
            }
        }

        /// <summary>
        /// ~ImageProcessingManager Destructor.
        ///  Terminate SurfaceManager.
        /// </summary>
        ~ClassImageProcessingManager()
        {
            // Static state is torn down only when the last live instance is finalized.
            if (Interlocked.Decrement(ref iInstanceCount) > 0) return;
            // Reached only by the finalizer that brings the count to zero; the certification
            // buffer is freed and the pointer zeroed, so a later constructor rebuilds it.
            if (ClassImageProcessingManager.pCertificationCharacter != IntPtr.Zero)
                Marshal.FreeCoTaskMem(ClassImageProcessingManager.pCertificationCharacter);
            ClassImageProcessingManager.pCertificationCharacter = IntPtr.Zero;
            // Without a loaded surface library there is nothing more to end.
            if (hdlDortanexSurfaceDll == null) return;

            int returnCode = 0;

            try
            {
                // EndSurface is called through the library handle, so it must run before that
                // handle is disposed.
                returnCode = DynamicProgramLoadEndSurface.dllExecuteEndSurface(hdlDortanexSurfaceDll);
            }
            catch (SystemException e)
            {
                throw e;
            }
            finally
            {
                // Runs whether EndSurface succeeds or throws; the pointer is zero if initSurface
                // never ran, and FreeCoTaskMem ignores a zero pointer.
                Marshal.FreeCoTaskMem(stpSurface);
                stpSurface = IntPtr.Zero;
            }

            // The handle is disposed and cleared only while its module handle is nonzero.
            if (!hdlDortanexSurfaceDll.ipModuleHandle.Equals(IntPtr.Zero))
            {
                hdlDortanexSurfaceDll.Dispose();
                hdlDortanexSurfaceDll = null;
            }
        }

        #endregion

        #region " P R I V A T E   M E T H O D "

        #region " Get Dll CapabilityData "
        /// <summary>
        /// Get Dll CapabilityData.
        /// </summary>
        /// <param name="clsDllCapabilityData">Dll Capability for class.</param>
        /// <returns>Error Code.</returns>
        public int getDllCapabilityData(ClassDllCapabilityData clsDllCapabilityData, UnManagedDll hdlDortanexDll)
        {
            int returnCode = 0;
            IntPtr stpDllCapabilityData = IntPtr.Zero;
            IntPtr INpuru8TmpFilePass = IntPtr.Zero;

            try
            {
                // Builds the temp folder path for the engine: the user profile, library and
                // application-support directories joined by plain concatenation, combined with the
                // process name, with the temp directory appended; it is marshalled as ANSI and
                // freed in finally.
                INpuru8TmpFilePass = Marshal.StringToHGlobalAnsi(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + Const.LIBRALY_DIRECTORY + Const.APP_SUPPORT_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName) + Const.TMP_DIRECTORY);
                // Left uninitialized and passed to Initialize, and read only when that call
                // returns 0.
                stpDllCapabilityData = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(StructDllCapabilityData)));

                DynamicProgramLoadInitialize dynamicLoadInitialize = new DynamicProgramLoadInitialize();
                // Passes the shared certification buffer built by the constructor together with
                // the engine handle given by the caller, not the surface library handle.
                returnCode = dynamicLoadInitialize.dllExecuteInitialize(hdlDortanexDll, pCertificationCharacter, stpDllCapabilityData, INpuru8TmpFilePass);
                
                if (returnCode == 0)
                {
                    StructDllCapabilityData stDllCapabilityData = (StructDllCapabilityData)Marshal.PtrToStructure(stpDllCapabilityData, typeof(StructDllCapabilityData));
                    // The converter also gets the engine handle; editImage and the other engine
                    // calls later read a handle from clsDllCapabilityData.hdlDortanexDll.
                    SetDllCapabilityData.DllCapabilityStructDataToClassData(clsDllCapabilityData, stDllCapabilityData, hdlDortanexDll);
                }
            }
            catch (SystemException e)
            {
                throw e;
            }
            finally
            {
                // Both buffers are freed whether Initialize succeeds, fails or throws; a nonzero
                // code is returned, not thrown.
                Marshal.FreeCoTaskMem(stpDllCapabilityData);
                Marshal.FreeHGlobal(INpuru8TmpFilePass);
            }

            return returnCode;
        }
        #endregion

        #region " Auto Adjustment Parameters "
        /// <summary>
        /// Auto Adjustment Parameters.
        /// </summary>
        /// <param name="hdlDortanexDll">Dll handle.</param>
        /// <param name="clsAdjustmentParameters">Adjustment parameters for class.</param>
        /// <param name="uiDevelopingDesignation">Priority designation parameters.</param>
        /// <param name="cpInputImage">Input image.</param>
        /// <param name="eType">Type of self adjustment.</param>
        /// <param name="usPositionX">Position X. (For Spot WB)</param>
        /// <param name="usPositionY">Position Y. (For Spot WB)</param>
        /// <param name="funcCallBack">Coordination call back function.</param>
        /// <param name="objData">Data for coordination call back function.</param>
        /// <returns>Error Code.</returns>
        public int getAutoAdjustmentParameters(UnManagedDll hdlDortanexDll, ClassAdjustmentParameters clsAdjustmentParameters, UInt32 uiDevelopingDesignation, IntPtr cpInputImage, E_SELF_ADJ eType, UInt16 usPositionX, UInt16 usPositionY, funcPtrPercentage funcCallBack, IntPtr objData)
        {
            int returnCode = 0;
            IntPtr stpAdjustmentParameters = IntPtr.Zero;

            try
            {
                // The caller's parameters are converted from class to struct and copied into a
                // native buffer that the engine receives.
                stpAdjustmentParameters = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(StructAdjustmentParameters)));
                StructAdjustmentParameters stAdjustmentParameters = new StructAdjustmentParameters();
                SetAdjustmentParameters.AdjustmentParametersClassDataToStructData(ref stAdjustmentParameters, clsAdjustmentParameters);
                Marshal.StructureToPtr(stAdjustmentParameters, stpAdjustmentParameters, false);

                DynamicProgramLoadQuerySelfAdjustment dynamicLoadQuery = new DynamicProgramLoadQuerySelfAdjustment();
                // The engine gets the two surface callbacks so it can borrow and return working
                // memory through the surface library, and the caller's own callback and data
                // pointer pass through unchanged.
                returnCode = dynamicLoadQuery.dllExecuteQuerySelfAdjustment(hdlDortanexDll, stpAdjustmentParameters, uiDevelopingDesignation, cpInputImage, eType, usPositionX, usPositionY, funcGetSurfaceCallBack, funcReturnSurfaceCallBack, funcCallBack, objData);
                
                // The struct is copied back into clsAdjustmentParameters only on success; on
                // failure the caller's object keeps its input values.
                if (returnCode == 0)
                {
                    StructAdjustmentParameters stReturnAdjustmentParameters = (StructAdjustmentParameters)Marshal.PtrToStructure(stpAdjustmentParameters, typeof(StructAdjustmentParameters));
                    SetAdjustmentParameters.AdjustmentParametersStructDataToClassData(clsAdjustmentParameters, stReturnAdjustmentParameters);
                }
            }
            catch (DortanexPhotoProException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                // Exceptions that are not DortanexPhotoProException are passed to
                // throwDortanexException; if it returns, the method returns returnCode as it
                // stands.
                DortanexPhotoProException.throwDortanexException(e, null, null);
            }
            finally
            {
                // The native buffer is freed on every path, including after the exception
                // conversion above.
                Marshal.FreeCoTaskMem(stpAdjustmentParameters);
            }

            return returnCode;
        }
        #endregion

        #region " Edit Image "
        public int editImage(ref StructAdjustmentParameters stAdjustmentParameters, 
            ClassDllCapabilityData clsDllCapabilityData, 
            stRECT rcInputImagePixel, int iPixcelByteSize, 
            stRECT rcLoupeLockImagePixel, 
            UInt32 uiDevelopingDesignation, 
            IntPtr cpInputImage, 
            funcPtrPercentage funcCallBack, 
            IntPtr objData, 
            ref IntPtr cpOutputImage, 
            //[Add for Rescue]
            ref Boolean isUseSurfaceManager, 
            // DriveVersion
            String sFirmVersion, 
            //outputImageSize
            UInt16 usOutputImageSize)
        {

            DortanexPhotoProUtility.Log("Start", false);

            int returnCode = 0;
            IntPtr stpAdjustmentParameters = IntPtr.Zero;

            try
            {

                #region " Mermory Allocation "
                // This native buffer is freed in the finally block.
                stpAdjustmentParameters = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(StructAdjustmentParameters)));
                // The ref struct is copied into native memory here so the engine's changes can be
                // read back into it.
                Marshal.StructureToPtr(stAdjustmentParameters, stpAdjustmentParameters, false);
                #endregion

                // The loupe rectangle, not rcInputImagePixel, is what reaches the engine;
                // cpOutputImage is passed by value, so this method never reassigns the caller's
                // pointer.
                returnCode = DynamicProgramLoadRequestProcess.dllExecuteRequestProcess(clsDllCapabilityData.hdlDortanexDll, stpAdjustmentParameters, rcLoupeLockImagePixel, uiDevelopingDesignation, cpInputImage, funcGetSurfaceCallBack, funcReturnSurfaceCallBack, funcCallBack, objData, usOutputImageSize, cpOutputImage);

                // Return code 3 is handled like success: the parameters are read back, and the
                // caller still gets 3.
                if ((returnCode == 0) || (returnCode == 3))
                {

                    StructAdjustmentParameters stReturnAdjustmentParameters = (StructAdjustmentParameters)Marshal.PtrToStructure(stpAdjustmentParameters, typeof(StructAdjustmentParameters));

                    // Replacing the caller's struct makes the engine's changes visible through the
                    // ref parameter.
                    stAdjustmentParameters = stReturnAdjustmentParameters;

                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                Marshal.FreeCoTaskMem(stpAdjustmentParameters);
            }

            DortanexPhotoProUtility.Log("End", false);

            return returnCode;
        }
        #endregion

        #region " Edit Image Quick "
        public int editImage_quick(StructAdjustmentParameters stAdjustmentParameters,
            ClassDllCapabilityData clsDllCapabilityData,
            stRECT rcInputImagePixel, int iPixcelByteSize,
            stRECT rcLoupeLockImagePixel,
            UInt32 uiDevelopingDesignation,
            IntPtr cpInputImage,
            funcPtrPercentage funcCallBack,
            IntPtr objData,
            ref IntPtr cpOutputImage,
            //[Add for Rescue]
            ref Boolean isUseSurfaceManager,
            // DriveVersion
            String sFirmVersion,
            //outputImageSize
            UInt16 usOutputImageSize)
        {

            DortanexPhotoProUtility.Log("Start", false);

            int returnCode = 0;

            try
            {
                // Unlike editImage, no native buffer is built: the struct goes straight to the
                // quick-display wrapper, nothing is read back into it, and only the return code is
                // reported.
                returnCode = DynamicProgramLoadRequestProcess_quickdisplay.dllExecuteRequestProcess_quickdisplay(clsDllCapabilityData.hdlDortanexDll, stAdjustmentParameters, rcLoupeLockImagePixel, uiDevelopingDesignation, cpInputImage, funcGetSurfaceCallBack, funcReturnSurfaceCallBack, funcCallBack, objData, usOutputImageSize, cpOutputImage);
            }
            catch (Exception e)
            {
                throw e;
            }

            DortanexPhotoProUtility.Log("End", false);

            return returnCode;
        }
        #endregion

        #region " Compose Image "
        public int composeImage(StructAdjustmentParameters stAdjustmentParameters,
            ClassDllCapabilityData clsDllCapabilityData,
            stRECT rcInputImagePixel, int iPixcelByteSize,
            stRECT rcLoupeLockImagePixel,
            UInt32 uiDevelopingDesignation,
            IntPtr cpInputImage,
            funcPtrPercentage funcCallBack,
            IntPtr objData,
            //[Add for Rescue]
            ref Boolean isUseSurfaceManager,
            // DriveVersion
            String sFirmVersion,
            //TotalImage
            UInt16 usTotalImage,
            //currentIternum
            UInt16 usCurrentImageNumber,
            //shortestShutterSpeed
            Single fShortestShutterSpped)
        {

            DortanexPhotoProUtility.Log("Start", false);

            int returnCode = 0;

            try
            {
                // Passes the total image count, the current image number and the shortest shutter
                // speed, with the surface callbacks, to the compose entry point; the struct is not
                // read back.
                returnCode = DynamicProgramLoadRequestCompose.dllExecuteRequestCompose(clsDllCapabilityData.hdlDortanexDll, stAdjustmentParameters, rcLoupeLockImagePixel, uiDevelopingDesignation, cpInputImage, funcGetSurfaceCallBack, funcReturnSurfaceCallBack, funcCallBack, objData, usTotalImage, usCurrentImageNumber, fShortestShutterSpped);
            }
            catch (Exception e)
            {
                throw e;
            }

            DortanexPhotoProUtility.Log("End", false);

            return returnCode;
        }
        #endregion

        #region " CallBack Functions "
        /**************************************************************
         * get surface function 
         **************************************************************/
        [MonoPInvokeCallback(typeof(funcPtrGetSurface))]
        static int funcGetSurface(UInt32 uiRequestMemorySize, IntPtr uipMemoryAddress, IntPtr ulpIndex)
        {
            // Called from native code through the delegate in funcGetSurfaceCallBack; the
            // MonoPInvokeCallback attribute marks it as a native callback target, and being static
            // it can only use static state.
            int returnCode = 0;
            try
            {
                // Forwards the engine's memory request to the shared surface library, so that
                // library has to be loaded whenever an engine calls back.
                returnCode = DynamicProgramLoadGetSurface.dllExecuteGetSurface(hdlDortanexSurfaceDll, uiRequestMemorySize, uipMemoryAddress, ulpIndex);
            }
            catch (SystemException e)
            {
                throw e;
            }
            return returnCode;
        }
        /**************************************************************
        * return surface function 
        **************************************************************/
        [MonoPInvokeCallback(typeof(funcPtrReturnSurface))]
        static int funcReturnSurface(IntPtr uipMemoryAddress, UInt32 ulIndex)
        {
            int returnCode = 0;
            try
            {
                // Hands the block named by the address and index back to the surface library
                // through the shared handle.
                returnCode = DynamicProgramLoadReturnSurface.dllExecuteReturnSurface(hdlDortanexSurfaceDll, uipMemoryAddress, ulIndex);
            }
            catch (SystemException e)
            {
                throw e;
            }
            return returnCode;
        }
        #endregion

        #region " Dll Finalize "
        public int dllFinalize(UnManagedDll hdlDortanexDll)
        {
            int returnCode = 0;

            try
            {
                DynamicProgramLoadFinalize dynamicLoadFinalize = new DynamicProgramLoadFinalize();
                // Finalizes the engine library given by the caller; the surface library stays
                // loaded.
                returnCode = dynamicLoadFinalize.dllExecuteFinalize(hdlDortanexDll);
            }
            catch (SystemException e)
            {
                throw e;
            }
            return returnCode;
        }
        #endregion

        #region " Memory Management"

        #region " Free Memory "
        public void freeMemoryForImages()
        {
            return;
        }
        #endregion

        #region " Cancel Edit Image "
        public int cancelEditingImage()
        {
            return 0;
        }
        #endregion

        #region " Get Surface "
        public int getSurface(UInt32 uiRequestMemorySize, IntPtr uipMemoryAddress, IntPtr ulpIndex)
        {
            int returnCode = 0;
            try
            {
                // After the request, the index is read from ulpIndex for the log, whatever the
                // return code, so ulpIndex must point to at least four readable bytes.
                returnCode = DynamicProgramLoadGetSurface.dllExecuteGetSurface(hdlDortanexSurfaceDll, uiRequestMemorySize, uipMemoryAddress, ulpIndex);
                UInt32 ulIndex = (UInt32)Marshal.PtrToStructure(ulpIndex, typeof(UInt32));
                DortanexPhotoProUtility.Log(string.Format("getSurface() : size={0}. index(hex)=0x{1:x}", uiRequestMemorySize, ulIndex), false);
            }
            catch (SystemException e)
            {
                throw e;
            }
            return returnCode;
        }
        #endregion

        #region " Return Surface "
        public int returnSurface(IntPtr uipMemoryAddress, UInt32 ulIndex)
        {
            int returnCode = 0;
            try
            {
                // Logs before the call, so the index is recorded even if the return fails.
                DortanexPhotoProUtility.Log(string.Format("returnSurface() :index(hex)=0x{0:x}", ulIndex), false);
                returnCode = DynamicProgramLoadReturnSurface.dllExecuteReturnSurface(hdlDortanexSurfaceDll, uipMemoryAddress, ulIndex);
            }
            catch (SystemException e)
            {
                throw e;
            }
            return returnCode;
        }
        #endregion

        #region " Add Surface "
        public int addSurface(UInt32 ulIndex)
        {
            int returnCode = 0;
            try
            {
                // Forwards the index unchanged to the surface library's add call.
                returnCode = DynamicProgramLoadAddSurface.dllExecuteAddSurface(hdlDortanexSurfaceDll, ulIndex);
            }
            catch (SystemException e)
            {
                throw e;
            }
            return returnCode;
        }
        #endregion

        #region " Finalize Edit Image "
        public int finalizeEditingImage
          (ClassDllCapabilityData clsDllCapabilityData
          , UInt16 usWindowID
          , E_FREE_DLL eFreeType
          )
        {
            int returnCode = 0;

            try
            {
                // Passes funcReturnSurface so the engine can give surfaces back while it frees its
                // memory for the given window ID and free type.
                returnCode = DynamicProgramLoadFreeDllMemory.dllExecuteFreeDllMemory(clsDllCapabilityData.hdlDortanexDll, eFreeType, usWindowID, funcReturnSurface);
            }
            catch (Exception e)
            {
                // The message is logged before the exception is rethrown to the caller.
                DortanexPhotoProUtility.Log("finalizeEditingImage() :[freeDLLMemory] Message:" + e.Message, false);
                throw e;
            }
            return returnCode;
        }
        #endregion

        #region " Get Output Image Size "
        public int getOutputImageSize(
          StructAdjustmentParameters stAdjustmentParameters, ClassDllCapabilityData clsDllCapabilityData
          , UInt32 uiX3FileVersion, String sCammodel, UInt64 ulProcessVersion //[Change for F13][Add for F13 multi ver]
          , stRECT rcInputImagePixel, int iPixcelByteSize
          , UInt32 uiDevelopingDesignation
          //[Add for Rescue]
          , String sFirmVersion
          //outputImageSize
          , ref int iOutputImageSize)
        {

            int returnCode = 0;

            IntPtr stpOutputRect = IntPtr.Zero;
            IntPtr dortanex_AllocationSize = IntPtr.Zero;
            IntPtr usigma_ImageQuality = IntPtr.Zero;
            IntPtr usMultipleShot = IntPtr.Zero;
            IntPtr stpOutputIndex = IntPtr.Zero;

            try
            {
                // Three native buffers are allocated here; the other two pointers stay zero, and
                // finally frees all five, on early returns too.
                stpOutputRect = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(stRECT)));
                dortanex_AllocationSize = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt32)));
                usigma_ImageQuality = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)));

                //Check valid
                if (clsDllCapabilityData == null)
                {
                    // Without capability data there is no engine handle, so the method returns 3
                    // and leaves iOutputImageSize unchanged.
                    return 3;
                }

                if (returnCode == 0)
                {
                    DynamicProgramLoadQueryAllocationSize dynamicLoadQuery = new DynamicProgramLoadQueryAllocationSize();
                    // The engine writes the output rectangle and a per-pixel multiplier from the
                    // adjustment parameters, input rectangle and designation.
                    returnCode = dynamicLoadQuery.dllExecuteQueryAllocationSize(clsDllCapabilityData.hdlDortanexDll, stAdjustmentParameters, rcInputImagePixel, uiDevelopingDesignation, stpOutputRect, usigma_ImageQuality);
                    if (returnCode == 0)
                    {
                        stRECT stReturnRect = (stRECT)Marshal.PtrToStructure(stpOutputRect, typeof(stRECT));
                        UInt16 usReturnQuality = (UInt16)Marshal.PtrToStructure(usigma_ImageQuality, typeof(UInt16));
                        ERotate eRotate = stAdjustmentParameters.eRotate;

                        Int32 width = stReturnRect.right - stReturnRect.left;
                        Int32 height = stReturnRect.bottom - stReturnRect.top;

                        // Only designations 2 and 3 apply rotation here: a 90-degree rotation,
                        // with or without vertical flip, swaps width and height, and any other
                        // rotation value leaves them as they are.
                        if ((uiDevelopingDesignation == 2) || (uiDevelopingDesignation == 3))
                        {
                            if (eRotate == ERotate.ROTATE_90_CW ||
                                eRotate == ERotate.ROTATE_90_CCW ||
                                eRotate == ERotate.ROTATE_90_CW_FLIP_V ||
                                eRotate == ERotate.ROTATE_90_CCW_FLIP_V) {
                                    Int32 tempInt = width;
                                    width = height;
                                    height = tempInt;

                            }
                        }

                        int rowsize = width * usReturnQuality;
                        // Each row is padded up to a multiple of 4 bytes. A 1001 by 667 rectangle
                        // with multiplier 3 gives a row of 3003, padded to 3004, so 3004 * 667 +
                        // 54 = 2,003,722. Rotated 90 degrees under designation 2, the row of 2001
                        // pads to 2004, and 2004 * 1001 + 54 = 2,006,058.
                        int jmp = rowsize % 4 != 0 ? (rowsize / 4 + 1) * 4 : rowsize;

                        iOutputImageSize = jmp * height + ClassImageProcessingConst.iBMPHeaderOffset;
                    }
                    else
                    {
                        // A failed query returns its code and leaves iOutputImageSize untouched.
                        return returnCode;
                    }
                }

                else
                {
                    return returnCode;
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                Marshal.FreeCoTaskMem(stpOutputRect);
                Marshal.FreeCoTaskMem(dortanex_AllocationSize);
                Marshal.FreeCoTaskMem(usigma_ImageQuality);
                Marshal.FreeCoTaskMem(usMultipleShot);
                Marshal.FreeCoTaskMem(stpOutputIndex);
            }

            return returnCode;
        }
        #endregion

        #region " Get Output Image Size Quick"
        public int getOutputImageSizeQuick(
          StructAdjustmentParameters stAdjustmentParameters, ClassDllCapabilityData clsDllCapabilityData
          , UInt32 uiX3FileVersion, String sCammodel, UInt64 ulProcessVersion //[Change for F13][Add for F13 multi ver]
          , stRECT rcInputImagePixel, int iPixcelByteSize
          , UInt32 uiDevelopingDesignation
          //[Add for Rescue]
          , String sFirmVersion
          //outputImageSize
          , ref int iOutputImageSize)
        {

            int returnCode = 0;

            IntPtr stpOutputRect = IntPtr.Zero;
            IntPtr dortanex_AllocationSize = IntPtr.Zero;
            IntPtr usigma_ImageQuality = IntPtr.Zero;
            IntPtr usMultipleShot = IntPtr.Zero;
            IntPtr stpOutputIndex = IntPtr.Zero;

            try
            {
                stpOutputRect = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(stRECT)));
                dortanex_AllocationSize = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt32)));
                usigma_ImageQuality = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(UInt16)));

                //Check valid
                if (clsDllCapabilityData == null)
                {
                    // Same early return of 3 as getOutputImageSize; the buffers allocated above
                    // are still freed in finally.
                    return 3;
                }

                if (returnCode == 0)
                {
                    DynamicProgramLoadQueryAllocationSize dynamicLoadQuery = new DynamicProgramLoadQueryAllocationSize();
                    returnCode = dynamicLoadQuery.dllExecuteQueryAllocationSize(clsDllCapabilityData.hdlDortanexDll, stAdjustmentParameters, rcInputImagePixel, uiDevelopingDesignation, stpOutputRect, usigma_ImageQuality);
                    if (returnCode == 0)
                    {
                        stRECT stReturnRect = (stRECT)Marshal.PtrToStructure(stpOutputRect, typeof(stRECT));
                        UInt16 usReturnQuality = (UInt16)Marshal.PtrToStructure(usigma_ImageQuality, typeof(UInt16));
                        ERotate eRotate = stAdjustmentParameters.eRotate;

                        Int32 width = stReturnRect.right - stReturnRect.left;
                        Int32 height = stReturnRect.bottom - stReturnRect.top;

                        // The size is capped before rotation: a width above 1024 becomes 1024, and
                        // a height above 1024 becomes 768, while a height of 900 stays 900. A 6000
                        // by 4000 result with multiplier 3 becomes 1024 by 768, a row of 3072 that
                        // needs no padding, so 3072 * 768 + 54 = 2,359,350.
                        if (width>1024){ width = 1024; }
                        if (height>1024){ height = 768; }

                        // Because rotation comes after capping, a capped 1024 by 768 under a
                        // 90-degree rotation becomes 768 by 1024.
                        if ((uiDevelopingDesignation == 2) || (uiDevelopingDesignation == 3))
                        {
                            if (eRotate == ERotate.ROTATE_90_CW ||
                                eRotate == ERotate.ROTATE_90_CCW ||
                                eRotate == ERotate.ROTATE_90_CW_FLIP_V ||
                                eRotate == ERotate.ROTATE_90_CCW_FLIP_V)
                            {
                                Int32 tempInt = width;
                                width = height;
                                height = tempInt;

                            }
                        }

                        int rowsize = width * usReturnQuality;
                        int jmp = rowsize % 4 != 0 ? (rowsize / 4 + 1) * 4 : rowsize;

                        iOutputImageSize = jmp * height + ClassImageProcessingConst.iBMPHeaderOffset;
                    }
                    else
                    {
                        return returnCode;
                    }
                }

                else
                {
                    return returnCode;
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                Marshal.FreeCoTaskMem(stpOutputRect);
                Marshal.FreeCoTaskMem(dortanex_AllocationSize);
                Marshal.FreeCoTaskMem(usigma_ImageQuality);
                Marshal.FreeCoTaskMem(usMultipleShot);
                Marshal.FreeCoTaskMem(stpOutputIndex);
            }

            return returnCode;
        }
        #endregion
        #endregion

        #region "Surface Manager"
        // Function : deleteSurface()
        public int deleteSurface()
        {
            int returnCode = 0;

            try
            {
                // Calls the surface library's delete entry through the shared handle and returns
                // its code.
                returnCode = DynamicProgramLoadDeleteSurface.dllExecuteDeleteSurface(hdlDortanexSurfaceDll);
            }
            catch (SystemException e)
            {
                throw e;
            }
            return returnCode;
        }

        //
        // Function : InitSurface()
        public int initSurface()
        {
            int returnCode = 0;
            try
            {
                // The layout is rebuilt on every call from fixed values and the RichMemory
                // preference, then copied into a newly allocated native buffer stored in
                // stpSurface.
                createSurfaceMemInfo();
                stpSurface = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(StructNumberOfSurface)));
                Marshal.StructureToPtr(m_stNumberOfSurface, stpSurface, false);
                // The structure is read back into the shared stNumberOfSurface whatever the return
                // code, and the native buffer stays allocated until the finalizer frees it.
                returnCode = DynamicProgramLoadInitSurface.dllExecuteInitSurface(hdlDortanexSurfaceDll, stpSurface);
                stNumberOfSurface = (StructNumberOfSurface)Marshal.PtrToStructure(stpSurface, typeof(StructNumberOfSurface));
            }
            catch (SystemException e)
            {
                throw e;
            }
            return returnCode;
        }

        //
        // Function : createSurfaceMemInfo()
        private void createSurfaceMemInfo()
        {
            // Each of ten surface kinds gets a count and a size; kinds 9 and 10 have a count of 0,
            // so by default only kinds 1 to 8 get surfaces.
            m_stNumberOfSurface = new StructNumberOfSurface();
            m_stNumberOfSurface.numSurface1 = 1;
            m_stNumberOfSurface.sizeSurface1 = 1100;
            m_stNumberOfSurface.numSurface2 = 1;
            m_stNumberOfSurface.sizeSurface2 = 745;
            m_stNumberOfSurface.numSurface3 = 1;
            m_stNumberOfSurface.sizeSurface3 = 740;
            m_stNumberOfSurface.numSurface4 = 1;
            m_stNumberOfSurface.sizeSurface4 = 380;

            m_stNumberOfSurface.numSurface5 = 1;

            // Size 5 depends on pointer width: 115 in a 32-bit process, 250 in a 64-bit one.
            if (IntPtr.Size == 4)
            {
                m_stNumberOfSurface.sizeSurface5 = 115;//[Changed for x86_64]
            }
            else
            {
                //[Change for F7 x86_64] Size5=TempProcArea*2
                m_stNumberOfSurface.sizeSurface5 = 250;

            }

            m_stNumberOfSurface.numSurface6 = 1;
            m_stNumberOfSurface.sizeSurface6 = 180;
            m_stNumberOfSurface.numSurface7 = 1;
            m_stNumberOfSurface.sizeSurface7 = 31;
            m_stNumberOfSurface.numSurface8 = 1;
            m_stNumberOfSurface.sizeSurface8 = 31;
            m_stNumberOfSurface.numSurface9 = 0;
            m_stNumberOfSurface.sizeSurface9 = 31;
            m_stNumberOfSurface.numSurface10 = 0;
            m_stNumberOfSurface.sizeSurface10 = 31;
            // When the RichMemory preference is 1, kinds 2 and 6 get four surfaces instead of one;
            // any other value keeps the defaults.
            if (PreferenceManager.PreferenceManager.getSPhotoproXMLFileIntValue("Preference/RichMemory") == 1)
            {
                m_stNumberOfSurface.numSurface2 = 4;
                m_stNumberOfSurface.numSurface6 = 4;
            }
        }
        #endregion
        #endregion
    }
    #endregion



    #endregion
}
