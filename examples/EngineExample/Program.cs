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
    /// Starts the engine in the order its code implies (log server, preferences, settings file, engine
    /// libraries), runs the jobs of MainProcess on each file named on the command line, prints what each
    /// returns and ends the engine. Usage: DORTANEX_PhotoPro6.exe &lt;output folder&gt; &lt;image file&gt;...
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: DORTANEX_PhotoPro6.exe <output folder> <image file>...");
                return 2;
            }
            string outDir = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(outDir);

            DortanexPhotoProUtility.StartLogServerDefalutSetting();
            MainProcess mp = MainProcess.getInstance();
            Print("initializePreferenceMgr", mp.initializePreferenceMgr());
            Print("initializeProcess", mp.initializeProcess());
            Print("getDllVerInfo", mp.getDllVerInfo());
            Print("engines", mp.clsDllCapabilityDataList.Count);

            for (int i = 1; i < args.Length; i++)
            {
                try
                {
                    RunJobs(mp, Path.GetFullPath(args[i]), outDir);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(args[i] + ": " + ex);
                }
            }
            Print("terminateProcess", mp.terminateProcess());
            DortanexPhotoProUtility.LogServerStopEventHandler(null, null);
            return 0;
        }

        private static void RunJobs(MainProcess mp, string file, string outDir)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Console.WriteLine("== " + file);

            // 1. file information
            ImageFileInfoItem item = new ImageFileInfoItem();
            Print("getFileInfo", mp.getFileInfo(file, item, false));
            ImageFileInfo fi = item.imageFileInfo;
            Print("FileType", fi.FileType);

            // 2. thumbnail
            SKImage thumb = null;
            Print("getThumbnailImage", mp.getThumbnailImage(file, ref thumb, fi), thumb);
            if (thumb != null)
            {
                Print("setThumbnailImage", mp.setThumbnailImage(fi, EmColor.NOT_MONOCHROME, thumb));
            }

            // 3. preview, in-camera JPEG, main image
            SKImage preview = null;
            Print("getPreviewImage", mp.getPreviewImage(fi, ref preview), preview);
            SKImage inCamera = null;
            Print("getInCameraJPEGImage", mp.getInCameraJPEGImage(fi, ref inCamera), inCamera);
            Print("extractMainImage", mp.extractMainImage(fi, Path.Combine(outDir, name + "_main.jpg")));

            // 5. adjustment parameters from the file, and back into it
            ClassAdjustmentParameters adj = new ClassAdjustmentParameters();
            Print("getAdjustmentParameters", mp.getAdjustmentParameters(EmFilterMode.normalMode, 1, "", new AdjustmentParametersIF(fi), ref adj));
            mp.fillAdjustParamFromFileInfo(fi, 0, ref adj);
            Print("fillAdjustParamFromFileInfo", adj.usWidth + "x" + adj.usHeight + " rotate " + adj.eRotate);

            // 4. save as JPEG and as TIFF with the tags of the adjustment parameters
            SKImage image = preview ?? thumb;
            if (image != null)
            {
                Print("saveImageFile jpg", mp.saveImageFile(fi, Path.Combine(outDir, name + "_out.jpg"), image, new Ifd(), adj));
                Print("saveImageFile tif", mp.saveImageFile(fi, Path.Combine(outDir, name + "_out.tif"), image, new Ifd(), adj));
            }

            if (fi.FileType == EmFileType.X3F)
            {
                Print("setX3FAdjustmentParameters", mp.setX3FAdjustmentParameters(fi, adj));
                mp.saveX3FAdjustmentParametersMain(fi, adj);
                Print("setSppaLastSection", mp.setSppaLastSection(fi, E_SPPA_SELECT_GROUP.E_SPPA_SELECT_COL_FIN, EProcessMode.E_PROCESS_MODE_COLOR));
                Print("getSppaLastSection", mp.getSppaLastSection(fi, EProcessMode.E_PROCESS_MODE_COLOR));
            }

            // 6. custom settings round trip
            string xml = Path.Combine(outDir, "custom.xml");
            Print("export", mp.export(xml));
            CustomAdjust custom = new CustomAdjust();
            Print("import", mp.import(xml, ref custom));

            // 7. undo / redo of review window 0
            ReviewWindowInfoItem window = mp.reviewWindowInfoManagement.reviewWindowInfoItemArray[0];
            window.imageFileInfo = fi;
            window.clsAdjustmentParameters = adj.clone();
            Print("setAjustmentValue", mp.setAjustmentValue(0));
            window.clsAdjustmentParameters.usWidth = (ushort)(adj.usWidth / 2);
            Print("setAjustmentValue", mp.setAjustmentValue(0));
            ClassAdjustmentParameters undone = window.clsAdjustmentParameters.clone();
            Print("undoAdjustment", mp.undoAdjustment(0, ref undone), "width " + undone.usWidth);
            ClassAdjustmentParameters redone = undone.clone();
            Print("redoAdjustment", mp.redoAdjustment(0, ref redone), "width " + redone.usWidth);
            mp.clearUndoRedoBuffer(0);
            Print("clearUndoRedoBuffer", "done");
        }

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
