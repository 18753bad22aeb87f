/*
 * Central process object of the application. It owns the version-check, parameter, file I/O and
 * image-processing managers, the review and frame-check window records and the adjustment settings
 * file; the private constructor creates all of them once, and callers reach them through
 * getInstance. At startup, getDllVerInfo fills the engine capability list and then sets up
 * surfaces, alongside initializeProcess and initializePreferenceMgr; terminateProcess writes
 * preferences and settings back and stops FileConverter processes. Capability lookups read a
 * file's camera model and firmware and pick a list entry through SelectDllCapabilityData, and
 * finalizeEditImage uses that entry to end editing for a window and delete its cached input file.
 * Most public methods share one error pattern: DortanexPhotoProException passes through unchanged,
 * any other exception is converted by throwDortanexException with the error code passed by ref,
 * and finally logs that code when it is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SkiaSharp;

using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.VersionCheckManager;
using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;


namespace Dortanex.PhotoPro.Main.MainProcess
{
	public partial class MainProcess
	{
		#region define

		#region private

		/// <summary>
		/// The constructor creates this list empty and getDllVerInfo hands it to
		/// makeDllCapabilityDataList. getClassDllCapabilityData searches this field directly, but
		/// getClsDllCapabilityData reads it through the public property, so a list assigned through
		/// that property is the one both of them see.
		/// </summary>
		private List<ClassDllCapabilityData> m_clsDllCapabilityDataList;
		private ClassVersionCheckManager m_clsVersionCheckManager;
		private ClassParameterManager m_clsParameterManager;
		private Dortanex.PhotoPro.Manager.FileIOManager.FileIOManager m_fileIoManager;
		private ClassImageProcessingManager m_clsImageProcessingManager;

		//----- clone 0717 2018
		private ReviewWindowInfoManagement m_reviewWindowInfoManagement;
		private FrameCheckWindowInfoManagement m_frameCheckWindowInfoManagement;

		private AdjustmentParametersSettingFile m_adjustmentParametersSettingFile;

		/// <summary>
		/// Created in the constructor; m_lockTaken is exposed read-only through lockTaken.
		/// </summary>
		private object m_syncObject;
		private bool m_lockTaken;

		/// <summary>
		/// C_14 is the only one of these codes used in this file: getDllVerInfo starts with it, and
		/// getClassDllCapabilityData sets it for a null file.
		/// </summary>
		private const string ERROR_CODE_C_1 = "C-1";
		private const string ERROR_CODE_C_2 = "C-2";
		private const string ERROR_CODE_C_3 = "C-3";
		private const string ERROR_CODE_C_4 = "C-4";
		private const string ERROR_CODE_C_5 = "C-5";
		private const string ERROR_CODE_C_6 = "C-6";
		private const string ERROR_CODE_C_7 = "C-7";
		private const string ERROR_CODE_C_8 = "C-8";
		private const string ERROR_CODE_C_9 = "C-9";
		private const string ERROR_CODE_C_10 = "C-10";
		private const string ERROR_CODE_C_11 = "C-11";
		private const string ERROR_CODE_C_12 = "C-12";
		private const string ERROR_CODE_C_13 = "C-13";
		private const string ERROR_CODE_C_14 = "C-14";
		private const string ERROR_CODE_C_15 = "C-15";
		private const string ERROR_CODE_C_16 = "C-16";
		private const string ERROR_CODE_C_17 = "C-17";

		/// <summary>
		/// Surface handed back to the image-processing manager by returnInitialSurface, which then
		/// resets it to IntPtr.Zero so the handle is not returned twice.
		/// </summary>
		private IntPtr m_InputSurface = IntPtr.Zero;

		/// <summary>
		/// Cached input images for review windows 1, 2 and 3, named by appending to m_tmpPath. For
		/// example, window 2 uses m_tmpPath + "/tmp2". delTempImputImageFile deletes one of them;
		/// returnInitialSurface deletes all three.
		/// </summary>
		private const string TEMP_INPUT_IMAGE1 = "/tmp1";//入力画像アドレスキャッシュ
		private const string TEMP_INPUT_IMAGE2 = "/tmp2";
		private const string TEMP_INPUT_IMAGE3 = "/tmp3";

		private int m_iInputImageSize1 = 0;
		private int m_iInputImageSize2 = 0;
		private int m_iInputImageSize3 = 0;
		private const int INPUT_BITMAP_ARRAY_SIZE = 84000; //Equal to 7000 straightly!! No modify!!!!!
		/// <summary>
		/// All three paths are fixed in the constructor and never rebuilt, so a change to the
		/// profile folder or process name after construction is not picked up.
		/// </summary>
		private string m_localAppDataPath;
		private string m_sppPath;
		public string m_tmpPath;

		//---- define println
		private const string LIBRALY_DIRECTORY = @"/Library";
		/// <summary>
		/// Each piece starts with '/', so joining by plain string concatenation yields the
		/// separators; for example, m_sppPath + TMP_DIRECTORY gives the Temp folder.
		/// </summary>
		private const string APP_SUPPORT_DIRECTORY = @"/Application Support";
		private const string LENSUPDINFO_DIRECTORY = @"/.LensData";
		private const string LENSDB_DIRECTORY = @"/LensDatabase";
		private const string CHROMATIC_DIRECTORY = @"/Chromatic";
		private const string TMP_DIRECTORY = @"/Temp";
		private const int X3F_PIXCEL_BYTE_SIZE = 12;
		private const string conststag_X3F_Name_Num = "Filter/X3F_Name_Num";
		private const string conststag_X3F_NameBW_Num = "Filter/X3F_NameBW_Num";
		private const string conststag_X3F_Name = "Filter/X3F_Name";
		private const string conststag_X3F_NameBW = "Filter/X3F_NameBW";


		//---- member value
		private IntPtr m_pLastCamFile = IntPtr.Zero;
		private IntPtr m_pLastLensData = IntPtr.Zero;
		private IntPtr m_pLastImageUniqueID = IntPtr.Zero;
		private ushort m_usLastProcessedWindowID = 0;

		private string m_funcImageFileName;

		/// <summary>
		/// Both are cleared to 0 by finalizeEditImageMain whenever an edit is finalized.
		/// </summary>
		private ushort m_usLastWidth;
		private ushort m_usLastHeight;

		private ClassAdjustmentParameters	m_CurrentAdjustParam;



		private bool m_RequestComposeRetry = false;
		#endregion

		#region public

		/// <summary>
		/// finalizeEditImage and returnInitialSurface read and reset lastActiveWindowNo through
		/// this property, so assigning another instance changes which window number they use.
		/// </summary>
		public ReviewWindowInfoManagement reviewWindowInfoManagement
		{
			get { return m_reviewWindowInfoManagement; }
			set { this.m_reviewWindowInfoManagement = value; }

		}
		public bool RequestComposeRetry
		{
			get { return m_RequestComposeRetry; }
			set { m_RequestComposeRetry = value; }
		}



		public FrameCheckWindowInfoManagement frameCheckWindowInfoManagement
		{
			get { return m_frameCheckWindowInfoManagement; }
			set { this.m_frameCheckWindowInfoManagement = value; }
		}

		public List<ClassDllCapabilityData> clsDllCapabilityDataList
		{
			get { return this.m_clsDllCapabilityDataList; }
			set { this.m_clsDllCapabilityDataList = value; }
		}

		/// <summary>
		/// Forwards to the settings file object, which the constructor always creates, so this
		/// never dereferences null. The values are those read by initializeProcess and written by
		/// terminateProcess.
		/// </summary>
		public CustomAdjust customAdjust
		{
			get { return m_adjustmentParametersSettingFile.customAdjust; }
			set { m_adjustmentParametersSettingFile.customAdjust = value; }
		}

		//----- 20210111 P-44 -----
		public readonly Dictionary<E_SPPA_SELECT_GROUP, EmTagKindDNGSPPA> SPPA_GROUP_TAG_KIND_MAP = new Dictionary<E_SPPA_SELECT_GROUP, EmTagKindDNGSPPA>()
		{
					{ E_SPPA_SELECT_GROUP.E_SPPA_SELECT_COL_FIN, EmTagKindDNGSPPA.I_ADJ_COL_ORG },
					{ E_SPPA_SELECT_GROUP.E_SPPA_SELECT_COL_NON_FIN, EmTagKindDNGSPPA.I_ADJ_COL_ORG },
					{ E_SPPA_SELECT_GROUP.E_SPPA_SELECT_ENGINE_USED_RSP_FIN, EmTagKindDNGSPPA.I_ADJ_REF },
					{ E_SPPA_SELECT_GROUP.E_SPPA_SELECT_ENGINE_USED_RSP_NON_FIN, EmTagKindDNGSPPA.I_ADJ_REF },
					{ E_SPPA_SELECT_GROUP.E_SPPA_SELECT_BW_FIN, EmTagKindDNGSPPA.I_ADJ_BW_ORG },
					{ E_SPPA_SELECT_GROUP.E_SPPA_SELECT_BW_NON_FIN, EmTagKindDNGSPPA.I_ADJ_BW_ORG },
			};

		/// <summary>
		/// X3F counterpart of SPPA_GROUP_TAG_KIND_MAP. As there, the FIN and NON_FIN entries of
		/// each group share one tag kind; for example, both BW entries map to TagADJBW_Org.
		/// </summary>
		public readonly Dictionary<E_SPPA_SELECT_GROUP, EmTagKind> SPPA_GROUP_TAG_KIND_MAP_X3F = new Dictionary<E_SPPA_SELECT_GROUP, EmTagKind>()
		{
					{ E_SPPA_SELECT_GROUP.E_SPPA_SELECT_COL_FIN, EmTagKind.TagADJCOL_ORG },
					{ E_SPPA_SELECT_GROUP.E_SPPA_SELECT_COL_NON_FIN, EmTagKind.TagADJCOL_ORG },
					{ E_SPPA_SELECT_GROUP.E_SPPA_SELECT_ENGINE_USED_RSP_FIN, EmTagKind.TagADJREF },
					{ E_SPPA_SELECT_GROUP.E_SPPA_SELECT_ENGINE_USED_RSP_NON_FIN, EmTagKind.TagADJREF },
					{ E_SPPA_SELECT_GROUP.E_SPPA_SELECT_BW_FIN, EmTagKind.TagADJBW_Org },
					{ E_SPPA_SELECT_GROUP.E_SPPA_SELECT_BW_NON_FIN, EmTagKind.TagADJBW_Org },
			};
		//----- 20210111 P-44 -----

		#endregion

		#region 20210310
		private bool m_block = false; // false:通常モード true:(Xi)印刷中 ペンディング中にtrgEventHandlerでエラーになる問題がある。
		public bool isX3IPrint = false;//20210712 Priority2常備化  

		private EmFilterMode m_preMode = 0;

		private ClassAdjustmentParameters m_pretAdjustParam; //印刷時に控えておく
		private ClassAdjustmentParameters m_pretAdjustParam_quick;

		public bool isEditPrint = false;
		public bool isQuick = false;
		public bool isRunQuick = false;

		// 初回印刷の際の印刷指示ウィンドウ倍率参照用
		public double m_thr_L_zoom_pix_W = 0.0f;
		public double m_thr_L_zoom_pix_H = 0.0f;
		private double m_thr_L_drag_margin = 0.0f;

		// 初回印刷の際の例外処理用
		private double m_L_pre_L = 0.0f;
		private double m_L_pre_R = 0.0f;
		private double m_L_pre_T = 0.0f;
		private double m_L_pre_B = 0.0f;

		/// <summary>
		/// These thresholds are float literals widened to double, so each holds the nearest float
		/// value rather than the exact decimal; for example, 0.0000001f is not exactly 1e-7 as a
		/// double.
		/// </summary>
		double m_thr_decision = 0.0000001f; // 判定用の閾値
		double m_thr_ratio = 0.00001f; // 比較一致用の閾値
		double m_thr_pix = 0.0001f; // 比較一致用の閾値
		double m_thr_zoom_pix = 0.001f; // 比較一致用の閾値
		double m_thr_margin = 0.0f;
		double m_thr_drag_margin = 0.0f;

		public double m_pre_fitin_ratio = 0.0f;
		private double m_pre_dispay_ratio = 0.0f;
		private uint m_pre_designation = 0u;
		private double m_pre_drag_left = 0.0f;
		private double m_pre_drag_rgith = 0.0f;
		private double m_pre_drag_top = 0.0f;
		private double m_pre_drag_buttom = 0.0f;
		private double m_pre_width = 0.0f;
		private double m_pre_height = 0.0f;

		public double m_save_pre_fitin_ratio = 0.0f;

		/// <summary>
		/// Three public image lists, filled and drained outside this file.
		/// </summary>
		public List<ImageFileInfo> Priority1List = new List<ImageFileInfo>();

		public List<ImageFileInfo> Priority2List = new List<ImageFileInfo>();

		public List<ImageFileInfo> Priority3List = new List<ImageFileInfo>();

		public bool m_isPreliminary = false;
		private bool m_trminatePreliminary = false;
		private bool m_preliminaryCancel = false;

		private int m_limit = 5;

		// accessor ########################################################
		public bool m_isOpen = false; // 画像読込ダイアログ表示中の場合、後続の印刷処理を実施しない
		public bool m_isSel = false;
		// accessor ########################################################

		private string preliminaryDirAdd;
		/// <summary>
		/// Nine queues in three sets of three (no suffix, _2, _3), each set numbered 1 to 3 like
		/// the temp input files.
		/// </summary>
		private Queue preliminaryDataQueue1 = new Queue();
		private Queue preliminaryDataQueue2 = new Queue();
		private Queue preliminaryDataQueue3 = new Queue();
		private Queue preliminaryDataQueue1_2 = new Queue();
		private Queue preliminaryDataQueue2_2 = new Queue();
		private Queue preliminaryDataQueue3_2 = new Queue();
		private Queue preliminaryDataQueue1_3 = new Queue();
		private Queue preliminaryDataQueue2_3 = new Queue();
		private Queue preliminaryDataQueue3_3 = new Queue();

		public PreliminaryIconUpdate funcPtrStartPreliminaryIconUpdate = null;
		public PreliminaryIconUpdate funcPtrStopPreliminaryIconUpdate = null;

		public SKImage quickImage = null;

		private ImageFileInfo requestingImageFileInfo = null;

		private ClassAdjustmentParameters requestingClassAdjustmentParameters = null;

		private int m_nDisplayingPrintDialogNo;

		private ClassAdjustmentParameters m_clRetryAdjustParam;
		
		private bool m_bReRequestProcess;

		private E_RPEventProcessID m_eProcessID;

		private bool m_bEndProcess;

		/// <summary>
		/// Ten rows of four process IDs. Rows 0 and 1, rows 3 and 4, rows 5 and 6, and rows 8 and 9
		/// are identical pairs, and row 2 equals row 7, so a change to one row usually needs the
		/// same change in its partner.
		/// </summary>
		private E_RPEventProcessID[,] m_eRpEventTable = new E_RPEventProcessID[,]
		{
				{ E_RPEventProcessID.E_PID_ESTABLISH_ERROR_MSG,   E_RPEventProcessID.E_PID_ESTABLISH_RETRY_MSG,   E_RPEventProcessID.E_PID_RETRY_WRITE_ERROR_DONE,           E_RPEventProcessID.E_PID_RETRY_WRITE_ERROR_PROC  },
				{ E_RPEventProcessID.E_PID_ESTABLISH_ERROR_MSG,   E_RPEventProcessID.E_PID_ESTABLISH_RETRY_MSG,   E_RPEventProcessID.E_PID_RETRY_WRITE_ERROR_DONE,           E_RPEventProcessID.E_PID_RETRY_WRITE_ERROR_PROC  },
				{ E_RPEventProcessID.E_PID_CALL_ERROR_MSG,        E_RPEventProcessID.E_PID_CALL_RETRY_MSG,        E_RPEventProcessID.E_PID_RETRY_WRITE_ERROR_DONE,           E_RPEventProcessID.E_PID_RETRY_WRITE_ERROR_PROC  },
				{ E_RPEventProcessID.E_PID_ESTABLISH_IMAGE_WRITE, E_RPEventProcessID.E_PID_RETRY_WRITE_DONE,      E_RPEventProcessID.E_PID_ESTABLISH_RETRY_WRITE,            E_RPEventProcessID.E_PID_RETRY_WRITE_DONE        },
				{ E_RPEventProcessID.E_PID_ESTABLISH_IMAGE_WRITE, E_RPEventProcessID.E_PID_RETRY_WRITE_DONE,      E_RPEventProcessID.E_PID_ESTABLISH_RETRY_WRITE,            E_RPEventProcessID.E_PID_RETRY_WRITE_DONE        },
				{ E_RPEventProcessID.E_PID_CALL_IMAGE_WRITE,      E_RPEventProcessID.E_PID_RETRY_WRITE_DONE,      E_RPEventProcessID.E_PID_CALL_RETRY_WRITE,                 E_RPEventProcessID.E_PID_RETRY_WRITE_DONE        },
				{ E_RPEventProcessID.E_PID_CALL_IMAGE_WRITE,      E_RPEventProcessID.E_PID_RETRY_WRITE_DONE,      E_RPEventProcessID.E_PID_CALL_RETRY_WRITE,                 E_RPEventProcessID.E_PID_RETRY_WRITE_DONE        },
				{ E_RPEventProcessID.E_PID_CALL_ERROR_MSG,        E_RPEventProcessID.E_PID_CALL_RETRY_MSG,        E_RPEventProcessID.E_PID_RETRY_WRITE_ERROR_DONE,           E_RPEventProcessID.E_PID_RETRY_WRITE_ERROR_PROC },
				{ E_RPEventProcessID.E_PID_ESTABLISH_FIXIT_NOTICE,E_RPEventProcessID.E_PID_RETURN_FIXIT_NOTICE,  E_RPEventProcessID.E_PID_ESTABLISH_FIXIT_NOTICE,          E_RPEventProcessID.E_PID_RETURN_FIXIT_NOTICE     },
				{ E_RPEventProcessID.E_PID_ESTABLISH_FIXIT_NOTICE,E_RPEventProcessID.E_PID_RETURN_FIXIT_NOTICE,  E_RPEventProcessID.E_PID_ESTABLISH_FIXIT_NOTICE,          E_RPEventProcessID.E_PID_RETURN_FIXIT_NOTICE     },
		};

		//----------------------------------------------------------------------
		//----- 関数ポインタ格納用の構造体 ---------------------------------------
		//----------------------------------------------------------------------
		private stRpOrder[] m_stRpOrder = new stRpOrder[]
		{
				new stRpOrder(){ m_eRpEventTable = E_RPEventID.E_RP_EVENT_ESTABLISH_ERROR_MSG,    m_pFunc = ProcessEstablishErrorMsg,    m_OrderParam=new EstablishErrorMsgParam()   },
				new stRpOrder(){ m_eRpEventTable = E_RPEventID.E_RP_EVENT_ESTABLISH_RETRY_MSG,    m_pFunc = ProcessEstablishRetryMsg,    m_OrderParam=new EstablishRetryMsgParam()   },
				new stRpOrder(){ m_eRpEventTable = E_RPEventID.E_RP_EVENT_RETURN_ERROR_MSG,       m_pFunc = ProcessReturnErrorMsg,       m_OrderParam=new ReturnErrorMsgParam()      },
				new stRpOrder(){ m_eRpEventTable = E_RPEventID.E_RP_EVENT_ESTABLISH_IMAGE_WRITE , m_pFunc = ProcessEstablishImageWrite , m_OrderParam=new EstablishImageWriteParam() },
				new stRpOrder(){ m_eRpEventTable = E_RPEventID.E_RP_EVENT_ESTABLISH_RETRY_WRITE,  m_pFunc = ProcessEstablishRetryWrite,  m_OrderParam=new EstablishRetryWriteParam() },
				new stRpOrder(){ m_eRpEventTable = E_RPEventID.E_RP_EVENT_CALL_IMAGE_WRITE,       m_pFunc = ProcessCallImageWrite,       m_OrderParam=new CallImageWriteParam()      },
				new stRpOrder(){ m_eRpEventTable = E_RPEventID.E_RP_EVENT_CALL_RETRY_WRITE,       m_pFunc = ProcessCallRetryWrite,       m_OrderParam=new CallRetryWriteParam()      },
				new stRpOrder(){ m_eRpEventTable = E_RPEventID.E_RP_EVENT_RETURN_IMAGE_WRITE,     m_pFunc = ProcessReturnImgWrite,       m_OrderParam=new ReturnImgWriteParam()      },
		};

		private E_RPEventID m_eRpFirstRetryDlgOrder;

		#endregion

		#endregion

		#region DLL interface
		// kernel32's CopyMemory, done in managed code so that it runs under Mono too
		public static unsafe void CopyMemory(IntPtr dest, IntPtr src, uint count) { Buffer.MemoryCopy((void*)src, (void*)dest, count, count); }
		#endregion

		/// <summary>
		/// Returns the shared instance stored in m_mainProcess. Because the constructor is private,
		/// instances can only be created inside this class.
		/// </summary>
		public static MainProcess getInstance()
		{
			return m_mainProcess;
		}

		/// <summary>
		/// Creates the managers, window lists and locks the jobs read, the request-order slots, and
		/// the temporary folder &lt;UserProfile&gt;/Library/Application Support/&lt;process name&gt;/Temp.
		/// </summary>
		private MainProcess()
		{
			m_clsDllCapabilityDataList = new List<ClassDllCapabilityData>();
			m_clsVersionCheckManager = new ClassVersionCheckManager();
			m_clsParameterManager = new ClassParameterManager();
			m_fileIoManager = new Dortanex.PhotoPro.Manager.FileIOManager.FileIOManager();
			m_clsImageProcessingManager = new ClassImageProcessingManager();
			m_reviewWindowInfoManagement = new ReviewWindowInfoManagement();
			m_frameCheckWindowInfoManagement = new FrameCheckWindowInfoManagement();
			m_adjustmentParametersSettingFile = new AdjustmentParametersSettingFile();
			m_syncObject = new object();
			m_clRetryAdjustParam = new ClassAdjustmentParameters();
			// UserProfile plus /Library/Application Support. Path.Combine then adds the process
			// name as a folder, and Temp is appended without a trailing separator, which the
			// '/tmpN' names rely on.
			m_localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + LIBRALY_DIRECTORY + APP_SUPPORT_DIRECTORY;
			m_sppPath = Path.Combine(m_localAppDataPath, DortanexPhotoProUtility.ExeProcessname.sExeProcessName);
			m_tmpPath = m_sppPath + TMP_DIRECTORY;
			preliminaryDirAdd = "";
			// Called last, after every manager and path above is assigned.
			initRequestProcessOrderCtrl();
		}

		#region public function
		public bool lockTaken
		{
			get { return m_lockTaken; }
		}

		public string funcImageFileName
		{
			get { return m_funcImageFileName; }
		}

		public ClassAdjustmentParameters CurrentAdjustParam
		{
			get { return m_CurrentAdjustParam; }
		}

		/// <summary>
		/// get Dll version info process.
		/// </summary>
		/// <returns>result</returns>
		public int getDllVerInfo()
		{
			// sErrCode starts as C_14 rather than null, so finally logs C_14 whenever result ends
			// non-zero. That includes a non-zero return from either call with no exception thrown.
			int result = 0;
			string sErrCode = ERROR_CODE_C_14;	//----- exception code -----

			try
			{
				//----- エンジンのDLL が持っている機能情報を取得する -----
				result = m_clsVersionCheckManager.makeDllCapabilityDataList(m_clsDllCapabilityDataList);
				//----- the surfaces that the engine's libraries develop into (getSurface) -----
				if (0 == result) result = m_clsImageProcessingManager.initSurface();
			}	//lint !e534
			catch (DortanexPhotoProException ee)
			{
				// A DortanexPhotoProException leaves result at 0, so finally logs nothing for it;
				// the caller gets the exception itself.
				DortanexPhotoProUtility.InitLog("m_clsVersionCheckManager.makeDllCapabilityDataList() failed. Message:" + ee.Message);
				throw ee;
			}
			catch (Exception ex)
			{
				DortanexPhotoProUtility.InitLog("m_clsVersionCheckManager.makeDllCapabilityDataList() failed. Message:" + ex.Message);
				// Setting result to 1 before conversion makes finally log C_14 for any
				// non-Dortanex exception.
				result = 1;
				DortanexPhotoProException.throwDortanexException(ex, ref sErrCode);
			}
			finally
			{
				if (result != 0)
				{
					logOut(sErrCode);
				}
			}
			return result;
		}

		/// <summary>
		/// initialize process. call initialize process of AdjustmentParametersSettingFile.
		/// </summary>
		/// <returns>result</returns>
		public int initializeProcess()
		{
			DortanexPhotoProUtility.InitLog("start initializeProcess()");

			int result = 0;
			// sErrCode starts as null, so finally logs only when throwDortanexException sets it
			// through the ref argument.
			string sErrCode = null;

			try
			{

				//----- 2021/03/19 C-13 S -----//
				DortanexPhotoProUtility.InitLog("---startup dir---:" + PreferenceManager.getSPhotoproXMLFileStringValue("Thumb/ThumbDir"));
				//----- 2021/03/19 C-13 E -----//

				//----- read Adjustment parameter setting file -----
				m_adjustmentParametersSettingFile.initialize();
			}
			catch (DortanexPhotoProException ee)
			{
				DortanexPhotoProUtility.InitLog("DortanexPhotoProException occurred");
				throw ee;
			}
			catch (Exception ex)
			{
				DortanexPhotoProUtility.InitLog("Exception occurred message:" + ex.Message);
				result = -1;
				DortanexPhotoProException.throwDortanexException(ex, ref sErrCode);
			}
			finally
			{
				if (sErrCode != null)
				{
					logOut(sErrCode);
				}
			}
			return result;
		}

		public int initializePreferenceMgr()
		{
			int result = 0;
			string sErrCode = null;

			try
			{
				// A false return yields -1 but sets no error code, so nothing is logged for it;
				// only a converted exception logs.
				if (!PreferenceManager.initialize(false))
				{
					result = -1;
				}
			}
			catch (DortanexPhotoProException ee)
			{
				DortanexPhotoProUtility.InitLog("DortanexPhotoProException occurred");
				throw ee;
			}
			catch (Exception ex)
			{
				DortanexPhotoProUtility.InitLog("Exception occurred message:" + ex.Message);
				result = -1;
				DortanexPhotoProException.throwDortanexException(ex, ref sErrCode);
			}
			finally
			{
				if (sErrCode != null)
				{
					logOut(sErrCode);
				}
			}
			return result;
		}

		/// <summary>
		/// terminate process. Prefserence write back, Adjustment parameter setting file xml write, and kill FileConverter processes.
		/// </summary>
		/// <returns>result</returns>
		public int terminateProcess()
		{
			int result = 0;
			string sErrCode = null;

			try
			{
				//----- preference write back -----
				if (!PreferenceManager.end())
				{
					// A failed preference write-back records -1 but does not stop the steps below:
					// the settings XML is still written and FileConverter processes are still
					// stopped.
					result = -1;
				}
				//----- Write Adjustment parameter file -----
				m_adjustmentParametersSettingFile.writeSettingXml(null);

				// GetProcessesByName matches the process name without an extension and may return
				// none, in which case nothing is killed.
				var myApps = Process.GetProcessesByName("FileConverter");
				foreach (var os in myApps)
				{
					// Skips processes that already ended between enumeration and kill.
					if (!os.HasExited)
					{
						os.Kill();
						DortanexPhotoProUtility.Log("Kill FileConverter in terminateProcess");
					}
				}
			}
			catch (DortanexPhotoProException ee)
			{
				throw ee;
			}
			catch (Exception ex)
			{
				result = -1;
				DortanexPhotoProException.throwDortanexException(ex, ref sErrCode);
			}
			finally
			{
				if (sErrCode != null)
				{
					logOut(sErrCode);
				}
			}
			return result;
		}

		/// <summary>
		/// Get ClassDllCapabilityData instance from ClassDllCapabilityDataList by fileType and fileVerInfo
		/// </summary>
		/// <param name="fileInfo">ImageFileInfo instance</param>
		/// <returns>ClassDllCapabilityData</returns>
		public ClassDllCapabilityData getClassDllCapabilityData(ImageFileInfo fileInfo)
		{
			string sErrCode = null;
			string camModel = null;
			ulong camFW = 0;
			uint resultGet = 0;
			ClassDllCapabilityData clsDllCapabilityData = null;

			string camFWVersion = null;

			try
			{
				// A null file returns null and logs C_14 without throwing.
				if (fileInfo is not null)
				{
					// Fills camModel, camFW and resultGet by ref; these three values plus the
					// firmware string and the image limit status choose the entry. Unlike
					// getClsDllCapabilityData, the file itself is always used, even for DNG_X3F.
					checkX3FFileVersion(fileInfo, ref camModel, ref camFW, ref resultGet);

					camFWVersion = getCamFWVersion(fileInfo);

					clsDllCapabilityData = SelectDllCapabilityData.selectDllCapabilityData(m_clsDllCapabilityDataList,
					                                                                       resultGet,
					                                                                       camModel,
					                                                                       camFW,
					                                                                       camFWVersion,
					                                                                       fileInfo.getImageLimitStatus());

				}
				else
				{
					sErrCode = ERROR_CODE_C_14;
				}
			}
			catch (DortanexPhotoProException ee)
			{
				throw ee;
			}
			catch (Exception ex)
			{
				DortanexPhotoProException.throwDortanexException(ex, ref sErrCode);
			}
			finally
			{
				if (sErrCode != null)
				{
					logOut(sErrCode);
				}
			}
			return clsDllCapabilityData;
		}

		/// <summary>
		/// get LensDB Path.
		/// </summary>
		/// <returns>LensDB Path string</returns>
		public string getLensDBPath()
		{
			// Evaluates to m_sppPath + "/.LensData/LensDatabase/Chromatic", rebuilt from the
			// profile folder on each call.
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + LIBRALY_DIRECTORY + APP_SUPPORT_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName) + LENSUPDINFO_DIRECTORY;
			path = path + LENSDB_DIRECTORY + CHROMATIC_DIRECTORY;
			return path;
		}

		/// <summary>
		/// エンジンに返す画像を解放する。
		/// </summary>
		/// <param name="retSurf"></param>
		public void returnSurface(IntPtr retSurf)
		{
			// Hands a surface back through the image-processing manager, always passing 0 as the
			// second argument.
			m_clsImageProcessingManager.returnSurface(retSurf, 0);
		}

		/// <summary>
		/// Returns the input surface, deletes all three cached input files and sets
		/// lastActiveWindowNo to 0. After this, a finalizeEditImage call without aWindowID resolves
		/// to window 0, which has no cache file to delete.
		/// </summary>
		public void returnInitialSurface()
		{
			m_clsImageProcessingManager.returnSurface(m_InputSurface, 0);
			m_InputSurface = IntPtr.Zero;

			if (File.Exists(this.m_tmpPath + TEMP_INPUT_IMAGE1))
			{
				File.Delete(this.m_tmpPath + TEMP_INPUT_IMAGE1);
			}
			if (File.Exists(this.m_tmpPath + TEMP_INPUT_IMAGE2))
			{
				File.Delete(this.m_tmpPath + TEMP_INPUT_IMAGE2);
			}
			if (File.Exists(this.m_tmpPath + TEMP_INPUT_IMAGE3))
			{
				File.Delete(this.m_tmpPath + TEMP_INPUT_IMAGE3);
			}
			reviewWindowInfoManagement.lastActiveWindowNo = 0;
		}

		/// <summary>
		/// call the finalizeEditingImage function of ARI DLL to finalize the image editing. 
		/// </summary>
		/// <param name="fileInfo"></param>
		public void finalizeEditImage(ImageFileInfo fileInfo, bool isDeleteTempFile, E_FREE_DLL eFreeType = E_FREE_DLL.NONE, int aWindowID = 0)
		{
			string sErrCode = null;

			try
			{
				DortanexPhotoProUtility.Log();

				// Window choice: a non-zero aWindowID wins over the last active window. For
				// example, aWindowID 3 with lastActiveWindowNo 1 finalizes window 3.
				int currentWindowNo = reviewWindowInfoManagement.lastActiveWindowNo;

				if (aWindowID != 0)
				{
					currentWindowNo = aWindowID;
				}

				//----- call the run processing method -----
				ClassDllCapabilityData clsDllCapabilityData = getCapabilityDataClass(fileInfo);

				finalizeEditImageMain(clsDllCapabilityData, isDeleteTempFile, currentWindowNo, eFreeType);
			}
			catch (DortanexPhotoProException ee)
			{
				throw ee;
			}
			catch (Exception ex)
			{
				DortanexPhotoProException.throwDortanexException(ex, ref sErrCode);
			}
			finally
			{
				if (sErrCode != null)
				{
					logOut(sErrCode);
				}
			}
		}

		/// <summary>
		/// Overload choice: a call whose third argument is an int binds here, while calls with only
		/// a file and a bool, or with an E_FREE_DLL third argument, bind to the overload above.
		/// </summary>
		public void finalizeEditImage(ImageFileInfo fileInfo, bool isDeleteTempFile, int iWindowNo, E_FREE_DLL eFreeType = E_FREE_DLL.NONE)
		{
			string sErrCode = null;

			try
			{
				//----- call the run processing method -----
				ClassDllCapabilityData clsDllCapabilityData = getClsDllCapabilityData(fileInfo);

				finalizeEditImageMain(clsDllCapabilityData, isDeleteTempFile, iWindowNo, eFreeType);
			}
			catch (DortanexPhotoProException ee)
			{
				throw ee;
			}
			catch (Exception ex)
			{
				DortanexPhotoProException.throwDortanexException(ex, ref sErrCode);
			}
			finally
			{
				if (sErrCode != null)
				{
					logOut(sErrCode);
				}
			}
		}

		public void finalizeEditImageMain
			(
			ClassDllCapabilityData clsDllCapabilityData,
			bool isDeleteTempFile, int iWindowNo,
			E_FREE_DLL eFreeType
			)
		{
			string sErrCode = null;


			try
			{
				// Cleared first, so the last size is reset even when no capability entry exists or
				// the engine call then throws.
				m_usLastWidth = 0;
				m_usLastHeight = 0;

				// With no capability entry, the engine finalize is skipped but temp-file deletion
				// below still runs.
				if (clsDllCapabilityData is not null)
				{
					// The window number is cast to ushort without a check, so values above 65535
					// wrap; for example, 65537 becomes 1.
					m_clsImageProcessingManager.finalizeEditingImage(clsDllCapabilityData, (ushort)iWindowNo, eFreeType);
				}
				if (isDeleteTempFile)
				{
					delTempImputImageFile(iWindowNo);
				}
			}
			catch (DortanexPhotoProException ee)
			{
				throw ee;
			}
			catch (Exception ex)
			{
				DortanexPhotoProException.throwDortanexException(ex, ref sErrCode);
			}
			finally
			{
				if (sErrCode != null)
				{
					logOut(sErrCode);
				}
			}
		}

		public void delTempImputImageFile(int iWindowNo)
		{
			string filePath = "";
			// Only windows 1 to 3 have a cache file; any other number chooses no file, and nothing
			// is deleted.
			switch (iWindowNo)
			{
				case 1:
					filePath = this.m_tmpPath + TEMP_INPUT_IMAGE1;
					break;
				case 2:
					filePath = this.m_tmpPath + TEMP_INPUT_IMAGE2;
					break;
				case 3:
					filePath = this.m_tmpPath + TEMP_INPUT_IMAGE3;
					break;
				default:
					break;
			}
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
		}

		public ClassDllCapabilityData getClsDllCapabilityData(ImageFileInfo fileInfo)
		{
			string camModel = "";
			ulong camFW = 0;
			uint resultGet = 0;
			string camFWVersion = "";

			// For DNG_X3F the model and firmware come from the first x3fDataList entry, so that
			// list needs at least one entry. The image limit status below is still read from the
			// outer file.
			if (fileInfo.FileType == EmFileType.FileTypeDNG_X3F)
			{
				checkX3FFileVersion(fileInfo.x3fDataList[0], ref camModel, ref camFW, ref resultGet);
				camFWVersion = getCamFWVersion(fileInfo.x3fDataList[0]);
			}
			else
			{
				// fileInfo is not null-checked here, so a null file throws before any lookup.
				checkX3FFileVersion(fileInfo, ref camModel, ref camFW, ref resultGet);//----- if camera file is too new, module result is 4 -----
				camFWVersion = getCamFWVersion(fileInfo);
			}

			//----- その他カメラのDLL の向き先を検索する -----
			return SelectDllCapabilityData.selectDllCapabilityData(clsDllCapabilityDataList, resultGet, camModel, camFW, camFWVersion, fileInfo.getImageLimitStatus());
		}

		public void releaseCallback()
		{
			// Slots 0 and 1 are the ESTABLISH_ERROR_MSG and ESTABLISH_RETRY_MSG orders; the
			// callbacks of the other six slots are left in place.
			m_stRpOrder[0].m_OrderParam.imageEditEndCallBack = null;
			m_stRpOrder[0].m_OrderParam.progressBarCallBack = null;
			m_stRpOrder[1].m_OrderParam.imageEditEndCallBack = null;
			m_stRpOrder[1].m_OrderParam.progressBarCallBack = null;
		}

		#endregion
	}
}
