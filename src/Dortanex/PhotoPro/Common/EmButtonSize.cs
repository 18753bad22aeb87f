namespace Dortanex.PhotoPro.Common
{
    /// <summary>Button size</summary>
    public enum EmButtonSize : int
    {
        /// <summary>100% (96dpi)</summary>
        X100 = 0,

        /// <summary>125% (120dpi)</summary>
        X125,

        /// <summary>150% (144dpi)</summary>
        X150,
    }
}
