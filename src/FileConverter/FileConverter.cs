/*
 * Runs as a windowless local server that does image file conversions on behalf of another process.
 * The constructor sets up logging and preferences, opens an IPC channel and publishes one
 * ClassFileInfo instance under the URI "message". Each remote DataTrance call on that instance
 * raises OnTrance, and m_msg_OnTrance does the work on the caller's thread. Modes 0 and 1 store
 * their outcome in m_msg.serverResult for the client to read after the call returns; mode 2 only
 * logs. saveThumbnail and toSKImage are helpers for mode 0, which hands System.Drawing images to
 * FileIOManager as SkiaSharp images.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

using Dortanex.PhotoPro.Common;

using RemoteTranceObject;
using System.IO;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using Common.Log;


namespace FileConverter
{
    /// <summary>
    /// FileConverter is to be activated as a local server process.
    /// </summary>
    public class FileConverter : Form
    {
        /// <summary>
        /// Set up the receiving class
        /// This should be accessible from another process
        /// </summary>
        private ClassFileInfo m_msg = null;
        /// <summary>
        /// Created once in the constructor and reused by every conversion request.
        /// </summary>
        FileIOManager m_FileIOManager;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Default constructor
        /// </summary>
        public FileConverter()
        {
            // Logged first, so the process start is recorded before anything below can fail.
            DortanexPhotoProUtility.InitLog("start FileConverter", true);
            InitializeComponent();

            // Make sure the object keeps going no matter how long the client process takes to communicate back.
            LifetimeServices.LeaseTime = TimeSpan.Zero;
            m_FileIOManager = new FileIOManager();

            // Log level and mode from preferences are applied only when initialize returns true;
            // otherwise the log settings are left as they are.
            if(PreferenceManager.initialize(false))
            {
                DortanexPhotoProUtility.ChangeSettingsLogserver(new LogSettings {OutputLogLevelSettings = PreferenceManager.GetLogLevelSettings()}, PreferenceManager.GetLogMode());


            }
            // Clients reach the published object through this channel name together with the URI
            // "message" given to Marshal below.
            m_servChannel = new IpcServerChannel("FileConverter_Process");


            ChannelServices.RegisterChannel(m_servChannel, false);

            m_msg = new ClassFileInfo();

            // Subscribed before publishing, so no call can arrive while OnTrance is still null;
            // DataTrance skips the event in that case and the result would stay INIT.
            m_msg.OnTrance += new ClassFileInfo.CallEventHandler(m_msg_OnTrance);

            // Publishes this existing instance, so every client call goes to the same object and
            // the same handler.
            RemotingServices.Marshal(m_msg, "message", typeof(ClassFileInfo));
        }
        /// <summary>
        /// Dispatches on e.Mode. Mode 0 writes the output through FileIOManager, may write a
        /// thumbnail, and always deletes the input temp file. Mode 1 re-saves the input as a 24-bit
        /// BMP. Mode 2 rotates and saves as BMP. Any other mode does nothing. It runs inside
        /// DataTrance, so the client sees serverResult only after this returns.
        /// </summary>
        private void m_msg_OnTrance(ClassFileInfo.ClassFileInfoEventArg e)
        {
            if (e.Mode == 0)
            {
                Image img = null;

                try
                {
                    DortanexPhotoProUtility.InitLog("m_msg_OnTrance received mode:" + e.Mode.ToString(), true);
                    DortanexPhotoProUtility.InitLog("OutputTempFileName:" + e.OutputFileName, true);

                    // Collects before the whole input file is loaded into memory below.
                    DortanexPhotoProUtility.garbageCollect();


                    // Attributes come from the original file named in ImageFileInfo, not from the
                    // temp copy; a read-only original gets no thumbnail.
                    FileAttributes atributes = File.GetAttributes(e.ImageFileInfo.FileName);
                    using (FileStream fs = new FileStream(e.InputTempFileName, FileMode.Open, FileAccess.Read))
                    {
                        // Reads the first 54 bytes and takes the UInt16 at offset 28; a value of
                        // 48 there selects the 16-bit path below, and anything else goes to the
                        // Image.FromFile path.
                        byte[] buff = new byte[54];
                        fs.Read(buff, 0, buff.Length);
                        UInt16 uiPixel = BitConverter.ToUInt16(buff, 28);

                        // run ptr to the beginning
                        fs.Seek(0, SeekOrigin.Begin);
                        if (uiPixel == 48)
                        {
                            DortanexPhotoProUtility.InitLog("start for 16bit TIFF", true);
                            DortanexPhotoProUtility.InitLog("fs.Length:" + fs.Length.ToString(), true);
                            // The whole temp file is held in one array and passed to
                            // writeFile_Tiff16.
                            byte[] imageByte = new byte[fs.Length];
                            DortanexPhotoProUtility.InitLog("imageByte.Length:" + imageByte.Length.ToString(), true);
                            fs.Read(imageByte, 0, imageByte.Length);

                            SkiaSharp.SKImage skImg = null;
                            // writeFile_Tiff16 both writes the output and returns the decoded
                            // image through skImg; that image is converted to a Bitmap for the
                            // thumbnail.
                            m_FileIOManager.writeFile_Tiff16(e.ImageFileInfo, e.OutputFileName, imageByte, e.IFD, ref skImg);
                            img = FileIOUtility.ToBitmap(skImg);

                            imageByte = null;
                            buff = null;
                            if ((atributes & FileAttributes.ReadOnly)
                            != FileAttributes.ReadOnly)
                            {
                                // Here the thumbnail is written after the output file, so any
                                // orientation reset that saveThumbnail makes to e.IFD does not
                                // reach the written file.
                                saveThumbnail(img, e);
                            }
                            DortanexPhotoProUtility.InitLog("complete for 16bit TIFF", true);
                        }
                        else
                        {
                            DortanexPhotoProUtility.InitLog("complete for JPEG or 8bit TIFF", true);

                            // Image.FromFile keeps the temp file open until img is disposed, which
                            // happens before File.Delete in finally.
                            img = Image.FromFile(e.InputTempFileName);
                            if ((atributes & FileAttributes.ReadOnly)
                            != FileAttributes.ReadOnly)
                            {
                                // On this path the thumbnail comes first, so saveThumbnail runs on
                                // the unwritten IFD.
                                saveThumbnail(img, e);
                            }
                            // The output is always written with orientation 1, whatever the IFD
                            // held before.
                            e.IFD.setTagValue(EmTagID.TIFFTAG_ORIENTATION, (UInt16)1);
                            m_FileIOManager.writeFile(e.ImageFileInfo, e.OutputFileName, toSKImage(img), e.IFD);

                            DortanexPhotoProUtility.InitLog("complete for JPEG or 8bit TIFF", true);

                        }
                        img.Dispose();
                        img = null;
                        // SUCCESS is set only after the writes and the thumbnail step all complete
                        // without throwing.
                        m_msg.serverResult.iServerResult = (int)ClassFileInfo.clsServerResult.enumServerResult.SUCCESS;
                    }
                }
                catch (System.Exception ex)
                {
                    DortanexPhotoProUtility.InitLog("----Exception occurred msg:" + ex.Message, true);
                    // The client receives the failure as ERROR_EXCEPTION plus the exception
                    // message, not as a thrown exception.
                    m_msg.serverResult.iServerResult = (int)ClassFileInfo.clsServerResult.enumServerResult.ERROR_EXCEPTION;
                    m_msg.serverResult.sErrorMessage = ex.Message;
                }
                finally
                {
                    // Only non-null when an exception was thrown after the image was loaded and
                    // before the dispose above.
                    if (img != null)
                    {
                        img.Dispose();
                        img = null;
                    }
                    DortanexPhotoProUtility.garbageCollect();

                    // The input temp file is removed on success and on failure alike.
                    File.Delete(e.InputTempFileName);
                }
            }
            else if (e.Mode == 1)
            {
                Bitmap bmp = null;
                Bitmap tmpBitmap = null;
                try
                {
                    DortanexPhotoProUtility.InitLog("m_msg_OnTrance received mode:" + e.Mode.ToString(), true);
                    DortanexPhotoProUtility.InitLog("InputTempFileName:" + e.InputTempFileName, false);

                    DortanexPhotoProUtility.garbageCollect();

                    // The output stream is opened before the input is loaded, so a failure to load
                    // the input still leaves the output file created. The input temp file is not
                    // deleted in this mode.
                    using (FileStream fs = new FileStream(e.OutputFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                    {
                        //Copy the TIFF file into a clone BitMap
                        bmp = new Bitmap(e.InputTempFileName);

                        // BM[3143][1047570]対応．
                        // Bmp 出力時、読み込み時のBitmap フォーマットで出力されてしまう．
                        // Bmp での出力時には、常に24bit にしてやることで回避．
                        tmpBitmap = bmp.Clone(new Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                        // Writes the 24-bit clone rather than bmp, so the BMP is always 24 bits
                        // per pixel.
                        tmpBitmap.Save(fs, System.Drawing.Imaging.ImageFormat.Bmp);
                    }
                    m_msg.serverResult.iServerResult = (int)ClassFileInfo.clsServerResult.enumServerResult.SUCCESS;
                }
                catch (System.Exception ex)
                {
                    DortanexPhotoProUtility.InitLog("----Exception occurred msg:" + ex.Message, true);
                    m_msg.serverResult.iServerResult = (int)ClassFileInfo.clsServerResult.enumServerResult.ERROR_EXCEPTION;
                    m_msg.serverResult.sErrorMessage = ex.Message;
                }
                finally
                {
                    if (tmpBitmap != null)
                    {
                        tmpBitmap.Dispose();
                        tmpBitmap = null;
                    }
                    if (bmp != null)
                    {
                        bmp.Dispose();
                        bmp = null;
                    }
                    DortanexPhotoProUtility.garbageCollect();
                }
            }
            else if (e.Mode == 2)
            {
                try
                {
                    DortanexPhotoProUtility.InitLog("m_msg_OnTrance received mode:" + e.Mode.ToString(), true);
                    DortanexPhotoProUtility.InitLog("InputTempFileName:" + e.InputTempFileName, true);
                    DortanexPhotoProUtility.InitLog("OutputTempFileName:" + e.OutputFileName, true);

                    // Mode 2 never sets serverResult, so the client keeps the INIT value that
                    // DataTrance set; exceptions are only logged.
                    Image img = Image.FromFile(e.InputTempFileName);
                    if (img != null)
                    {
                        DortanexPhotoProUtility.InitLog("try RotateFlip", true);
                        // Rotating by 180 and then flipping horizontally gives a vertical flip:
                        // for example, the top row ends up as the bottom row, with left and right
                        // unchanged.
                        img.RotateFlip(RotateFlipType.Rotate180FlipX);
                        DortanexPhotoProUtility.InitLog("try Save", true);
                        img.Save(e.OutputFileName, System.Drawing.Imaging.ImageFormat.Bmp);
                        img.Dispose();
                        img = null;
                        DortanexPhotoProUtility.InitLog("complete RotateFlip and Save", true);
                    }
                }
                catch (System.Exception ex)
                {
                    DortanexPhotoProUtility.InitLog("Exception occurred message:" + ex.Message, true);
                }

            }
        }

        /// <summary>
        /// タイマ
        /// </summary>
        /// <param name="sleepTime"></param>
        public void Timered(int sleepTime)
        {
            // Blocks the calling thread for sleepTime milliseconds, then asks the message loop to
            // end, which ends the process.
            System.Threading.Thread.Sleep(sleepTime);
            Application.Exit();
        }

        private delegate void timeredDeligate(int iPercentage);


        /// <summary>
        /// Only does anything when the IFD's 16-bit compression tag is nonzero. Mono or color is
        /// taken from bit 0x2 of the sensor flag for the three DORTANEX image types, and from the
        /// header's markBits for all others. The image is rotated to its orientation for
        /// writeThumbnail and then rotated back, so the caller's img keeps its pixels. The IFD
        /// orientation is reset to 1 afterward. Orientations other than 1, 3, 6 and 8 are written
        /// unrotated.
        /// </summary>
        private void saveThumbnail(Image img, ClassFileInfo.ClassFileInfoEventArg e)
        {
            UInt16 u16CompressBit = 0;
            e.IFD.getTagValue(EmTagID.TIFF_COMPRESSION16BIT_IFD_ID, ref u16CompressBit);
            if (u16CompressBit != 0)
            {
                EmColor color;
                UInt32 value = 0;
                e.ImageFileInfo.getTagValue(EmTagID.FILE_QesColorSensorFlag, ref value);
                if ((e.ImageFileInfo.FileType == EmFileType.DORTANEX_IMAGE) ||
                    (e.ImageFileInfo.FileType == EmFileType.DORTANEX_IMAGE_DIR) ||
                    (e.ImageFileInfo.FileType == EmFileType.DORTANEX_IMAGE_DP0))
                {
                    // For example, a flag value of 0x3 has bit 0x2 set, so the thumbnail is
                    // written as mono; a value of 0x1 is written as color.
                    color = ((value & 0x2) == 0x2) ? EmColor.COLORMONOFLAG_MONO : EmColor.COLORMONOFLAG_COLOR;
                }
                else
                {
                    color = ((e.ImageFileInfo.FileHeader.markBits & 0x2) == 0x2) ? EmColor.COLORMONOFLAG_MONO : EmColor.COLORMONOFLAG_COLOR;
                }

                DortanexPhotoProUtility.InitLog("this image is EmColor(color/mono) : " + color.ToString(), false);

                UInt16 usExifRotate = 0;
                e.IFD.getTagValue(EmTagID.TIFFTAG_ORIENTATION, ref usExifRotate);
                DortanexPhotoProUtility.InitLog("usExifRotate:" + usExifRotate.ToString(), true);
                switch (usExifRotate)
                {
                    case 1://上(不要)
                        break;
                    case 3://下
                        DortanexPhotoProUtility.InitLog("try Rotate180FlipNone", true);
                        img.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        break;
                    case 6://右
                        DortanexPhotoProUtility.InitLog("try Rotate270FlipNone", true);
                        img.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        break;
                    case 8://左
                        DortanexPhotoProUtility.InitLog("try Rotate90FlipNone", true);
                        img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        break;
                }

                DortanexPhotoProUtility.InitLog("m_FileIOManager.writeThumbnail", true);
                // Set on the shared ImageFileInfo and left set after the call.
                e.ImageFileInfo.SaveJpgTiff = true;
                m_FileIOManager.writeThumbnail(e.ImageFileInfo, color, toSKImage(img));

                // Each case undoes the rotation above, for example 270 plus 90 makes 360 for
                // orientation 6, so img is back in its input orientation for the caller.
                switch (usExifRotate)
                {
                    case 1://上(不要)
                        break;
                    case 3://下
                        img.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        break;
                    case 6://右
                        img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        break;
                    case 8://左
                        img.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        break;
                }

                // Only reached when the compression tag is nonzero, so the orientation tag is
                // reset only in that case.
                e.IFD.setTagValue(EmTagID.TIFFTAG_ORIENTATION, (UInt16)1);
            }
        }

        // FileIOManager takes SKImage: the System.Drawing image is handed over encoded (back: FileIOUtility.ToBitmap).
        private static SkiaSharp.SKImage toSKImage(Image img)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // PNG is lossless, so the pixel values survive the round trip into SkiaSharp.
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                // ToArray returns exactly the bytes written, not the stream's larger internal
                // buffer.
                return SkiaSharp.SKImage.FromEncodedData(ms.ToArray());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds only the empty container made in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The form gets no controls; it only gives the process a Windows Forms object to run.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Text = "Form1";
        }


        /// <summary>
        /// Assigned once in the constructor and registered for the life of the process.
        /// </summary>
        private System.Runtime.Remoting.Channels.Ipc.IpcServerChannel m_servChannel;
    }
}
