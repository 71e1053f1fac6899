/*
 * Signature for handlers that receive a sender and message dialog event data.
 */
namespace Mobile.Component
{
    public delegate void MessageDialogEventHandler(object sender, MessageDialogEventArgs e);
}
