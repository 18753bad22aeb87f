using System;
using System.Windows.Forms;

namespace FileConverter
{
    /// <summary>
    /// Start of FileConverter.exe: the FileConverter form opens the IPC server
    /// (FileConverter_Process/message) and serves requests; it is never shown.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            using (FileConverter converter = new FileConverter())
            {
                Application.Run();
            }
        }
    }
}
