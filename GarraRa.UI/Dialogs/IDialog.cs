/*
 * Validiate takes a UserMessageList and returns bool; ClosingDialog receives whether to apply
 * changes.
 */
namespace GarraRa.UI.Dialogs
{
    public interface IDialog
    {
        bool Validiate(UserMessageList userMessages);
        void ClosingDialog(bool applyChanges);
    }
}
