/*
 * Tests the tile list view against real JPEG files that each test writes to a temporary folder of
 * its own. Every test that reads files runs its body through InHost, so the engine and the control
 * live in the EngineHost domain. The Tiles fixture builds the view, writes solid-colour JPEGs, has
 * MainProcess read each one, and renders the control to a bitmap. Assertions then sample pixels at
 * tile coordinates derived from the fixed tile geometry. The two sorting tests only compare names,
 * so they run directly, without the host.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dortanex.PhotoPro.Main.MainProcess;
using Dortanex.PhotoPro.Ui.View;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// CtmListView (003) with the TilesRenderer, the custom vertical scroll bar and the FileSystemAdaptor; the items are
    /// JPEG files the test makes, read by the engine (MainProcess). The control is drawn to a bitmap off screen (X display: xvfb-run).
    /// Tiles are 260 x 174 (TilesRenderer, thumbnail 120) laid out 8 pixels apart from (8, 8). The jobs that read files
    /// run in an EngineHost domain.
    /// </summary>
    public class UiViewTests
    {
        /// <summary>
        /// Each lambda must be a CrossAppDomainDelegate, and the name "uiview" is passed to
        /// EngineHost.Run with it.
        /// </summary>
        private static void InHost(CrossAppDomainDelegate job) => EngineHost.Run("uiview", job);

        // ---- inside the host domain ----
        private class TestListView : CtmListView
        {
            /// <summary>
            /// OnMouseDown, OnMouseUp and OnMouseClick are protected, so this subclass calls them
            /// in the order a real single left click produces them.
            /// </summary>
            public void ClickAt(int x, int y)
            {
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
                OnMouseDown(e);
                OnMouseUp(e);
                OnMouseClick(e);
            }
        }

        /// <summary>A list view 560 x 400 with its scroll bar, filled from a folder of its own.</summary>
        private class Tiles : IDisposable
        {
            /// <summary>
            /// A Guid in "N" format gives each fixture its own folder, so no two tests share files;
            /// Dispose deletes it.
            /// </summary>
            public readonly string m_dir = Path.Combine(Path.GetTempPath(), "uiview-" + Guid.NewGuid().ToString("N"));
            /// <summary>
            /// A width of 560 holds two tiles per row: 8 + 260 + 8 + 260 = 536, while a third tile
            /// would end at 804. The second tile therefore starts at x = 276, the value used by the
            /// tests.
            /// </summary>
            public readonly TestListView m_listView = new TestListView { Size = new Size(560, 400) };
            public readonly CtmVScrollBar m_vScrollBar = new CtmVScrollBar { Size = new Size(14, 400) };
            private readonly CtmListViewItemAdaptors.FileSystemAdaptor m_adaptor = new CtmListViewItemAdaptors.FileSystemAdaptor();

            public Tiles()
            {
                Directory.CreateDirectory(m_dir);
                m_listView.SetRenderer(new CtmListViewRenderers.TilesRenderer());
                // Once the scroll bar is attached, downScroll and upScroll change the view's
                // ViewOffset, as TheScrollBarMovesTheView checks.
                m_listView.VScrollBar = m_vScrollBar;
            }

            public void Dispose()
            {
                // The thumbnail hook is static, so it is reset here; otherwise a hook set in one
                // test would still run in the next one.
                CtmListViewRenderers.handleGetThumnail = null;
                m_listView.Dispose();
                Directory.Delete(m_dir, true);
            }

            public CtmListViewItem AddFile(string name, Color color)
            {
                string fileName = Path.Combine(m_dir, name);
                // The 160 x 120 picture has a 4:3 shape, so in the 120-pixel thumbnail square it
                // becomes 120 x 90.
                using (Bitmap bmp = new Bitmap(160, 120))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.Clear(color);
                    }
                    bmp.Save(fileName, ImageFormat.Jpeg);
                }
                ImageFileInfoItem imageFileInfoItem = new ImageFileInfoItem();
                // If the engine cannot read the file, the test stops here with a non-zero code,
                // instead of failing later as an unexplained wrong drawing.
                Assert.Equal(0, MainProcess.getInstance().getFileInfo(fileName, imageFileInfoItem, false));
                CtmListViewItem item = new CtmListViewItem(fileName, name, null) { imageFileInfoItem = imageFileInfoItem };
                m_listView.Items.Add(item, m_adaptor);
                return item;
            }

            public Bitmap Draw()
            {
                Bitmap bmp = new Bitmap(m_listView.Width, m_listView.Height);
                m_listView.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                return bmp;
            }
        }

        /// <summary>
        /// Counts the pixels whose brightness is above 0.7 in an area; the tests use it to tell
        /// whether text was drawn in an information row.
        /// </summary>
        private static int BrightPixels(Bitmap bmp, Rectangle area)
        {
            int count = 0;
            for (int y = area.Top; y < area.Bottom; y++)
                for (int x = area.Left; x < area.Right; x++)
                    if (bmp.GetPixel(x, y).GetBrightness() > 0.7f) count++;
            return count;
        }

        [Fact]
        public void TilesShowTheThumbnailAndTheInformationRowsOfEachFile() => InHost(() =>
        {
            using (Tiles t = new Tiles())
            {
                t.AddFile("red.jpg", Color.Red);
                t.AddFile("blue.jpg", Color.Blue);
                List<string> asked = new List<string>();
                // This strip lies 132 pixels right of the tile start, beyond the 120-pixel
                // thumbnail, and covers the first 12-pixel text row.
                Rectangle firstRow = new Rectangle(8 + 132, 8 + 8, 120, 12);

                // Drawn before the hook is set, so no row text can appear and the strip must have
                // no bright pixels at all.
                int withoutRows = BrightPixels(t.Draw(), firstRow);
                CtmListViewRenderers.handleGetThumnail = (item, informationList) =>
                {
                    asked.Add(item.Text);
                    informationList.Add("WWWWWWWWWW");
                    informationList.Add(item.Text);
                };
                using (Bitmap bmp = t.Draw())
                {
                    // thumbnails (160 x 120 scaled into the 120 square) of the first and second tile
                    Color first = bmp.GetPixel(8 + 64, 8 + 80), second = bmp.GetPixel(276 + 64, 8 + 80);
                    // JPEG compression shifts the colours slightly, so the checks use thresholds
                    // rather than exact red and blue.
                    Assert.True(first.R > 200 && first.B < 60, first.ToString());
                    Assert.True(second.B > 200 && second.R < 60, second.ToString());
                    Assert.Equal(0, withoutRows);
                    // The ten wide "W" glyphs light well over 20 pixels of the strip once the hook
                    // supplies the rows.
                    Assert.True(BrightPixels(bmp, firstRow) > 20);
                }
                // The hook is called once per item, in item order, and only on the draw made after
                // it was set.
                Assert.Equal(new[] { "red.jpg", "blue.jpg" }, asked);
            }
        });

        [Fact]
        public void TheScrollBarMovesTheView() => InHost(() =>
        {
            using (Tiles t = new Tiles())
            {
                for (int i = 0; i < 6; i++)
                {
                    t.AddFile("f" + i + ".jpg", Color.Gray);
                }
                // 3 rows of 182 pixels in a view 400 high
                Assert.Equal(0, t.m_listView.HitTest(new Point(20, 100)).Index);

                // Six tiles at two per row make 3 rows, so the content is 8 + 3 × (174 + 8) = 554
                // high and the offset can reach at most 154.
                t.m_vScrollBar.downScroll();
                Assert.Equal(554 - 400, t.m_listView.ViewOffset.Y);
                // With the offset at 154, the point's content y is 254, which falls in the second
                // row (190 to 364), so its first tile is index 2.
                Assert.Equal(2, t.m_listView.HitTest(new Point(20, 100)).Index);

                t.m_vScrollBar.upScroll();
                Assert.Equal(0, t.m_listView.ViewOffset.Y);
            }
        });

        [Fact]
        public void ClickingAnItemSelectsItAndRaisesTheItemEvents() => InHost(() =>
        {
            using (Tiles t = new Tiles())
            {
                CtmListViewItem first = t.AddFile("a.jpg", Color.Gray);
                CtmListViewItem second = t.AddFile("b.jpg", Color.Gray);
                List<CtmListViewItem> clicked = new List<CtmListViewItem>();
                int selectionChanged = 0;
                t.m_listView.ItemClick += (sender, e) => clicked.Add(e.Item);
                t.m_listView.SelectionChanged += (sender, e) => selectionChanged++;

                // The point (376, 58) lies inside the second tile, which spans x 276 to 536 and y
                // 8 to 182.
                t.m_listView.ClickAt(276 + 100, 8 + 50);
                Assert.Equal(new[] { second }, clicked);
                Assert.Equal(1, selectionChanged);
                Assert.True(second.Selected);
                Assert.False(first.Selected);
                using (Bitmap bmp = t.Draw())
                {
                    // above the thumbnail: the selection gradient on the second tile, the control's back colour on the first
                    Color selected = bmp.GetPixel(276 + 60, 8 + 15), normal = bmp.GetPixel(8 + 60, 8 + 15);
                    // The selection gradient is bluish, so blue must exceed red by more than 30.
                    Assert.True(selected.B > selected.R + 30, selected.ToString());
                    Assert.Equal(t.m_listView.Colors.ControlBackColor.ToArgb(), normal.ToArgb());
                }

                // a click beside the tiles clears the selection and is no item click
                t.m_listView.ClickAt(550, 390);
                // The point (550, 390) lies right of the last tile (x 536) and below the only row
                // (y 182), so it hits no item.
                Assert.False(second.Selected);
                Assert.Equal(2, selectionChanged);
                Assert.Single(clicked);
            }
        });

        [Fact]
        public void SortingWithExtensionComparerOrdersItemsByExtension()
        {
            // No host is needed here: the "/photos/" paths are only names and are never read.
            CtmListView listView = new CtmListView();
            foreach (string name in new[] { "a.avi", "b.tif", "c.JPG", "d.x3i", "e.x3f" })
            {
                listView.Items.Add(new CtmListViewItem("/photos/" + name, name, null), null);
            }

            listView.Items.Sort(new ExtensionComparer(ExtensionComparer.ORDER.ASC));
            // Ascending order is x3f, x3i, JPG, tif, avi, which is not alphabetical; "JPG" in
            // upper case still ranks as JPEG.
            Assert.Equal(new[] { "e.x3f", "d.x3i", "c.JPG", "b.tif", "a.avi" }, listView.Items.Select(item => item.Text));
            // After sorting, every item's Index is renumbered to match its new position.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, listView.Items.Select(item => item.Index));

            listView.Items.Sort(new ExtensionComparer(ExtensionComparer.ORDER.DESC));
            Assert.Equal(new[] { "a.avi", "b.tif", "c.JPG", "d.x3i", "e.x3f" }, listView.Items.Select(item => item.Text));
        }

        [Fact]
        public void SortingWithExtensionComparerPutsOtherExtensionsBeforeVideo()
        {
            CtmListView listView = new CtmListView();
            foreach (string name in new[] { "a.avi", "b.png", "c.tif", "d.dng", "e.x3f", "f.jpg" })
            {
                listView.Items.Add(new CtmListViewItem("/photos/" + name, name, null), null);
            }

            listView.Items.Sort(new ExtensionComparer(ExtensionComparer.ORDER.ASC));
            // Extensions outside the ranked list (png, dng) come after tif and before avi.
            Assert.Equal(new[] { "e.x3f", "f.jpg", "c.tif", "b.png", "d.dng", "a.avi" }, listView.Items.Select(item => item.Text));

            listView.Items.Sort(new ExtensionComparer(ExtensionComparer.ORDER.DESC));
            // Within that group, b.png stays before d.dng in both directions; only the order of
            // the ranks is reversed.
            Assert.Equal(new[] { "a.avi", "b.png", "d.dng", "c.tif", "f.jpg", "e.x3f" }, listView.Items.Select(item => item.Text));
        }

        [Fact]
        public void AFileGoneBeforeDrawingLeavesTheTileWithoutThumbnail() => InHost(() =>
        {
            using (Tiles t = new Tiles())
            {
                CtmListViewItem item = t.AddFile("gone.jpg", Color.Red);
                int cacheErrors = 0;
                t.m_listView.CacheError += (sender, e) => cacheErrors++;
                // The file is deleted after getFileInfo succeeded, so the item keeps its file
                // information while the file itself is gone.
                File.Delete(item.FileName);

                using (Bitmap bmp = t.Draw())
                {
                    Color thumbnail = bmp.GetPixel(8 + 64, 8 + 80);
                    Assert.False(thumbnail.R > 200, thumbnail.ToString());
                }
                Assert.Null(item.ThumbnailImage);
                // The missing file leaves ThumbnailImage null and raises no CacheError.
                Assert.Equal(0, cacheErrors);
            }
        });
    }
}
