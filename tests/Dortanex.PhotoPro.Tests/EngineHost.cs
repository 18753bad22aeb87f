using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;

namespace Dortanex.PhotoPro.Tests
{
    /// <summary>
    /// The engine finds its native libraries and the GPU-info helper relative to the entry assembly (folder +
    /// "/../../", "/../../../Resources"), which a test runner does not have: the jobs run in an AppDomain (one a
    /// name) whose entry assembly is an empty program in the test output folder, the place of the program that
    /// hosts the engine. Each domain has a temporary folder of its own (Dir), deleted when the test run ends.
    /// </summary>
    internal static class EngineHost
    {
        private static readonly Dictionary<string, AppDomain> s_domains = new Dictionary<string, AppDomain>();

        public static void Run(string name, CrossAppDomainDelegate job)
        {
            if (!s_domains.TryGetValue(name, out AppDomain domain))
            {
                string app = AppDomain.CurrentDomain.BaseDirectory, exe = Path.Combine(app, "EngineHost.exe");
                if (!File.Exists(exe))
                {
                    AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("EngineHost"), AssemblyBuilderAccess.Save, app);
                    TypeBuilder tb = ab.DefineDynamicModule("EngineHost", "EngineHost.exe").DefineType("EngineHost", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
                    MethodBuilder main = tb.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
                    main.GetILGenerator().Emit(OpCodes.Ret);
                    tb.CreateType();
                    ab.SetEntryPoint(main);
                    ab.Save("EngineHost.exe");
                }
                s_domains[name] = domain = AppDomain.CreateDomain(name, null, new AppDomainSetup { ApplicationBase = app });
                string dir = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
                domain.SetData("dir", dir);
                AppDomain.CurrentDomain.DomainUnload += (sender, e) => { try { Directory.Delete(dir, true); } catch (IOException) { } };
                domain.ExecuteAssembly(exe);
            }
            domain.SetData("job", job);
            domain.DoCallBack(RunJob);
        }

        // assertion exceptions do not cross AppDomains: their text does
        private static void RunJob()
        {
            try { ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("job"))(); }
            catch (Exception e) { throw new InvalidOperationException(e.ToString()); }
        }

        /// <summary>Inside a host domain: its temporary folder, created.</summary>
        public static string Dir => Directory.CreateDirectory((string)AppDomain.CurrentDomain.GetData("dir")).FullName;

        /// <summary>A bottom-up BMP (BITMAPINFOHEADER) of the given bits a pixel; its rows of zeros begin at 54.</summary>
        public static byte[] Bmp(int width, int height, short bits)
        {
            byte[] bmp = new byte[54 + ((width * bits / 8 + 3) & ~3) * height];
            bmp[0] = (byte)'B'; bmp[1] = (byte)'M';
            BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
            BitConverter.GetBytes(54).CopyTo(bmp, 10);
            BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(width).CopyTo(bmp, 18);
            BitConverter.GetBytes(height).CopyTo(bmp, 22);
            BitConverter.GetBytes((short)1).CopyTo(bmp, 26);
            BitConverter.GetBytes(bits).CopyTo(bmp, 28);
            return bmp;
        }
    }
}
