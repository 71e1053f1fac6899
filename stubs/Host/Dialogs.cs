// Part of the stand-in phone: the dialogs the app shows through Acr.UserDialogs, printed on the
// phone's screen when they are shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace Host
{
    public class Dialogs : IUserDialogs
    {
        readonly TextWriter screen;
        TaskCompletionSource<bool> confirm;
        string confirmText;

        public Dialogs(TextWriter screen)
        {
            this.screen = screen;
        }

        /// <summary>
        /// Every dialog line shown so far.
        /// </summary>
        public List<string> Shown { get; } = new List<string>();

        /// <summary>
        /// The next input line answers the open confirm, if any: its OK text or "ok" confirms.
        /// </summary>
        public bool Answer(string line)
        {
            var open = confirm;
            if (open == null) return false;
            confirm = null;
            var text = line.Trim();
            open.SetResult(text.Equals("ok", StringComparison.OrdinalIgnoreCase) || text.Equals(confirmText, StringComparison.OrdinalIgnoreCase));
            return true;
        }

        public IProgressDialog Loading(string title, Action onCancel, string cancelText, bool show, MaskType? maskType)
        {
            if (show) ShowLoading(title, maskType);
            return new ProgressDialog();
        }

        public void ShowLoading(string title, MaskType? maskType) => Show($"(loading) {title}");

        public void HideLoading() => Show("(loading hidden)");

        public Task AlertAsync(AlertConfig config)
        {
            Show($"(alert) {config.Title}: {config.Message} [{config.OkText}]");
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(ConfirmConfig config)
        {
            confirmText = config.OkText;
            confirm = new TaskCompletionSource<bool>();
            Show($"(confirm) {config.Title}: {config.Message} [{config.OkText}] [{config.CancelText}]");
            return confirm.Task;
        }

        public void Toast(string message) => Show($"(toast) {message}");

        public void Toast(ToastConfig config) => Toast(config.Message);

        void Show(string line)
        {
            lock (Shown) Shown.Add(line);
            screen.WriteLine(line);
        }

        class ProgressDialog : IProgressDialog
        {
        }
    }
}
