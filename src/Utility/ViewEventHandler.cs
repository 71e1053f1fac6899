/*
 * Signature for handlers that receive a sender and view event data.
 */
namespace Mobile.Utility
{
    public delegate void ViewEventHandler(object sender, ViewEventArgs e);
}
