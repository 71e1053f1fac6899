/*
 * Event data that carries the settings of a progress dialog.
 */
namespace Mobile.Component
{
    using System;

    public class ProgressDialogEventArgs : EventArgs
    {
        public ProgressDialogOptions Options { get; set; }
    }
}
