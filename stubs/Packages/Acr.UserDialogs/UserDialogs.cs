// Stand-in for the Acr.UserDialogs package, which NuGet does not serve here: the types and members
// the app calls. The phone that hosts the app sets Instance to dialogs it can show.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }
    }

    public interface IUserDialogs
    {
        IProgressDialog Loading(string title, Action onCancel, string cancelText, bool show, MaskType? maskType);

        void ShowLoading(string title, MaskType? maskType);

        void HideLoading();

        Task AlertAsync(AlertConfig config);

        Task<bool> ConfirmAsync(ConfirmConfig config);

        void Toast(string message);

        void Toast(ToastConfig config);
    }

    public interface IProgressDialog
    {
    }

    public enum MaskType
    {
        Black
    }

    public class AlertConfig
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; }
    }

    public class ConfirmConfig : AlertConfig
    {
        public string CancelText { get; set; }
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
