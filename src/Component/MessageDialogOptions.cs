/*
 * Holds the settings for one message dialog: its type, title, text, button titles, icon, a native
 * flag and optional callbacks. The constructor fills in defaults.
 */
namespace Mobile.Component
{
    using System;

    using Xamarin.Forms;

    public class MessageDialogOptions
    {
        /// <summary>
        /// Sets defaults so an unchanged instance is already usable: a single-button alert with an
        /// Ok button. The callback properties stay null and UseNative stays false.
        /// </summary>
        public MessageDialogOptions()
        {
            DialogTitle = "Alert";
            Message = "This is an Alert message.";
            DialogType = MessageDialogType.SingleButton;
            FirstButtonTitle = "Ok";
            SecondButtonTitle = "Try Again";
            IconType = MessageIconType.None;
        }

        public MessageDialogType DialogType { get; set; }

        public string DialogTitle { get; set; }

        public string Message { get; set; }

        public Action ShowCompletionDel { get; set; }

        public Action ToastCompletionDel { get; set; }

        public Action FirstButtonClickDel { get; set; }

        public Action SecondButtonClickDel { get; set; }

        public Action CancelClickDel { get; set; }

        public string FirstButtonTitle { get; set; }

        public string SecondButtonTitle { get; set; }

        public MessageIconType IconType { get; set; }

        public bool UseNative { get; set; }
    }
}
