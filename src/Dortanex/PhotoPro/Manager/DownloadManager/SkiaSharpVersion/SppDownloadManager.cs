/*
 * Checks an update server for newer app, hp and lens-data revisions, and downloads and installs
 * lens-data updates into the user's Application Support folder. Two small readers parse the text
 * formats involved: one reads KEY=value lines for a revision number and zip path, the other pairs
 * a "(key)" line with a value line into a dictionary. DownloadManager keeps paths, the zip URL and
 * the zip file name in fields, so a revision check must run before either zip step, because the
 * zip step builds its paths from those fields. Lens updates run either synchronously, through the
 * check followed by the Auto method, or asynchronously, through two start methods whose completion
 * handlers report a result code through the stored notify delegate.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Foundation;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;

namespace Dortanex.PhotoPro.Manager.DownloadManager
{
	/// <summary>
	/// WebClient whose requests carry a configurable timeout; the synchronous checks use it so a
	/// stalled server ends in a WebException with Timeout status instead of the request's default
	/// timeout.
	/// </summary>
	public class SppWebClient : WebClient
	{

		//オーバーライド
		protected override WebRequest GetWebRequest(Uri address)
		{
			// Every request the client creates passes through here, so the Timeout value applies
			// to each download made with the client.
			WebRequest wr = base.GetWebRequest(address);
			wr.Timeout = timeout;
			return wr;
		}

		// Timeout値（ミリ秒）
		public int Timeout
		{
			get { return this.timeout; }
			set { this.timeout = value; }
		}
		/// <summary>
		/// Milliseconds; 5000 gives each request five seconds.
		/// </summary>
		private int timeout = 5000;

	}



	/// <summary>
	/// The directory path, zip URL and zip file name set by one call are read by later calls, so
	/// the check and download steps must run on the same instance.
	/// </summary>
	public class DownloadManager  
	{
		/// <summary>
		/// Every server URL is this base plus a path, either one of the constants below or the PATH
		/// value read from the revision file.
		/// </summary>
		const string DOWNLOAD_SERVER_URL	= "https://updates.example";
		const string UPDINFO_L_TXT_FILE_URL	= "/UpdInfo_L.txt";
		const string UPDINFO_A_TXT_FILE_URL = "/spp_updata/Update_APP.txt";
		const string LIBRALY_DIRECTORY		= "/Library";
		const string APP_SUPPORT_DIRECTORY	= "/Application Support";
		const string UPDINFO_A_TXT_FILE		= "/Update_APP.txt";
		const string UPDINFO_L_TXT_FILE		= "/UpdInfo_L.txt";
		/// <summary>
		/// The Chromatic destination is m_userDirectoryPath + LENSUPDINFO_DIRECTORY +
		/// LENSDB_DIRECTORY + CHROMATIC_DIRECTORY, i.e. .../.LensData/LensDatabase/Chromatic.
		/// </summary>
		const string LENSUPDINFO_DIRECTORY  = "/.LensData";
		const string LENSDB_DIRECTORY       = "/LensDatabase";
		const string CHROMATIC_DIRECTORY    = "/Chromatic";
		/// <summary>
		/// Followed by a file constant that also starts with a slash, so temp paths read &lt;user
		/// dir&gt;/Temp//UpdInfo_L.txt, which the file system treats as a single separator.
		/// </summary>
		const string TMP_DIRECTORY          = "/Temp/";
		/// <summary>
		/// Run as a child process with the zip path, -d and the temp directory; only its exit code
		/// is checked.
		/// </summary>
		const string APP_EXTRACTOR          = "/usr/bin/unzip";
		const string APP_DIRECTORY          = "/Applications/";

		// 更新の有無
		public enum UPDATE_APP
		{
			/// <summary>
			/// NOWAPP is the starting value and means nothing newer was found; ERROR is also
			/// returned when a local version is ahead of the server's.
			/// </summary>
			NEWAPP = 0,
			WHATSNEW,
			NOWAPP,
			TIMEOUT,
			HPUPDATE,
			LENSUPDATE,
			ERROR
		}


		// ダウンロード終了origin注意！
		public const int    DOWNLOAD_REV_SAME                   = -2; // ダウンロード済
		/// <summary>
		/// Zero and negative codes are non-error outcomes passed to the notify delegate or
		/// returned; the positive codes are failures.
		/// </summary>
		public const int    DOWNLOAD_CANCEL   					= -1; // ダウンロードキャンセル
		public const int    DOWNLOAD_SUCCESS   					=  0; // ダウンロード成功
		public const int    ERR_INTERNET_CONNECT_FAILED		    = 101; // インターネット接続失敗
        public const int    ERR_SERVER_TIMEOUT                  = 102; // サーバタイムアウト
        public const int    ERR_UPDINFO_L_TXT_NOT_FOUND			= 111; // UpdInfo_L.txtファイル無し
		public const int    ERR_UPDINFO_L_TXT_PATH_DEAD_LINK	= 121; // UpdInfo_L.txtファイル内pathのリンク切れ
		public const int    ERR_UPDINFO_L_TXT_CORRUPT			= 201; // UpdInfo_L.txtファイル破損
		public const int    ERR_DOWNLOAD_FAILED					= 211; // ダウンロード失敗
		public const int    ERR_ZIP_FILE_DECOMPRESS			    = 221; // zipファイル解凍失敗
		public const int    ERR_UPDATE_FILE_OVERWRITE_FAILED	= 301; // 更新ファイル上書き失敗
		public const int    ERR_ETC							    = 901; // その他


		/// <summary>
		/// Set only by the UpdInfo_L completion handler, to the server revision when it is newer
		/// than the local one; nothing in this class reads it back.
		/// </summary>
		private int			 LensDataViersion;

        // コンストラクタ
        public	DownloadManager()
		{
			// 変数初期化
			m_cancel				= false;
			// Paths stay null until a check or start method builds them from the user profile, so
			// the zip methods depend on one of those running first.
			m_userDirectoryPath		= null;
			m_updInfoLTxtTempPath	= null;
			m_lpdUpdZipDownloadUrl	= null;
			m_lpdUpdZipFileName		= null;
			m_lpdUpdZipFileTempPath	= null;
			m_downloadClient		= null;
			m_notifyDownloadEnd 	= null;
		}

		// UpdInfo_L.txtダウンロード開始
		public int	startFileDownloadUpdInfoLTxt(	Func<int, bool>	notifyDownloadEnd	)
		{
			// 保存ディレクトリ/ファイルパス取得
			m_userDirectoryPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + LIBRALY_DIRECTORY + APP_SUPPORT_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName);
            // The downloaded copy lands in the Temp folder, apart from the installed copy kept
            // directly in the user directory.
            m_updInfoLTxtTempPath = m_userDirectoryPath + TMP_DIRECTORY + UPDINFO_L_TXT_FILE;

			// Stored for the completion handler, which runs later and reports its result code
			// through this delegate; the bool the delegate returns is ignored.
			m_notifyDownloadEnd = notifyDownloadEnd;
			m_cancel = false;

            try
			{
				// ダウンロード開始
				Uri uri = new Uri(DOWNLOAD_SERVER_URL + UPDINFO_L_TXT_FILE_URL);
				// The client is created once and reused; on first creation only the UpdInfo_L
				// handler is attached.
				if (m_downloadClient == null)
				{
					m_downloadClient = new System.Net.WebClient();
					m_downloadClient.DownloadFileCompleted += new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);
				}
				else
				{
					// Removing both handlers and then adding one leaves a single UpdInfo_L
					// handler, so a client last used for the zip does not run the zip handler on
					// this text file. Removing with a new delegate works because delegates with
					// the same target and method compare equal.
					m_downloadClient.DownloadFileCompleted	-= new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);
					m_downloadClient.DownloadFileCompleted	-= new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);
					m_downloadClient.DownloadFileCompleted	+= new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);
				}
				// Returns at once; the outcome arrives through fileDownloadCallbackUpdInfoLTxt, so
				// DOWNLOAD_SUCCESS below means only that the download started.
				m_downloadClient.DownloadFileAsync(uri, m_updInfoLTxtTempPath);
			}
			catch (WebException) 
			{
				return ERR_DOWNLOAD_FAILED;
			}
			catch (Exception) 
			{
				return ERR_ETC;
			}

			return DOWNLOAD_SUCCESS;
		}


		// ローカルのUpdInfo_L.txtを読み込んでレビジョンを取得する
		public string localUpdInfoLTxtRev()
		{
			//保存ディレクトリ/ファイルパス取得
			m_userDirectoryPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + LIBRALY_DIRECTORY + APP_SUPPORT_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName);
			// Also sets the shared path fields, so calling this first is enough for later steps to
			// find the user directory.
			m_updInfoLTxtTempPath = m_userDirectoryPath + TMP_DIRECTORY + UPDINFO_L_TXT_FILE;


            // ローカルのUpdInfo_L.txtを読む
            UpdInoLTxtFileInput updInfoLTxt = new UpdInoLTxtFileInput();
			// Reads the installed copy in the user directory, not the temp download.
			updInfoLTxt.initialize( m_userDirectoryPath + UPDINFO_L_TXT_FILE );

			if (!updInfoLTxt.readValue())
			{
				// null when the installed file is missing or cannot be parsed.
				return null;
			}
			return updInfoLTxt.Rev.ToString();
		}

		// UpdInfo_L.txtダウンロード開始
		public  UPDATE_APP	startFileDownloadUpdInfoLTxtForCheck( ref string localVer , ref string dlVer)
		{
			// Stays NOWAPP when both revisions are equal.
			UPDATE_APP	ret	= UPDATE_APP.NOWAPP;//更新ｱｯﾌﾟ一切無し
														// 保存ディレクトリ/ファイルパス取得
			m_userDirectoryPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + LIBRALY_DIRECTORY + APP_SUPPORT_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName);
            m_updInfoLTxtTempPath = m_userDirectoryPath + TMP_DIRECTORY + UPDINFO_L_TXT_FILE;

			try
			{

				// ローカルのUpdInfo_L.txtを読む
				UpdInoLTxtFileInput updInfoLTxt = new UpdInoLTxtFileInput();
				// The local copy is read before any network access; if it is missing, the method
				// returns ERROR without contacting the server.
				updInfoLTxt.initialize( m_userDirectoryPath + UPDINFO_L_TXT_FILE );

				if (!updInfoLTxt.readValue())
				{
					// localVer and dlVer are left unchanged on this path.
					ret	= UPDATE_APP.ERROR;
					return ret;//更新ｱｯﾌﾟ一切無し
				}

				//ユーザーlensData取得
				localVer	=	updInfoLTxt.Rev.ToString();

				// The download below is synchronous through SppWebClient with Proxy set to null,
				// so no proxy is used and a stalled server fails after five seconds with
				// WebExceptionStatus.Timeout, mapped below to TIMEOUT. The temp copy is
				// overwritten on each check.
				Uri uri = new Uri(DOWNLOAD_SERVER_URL + UPDINFO_L_TXT_FILE_URL);

				// サーバー上のUpdInfo_L.txtを取得
				//m_downloadClient.Proxyはｼｽﾃﾑ側の設定によるのでｸｿｺｰﾄﾞ
				new SppWebClient { Proxy = null }.DownloadFile (uri, m_updInfoLTxtTempPath);//2019.9.4


				// サーバー上のUpdInfo_L.txtを読む
				UpdInoLTxtFileInput downloadUpdInfoLTxt = new UpdInoLTxtFileInput();
				// The freshly downloaded temp file is parsed with the same reader as the local
				// copy.
				downloadUpdInfoLTxt.initialize( m_updInfoLTxtTempPath );

				if (!downloadUpdInfoLTxt.readValue())
				{
					ret	= UPDATE_APP.ERROR;
					return ret;//更新ｱｯﾌﾟ一切無し
				}


				//サーバーlensData取得
				dlVer	=	downloadUpdInfoLTxt.Rev.ToString();

				// レビジョン番号比較
				if (downloadUpdInfoLTxt.Rev > updInfoLTxt.Rev)
				{
					// The zip URL and file name are kept for startFileDownloadLpdUpdZipAuto; e.g.
					// local Rev 12 and server Rev 13 give LENSUPDATE.
					ret	= UPDATE_APP.LENSUPDATE;//更新ｱｯﾌﾟ有り
					m_lpdUpdZipDownloadUrl = downloadUpdInfoLTxt.Path;
					m_lpdUpdZipFileName    = downloadUpdInfoLTxt.FileName;
				}
				else if(updInfoLTxt.Rev > downloadUpdInfoLTxt.Rev)
				{

					// A local revision ahead of the server's, e.g. 14 against 13, is reported as
					// ERROR rather than NOWAPP.
					ret	= UPDATE_APP.ERROR;//更新ｱｯﾌﾟ一切無し
				}
				//download済み

			}
			catch (WebException ex) 
			{
				// Only a timeout status maps to TIMEOUT; every other web failure becomes ERROR.
				if (ex.Status == WebExceptionStatus.Timeout) 
				{
					return UPDATE_APP.TIMEOUT;
				}
				return UPDATE_APP.ERROR;//更新ｱｯﾌﾟ一切無し
			}
			catch (Exception) 
			{
				return UPDATE_APP.ERROR;//更新ｱｯﾌﾟ一切無し
			}
			return ret;//
		}

		// Update_APP.txtダウンロード開始
		public  UPDATE_APP	startFileDownloadUpdInfoATxt(ref string HpVersion , ref string dlVer)
		{
			UPDATE_APP	ret	= UPDATE_APP.NOWAPP;//更新ｱｯﾌﾟ一切無し

			// Keys for the user's language: [0] the URL key, [1] the detail key, [2] a fixed
			// string.
			string[] updateInfoLang	=	getUpdateInfoLang();
			// Written before the download, so UpdateString is set even when the server cannot be
			// reached.
			PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateString", updateInfoLang[2] , true);

			// 保存ディレクトリ/ファイルパス取得
			m_userDirectoryPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + LIBRALY_DIRECTORY + APP_SUPPORT_DIRECTORY, DortanexPhotoProUtility.ExeProcessname.sExeProcessName);
            // Same user-directory layout as the lens check, with Update_APP.txt in its Temp
            // folder.
            m_updInfoATxtTempPath = m_userDirectoryPath + TMP_DIRECTORY + UPDINFO_A_TXT_FILE;

			try
			{
				// サーバー上のUpdate_APP.txtを取得
				Uri uri = new Uri(DOWNLOAD_SERVER_URL + UPDINFO_A_TXT_FILE_URL);
				//m_downloadClient.Proxyはｼｽﾃﾑ側の設定によるのでｸｿｺｰﾄﾞ
				new SppWebClient { Proxy = null }.DownloadFile (uri, m_updInfoATxtTempPath);//2019.9.4

				//デバイス判別名取得
				string deviceName		=	"Mac";
				// Keys read from Update_APP.txt: "Mac" holds the app version as an integer string,
				// this one the hp version.
				string hpVersionName	=	"Detail-Info-Ver";

				// サーバー上のUpdate_APP.txtを読む
				UpdInoATxtFileInput downloadUpdInfoATxt = new UpdInoATxtFileInput();
				// Parsed into infoDic from pairs of "(key)" and value lines.
				downloadUpdInfoATxt.initialize( m_updInfoATxtTempPath );

				if (!downloadUpdInfoATxt.readValue())
				{
					ret	= UPDATE_APP.ERROR;
					PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateString", updateInfoLang[2] , true);
					return ret;//更新ｱｯﾌﾟ一切無し
				}

				//Info.plistからカレントﾊﾞｰｼﾞｮﾝ取得
				string spproVersion		=	null;
				try
				{
					// Reads CFBundleShortVersionString from the bundle's Info.plist and splits it
					// on dots; e.g. "2.10.1" gives the parts 2, 10 and 1.
					string[] spproVersionparts		=	NSString.FromHandle(NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString").Handle).Split('.');
					if(Enumerable.Count<string>(spproVersionparts)>2)
					{
						int	x1		=	int.Parse( spproVersionparts[0] );
						int	y1		=	int.Parse( spproVersionparts[1] );
						int	x2		=	int.Parse( spproVersionparts[2] );
						int	y2		=	0;
						// Each part is padded to two digits and a zero fourth pair is added, so
						// 2.10.1 becomes "02100100".
						spproVersion	=	string.Format( "{0:D2}{1:D2}{2:D2}{3:D2}",x1,y1,x2,y2 );
					}

				}
				catch
				{
				}
				// If the bundle version had fewer than three parts or a non-numeric part,
				// spproVersion is still null here, this parse throws, and the outer catch returns
				// ERROR.
				int	nAppVer		=	int.Parse( spproVersion );
				// "02100100" parses to 2100100, so versions compare as plain integers; a missing
				// "Mac" key throws KeyNotFoundException, which also ends in ERROR.
				int	nAppVerOfHp	=	int.Parse( downloadUpdInfoATxt.infoDic[deviceName] );
				dlVer	=	downloadUpdInfoATxt.infoDic[deviceName];//ﾊﾞｰｼﾞｮﾝ情報格納
				// Server newer than the running app gives NEWAPP, and the hp check below is
				// skipped because ret is no longer NOWAPP.
				if(nAppVerOfHp>nAppVer){
					ret	= UPDATE_APP.NEWAPP;//アプリ更新有り
				}
				else if(nAppVerOfHp==nAppVer){		//今のアプリバンの時にWhatsNewWindowだすのを制御
                    //ﾕｰｻﾞｰｱﾌﾟﾘﾊﾞｰｼﾞｮﾝ取得
                    string userAppVer = PreferenceManager.PreferenceManager.getSPhotoproXMLFileStringValue("Preference/AppVersion");//ﾕｰｻﾞｰがｱｯﾌﾟﾘｲﾝｽﾄｰﾙしたﾊﾞｰｼﾞｮﾝ			
					// Preference/AppVersion holds a version stored on an earlier run; null means
					// none was stored.
					if ( userAppVer != null )
					{
						int  nUserAppVer = Int32.Parse( userAppVer );

						// HPバージョンがローカルバージョンより大きい場合はローカルを更新しWhatsNewを見せる
						if (nAppVerOfHp > nUserAppVer)
						{
							// The server is ahead of the stored version, so the running version is
							// stored and WhatsNew is reset to 0, which the check below turns into
							// WHATSNEW.
							PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/AppVersion", spproVersion , true);
							PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/WhatsNew", "0" , true);
						}
						else if (nUserAppVer > nAppVerOfHp)
						{
							// ローカルバージョンがHPバージョンより大きい場合は更新無し	
							ret	= UPDATE_APP.ERROR;
							// This path returns before HpVersion and UpdateURL are written, so
							// they keep their earlier values.
							PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateString", updateInfoLang[2] , true);
							PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateDetail", downloadUpdInfoATxt.infoDic[updateInfoLang[1]] , true);
							return ret;//更新ｱｯﾌﾟ一切無し
						}
					}else{
						//初回起動時にWhatsnewWindow取得処理
						PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/AppVersion", spproVersion, true );
						// With no stored version, the running one is stored and WhatsNew reset, so
						// the first run reports WHATSNEW.
						PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/WhatsNew", "0" , true);
					}
					// This class only ever writes 0 here, so WHATSNEW is returned on each check
					// until the stored value is no longer 0.
					if (PreferenceManager.PreferenceManager.getSPhotoproXMLFileIntValue("Preference/WhatsNew") == 0)
					{
						ret	= UPDATE_APP.WHATSNEW;
					}
				}
				else
				{
					// The running app is newer than the server's Mac version.
					ret	= UPDATE_APP.ERROR;
					PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateString", updateInfoLang[2] , true);
					PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateDetail", downloadUpdInfoATxt.infoDic[updateInfoLang[1]] , true);
					return ret;//更新ｱｯﾌﾟ一切無し
				}
				// Reached with NOWAPP only when the app versions matched and WhatsNew is not 0;
				// the stored hp version is then compared with the server's.
				if(ret==UPDATE_APP.NOWAPP){//上記ｱｯﾌﾟ更新無い場合
					//ユーザーローカルのhp版を取得する
					string userHpVer	= PreferenceManager.PreferenceManager.getSPhotoproXMLFileStringValue("Preference/hpVersion");
					// With no stored hp version, ret stays NOWAPP.
					if ( userHpVer != null )
					{
						int	nHpVer		=	int.Parse( userHpVer );
						// A server hp version above the stored one gives HPUPDATE, below gives
						// ERROR, and equal keeps NOWAPP.
						int	nHpVerOfHp	=	int.Parse( downloadUpdInfoATxt.infoDic[hpVersionName] );
						if(nHpVerOfHp>nHpVer){
							ret	= UPDATE_APP.HPUPDATE;//HP更新有り
						}
						else if(nHpVer>nHpVerOfHp){//更新無し
							ret	= UPDATE_APP.ERROR;
						}
					}
				}

				// Set for every result that reaches this point, including the ERROR from the hp
				// comparison.
				HpVersion	=	downloadUpdInfoATxt.infoDic[hpVersionName];

				//言語別情報格納
				PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateURL", downloadUpdInfoATxt.infoDic[updateInfoLang[0]] , true);
				// e.g. with Japanese preferred, the values under "Update-JP" and "Detail-Info-JP"
				// are stored; a language key missing from the file throws and gives ERROR.
				PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateDetail", downloadUpdInfoATxt.infoDic[updateInfoLang[1]] , true);
				PreferenceManager.PreferenceManager.setSPhotoproXMLFileValue("Preference/UpdateString", updateInfoLang[2] , true);

			}
			catch (WebException ex) 
			{
				if (ex.Status == WebExceptionStatus.Timeout) 
				{
					return UPDATE_APP.TIMEOUT;
				}
				return UPDATE_APP.ERROR;//更新ｱｯﾌﾟ一切無し
			}
			catch (Exception) 
			{
				return UPDATE_APP.ERROR;//更新ｱｯﾌﾟ一切無し
			}
			return ret;
		}



		/// <summary>
		///  string[3] = 0:START_URL 1:DETAIL 2:STR
		/// </summary>
		/// <returns>The update info lang.</returns>
		static string[] getUpdateInfoLang()
		{
			// Indexes 0 and 1 are key prefixes that get a language suffix; index 2 is returned
			// unchanged.
			string[] updateInfoLang	=	new string[3]{"Update-", "Detail-Info-" ,"Update_String.txt" };

			// First of the user's preferred languages, e.g. "ja-JP" or "zh-Hans-CN"; matching is
			// by prefix.
			var preferedLanguage = NSLocale.PreferredLanguages[0];

			if (preferedLanguage.StartsWith("ja"))
			{
				updateInfoLang[0]	+=	"JP";
				updateInfoLang[1]	+=	"JP";
			}else if (preferedLanguage.StartsWith("en"))
			{
				updateInfoLang[0]	+=	"EN";
				updateInfoLang[1]	+=	"EN";
			}else if (preferedLanguage.StartsWith("fr"))
			{
				updateInfoLang[0]	+=	"FR";
				updateInfoLang[1]	+=	"FR";
			}else if (preferedLanguage.StartsWith("de"))
			{
				updateInfoLang[0]	+=	"DE";
				updateInfoLang[1]	+=	"DE";
			}else if (preferedLanguage.StartsWith("it"))
			{
				updateInfoLang[0]	+=	"IT";
				updateInfoLang[1]	+=	"IT";
			}else if (preferedLanguage.StartsWith("ko"))
			{
				updateInfoLang[0]	+=	"KO";
				updateInfoLang[1]	+=	"KO";
			}else if (preferedLanguage.StartsWith("ru"))
			{
				updateInfoLang[0]	+=	"RU";
				updateInfoLang[1]	+=	"RU";
			}else if (preferedLanguage.StartsWith("es"))
			{
				updateInfoLang[0]	+=	"ES";
				updateInfoLang[1]	+=	"ES";

			}else if (preferedLanguage.StartsWith("zh"))
			{
				// "zh-Hans-CN" ends with CN and selects CH-S; any other Chinese tag, such as
				// "zh-Hant-TW", selects CH-T.
				if (preferedLanguage.EndsWith("CN"))
				{
					updateInfoLang[0]	+=	"CH-S";//中国
					updateInfoLang[1]	+=	"CH-S";//中国

				}
				else //TW（"zh-Hant"），HK（"zh-HK"）
				{
					updateInfoLang[0]	+=	"CH-T";//中国
					updateInfoLang[1]	+=	"CH-T";//中国
				}
			}else{
				// Any language not listed falls back to the JP keys.
				updateInfoLang[0]		+=	"JP";
				updateInfoLang[1]		+=	"JP";
			}
			return updateInfoLang;		
		}

		// UpdInfo_L.txtダウンロードコールバック
		public void fileDownloadCallbackUpdInfoLTxt(object sender, AsyncCompletedEventArgs e)
		{
			// Transfer errors arrive as e.Error; the handler is detached only on error, corrupt
			// and same-revision results, and the start methods reattach it anyway.
			if (e.Error != null)
			{
				// ダウンロード失敗
				m_notifyDownloadEnd(ERR_DOWNLOAD_FAILED);
				m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);
				return;
			}

			if (e.Cancelled)
			{
				// キャンセル
				m_notifyDownloadEnd(DOWNLOAD_CANCEL);
				return;
			}

			// Covers a cancel request that came too late to stop the transfer: the completed file
			// is deleted and the caller still gets DOWNLOAD_CANCEL.
			if (m_cancel)
			{
				// ダウンロードされたファイルを削除
				File.Delete(m_updInfoLTxtTempPath);
				m_notifyDownloadEnd(DOWNLOAD_CANCEL);
				return;
			}

			// ダウンロードされたUpdInfo_L.txtを読む
			UpdInoLTxtFileInput input = new UpdInoLTxtFileInput();
			// Parses the temp copy; an unreadable file or a non-integer REV gives
			// ERR_UPDINFO_L_TXT_CORRUPT.
			input.initialize( m_updInfoLTxtTempPath );
			if (!input.readValue())
			{
				m_notifyDownloadEnd(ERR_UPDINFO_L_TXT_CORRUPT);
				m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);
				return;
			}
			// Stored before the revision comparison, so the zip step has its URL even when no
			// local copy exists.
			m_lpdUpdZipDownloadUrl = input.Path;
			m_lpdUpdZipFileName = input.FileName;

			// ローカルのUpdInfo_L.txtを読む
			UpdInoLTxtFileInput updInfoLTxt = new UpdInoLTxtFileInput();
			// A missing or unreadable installed copy counts as needing the update and reports
			// DOWNLOAD_SUCCESS.
			updInfoLTxt.initialize( m_userDirectoryPath + UPDINFO_L_TXT_FILE );
			if (!updInfoLTxt.readValue())
			{
				m_notifyDownloadEnd(DOWNLOAD_SUCCESS);
				return;
			}

			// レビジョン番号比較
			if (input.Rev > updInfoLTxt.Rev)
			{
				// e.g. server 13 over local 12 keeps 13 and reports SUCCESS, with the zip URL
				// stored above ready for startFileDownloadLpdUpdZip.
				LensDataViersion	= input.Rev;	//LensDataﾊﾞｰｼﾞｮﾝ更新

				m_notifyDownloadEnd(DOWNLOAD_SUCCESS);
				return;
			}
			//download済み
			m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);
			// Equal and lower server revisions both end here as DOWNLOAD_REV_SAME.
			m_notifyDownloadEnd(DOWNLOAD_REV_SAME);
		}


		// lpd_Upd.zipダウンロード開始
		public int	startFileDownloadLpdUpdZip(	Func<int, bool> notifyDownloadEnd	)
		{
			// Built from fields set by an earlier check or UpdInfo_L download.
			m_lpdUpdZipFileTempPath = m_userDirectoryPath + TMP_DIRECTORY + m_lpdUpdZipFileName;


			m_notifyDownloadEnd	= notifyDownloadEnd;
			m_cancel = false;

			try
			{
				// ダウンロード開始
				Uri uri = new Uri(DOWNLOAD_SERVER_URL + m_lpdUpdZipDownloadUrl);
				// As with the UpdInfo_L start, a single zip handler is left attached and the call
				// returns once the download starts.
				if (m_downloadClient == null)
				{
					m_downloadClient = new System.Net.WebClient();
					m_downloadClient.DownloadFileCompleted	+= new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);
				}
				else
				{
					m_downloadClient.DownloadFileCompleted	-= new AsyncCompletedEventHandler(fileDownloadCallbackUpdInfoLTxt);
					m_downloadClient.DownloadFileCompleted	-= new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);
					m_downloadClient.DownloadFileCompleted	+= new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);
				}
				m_downloadClient.DownloadFileAsync(uri, m_lpdUpdZipFileTempPath);
			}
			catch (WebException) 
			{
				return ERR_DOWNLOAD_FAILED;
			}
			catch
			{
				return ERR_ETC;
			}

			return DOWNLOAD_SUCCESS;
		}


		// lpd_Upd.zip取得・解凍
		public int	startFileDownloadLpdUpdZipAuto()
		{
			// Becomes DOWNLOAD_SUCCESS only after every lens file and UpdInfo_L.txt are copied.
			int	downloadEnd = ERR_ETC;

			//保存ファイル一時パス
			m_lpdUpdZipFileTempPath = m_userDirectoryPath + TMP_DIRECTORY + m_lpdUpdZipFileName;

			try
			{
				//lpd_Upd.zip 取得
				Uri uri = new Uri (DOWNLOAD_SERVER_URL + m_lpdUpdZipDownloadUrl);

				// This blocking path does not use the completion event; the detach calls in its
				// failure branches only affect the async path's handler.
				if (m_downloadClient == null) {
					m_downloadClient = new System.Net.WebClient ();
				} 
				//m_downloadClient.Proxyはｼｽﾃﾑ側の設定によるのでｸｿｺｰﾄﾞ
				m_downloadClient.Proxy = null;
				// Blocks until the zip is saved; network failures reach the outer catch as
				// ERR_DOWNLOAD_FAILED. Proxy null stays set on the shared client for later async
				// downloads too.
				m_downloadClient.DownloadFile (uri, m_lpdUpdZipFileTempPath);

				//ﾚﾝｽﾞﾃﾞｰﾀﾙｰﾄ取得(解凍先を.LensDataにする際は使用しない
				string remove_AppLensDataPath = m_userDirectoryPath + TMP_DIRECTORY + Path.GetFileNameWithoutExtension(m_lpdUpdZipFileName);

				//解凍
				string exeDirPath	=	APP_EXTRACTOR;
				// Files are later taken from a folder named like the zip without its extension,
				// e.g. lpd_Upd.zip gives Temp/lpd_Upd; if the archive has no such folder, GetFiles
				// throws and the result is ERR_UPDATE_FILE_OVERWRITE_FAILED.
				var	startInfo		=	new ProcessStartInfo( exeDirPath );
				startInfo.ArgumentList.Add( m_lpdUpdZipFileTempPath );
				startInfo.ArgumentList.Add( "-d" );
				startInfo.ArgumentList.Add( m_userDirectoryPath + TMP_DIRECTORY );

				try
				{
					var process = Process.Start( startInfo );
					if ( process != null ) { process.WaitForExit(); }

					// A nonzero exit code deletes the zip and returns ERR_ZIP_FILE_DECOMPRESS; a
					// failure to start unzip takes the catch below with the same code.
					if (process.ExitCode == 0)
					{

						try{
							//上書き//2019.6.26更改
							string[]	ChromaticFileList	=	Directory.GetFiles( remove_AppLensDataPath );
							// Only files directly in the extracted folder are copied, overwriting
							// same-named files in Chromatic; subfolders are ignored.
							for(int i=0;i<ChromaticFileList.Length;i++)
							{
								string	sourcePath		=	ChromaticFileList[i];
								string	sourceFileName		=	Path.GetFileName( sourcePath );
								string	destPath	=	Path.Combine ( m_userDirectoryPath+LENSUPDINFO_DIRECTORY+LENSDB_DIRECTORY+CHROMATIC_DIRECTORY, sourceFileName );
								File.Copy( sourcePath, destPath, true );
							}
							// UpdInfo_L.txt is copied last, so the installed revision advances
							// only after every lens file was copied; if a copy fails, the old
							// revision stays and the next check reports the update again.
							File.Copy( m_updInfoLTxtTempPath, m_userDirectoryPath + UPDINFO_L_TXT_FILE, true );
							downloadEnd = DOWNLOAD_SUCCESS;//解凍成功
						}catch(Exception)
						{
							// On a copy failure the extracted folder, the zip and the downloaded
							// UpdInfo_L.txt are all removed.
							if (Directory.Exists (remove_AppLensDataPath)) {
								Directory.Delete (remove_AppLensDataPath, true);
							}
							m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler (fileDownloadCallbackLpdUpdZip);
							File.Delete (m_lpdUpdZipFileTempPath);
							File.Delete (m_updInfoLTxtTempPath);
							return ERR_UPDATE_FILE_OVERWRITE_FAILED;
						}
					}
					else
					{
						m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);
						File.Delete(m_lpdUpdZipFileTempPath);
						return ERR_ZIP_FILE_DECOMPRESS;
					}
				}
				catch(Exception)
				{
					m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);
					File.Delete(m_lpdUpdZipFileTempPath);
					return ERR_ZIP_FILE_DECOMPRESS;
				}

				// On success the extracted folder and both temp downloads are deleted, leaving
				// only the installed copies.
				if (Directory.Exists (remove_AppLensDataPath)) {
					Directory.Delete (remove_AppLensDataPath, true);
				}
				File.Delete(m_lpdUpdZipFileTempPath);
				File.Delete(m_updInfoLTxtTempPath);
			}
			catch (WebException) 
			{
				downloadEnd = ERR_DOWNLOAD_FAILED;
			}
			catch
			{
				downloadEnd = ERR_ETC;
			}

			return downloadEnd;
		}


		// lpd_Upd.zipダウンロードコールバック
		public void fileDownloadCallbackLpdUpdZip(object sender, AsyncCompletedEventArgs e)
		{
			// Same install steps as startFileDownloadLpdUpdZipAuto, but results go to
			// m_notifyDownloadEnd instead of a return value.
			int	downloadEnd = ERR_ETC;

			if (e.Error != null)
			{
				// ダウンロード失敗
				m_notifyDownloadEnd(ERR_DOWNLOAD_FAILED);
				return;
			}

			if (e.Cancelled)
			{
				// キャンセル
				m_notifyDownloadEnd(DOWNLOAD_CANCEL);
				return;
			}

			// Both temp files are deleted here, while the UpdInfo_L handler deletes only its own.
			if (m_cancel)
			{
				// ダウンロードされたファイルを削除
				File.Delete(m_lpdUpdZipFileTempPath);
				File.Delete(m_updInfoLTxtTempPath);
				m_notifyDownloadEnd(DOWNLOAD_CANCEL);
				return;
			}

			//ﾚﾝｽﾞﾃﾞｰﾀﾙｰﾄ取得
			string remove_AppLensDataPath = m_userDirectoryPath + TMP_DIRECTORY + Path.GetFileNameWithoutExtension(m_lpdUpdZipFileName);

			//解凍
			string exeDirPath	=	APP_EXTRACTOR;
			// Extraction and copying run inside this handler, which blocks until unzip exits.
			var	startInfo		=	new ProcessStartInfo( exeDirPath );
			startInfo.ArgumentList.Add( m_lpdUpdZipFileTempPath );
			startInfo.ArgumentList.Add( "-d" );
			startInfo.ArgumentList.Add( m_userDirectoryPath + TMP_DIRECTORY );

			try
			{
				var process = Process.Start( startInfo );
				if ( process != null ) { process.WaitForExit(); }

				//解凍成功
				if (process.ExitCode == 0)
				{
					try{
						//上書き//2019.6.26更改
						string[]	ChromaticFileList	=	Directory.GetFiles( remove_AppLensDataPath );
						for(int i=0;i<ChromaticFileList.Length;i++)
						{
							string	sourcePath	    =	ChromaticFileList[i];
							string	sourceFileName	=	Path.GetFileName( sourcePath );
							string	destPath	 	=	Path.Combine ( m_userDirectoryPath+LENSUPDINFO_DIRECTORY+LENSDB_DIRECTORY+CHROMATIC_DIRECTORY, sourceFileName );
							File.Copy( sourcePath, destPath, true );
						}
						// Copied last, as in the Auto path, so a partial install leaves the old
						// revision in place.
						File.Copy( m_updInfoLTxtTempPath, m_userDirectoryPath + UPDINFO_L_TXT_FILE, true );
						// 終了
						downloadEnd = DOWNLOAD_SUCCESS;
					}catch(Exception)
					{
						if (Directory.Exists (remove_AppLensDataPath)) {
							Directory.Delete (remove_AppLensDataPath, true);
						}
						m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler (fileDownloadCallbackLpdUpdZip);
						File.Delete (m_lpdUpdZipFileTempPath);
						File.Delete (m_updInfoLTxtTempPath);
						m_notifyDownloadEnd (ERR_UPDATE_FILE_OVERWRITE_FAILED);
						return;
					}
				}
				else
				{
					// Failure paths detach this handler; the success path leaves it attached.
					m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);
					File.Delete(m_lpdUpdZipFileTempPath);
					m_notifyDownloadEnd(ERR_ZIP_FILE_DECOMPRESS);
					return;
				}
			}
			catch(Exception)
			{
				m_downloadClient.DownloadFileCompleted -= new AsyncCompletedEventHandler(fileDownloadCallbackLpdUpdZip);
				File.Delete(m_lpdUpdZipFileTempPath);
				m_notifyDownloadEnd(ERR_ZIP_FILE_DECOMPRESS);
				return;
			}

			// ダウンロードされたファイル、フォルダを削除
			if (Directory.Exists (remove_AppLensDataPath)) {
				Directory.Delete (remove_AppLensDataPath, true);
			}
			File.Delete(m_lpdUpdZipFileTempPath);
			File.Delete(m_updInfoLTxtTempPath);
			// Every failure above returned early, so this reports DOWNLOAD_SUCCESS.
			m_notifyDownloadEnd(downloadEnd);
		}


		/// <summary>
		/// This parameterless overload cancels: it sets m_cancel for the handlers and asks the
		/// client to stop any running async download; with no client yet it only sets the flag.
		/// </summary>
		public void startFileDownloadUpdInfoLTxt()
		{
			m_cancel = true;
			if (m_downloadClient != null)
			{
				m_downloadClient.CancelAsync();
			}
		}

		/// <summary>
		/// Reset to false by each async start and read only by the two completion handlers.
		/// </summary>
		private	bool				m_cancel;

		/// <summary>
		/// &lt;home&gt;/Library/Application Support/&lt;process name&gt;; rebuilt by each check and
		/// by startFileDownloadUpdInfoLTxt.
		/// </summary>
		private	string				m_userDirectoryPath;		

		/// <summary>
		/// After a successful install this temp copy is copied over the installed UpdInfo_L.txt and
		/// then deleted.
		/// </summary>
		private	string				m_updInfoLTxtTempPath;
		private	string				m_updInfoATxtTempPath;

		/// <summary>
		/// Taken from the PATH value of the server's UpdInfo_L.txt and appended to the server base
		/// URL.
		/// </summary>
		private	string				m_lpdUpdZipDownloadUrl;
		private	string				m_lpdUpdZipFileName;
		private	string				m_lpdUpdZipFileTempPath;

		/// <summary>
		/// One client shared by both async downloads and the blocking zip download, with handlers
		/// swapped on it at each start.
		/// </summary>
		private WebClient			m_downloadClient;

		/// <summary>
		/// Target of the most recent async start, shared by both handlers.
		/// </summary>
		private	Func<int, bool>		m_notifyDownloadEnd;
	}

	//2019.9.6↓作成
	class UpdInoATxtFileInput
	{
		/// <summary>
		/// Reads "(key)" lines, each paired with one value line, into infoDic; initialize must be
		/// called before readValue.
		/// </summary>
		public UpdInoATxtFileInput()
		{
			m_path	= null;
		}
		private Dictionary<string, string> m_infoDic = new Dictionary<string, string>();
		public Dictionary<string, string> infoDic{
			get{return m_infoDic;}
			set{m_infoDic = value;}
		}

		// パスの初期化
		public bool initialize( string path )
		{
			// On a null or empty path m_path stays unset, and readValue then finds no file and
			// returns false.
			if ( string.IsNullOrEmpty( path ) )
			{
				return false;
			}
			m_path = path;
			return true;
		}

		// 格納情報のキー、値読込
		public bool readValue()
		{
			// infoDic is never cleared, so a second read on one instance hits a repeated key and
			// returns false.
			if (!File.Exists(m_path))
			{
				return false;
			}
			StreamReader streamReader = null;
			try
			{
				streamReader = new StreamReader( m_path );
				string		m_key;
				string		m_value;
				m_key=null;
				m_value=null;
				// Peek returns -1 at end of stream, ending the loop.
				while ( 0 <= streamReader.Peek() )
				{
					string	buff = streamReader.ReadLine();
					if ( buff.Length >0 )
					{
						// A ')' after the first character marks a key line; any other nonempty
						// line, including one starting with ')', is a value.
						int		idx = buff.IndexOf( ')' );
						if(0<idx){
							// Drops the first character and everything from ')' on, so "(Mac)"
							// gives "Mac".
							m_key = buff.Substring( 1, idx - 1 );
						}else{								
							m_value = buff;
						}
						// A pair is stored once both parts are set, in either order; e.g. "(Mac)"
						// then "02100100" gives infoDic["Mac"] = "02100100". A second key line
						// before a value replaces the first key.
						if(m_key!=null&&m_value!=null){
							// A duplicate key throws, which the catch turns into false; pairs
							// added before it stay in infoDic.
							m_infoDic.Add(m_key ,  m_value);
							m_key=null;
							m_value=null;
						}
					}
				}
			}
			catch
			{
				// Any read or parse failure returns false, and finally still closes the reader.
				return false;
			}
			finally{
				if(streamReader!=null){
					streamReader.Close();
				}
			}
			return true;
		}

		private 	string				m_path;		// 読み込みファイルフルパス
	}

    // UpdInfo_L.txt入力制御クラス
    class UpdInoLTxtFileInput
    {
        /// <summary>
        /// Keys are compared with CompareTo, so case matters; any other key is ignored.
        /// </summary>
        const string UPDINFO_L_REV = "REV";	   // レビジョン番号キー
		const string UPDINFO_L_PATH = "PATH";	   // zipファイルパスキー

		// コンストラクタ
		public	UpdInoLTxtFileInput()
		{
			// Rev stays 0 when the file has no REV line, and readValue still returns true.
			m_Rev			= 0;
			m_zipFileUrl	= null;
			m_zipFileName	= null;
			m_path			= null;
		}

		// レビジョン番号
		public int Rev
		{
			get { return m_Rev; }
			set { m_Rev = value; }
		}

		// zipファイルダウンロードURL
		public string Path
		{
			get { return m_zipFileUrl; }
			set { m_zipFileUrl = value; }
		}

		// zipファイル名
		public string FileName
		{
			get { return m_zipFileName; }
			set { m_zipFileName = value; }
		}

		// パスの初期化
		public bool initialize( string path )
		{
			if ( string.IsNullOrEmpty( path ) )
			{
				return false;
			}
			m_path = path;
			return true;
		}

		// 格納情報のRev,Path読込
		public bool readValue()
		{
			if (!File.Exists(m_path))
			{
				return false;
			}
			StreamReader streamReader = null;
			try
			{
				streamReader = new StreamReader( m_path );

				while ( 0 <= streamReader.Peek() )
				{
					string	buff = streamReader.ReadLine();
					if ( buff.Length >0 )
					{
						// Splits at the first '='; lines without one or starting with one are
						// skipped.
						int		idx = buff.IndexOf( '=' );
						if(0<idx){
							String key = buff.Substring( 0, idx );
							if( key.CompareTo( UPDINFO_L_REV ) == 0 )
							{
								// A non-numeric REV makes readValue return false, with Rev already
								// set to 0 by TryParse.
								if( int.TryParse( buff.Substring( idx + 1 ),out m_Rev ) == false )
								{
									return false;
								}
							}
							else if( key.CompareTo( UPDINFO_L_PATH ) == 0 )
							{
								String	tmp = buff.Substring( idx + 1 );
								// Values of two characters or fewer are ignored, leaving Path and
								// FileName null.
								if(tmp.Length>2){
									// e.g. PATH="/lens/lpd_Upd.zip" gives Path /lens/lpd_Upd.zip
									// and FileName lpd_Upd.zip; the first and last characters are
									// dropped whatever they are.
									m_zipFileUrl = tmp.Substring( 1 ,tmp.Length-2 );			// 先頭と末尾のクォート外す
									m_zipFileName = System.IO.Path.GetFileName( m_zipFileUrl );
								}
							}
						}
					}
				}
			}
			catch
			{
				return false;
			}
			finally{
				if(streamReader!=null){
					streamReader.Close();
				}
			}
			// True means only that no error occurred; a file missing REV or PATH still passes.
			return true;
		}

		private 	int					m_Rev;						// 格納情報リビジョン番号
		private 	string				m_zipFileUrl;				// 格納zipファイルダウンロードURL
		private 	string				m_zipFileName;				// 格納zipファイル名
		private 	string				m_path;						// 読み込みファイルフルパス
	}
}
