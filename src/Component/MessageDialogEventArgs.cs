/*
 * Event data that carries the settings of a message dialog.
 */
namespace Mobile.Component
{
    using System;

    public class MessageDialogEventArgs : EventArgs
    {
        public MessageDialogOptions Options { get; set; }
    }
}
