/*
 * Runs the engine over every file named on the command line. Main starts logging, initialises
 * preferences and the engine, and passes each argument as a full path to RunJobs. When all files
 * are done it terminates the engine and stops the log server. RunJobs covers file information, the
 * preview and embedded images, thumbnails, adjustment parameters, saves, X3F write-back, custom
 * settings and undo/redo. It then calls RunDevelopJobs and runs the file converter through
 * Convert. Output names come from a stem derived from the input path. Several jobs hand data over
 * in the engine's temp folder (m_tmpPath) as input.tmp, so that file must be written before the
 * call that reads it.
 */
using System;
using System.IO;
using SkiaSharp;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Main.MainProcess;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace EngineExample
{
    /// <summary>
    /// Starts the engine in the order its code implies (log server, preferences, engine libraries),
    /// runs the jobs of MainProcess on each file named on the command line, prints what each returns
    /// and ends the engine. Files it writes go beside each input file.
    /// Usage: DORTANEX_PhotoPro6.exe &lt;image file&gt;...
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // The method returns before the log server or the engine is started, so there is
            // nothing to shut down. Exit code 2 marks this usage error; 0 means the run completed,
            // whatever each job returned.
            if (args.Length < 1)
            {
                Console.WriteLine("usage: DORTANEX_PhotoPro6.exe <image file>...");
                return 2;
            }
            DortanexPhotoProUtility.StartLogServerDefalutSetting();
            // The same mp instance goes to every job below. Its state, such as customAdjust, the
            // review windows and m_tmpPath, therefore carries over from one input file to the
            // next.
            MainProcess mp = MainProcess.getInstance();
            Print("initializePreferenceMgr", mp.initializePreferenceMgr());
            Print("initializeProcess", mp.initializeProcess());
            // Results are printed but not checked, so a failed initialisation step does not stop
            // the run. The detail counts the entries in clsDllCapabilityDataList after
            // getDllVerInfo has run.
            Print("getDllVerInfo", mp.getDllVerInfo(), mp.clsDllCapabilityDataList.Count + " engines");

            foreach (string arg in args)
            {
                // An exception in one file's jobs is printed with its full text and the loop moves
                // on. Later files still run and terminateProcess is still reached.
                try
                {
                    // GetFullPath makes a relative argument absolute, so the output stem and the
                    // converter see the same path whatever the working folder is.
                    RunJobs(mp, Path.GetFullPath(arg));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(arg + ": " + ex);
                }
            }
            Print("terminateProcess", mp.terminateProcess());
            // Stops the log server started at the top by calling its handler directly with a null
            // sender and null arguments.
            DortanexPhotoProUtility.LogServerStopEventHandler(null, null);
            return 0;
        }

        private static void RunJobs(MainProcess mp, string file)
        {
            // The stem is the input path without its extension, plus an underscore and the
            // extension. For example, /photos/IMG1.X3F becomes /photos/IMG1_X3F, so IMG1.X3F and
            // IMG1.JPG in the same folder get different output names.
            string stem = Path.ChangeExtension(file, null) + "_" + Path.GetExtension(file).TrimStart('.');
            Console.WriteLine("== " + file);

            // file information
            ImageFileInfoItem item = new ImageFileInfoItem();
            // getFileInfo fills item in place. Its return code is printed, but the jobs below use
            // item.imageFileInfo even when the call failed.
            Print("getFileInfo", mp.getFileInfo(file, item, false));
            ImageFileInfo fi = item.imageFileInfo;
            Print("FileType", fi.FileType);
            // These flags choose the format-specific jobs: both formats get a thumbnail written,
            // and only X3F gets the SPPA and parameter write-back.
            bool x3f = fi.FileType == EmFileType.X3F, x3i = fi.FileType == EmFileType.X3I;

            // preview, in-camera JPEG, main image
            SKImage preview = null, inCamera = null;
            // Both images come back through ref. If a call leaves its image null, Print shows no
            // size and the saves further down that need preview are skipped.
            Print("getPreviewImage", mp.getPreviewImage(fi, ref preview), preview);
            Print("getInCameraJPEGImage", mp.getInCameraJPEGImage(fi, ref inCamera), inCamera);
            Print("extractMainImage", mp.extractMainImage(fi, stem + "_main.jpg"));

            // thumbnail: an X3F or X3I gets one written from its preview first
            if ((x3f || x3i) && preview != null)
            {
                Print("setThumbnailImage", mp.setThumbnailImage(fi, EmColor.NOT_MONOCHROME, preview));
            }
            SKImage thumb = null;
            if (x3f || x3i)
            {
                // Reads the file again after the thumbnail write, so fi describes the file as it
                // now is on disk. Other formats keep the information from the first read.
                mp.getFileInfo(file, item, false);
                fi = item.imageFileInfo;
            }
            Print("getThumbnailImage", mp.getThumbnailImage(file, ref thumb, fi), thumb);

            // adjustment parameters from the file's header / SPPA section
            ClassAdjustmentParameters adj = new ClassAdjustmentParameters();
            // Mode GetAdjustPram is called with 0 and an empty string, reading through an
            // interface built on fi. The process version is printed as a zero-padded 16-digit hex
            // value.
            Print("getAdjustmentParameters", mp.getAdjustmentParameters(EmFilterMode.GetAdjustPram, 0, "", new AdjustmentParametersIF(fi), ref adj),
                "process version " + ((ulong)adj.eProcessVersion).ToString("X16") + ", mode " + adj.eProcessMode);
            // The same adj that getAdjustmentParameters returned goes to
            // fillAdjustParamFromFileInfo by ref. Every later save and write-back uses adj as left
            // by both calls. The shutter speed is printed as the rational ulNum/ulDen.
            mp.fillAdjustParamFromFileInfo(fi, 0, ref adj);
            Print("fillAdjustParamFromFileInfo", "shutter " + adj.urShutterSpeed.ulNum + "/" + adj.urShutterSpeed.ulDen);

            // save as JPEG and 8-bit TIFF from the preview, as 16-bit TIFF from the developed 48-bit BMP
            if (preview != null)
            {
                byte[] developed = ToBmp(preview);
                Print("saveImageFile jpg", mp.saveImageFile(fi, stem + "_out.jpg", preview, new Ifd(), adj));
                Print("saveImageFile tif8", mp.saveImageFile(fi, stem + "_out8.tif", preview, new Ifd(), adj));
                // CreateDirectory does nothing if the folder already exists. The 48-bit BMP must
                // sit in m_tmpPath under TMP_INPUT_NAME before the 16-bit save, because that save
                // is given a null image.
                Directory.CreateDirectory(mp.m_tmpPath);
                File.WriteAllBytes(Path.Combine(mp.m_tmpPath, Const.TMP_INPUT_NAME), developed);
                Ifd tiff16 = new Ifd();
                // A SHORT entry with the single value 16 under TAG_PRM_TIFF_BIT is the only
                // difference from the two saves above, which pass an empty Ifd.
                IfdEntry bits = new IfdEntry { tagId = (uint)EmTagID.TAG_PRM_TIFF_BIT, fieldType = EmFieldType.SHORT, count = 1 };
                bits.Value.Add((ushort)16);
                tiff16.addEntry(bits);
                Print("saveImageFile tif16", mp.saveImageFile(fi, stem + "_out16.tif", null, tiff16, adj));
            }

            // adjustment parameters back into the X3F, and its last SPPA section
            if (x3f)
            {
                Print("setX3FAdjustmentParameters", mp.setX3FAdjustmentParameters(fi, adj));
                // This call returns nothing, so only "done" is printed. setX3FAdjustmentParameters
                // above returns a code.
                mp.saveX3FAdjustmentParametersMain(fi, adj);
                Print("saveX3FAdjustmentParametersMain", "done");
                // Sets group 2 as the last SPPA section for process mode 0, then reads it back for
                // the same mode and prints it as an integer.
                Print("setSppaLastSection", mp.setSppaLastSection(fi, E_SPPA_SELECT_GROUP.E_SPPA_GROUP_2, EProcessMode.PROCESS_MODE_0));
                Print("getSppaLastSection", (int)mp.getSppaLastSection(fi, EProcessMode.PROCESS_MODE_0));
            }

            // a named custom setting: export, import
            string xml = stem + "_custom.xml";
            // A named colour entry is added first, so the exported XML holds at least that entry.
            // The name list printed after import shows whether it came back.
            mp.customAdjust.addColor("EngineExample", new CustomAdjustColorEntry());
            Print("export", mp.export(xml));
            // The import goes into a fresh CustomAdjust, so the printed names come from the file
            // and not from mp.customAdjust.
            CustomAdjust custom = new CustomAdjust();
            Print("import", mp.import(xml, ref custom), string.Join(",", custom.getColorNameList()));
            // Removes the entry added above, so it is not left in mp.customAdjust for the next
            // input file.
            mp.customAdjust.removeColor("EngineExample");

            // undo / redo in review window 0: the file's parameters, then the flash switch changed
            ReviewWindowInfoItem window = mp.reviewWindowInfoManagement.reviewWindowInfoItemArray[0];
            window.imageFileInfo = fi;
            // Cloning keeps the window from sharing adj, so flipping bFlash below leaves adj
            // itself unchanged.
            window.clsAdjustmentParameters = adj.clone();
            Print("setAjustmentValue", mp.setAjustmentValue(0), "flash " + window.clsAdjustmentParameters.bFlash);
            window.clsAdjustmentParameters = adj.clone();
            window.clsAdjustmentParameters.bFlash = !adj.bFlash;
            // Marks FLASH as present after the flip. The second recorded state differs from the
            // first only in the flash switch.
            SetAdjustmentParameters.SetFieldPresents(window.clsAdjustmentParameters, EAdjustmentParameters.FLASH);
            Print("setAjustmentValue", mp.setAjustmentValue(0), "flash " + window.clsAdjustmentParameters.bFlash);
            // Undo and redo write into p, a copy. The printed flash value shows which of the two
            // recorded states each call returned.
            ClassAdjustmentParameters p = window.clsAdjustmentParameters.clone();
            Print("undoAdjustment", mp.undoAdjustment(0, ref p), "flash " + p.bFlash);
            Print("redoAdjustment", mp.redoAdjustment(0, ref p), "flash " + p.bFlash);
            // Empties window 0's undo/redo history so the next input file does not start with this
            // file's states.
            mp.clearUndoRedoBuffer(0);
            Print("clearUndoRedoBuffer", "done");
            RunDevelopJobs(mp, fi, stem);

            // FileConverter.exe (started or found by startFileConverter; it needs a display, e.g. xvfb-run):
            // mode 0 turns the temp 24-bit image into a JPEG and a 48-bit one into a TIFF, mode 1 writes the saved TIFF as a BMP
            if (mp.getPreviewImage(fi, ref preview) == 0 && preview != null)
            {
                // The white-balance entry goes with every conversion below. The TIFF-bit entry
                // added after the first call stays in tags for the remaining three.
                Ifd tags = new Ifd();
                IfdEntry wb = new IfdEntry { tagId = (uint)EmTagID.TAG_WHITEBALANCE, fieldType = EmFieldType.SHORT, count = 1 };
                wb.Value.Add((ushort)1);
                tags.addEntry(wb);
                Convert(mp, fi, ToBmp(preview, 24), Const.TMP_INPUT_NAME, stem + "_conv.jpg", tags, 0);
                tags.addEntry(new IfdEntry { tagId = (uint)EmTagID.TAG_PRM_TIFF_BIT, fieldType = EmFieldType.SHORT, count = 1, Value = { (ushort)16 } });   // 16-bit TIFF, as a save hands on its own parameters
                Convert(mp, fi, ToBmp(preview), Const.TMP_INPUT_NAME, stem + "_conv.tif", tags, 0);
                // The input is null, so no temp file is written. This conversion works only from
                // stem_out8.tif, which exists only if the 8-bit save earlier succeeded.
                Convert(mp, new ImageFileInfo { FileName = stem + "_out8.tif" }, null, null, stem + "_conv.bmp", tags, 1);
                // The file info names a file this run never writes. The printed result or error
                // message shows how the converter handles that case.
                Convert(mp, new ImageFileInfo { FileName = stem + "_missing.jpg" }, ToBmp(preview, 24), Const.TMP_INPUT_NAME, stem + "_conv2.jpg", tags, 0);
            }
        }

        /// <summary>
        /// Writes input, when given, into the temp folder under name, then starts the converter on
        /// fi. It reads the result over IPC and prints the output's size if the output file exists,
        /// or the converter's error message if it does not.
        /// </summary>
        private static void Convert(MainProcess mp, ImageFileInfo fi, byte[] input, string name, string output, Ifd tags, int mode)
        {
            if (input != null)
            {
                Directory.CreateDirectory(mp.m_tmpPath);
                File.WriteAllBytes(Path.Combine(mp.m_tmpPath, name), input);
            }
            mp.startFileConverter(fi, name, output, tags, mode);
            // Activator.GetObject only builds a remoting proxy. The connection is made when
            // serverResult is read, which throws if nothing listens at that URL; the try in Main
            // catches it.
            var r = ((RemoteTranceObject.ClassFileInfo)Activator.GetObject(typeof(RemoteTranceObject.ClassFileInfo), "ipc://FileConverter_Process/message")).serverResult;
            Print("startFileConverter mode " + mode, r.iServerResult, File.Exists(output) ? Path.GetFileName(output) + " " + new FileInfo(output).Length + " bytes" : r.sErrorMessage);
        }

        /// <summary>The image as the developing library leaves it in input.tmp: a 24-bit BMP (rows bottom up, B,G,R),
        /// or the 48-bit form the 16-bit TIFF writer reads (the 54-byte header, rows top down, R,G,B 16-bit little-endian).</summary>
        private static byte[] ToBmp(SKImage image, int bits = 48)
        {
            SKBitmap bmp = SKBitmap.FromImage(image);
            // n is the number of bytes per pixel. Each row is padded to a multiple of 4 bytes:
            // width 3 gives 9 → 12 bytes at 24 bits and 18 → 20 bytes at 48 bits.
            int n = bits / 8, w = bmp.Width, h = bmp.Height, row = (w * n + 3) / 4 * 4;
            byte[] b = new byte[54 + row * h];
            b[0] = (byte)'B'; b[1] = (byte)'M';
            // Header fields are the total size at offset 2, pixel offset 54 at 10, info header
            // size 40 at 14, then width, height, one plane and the bit count at 18, 22, 26 and 28.
            // Compression and the remaining fields stay zero.
            BitConverter.GetBytes(b.Length).CopyTo(b, 2); BitConverter.GetBytes(54).CopyTo(b, 10); BitConverter.GetBytes(40).CopyTo(b, 14);
            BitConverter.GetBytes(w).CopyTo(b, 18); BitConverter.GetBytes(h).CopyTo(b, 22);
            BitConverter.GetBytes((short)1).CopyTo(b, 26); BitConverter.GetBytes((short)bits).CopyTo(b, 28);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // At 24 bits, output row y takes source row h-1-y, which gives the bottom-up
                    // order. At 48 bits, rows keep source order.
                    SKColor c = bmp.GetPixel(x, n == 3 ? h - 1 - y : y);
                    int o = 54 + y * row + x * n;
                    if (n == 3)
                    {
                        b[o] = c.Blue; b[o + 1] = c.Green; b[o + 2] = c.Red;
                        continue;
                    }
                    // Multiplying by 257 maps 0..255 exactly onto 0..65535: 255 * 257 = 65535 and
                    // 128 * 257 = 32896.
                    BitConverter.GetBytes((ushort)(c.Red * 257)).CopyTo(b, o);
                    BitConverter.GetBytes((ushort)(c.Green * 257)).CopyTo(b, o + 2);
                    BitConverter.GetBytes((ushort)(c.Blue * 257)).CopyTo(b, o + 4);
                }
            }
            return b;
        }

        // The develop pipeline: engine choice, develop and save, cancel, auto adjustment and
        // picker, batch, zoom/loupe decisions, preliminary develop.
        private static void RunDevelopJobs(MainProcess mp, ImageFileInfo fi, string stem)
        {
            // The result is null when no capability data applies. Null prints as "none"; otherwise
            // the process version is printed in hex.
            ClassDllCapabilityData cap = mp.getClassDllCapabilityData(fi);
            Print("getClassDllCapabilityData", cap == null ? "none" : cap.ulProcessVersion.ToString("X16"));
            ClassAdjustmentParameters adj = new ClassAdjustmentParameters();
            mp.fillAdjustParamFromFileInfo(fi, 0, ref adj);
            // Requests window 1 at 320x240. The same width and height set the zoom rectangle
            // further down.
            adj.usWindowID = 1;
            adj.usWidth = 320;
            adj.usHeight = 240;
            adj.uiDevelopingDesignation = (uint)EAdjustmentParametersDevelopingDesignation.EDIT_IMAGE_REFLECTING;
            SKBitmap developed = null;
            IntPtr input = IntPtr.Zero;
            // Runs two develop passes. The first runs to the end and keeps its result; the second
            // asks through the progress callback to cancel at 50%.
            foreach (bool cancel in new[] { false, true })
            {
                var done = new System.Threading.ManualResetEvent(false);
                // Returning iApp2DllCancelID requests the cancel. On the first pass, and at any
                // other percentage, the callback returns iApp2DllNormalID.
                funcPtrPercentage progress = (percent, data) => cancel && percent == 50 ? mp.iApp2DllCancelID : mp.iApp2DllNormalID;
                funcImageEditEndPtr end = (inImage, lens, bmp, rc, cam, status, param) =>
                {
                    Print(cancel ? "getEditImage (cancelled at 50%)" : "getEditImage", status, bmp == null ? "no image" : bmp.Width + "x" + bmp.Height);
                    // Only the uncancelled pass stores its bitmap and input pointer. These feed
                    // the saves, the auto adjustment and the picker below.
                    if (!cancel) { developed = bmp; input = inImage; }
                    done.Set();
                };
                mp.getEditImage(E_RPEventID.RP_EVE_LOAD, adj.clone(), fi, progress, IntPtr.Zero, end, IntPtr.Zero, IntPtr.Zero, new stRECT(), null);
                // Waits at most 60 seconds for the end callback. If the first pass times out,
                // developed stays null and the jobs that need it are skipped.
                done.WaitOne(60000);
                // Keeps the progress delegate reachable until the wait is over, so the garbage
                // collector cannot reclaim it while the develop may still call it.
                GC.KeepAlive(progress);
            }
            if (developed != null)
            {
                Print("saveImageFile developed jpg", mp.saveImageFile(fi, stem + "_dev.jpg", SKImage.FromBitmap(developed), new Ifd(), adj));
                Print("saveImageFile developed tif", mp.saveImageFile(fi, stem + "_dev.tif", SKImage.FromBitmap(developed), new Ifd(), adj));
                ClassAdjustmentParameters auto = adj.clone();
                // The progress callbacks here always return 0. input is the pointer handed to the
                // first pass's end callback.
                Print("getAutoAdjustmentParametersMainProcess", mp.getAutoAdjustmentParametersMainProcess(fi, input, ref auto, (pc, d) => 0, IntPtr.Zero, 1),
                    "exposure " + auto.srExposureColor.slNum + "/" + auto.srExposureColor.slDen + ", mono " + auto.srExposureMonochrome.slNum + "/" + auto.srExposureMonochrome.slDen);
                ClassAdjustmentParameters picked = adj.clone();
                // Picks a white-balance adjustment at coordinates 10, 10 and prints the resulting
                // red, green and blue adjust values.
                Print("getPickerAdjustmentParameters", mp.getPickerAdjustmentParameters(fi, input, ref picked, E_SELF_ADJ.DEF_SELF_ADJ_WB, 10, 10, (pc, d) => 0, IntPtr.Zero),
                    "RGB " + picked.usColorAdjustRed + "/" + picked.usColorAdjustGreen + "/" + picked.usColorAdjustBlue);
            }
            // Both calls run even when nothing was developed, closing the edit session before the
            // batch and zoom jobs.
            mp.finalizeEditImage(fi, true, 1);
            mp.returnInitialSurface();

            var fields = new System.Collections.Generic.List<EAdjustmentParameters> { EAdjustmentParameters.exposure_color };
            // The batch value is exposure 5/10. Only the fields listed, here exposure_color, are
            // passed to createAdjustParamBatch and to the X3F batch write.
            ClassAdjustmentParameters batch = new ClassAdjustmentParameters { srExposureColor = new ClassAdjustmentParameters.SRATIONAL { slNum = 5, slDen = 10 } };
            ClassAdjustmentParameters merged = mp.createAdjustParamBatch(batch, fields, new AdjustmentParametersIF(fi));
            Print("createAdjustParamBatch", "exposure " + merged.srExposureColor.slNum + "/" + merged.srExposureColor.slDen);
            Print("setX3FAdjustmentParametersBatch", mp.setX3FAdjustmentParametersBatch(fi, merged, fields));

            // The rectangle is the top-left quarter of the requested size: 160 x 120 at the
            // origin.
            var rect = new System.Drawing.Rectangle(0, 0, adj.usWidth / 2, adj.usHeight / 2);
            Print("decision x2", mp.decision(E_RPEventID.ZOOM_EVENT_EXE, 2.0, rect, fi, ref adj, true, false, false, false, false, false, E_LOUPELOCK_STATUS.E_LOUPELOCK_DISABLE));
            Print("decisionLoupe", mp.decisionLoupe(rect, fi));

            // m_isOpen is cleared before preliminary starts on this one file.
            mp.m_isOpen = false;
            mp.preliminary(new System.Collections.Generic.List<string> { fi.FileName }, 5, true, 1);
            // Gives the preliminary job two seconds before stopping it. The cache check below sees
            // only what was written in that time.
            System.Threading.Thread.Sleep(2000);
            mp.preliminaryStop(true, true, false);
            // The cache entry is looked up as m_tmpPath, a slash, and the file name's hash code as
            // text.
            string cached = mp.m_tmpPath + "/" + fi.FileName.GetHashCode();
            Print("preliminary", File.Exists(cached) ? "cached" : "not a preliminary format");
            mp.preliminaryDeleteFile(fi.FileName);
            Print("preliminaryDeleteFile", File.Exists(cached) ? "still there" : "no cache entry");
        }

        /// <summary>
        /// An SKImage detail is replaced by its size, for example "640x480". A null detail drops
        /// the brackets, so Print("x", 0) writes "x: 0".
        /// </summary>
        private static void Print(string job, object result, object detail = null)
        {
            if (detail is SKImage img)
            {
                detail = img.Width + "x" + img.Height;
            }
            Console.WriteLine(job + ": " + result + (detail != null ? " (" + detail + ")" : ""));
        }
    }
}
