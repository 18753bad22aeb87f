namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// No value is set explicitly, so the members run from 0 to 4 in the order listed.
    /// </summary>
    public enum E_FREE_DLL : uint
    {
        E_FREE_DLL_WINDOW,
        E_FREE_DLL_ALL,
        E_FREE_DLL_UNUSED,
        E_FREE_DLL_LARGEST,
        E_FREE_DLL_INACTIVATE,
    }
}
