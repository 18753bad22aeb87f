/*
 * Gives the partial class an empty constructor and an empty finalizer.
 */
namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class SetAdjustmentParametersUI
    {
        public SetAdjustmentParametersUI()
        {
        }

        ~SetAdjustmentParametersUI()
        {
        }
    }
}
