/*
 * Holds one static instance of each of four application command types. The instances are created
 * when the class is first used, so every reference gets the same object.
 */
using MinoDor.ViewModel.Commands;
using PhotoSort.ViewModel.Commands;

namespace PhotoSort.Helper
{
    public static class CommandHelper
    {
        public static readonly CloseApplicationCommand CloseApplication = new CloseApplicationCommand();
        public static readonly ShowApplicationCommand ShowApplication = new ShowApplicationCommand();
        public static readonly MinimizeApplicationCommand MinimzeApplication = new MinimizeApplicationCommand();
        public static readonly ToggleApplicationSizeCommand ToggleApplication = new ToggleApplicationSizeCommand();
    }
}
