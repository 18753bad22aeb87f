/*
 * Shows, as tiles in a window, the files of one folder that the engine recognises as images, and
 * logs the list's events to the console. Main sets the renderer's static tile-information callback
 * and reads each file's information through MainProcess.getInstance(). It then sorts the items by
 * extension and blocks in the message loop until the window is closed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Dortanex.PhotoPro.Main.MainProcess;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Ui.View;

namespace ListViewExample
{
    /// <summary>
    /// Shows the image files of one folder as tiles: ListViewExample.exe FOLDER
    /// The engine (MainProcess) reads each file's information and thumbnail; clicks are printed on stdout.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // Exactly one argument naming an existing folder is required. Otherwise the usage text
            // goes to stderr and the exit code is 1.
            if (args.Length != 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: ListViewExample FOLDER");
                return 1;
            }

            Form form = new Form { Text = "ListViewExample - " + args[0], ClientSize = new Size(640, 480) };
            // The list fills the 640x480 client area except for a 14-pixel strip on the right and
            // one at the bottom, where the two scroll bars sit.
            CtmListView listView = new CtmListView { Location = new Point(0, 0), Size = new Size(626, 466) };
            CtmVScrollBar vScrollBar = new CtmVScrollBar { Location = new Point(626, 0), Size = new Size(14, 466) };
            CtmHScrollBar hScrollBar = new CtmHScrollBar { Location = new Point(0, 466), Size = new Size(626, 14) };
            form.Controls.AddRange(new Control[] { listView, vScrollBar, hScrollBar });
            listView.SetRenderer(new CtmListViewRenderers.TilesRenderer());
            listView.VScrollBar = vScrollBar;
            listView.HScrollBar = hScrollBar;

            // The information rows of a tile: file type and the adaptor's details; the last two rows are drawn larger.
            CtmListViewItemAdaptors.FileSystemAdaptor adaptor = new CtmListViewItemAdaptors.FileSystemAdaptor();
            // The callback is assigned to a static member of CtmListViewRenderers, so it belongs
            // to the type rather than to this one list.
            CtmListViewRenderers.handleGetThumnail = (item, informationList) =>
            {
                informationList.Add(item.imageFileInfoItem.imageFileInfo.FileType.ToString());
                foreach (var detail in adaptor.GetDetails(item.imageFileInfoItem, false))
                {
                    // Of the adaptor's details, only the modification date and the file size are
                    // kept, each written as its column type followed by its Item3 text.
                    if (detail.Item1 == ColumnType.DateModified || detail.Item1 == ColumnType.FileSize)
                    {
                        informationList.Add(detail.Item1 + ": " + detail.Item3);
                    }
                }
                // The parent folder's name comes first, then the item's text, which is the file
                // name passed at construction.
                informationList.Add(Path.GetFileName(Path.GetDirectoryName(item.FileName)));
                informationList.Add(item.Text);
            };

            MainProcess mainProcess = MainProcess.getInstance();
            foreach (string fileName in Directory.GetFiles(args[0]))
            {
                ImageFileInfoItem imageFileInfoItem = new ImageFileInfoItem();
                // A file is listed only when getFileInfo returns 0 and its type is not NON; other
                // files in the folder are skipped silently.
                if (mainProcess.getFileInfo(fileName, imageFileInfoItem, false) == 0 && imageFileInfoItem.imageFileInfo.FileType != EmFileType.NON)
                {
                    listView.Items.Add(new CtmListViewItem(fileName, Path.GetFileName(fileName), null) { imageFileInfoItem = imageFileInfoItem }, adaptor);
                }
            }
            // The items are sorted once, after loading, by extension in ascending order.
            listView.Items.Sort(new ExtensionComparer(ExtensionComparer.ORDER.ASC));

            listView.ItemClick += (sender, e) => Console.WriteLine("ItemClick " + e.Item.Text + " " + e.Buttons);
            listView.ItemDoubleClick += (sender, e) => Console.WriteLine("ItemDoubleClick " + e.Item.Text);
            listView.SelectionChanged += (sender, e) => Console.WriteLine("SelectionChanged");
            listView.CacheError += (sender, e) => Console.WriteLine("CacheError " + e.Item.Text + ": " + e.Error.Message);
            Console.WriteLine(listView.Items.Count + " image files");

            Application.Run(form);
            return 0;
        }
    }
}
