/*
 * Signature for handlers that receive a sender and progress dialog event data.
 */
namespace Mobile.Component
{
    public delegate void ProgressDialogEventHandler(object sender, ProgressDialogEventArgs e);
}
