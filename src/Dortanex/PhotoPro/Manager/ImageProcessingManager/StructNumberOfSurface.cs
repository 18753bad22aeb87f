/*
 * Holds ten pairs of uint fields named as surface counts and sizes, laid out sequentially so the
 * struct marshals as one fixed native block.
 */
using System.Runtime.InteropServices;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    // <Bugfix [D64]>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct StructNumberOfSurface
    {
        /// <summary>
        /// Field order sets the native layout: each numSurfaceN is directly followed by its
        /// sizeSurfaceN.
        /// </summary>
        public uint numSurface1;
        public uint sizeSurface1;
        public uint numSurface2;
        public uint sizeSurface2;
        public uint numSurface3;
        public uint sizeSurface3;
        public uint numSurface4;
        public uint sizeSurface4;
        public uint numSurface5;
        public uint sizeSurface5;
        public uint numSurface6;
        public uint sizeSurface6;
        public uint numSurface7;
        public uint sizeSurface7;
        public uint numSurface8;
        public uint sizeSurface8;
        public uint numSurface9;
        public uint sizeSurface9;
        public uint numSurface10;
        /// <summary>
        /// Twenty 4-byte fields under Pack = 8 need no padding, so the struct is 80 bytes.
        /// </summary>
        public uint sizeSurface10;
    }
}
