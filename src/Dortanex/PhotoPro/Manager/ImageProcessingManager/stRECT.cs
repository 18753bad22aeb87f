using System.Runtime.InteropServices;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// Rectangle in pixels as the developing library takes it (four ints, sequential).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct stRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public stRECT(int left, int top, int right, int bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }
    }
}
