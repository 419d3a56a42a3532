/*
 * Back and forward navigation contract, with flags telling whether each direction is possible.
 */
namespace GarraRa.UI.Dialogs
{
    public interface IHistoryWindow
    {
        bool CanGoBack { get; }
        bool CanGoNext { get; }

        void GoBack();
        void GoNext();
    }
}
