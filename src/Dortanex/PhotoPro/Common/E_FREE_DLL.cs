/*
 * Uint-backed release kinds. The first five members take 0 to 4 implicitly, then come explicit
 * values 100 to 102 and aliases.
 */
namespace Dortanex.PhotoPro.Common
{
    public enum E_FREE_DLL : uint
    {
        E_FREE_DLL_WINDOW,
        E_FREE_DLL_ALL,
        E_FREE_DLL_UNUSED,
        E_FREE_DLL_LARGEST,
        E_FREE_DLL_INACTIVATE,

        E_FREE_DLL_NONE = 100,
        E_FREE_DLL_FinalizeDLLMemory_SoftwareRenderingBorderColor = 101,
        E_FREE_DLL_LTNRML = 102,
        /// <summary>
        /// Aliases share values; for example, E_FREE_DLL_FinalizeDLLMemory equals E_FREE_DLL_ALL,
        /// which is 1.
        /// </summary>
        NONE = E_FREE_DLL_NONE,
        E_FREE_DLL_FinalizeDLLMemory = E_FREE_DLL_ALL,
        FREE_DLL_MAIN_GC_WINDOWRELEASE = E_FREE_DLL_WINDOW,
        FREE_DLL_OTHERSTOP = E_FREE_DLL_INACTIVATE,
    }
}
