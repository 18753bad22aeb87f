namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// Class of delegate for the running progression bar.
    /// </summary>
    public delegate int funcProgressBarPtr(int iPercentage);
}
