/*
 * Tests the image-processing manager in two halves. The first half runs each job through
 * EngineHost in a domain named "engine". There, static fields hold one capability list, one
 * version-check manager and one image-processing manager, made lazily by Capabilities, so later
 * jobs in that domain reuse the loaded libraries and surfaces. Those jobs cover choosing a
 * capability entry by file version, camera model and process version, developing into a BMP
 * buffer, lending and returning surfaces, auto adjustment and clamping to a library's limits. The
 * second half needs no library: it checks the field-presence bit words, the class-to-struct copy
 * and cloning of the adjustment parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.VersionCheckManager;
using Xunit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// ImageProcessing part: engine discovery, develop, auto adjustment on the native stand-ins
    /// (stubs/native), and the rules of the adjustment parameters. The native jobs run in an EngineHost domain.
    /// </summary>
    public class ImageProcessingTests
    {
        /// <summary>
        /// The job runs as a CrossAppDomainDelegate, so the statics it touches are the copies of
        /// the domain it runs in; every test here passes the same domain name.
        /// </summary>
        private static void InEngine(CrossAppDomainDelegate job) => EngineHost.Run("engine", job);

        // ---- inside the engine domain ----
        private static ClassVersionCheckManager s_versionCheck;   // held as MainProcess holds it: its finalizer unloads the libraries
        /// <summary>
        /// Filled once by Capabilities; null until the first job in the domain asks for it.
        /// </summary>
        private static List<ClassDllCapabilityData> s_capabilities;
        /// <summary>
        /// Made and surface-initialized together with the list, then used by the develop, surface
        /// and auto-adjustment tests.
        /// </summary>
        private static ClassImageProcessingManager s_manager;
        /// <summary>
        /// Each percentage the callback receives is appended here; a test clears it before a
        /// develop whose progress it checks.
        /// </summary>
        private static readonly List<int> s_progress = new List<int>();
        /// <summary>
        /// Kept in a static field so the delegate handed to native calls stays reachable for the
        /// life of the domain; it always returns 0.
        /// </summary>
        private static readonly funcPtrPercentage s_progressCallBack = (percent, data) => { s_progress.Add(percent); return 0; };

        /// <summary>
        /// Lazy setup in a fixed order: preferences first, then the version check that fills the
        /// list, then the manager's surfaces. s_capabilities is set only after
        /// makeDllCapabilityDataList returns 0, so a failure there leaves it null and the next call
        /// tries again. A failure in initSurface comes after the list is stored and is not retried.
        /// </summary>
        private static List<ClassDllCapabilityData> Capabilities()
        {
            if (s_capabilities == null)
            {
                var list = new List<ClassDllCapabilityData>();
                Dortanex.PhotoPro.Manager.PreferenceManager.PreferenceManager.initialize();   // as MainProcess does first (GPU list)
                s_versionCheck = new ClassVersionCheckManager();
                Assert.Equal(0, s_versionCheck.makeDllCapabilityDataList(list));
                s_capabilities = list;
                s_manager = new ClassImageProcessingManager();
                Assert.Equal(0, s_manager.initSurface());
            }
            return s_capabilities;
        }

        /// <summary>A 24-bit BMP in native memory, every pixel (b, g, r).</summary>
        private static IntPtr Bmp(int w, int h, byte b, byte g, byte r)
        {
            // EngineHost.Bmp gives the file bytes of a 24-bit BMP; pixel data is taken to start
            // right after the 54-byte header (14-byte file header plus 40-byte info header).
            byte[] bytes = EngineHost.Bmp(w, h, 24);
            // The row stride comes from the array size, so any row padding is included: for 80 x
            // 60 an array of 14454 bytes gives (14454 - 54) / 60 = 240 bytes.
            int row = (bytes.Length - 54) / h;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++) { int o = 54 + y * row + x * 3; bytes[o] = b; bytes[o + 1] = g; bytes[o + 2] = r; }
            // The copy lives in unmanaged memory that the caller frees with Marshal.FreeHGlobal.
            IntPtr p = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, p, bytes.Length);
            return p;
        }

        /// <summary>
        /// Asks for the 8-bit JPEG/TIFF entry by process version alone: file version 0, empty model
        /// and firmware strings, and true as the last argument, the value the tests use for an
        /// image within the size limit.
        /// </summary>
        private static ClassDllCapabilityData ForJpeg()
        {
            return SelectDllCapabilityData.selectDllCapabilityData(Capabilities(), 0, "", ClassImageProcessingConst.ulProcessVersionJPEGTIFF8, "", true);
        }

        [Fact]
        public void EngineDiscoveryFindsTheSensorLibrariesAndPicksOneByCameraModelAndVersion()
        {
            InEngine(() =>
            {
                List<ClassDllCapabilityData> list = Capabilities();
                // At least one loaded library reports this exact process version, and the DP2
                // selection below must resolve to it.
                Assert.Contains(list, c => c.ulProcessVersion == 0x0001000300020000ul);
                ClassDllCapabilityData step = list[0];
                // The first entry's exposure step is 1/10, the same tenths in which exposure
                // values appear elsewhere in these tests.
                Assert.Equal(1, step.srExposureColorStep.slNum);
                Assert.Equal(10, step.srExposureColorStep.slDen);

                // X3F 2.3 of a DP2 -> F13M5, served by the F13 family library
                ClassDllCapabilityData dp2 = SelectDllCapabilityData.selectDllCapabilityData(list, ClassImageProcessingConst.uiX3FileVersion_v23, ClassImageProcessingConst.CammodelNameDP2, 0, "1.00", true);
                Assert.Equal(0x0001000300020000ul, dp2.ulProcessVersion);
                // a Merrill of X3F 3.0 -> the F20/DP20 library
                ClassDllCapabilityData merrill = SelectDllCapabilityData.selectDllCapabilityData(list, ClassImageProcessingConst.uiX3FileVersion_v30, ClassImageProcessingConst.CammodelNameDP2_Merrill, 0, "1.00", true);
                Assert.Equal(ClassImageProcessingConst.ulMajorVersionF20DP20, merrill.ulProcessVersion & ClassImageProcessingConst.ulMajorVersionMask);
                // JPEG and 16-bit TIFF by the process versions MainProcess gives them
                Assert.Equal(ClassImageProcessingConst.ulProcessVersionJPEGTIFF8, ForJpeg().ulProcessVersion);
                // Asking for a process version with no file version or camera returns the entry
                // that carries that same version.
                Assert.Equal(0xFFFE000000000000ul, SelectDllCapabilityData.selectDllCapabilityData(list, 0, "", 0xFFFE000000000000ul, "", true).ulProcessVersion);
                // unknown camera: nothing
                Assert.Null(SelectDllCapabilityData.selectDllCapabilityData(list, ClassImageProcessingConst.uiX3FileVersion_v23, "OTHER", 0, "1.00", true));
            });
        }

        [Fact]
        public void AnImageAboveTheLimitGetsTheTiff16CapabilityWithTheEngineOfItsCamera()
        {
            InEngine(() =>
            {
                List<ClassDllCapabilityData> list = Capabilities();
                ClassDllCapabilityData dp2 = SelectDllCapabilityData.selectDllCapabilityData(list, ClassImageProcessingConst.uiX3FileVersion_v23, ClassImageProcessingConst.CammodelNameDP2, 0, "1.00", true);
                ClassDllCapabilityData large = SelectDllCapabilityData.selectDllCapabilityData(list, ClassImageProcessingConst.uiX3FileVersion_v23, ClassImageProcessingConst.CammodelNameDP2, 0, "1.00", false);
                // The same DP2 request with false, as for an image above the limit, may return
                // another entry, but it must hold the same library handle object and the same
                // process version.
                Assert.Same(dp2.hdlDortanexDll, large.hdlDortanexDll);
                Assert.Equal(dp2.ulProcessVersion, large.ulProcessVersion);
                // unknown camera: nothing, as with the limit
                Assert.Null(SelectDllCapabilityData.selectDllCapabilityData(list, ClassImageProcessingConst.uiX3FileVersion_v23, "OTHER", 0, "1.00", false));
            });
        }

        [Fact]
        public void ASecondUserOfTheSharedLibrariesCollectedLeavesThemLoaded()
        {
            // A domain of its own, not "engine", so the libraries loaded here and the finalizers
            // that unload them leave the other tests' cached managers alone.
            EngineHost.Run("shared", () =>
            {
                Dortanex.PhotoPro.Manager.PreferenceManager.PreferenceManager.initialize();
                ClassVersionCheckManager versionCheck = new ClassVersionCheckManager();
                var list = new List<ClassDllCapabilityData>();
                Assert.Equal(0, versionCheck.makeDllCapabilityDataList(list));
                ClassImageProcessingManager manager = new ClassImageProcessingManager();
                Assert.Equal(0, manager.initSurface());

                // another version check and manager, made and dropped on a thread of their own, then collected
                Thread other = new Thread(() => { new ClassVersionCheckManager(); new ClassImageProcessingManager(); });
                other.Start();
                other.Join();
                GC.Collect();
                // Waiting for pending finalizers makes sure their unloading has run before the
                // checks.
                GC.WaitForPendingFinalizers();

                // Every entry's module handle must still be set after the other instance's
                // finalizer ran.
                Assert.All(list, c => Assert.NotEqual(IntPtr.Zero, c.hdlDortanexDll.ipModuleHandle));
                // Unmanaged out-buffers: one pointer-sized slot for the surface address and four
                // bytes for its number.
                IntPtr address = Marshal.AllocHGlobal(IntPtr.Size), index = Marshal.AllocHGlobal(4);
                Assert.Equal(0, manager.getSurface(manager.stNumberOfSurface.sizeSurface5, address, index));
                // Borrowing and returning a surface still succeeds, so the manager's native side
                // still works after the collection.
                Assert.Equal(0, manager.returnSurface(Marshal.ReadIntPtr(address), (uint)Marshal.ReadInt32(index)));
                Marshal.FreeHGlobal(address); Marshal.FreeHGlobal(index);
                // Keeps versionCheck reachable up to here, so its own finalizer cannot run before
                // the checks above.
                GC.KeepAlive(versionCheck);
            });
        }

        [Fact]
        public void DevelopGivesAnImageOfTheRequestedSizeForFullQuickAndCompose()
        {
            InEngine(() =>
            {
                ClassDllCapabilityData cap = ForJpeg();
                // Requests a 40 x 30 output from an 80 x 60 input; the class values reach the
                // library only through the struct that AdjustmentParametersClassDataToStructData
                // fills.
                var cls = new ClassAdjustmentParameters { usWidth = 40, usHeight = 30 };
                var st = new StructAdjustmentParameters();
                SetAdjustmentParameters.AdjustmentParametersClassDataToStructData(ref st, cls);
                var rcInput = new stRECT(0, 0, 80, 60);
                IntPtr input = Bmp(80, 60, 10, 20, 30);

                int size = 0;
                // The needed size is the BMP header plus 3 bytes per pixel: 40 x 3 x 30 + 54 =
                // 3654 bytes, with no row padding since 120 is a multiple of 4.
                Assert.Equal(0, s_manager.getOutputImageSize(st, cap, 0, "", cap.ulProcessVersion, rcInput, 3, 0, "", ref size));
                Assert.Equal(40 * 3 * 30 + 54, size);

                IntPtr output = Marshal.AllocHGlobal(size);
                bool useSurface = false;
                s_progress.Clear();
                // Develops into the buffer just sized; the progress percentages land in s_progress
                // and must reach 100.
                Assert.Equal(0, s_manager.editImage(ref st, cap, rcInput, 3, new stRECT(), 0, input, s_progressCallBack, IntPtr.Zero, ref output, ref useSurface, "", 1));
                // In the output BMP, offsets 18 and 22 are the info header's width and height
                // fields.
                Assert.Equal(40, Marshal.ReadInt32(output, 18));
                Assert.Equal(30, Marshal.ReadInt32(output, 22));
                Assert.Equal(30, Marshal.ReadByte(output, 54 + 2));           // red of the first pixel, from the input
                Assert.Contains(100, s_progress);

                // The quick path writes a smaller 16 x 12 result into the same 3654-byte buffer,
                // so no new buffer is needed.
                st.usWidth = 16; st.usHeight = 12;
                Assert.Equal(0, s_manager.editImage_quick(st, cap, rcInput, 3, new stRECT(), 9, input, s_progressCallBack, IntPtr.Zero, ref output, ref useSurface, "", 1));
                Assert.Equal(16, Marshal.ReadInt32(output, 18));

                // composeImage returns 0 when its two integer arguments after the file name are 2
                // and 1, and returns 2 when they are 2 and 2.
                Assert.Equal(0, s_manager.composeImage(st, cap, rcInput, 3, new stRECT(), 0, input, s_progressCallBack, IntPtr.Zero, ref useSurface, "", 2, 1, 0.01f));
                Assert.Equal(2, s_manager.composeImage(st, cap, rcInput, 3, new stRECT(), 0, input, s_progressCallBack, IntPtr.Zero, ref useSurface, "", 2, 2, 0.01f));
                // Both buffers are freed only after all three calls, since each of them reads the
                // same input.
                Marshal.FreeHGlobal(output);
                Marshal.FreeHGlobal(input);
            });
        }

        [Fact]
        public void OutputLargerThanTheBufferIsRefusedAndSurfacesAreLentAndTakenBack()
        {
            InEngine(() =>
            {
                ClassDllCapabilityData cap = ForJpeg();
                // The struct is set directly because only the requested size matters here: 2000 x
                // 1000 x 3 = 6,000,000 bytes.
                var st = new StructAdjustmentParameters { usWidth = 2000, usHeight = 1000 };
                // The output buffer holds only 54 bytes, and the develop below is refused with -13
                // because of the requested size.
                IntPtr input = Bmp(4, 4, 0, 0, 0), output = Marshal.AllocHGlobal(54);
                bool useSurface = false;
                // 2000 x 1000 x 3 bytes do not fit one 1,000,000-byte unit
                Assert.Equal(-13, s_manager.editImage(ref st, cap, new stRECT(0, 0, 4, 4), 3, new stRECT(), 0, input, s_progressCallBack, IntPtr.Zero, ref output, ref useSurface, "", 1));

                IntPtr address = Marshal.AllocHGlobal(IntPtr.Size), index = Marshal.AllocHGlobal(4);
                // sizeSurface5 is both the size asked for and the upper bound that the lent
                // surface's table size must stay within.
                uint size5 = s_manager.stNumberOfSurface.sizeSurface5;
                Assert.Equal(0, s_manager.getSurface(size5, address, index));
                // The surface number packs a 1-based size kind in bits 16 to 23; for example
                // 0x030000 gives kind 3, read from table index 2.
                uint number = (uint)Marshal.ReadInt32(index);
                // the size kind tells how many units the surface holds (Const.SURFACE_NUMSIZETABLE)
                Assert.True(Const.SURFACE_NUMSIZETABLE[(int)((number & 0xFFFF00) >> 16) - 1] <= size5);
                IntPtr surface = Marshal.ReadIntPtr(address);
                Assert.Equal(-13, s_manager.getSurface(size5, address, index));   // slot 5 has one surface
                // Returning with number 0 is accepted, and the same address is then lent again, so
                // the slot is freed by this call.
                Assert.Equal(0, s_manager.returnSurface(surface, 0));
                Assert.Equal(0, s_manager.getSurface(size5, address, index));
                Assert.Equal(surface, Marshal.ReadIntPtr(address));
                // Handed back with its real number, so the slot is free for later tests in the
                // domain.
                Assert.Equal(0, s_manager.returnSurface(surface, number));
                Marshal.FreeHGlobal(address); Marshal.FreeHGlobal(index); Marshal.FreeHGlobal(output); Marshal.FreeHGlobal(input);
            });
        }

        [Fact]
        public void AutoAdjustmentFillsTheParametersFromTheLibrarysAnswer()
        {
            InEngine(() =>
            {
                ClassDllCapabilityData cap = ForJpeg();
                // A fresh parameter object: no presence bit is set until the auto adjustment fills
                // a field.
                var cls = new ClassAdjustmentParameters();
                IntPtr dark = Bmp(32, 32, 30, 30, 30);
                // A uniform grey 30 image; an exposure-and-colour request must fill
                // srExposureColor and set its presence bit while the colour-balance bit stays
                // clear.
                Assert.Equal(0, s_manager.getAutoAdjustmentParameters(cap.hdlDortanexDll, cls, 0, dark, E_SELF_ADJ.E_SELF_ADJ_EXPOSURE_COLOR, 0, 0, s_progressCallBack, IntPtr.Zero));
                Assert.Equal(10, cls.srExposureColor.slDen);
                Assert.Equal(20, cls.srExposureColor.slNum);          // log2(118/30) = 1.98 EV, in tenths
                Assert.True(SetAdjustmentParameters.IsFieldPresents(cls, EAdjustmentParameters.E_FID_srExposureColor));
                Assert.False(SetAdjustmentParameters.IsFieldPresents(cls, EAdjustmentParameters.E_FID_usColorAdjustRed));

                IntPtr reddish = Bmp(8, 8, 100, 100, 200);
                // The same object is reused: a colour-balance request on a red-heavy image moves
                // red below 0x8000 and blue above it, and adds that field's presence bit.
                Assert.Equal(0, s_manager.getAutoAdjustmentParameters(cap.hdlDortanexDll, cls, 0, reddish, E_SELF_ADJ.E_SELF_ADJ_COLOR_BALANCE, 0, 0, s_progressCallBack, IntPtr.Zero));
                Assert.True(cls.usColorAdjustRed < 0x8000 && cls.usColorAdjustBlue > 0x8000);
                Assert.True(SetAdjustmentParameters.IsFieldPresents(cls, EAdjustmentParameters.E_FID_usColorAdjustRed));
                Marshal.FreeHGlobal(dark); Marshal.FreeHGlobal(reddish);
            });
        }

        [Fact]
        public void LimitsOfTheLibraryClampAValue()
        {
            InEngine(() =>
            {
                ClassDllCapabilityData cap = ForJpeg();
                // Fit takes maximum, value and minimum in that order. 35/10 = 3.5 is above the
                // library's maximum and comes back with numerator 20, -7/2 = -3.5 comes back as
                // -20, and 5/10 lies inside and is kept.
                var high = new ClassAdjustmentParameters.SRATIONAL { slNum = 35, slDen = 10 };
                var low = new ClassAdjustmentParameters.SRATIONAL { slNum = -7, slDen = 2 };
                var inside = new ClassAdjustmentParameters.SRATIONAL { slNum = 5, slDen = 10 };
                Assert.Equal(20, ClassAdjustmentParametersUtil.Fit(cap.srExposureColorMax, high, cap.srExposureColorMin).slNum);
                Assert.Equal(-20, ClassAdjustmentParametersUtil.Fit(cap.srExposureColorMax, low, cap.srExposureColorMin).slNum);
                Assert.Equal(5, ClassAdjustmentParametersUtil.Fit(cap.srExposureColorMax, inside, cap.srExposureColorMin).slNum);
                // A zero denominator is not a valid rational, and Fit returns the value unchanged
                // instead of clamping it.
                var invalid = new ClassAdjustmentParameters.SRATIONAL { slNum = 99, slDen = 0 };
                Assert.Equal(99, ClassAdjustmentParametersUtil.Fit(cap.srExposureColorMax, invalid, cap.srExposureColorMin).slNum);
            });
        }

        // ---- rules of the adjustment parameters (no native library) ----

        [Fact]
        public void FieldPresentsAreSetClearedAndCountedPerWord()
        {
            var cls = new ClassAdjustmentParameters();
            // A field id maps to bit id % 32 of word id / 32; srExposureColor lands on bit 15 of
            // word 0, as the first assertion checks.
            SetAdjustmentParameters.SetFieldPresents(cls, EAdjustmentParameters.E_FID_srExposureColor);             // word 0
            SetAdjustmentParameters.SetFieldPresents(cls, (int)SetAdjustmentParameters.E_FIELD_CONSTANT.FIELD_TRIMMING_POINT_LEFT); // word 2
            // 191 = 5 x 32 + 31, the top bit of the sixth word, hence 0x80000000.
            SetAdjustmentParameters.SetFieldPresents(cls, 191);                                                        // last bit of word 5
            // 192 would fall in a seventh word, past the six words that exist, so no word changes.
            SetAdjustmentParameters.SetFieldPresents(cls, 192);                                                        // outside: ignored
            Assert.Equal(1u << 15, cls.ulFieldPresents0);
            Assert.Equal(1u << ((int)EAdjustmentParameters.E_FID_usTrimmingLeft % 32), cls.ulFieldPresents2);
            Assert.Equal(0x80000000u, cls.ulFieldPresents5);
            Assert.True(SetAdjustmentParameters.IsFieldPresents(cls, EAdjustmentParameters.E_FID_usTrimmingLeft));
            Assert.False(SetAdjustmentParameters.IsFieldPresents(cls, EAdjustmentParameters.E_FID_srContrastColor));
            // Three bits were set in all, so the stored count becomes 3; id 192 added nothing.
            SetAdjustmentParameters.SetNumberOfFields(cls);
            Assert.Equal(3, cls.usNumberOfFieldsInner);

            // Clearing the only bit of word 0 leaves that word zero, while the other words keep
            // their bits.
            SetAdjustmentParameters.ReSetFieldPresents(cls, EAdjustmentParameters.E_FID_srExposureColor);
            Assert.Equal(0u, cls.ulFieldPresents0);
            Assert.False(cls.IsFieldPresentsOrg(EAdjustmentParameters.E_FID_usTrimmingLeft));   // the words as first read stay apart
        }

        [Fact]
        public void StructAndClassCarryTheSameValuesAndCloneIsIndependent()
        {
            // bool fields travel as ushort 1 in the struct and come back as true.
            var cls = new ClassAdjustmentParameters { usWidth = 640, bFlash = true, bGPUProcessing = true };
            cls.srExposureColor = new ClassAdjustmentParameters.SRATIONAL { slNum = -3, slDen = 10 };
            SetAdjustmentParameters.SetFieldPresents(cls, EAdjustmentParameters.E_FID_srExposureColor);
            var st = new StructAdjustmentParameters();
            SetAdjustmentParameters.AdjustmentParametersClassDataToStructData(ref st, cls);
            Assert.Equal(1, st.usFlash);
            Assert.Equal(1, st.usGPUProcessing);

            var back = new ClassAdjustmentParameters();
            SetAdjustmentParameters.AdjustmentParametersStructDataToClassData(back, st);
            Assert.Equal(640, back.usWidth);
            Assert.True(back.bFlash);
            Assert.Equal(-3, back.srExposureColor.slNum);
            // The presence words go through the struct too, so the round trip keeps the record of
            // which fields were set.
            Assert.Equal(cls.ulFieldPresents0, back.ulFieldPresents0);

            // Changing the copy's width and replacing its rational must leave the original alone,
            // while the presence words are copied over.
            ClassAdjustmentParameters copy = cls.clone();
            copy.usWidth = 1;
            copy.srExposureColor = new ClassAdjustmentParameters.SRATIONAL { slNum = 9, slDen = 10 };
            Assert.Equal(640, cls.usWidth);
            Assert.Equal(-3, cls.srExposureColor.slNum);
            Assert.Equal(cls.ulFieldPresents0, copy.ulFieldPresents0);
        }
    }
}
