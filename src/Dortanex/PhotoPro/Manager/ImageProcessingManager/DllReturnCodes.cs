namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// Result the DynamicProgramLoad* surface classes give when the library lacks the export
    /// (4, as the other copies of these classes return).
    /// </summary>
    public enum DllReturn
    {
        FILE = 4,
    }

    /// <summary>
    /// Result the DynamicProgramLoad* developing classes give when the library lacks the export.
    /// </summary>
    public enum E_RETURN_CODE_DLL
    {
        RTCDLL_ARGUMENT_ERROR = 2,
    }

    /// <summary>
    /// Debug item 68 of the adjustment parameters (carried, never read).
    /// </summary>
    public enum enDeug68
    {
    }
}
