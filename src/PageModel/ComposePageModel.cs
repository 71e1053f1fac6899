/*
 * Holds the state of the compose screen and sends or stores SMS messages. Body and Recipients are
 * the edited fields. Numbers merges Recipients with the selected phone book contacts into the
 * comma list that Send posts. Save writes a draft to the local SQLite Message table on the main
 * thread and records its ID in MsgID, so later saves replace that row. Send checks the stored
 * account credentials and posts the form to the send endpoint on a worker task. It reports the XML
 * reply in an alert and stores the reply as an incoming message. PageLoad reloads an existing
 * message when MsgID was set.
 */
using System;
using Mobile.Services;
using System.Threading.Tasks;
using Xamarin.Forms;
using Mobile.Component;
using System.Xml.Linq;
using Mobile.Model.Account;
using System.Collections.Generic;
using Mobile.Model;
using Mobile.PageModel;
using System.Linq;
using System.Windows.Input;
using Mobile.Model.DB;
using static Xamarin.Forms.DataTemplateSelector;
using Mobile.Page;
using Mobile.Utility;

namespace Mobile.PageModel
{
    public class ComposePageModel : BasePageModel
    {
        public ComposePageModel()
        {
            LeftImageIsVisible = true;
            RightImageIsVisible = true;
            // This is the default title; the Body setter replaces it with a character count.
            Title = "Compose";
        }

        /// <summary>
        /// Null until the message is stored; once set, Save replaces that row instead of inserting
        /// a new one.
        /// </summary>
        int? msgID;
        public int? MsgID
        {
            get { return msgID; }
            set
            {
                if (Equals(msgID, value))
                {
                    return;
                }
                msgID = value;
                OnPropertyChanged("MsgID");
            }
        }

        string recipients;
        /// <summary>
        /// Free text typed by the user. Its setter also raises Numbers, because Numbers is built
        /// from it.
        /// </summary>
        public string Recipients
        {
            get { return recipients; }
            set
            {
                if (string.Equals(recipients, value, StringComparison.Ordinal))
                {
                    return;
                }
                recipients = value;
                OnPropertyChanged("Numbers");
                OnPropertyChanged("Recipients");
            }
        }

        string _body;
        /// <summary>
        /// Private backing property read by Send and Save. It raises change events for both Body
        /// and body, while the public Body setter adds the title update.
        /// </summary>
        string body
        {
            get { return _body; }
            set
            {
                if (string.Equals(_body, value, StringComparison.Ordinal))
                {
                    return;
                }
                _body = value;
                OnPropertyChanged("Body");
                OnPropertyChanged("body");
            }
        }

        public override void PageLoad()
        {
            base.PageLoad();
            // Assigning through the public setters makes Body also set the title's character
            // count.
            if (MsgID.HasValue)
            {
                using (var dbManager = new SqLiteService())
                {
                    var msg = dbManager.Connection.Get<Model.Message>(MsgID.Value);
                    Recipients = msg.Numbers;
                    Body = msg.Body;
                }
            }
        }


        /// <summary>
        /// Title tracks the body length: "Hello" gives "Compose(5)", while null or empty gives
        /// "Compose".
        /// </summary>
        public string Body
        {
            get { return body; }
            set
            {
                if (string.Equals(Body, value, StringComparison.Ordinal))
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    Title = "Compose";
                }
                else
                {
                    Title = string.Format("Compose({0})", value.Length);
                }
                body = value;
                OnPropertyChanged("Body");
            }
        }

        /// <summary>
        /// Returns Recipients unchanged when no contact list is set. Otherwise each selected
        /// contact's number is trimmed and stripped of spaces, then Recipients is appended if not
        /// blank. Example: contacts "080 12" (selected) and "090 34" (not selected) with Recipients
        /// "0701" give "08012,0701". Toggling a contact's flag raises no change event for Numbers;
        /// only assigning Recipients or Contacts does.
        /// </summary>
        public string Numbers
        {
            get
            {
                if (Contacts != null)
                {
                    var recipients = Contacts.Where(s => s.selected)
                                             .Select(s => s.Number.Trim().Replace(" ", string.Empty)).ToList();
                    if (!string.IsNullOrWhiteSpace(Recipients))
                    {
                        recipients.Add(Recipients);
                    }
                    return string.Join(",", recipients);
                }
                return Recipients;
            }
        }

        List<Contact> contacts;
        /// <summary>
        /// Compared by reference, so changing items inside the same list raises nothing.
        /// </summary>
        public List<Contact> Contacts
        {
            get { return contacts; }
            set
            {
                if (contacts == value)
                {
                    return;
                }
                contacts = value;
                OnPropertyChanged("Numbers");
                OnPropertyChanged("PhoneBookCommand");
                OnPropertyChanged("Contacts");
            }
        }

        /// <summary>
        /// Each get builds a new Command; this one opens the settings page.
        /// </summary>
        public override ICommand RightCommand
        {
            get
            {
                return new Command(() =>
                {
                   this.PushAsync(new SettingPage());
                });
            }
        }


        /// <summary>
        /// Saves with alerts shown, unlike the silent save inside Send.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return new Command(() =>
                {
                    Save();
                });
            }
        }

        /// <summary>
        /// Passes the current list, possibly null, which PhoneBookPage turns into an empty list.
        /// </summary>
        public ICommand PhoneBookCommand
        {
            get
            {
                return new Command(() =>
                {
                    PushAsync(new PhoneBookPage { Contacts = Contacts});
                });
            }
        }

        public async Task Send()
        {
            // With no stored token an empty one is used, so the credentials are blank and the
            // settings page opens instead.
            var userToken = CurrentUserToken ?? new UserToken();
            var Password = userToken.Password;
            var UserName = userToken.UserName;
            var Sender = userToken.Sender;
            // Any blank credential sends the user to settings before any progress indicator is
            // shown.
            if (string.IsNullOrWhiteSpace(Sender) || string.IsNullOrWhiteSpace(Password) || string.IsNullOrWhiteSpace(UserName))
            {
                PushAsync(new SettingPage());
                return;
            }
            ShowProgressIndicator();
            // BeginNewTask takes an Action, so this async lambda runs as async void. The awaited
            // task ends at the lambda's first await, and the post, alerts and database write
            // continue after it.
            await WorkerService.BeginNewTask(async () =>
            {
                string resp = string.Empty;
                // Checks the merged Numbers, so selected contacts alone are enough as recipients.
                // This return comes before the try block, so no reply is stored.
                if (string.IsNullOrWhiteSpace(body) || string.IsNullOrWhiteSpace(Numbers))
                {
                    HideProgressIndicator();
                    ShowAlert(new MessageDialogOptions
                    {
                        DialogType = MessageDialogType.SingleButton,
                        DialogTitle = "Whoops!",
                        Message = "Message body and recipients fields are required",
                        FirstButtonTitle = "Ok",
                    });
                    return;
                }
                try
                {
                    // Stores the draft without alerts. Save is queued on the main thread and
                    // stores Recipients, not the merged Numbers.
                    Save(false);

                    var data = new Dictionary<string, string>
                        {
                            {"UserName", UserName},
                            {"Password", Password},
                            {"Sender", Sender},
                            {"Message", body},
                            {"Numbers", Numbers},
                            {"Signature", Signature},
                            {"Domain", Constant.Domain}
                        };
                    var respContent = await HttpService<string>.PostAsync(Constant.SendEndpoint, data);
                    // The payload is parsed before the success check, so a reply that is not XML
                    // throws into the catch block and shows the generic error.
                    var xml = XDocument.Parse(respContent.PayLoad);
                    if (respContent.IsSuccessful)
                    {
                        // Root.Value is the concatenated text of the root element, shown as the
                        // alert message.
                        resp = xml?.Root?.Value ?? "Message sent successfully";
                        ShowAlert(new MessageDialogOptions
                        {
                            DialogType = MessageDialogType.SingleButton,
                            DialogTitle = "Message",
                            Message = resp,
                        });
                    }
                    else
                    {
                        // The server text is kept for storage, but the alert shows a fixed
                        // message.
                        resp = xml?.Root?.Value ?? "Message not sent successfully";
                        ShowAlert(new MessageDialogOptions
                        {
                            DialogType = MessageDialogType.SingleButton,
                            DialogTitle = "Whoops!",
                            Message = "Message not sent successfully",
                            FirstButtonTitle = "Ok",
                        });
                    }
                }
                catch (Exception ex)
                {
                    LogService.Log(ex.ToString());
                    resp = "Message not sent";
                    ShowAlert(new MessageDialogOptions
                    {
                        DialogType = MessageDialogType.SingleButton,
                        DialogTitle = "Error!",
                        Message = "An error occured, please try again.",
                        FirstButtonTitle = "Ok",
                    });
                }
                finally
                {
                    // Whatever ended up in resp, the server reply or "Message not sent", is stored
                    // as an incoming message, so it appears in the message list as a received
                    // bubble.
                    if (!string.IsNullOrEmpty(resp))
                    {
                        using (var dbManager = new SqLiteService())
                        {
                            var msg = new Message()
                            { Body = resp, IsIncoming = true };
                            dbManager.Connection.Insert(msg);
                        }
                    }
                    HideProgressIndicator();
                }
            });
        }

        /// <summary>
        /// Runs on the main thread. A blank body only raises an alert when showAlert is true.
        /// Otherwise the row for MsgID is loaded and replaced, or a new row is inserted, with the
        /// current body, raw Recipients and local time, marked outgoing.
        /// </summary>
        void Save(bool showAlert = true)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(body))
                    {
                        if (showAlert)
                        {
                            ShowAlert(new MessageDialogOptions
                            {
                                DialogType = MessageDialogType.SingleButton,
                                DialogTitle = "Whoops!",
                                Message = "Message body is required",
                            });
                        }
                    }
                    else
                    {
                        using (var dbManager = new SqLiteService())
                        {
                            var msg = MsgID.HasValue ? dbManager.Connection.Get<Model.Message>(MsgID.Value)
                                : new Model.Message();
                            msg.Body = body;
                            msg.Numbers = Recipients;
                            msg.UpdatedOn = DateTime.Now;
                            msg.IsIncoming = false;
                            if (MsgID.HasValue)
                            {
                                dbManager.Connection.InsertOrReplace(msg);
                            }
                            else
                            {
                                dbManager.Connection.Insert(msg);
                            }
                            // MsgID takes the row's ID, so later saves from this model go through
                            // InsertOrReplace.
                            MsgID = msg.ID;
                            if (showAlert)
                            {
                                ShowAlert(new MessageDialogOptions
                                {
                                    DialogType = MessageDialogType.SingleButton,
                                    DialogTitle = "Message",
                                    Message = "Message saved successfully",
                                });
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Failures are swallowed; during Send, where showAlert is false, they pass
                    // silently.
                    if (showAlert)
                    {
                        ShowAlert(new MessageDialogOptions
                        {
                            DialogType = MessageDialogType.SingleButton,
                            DialogTitle = "Whoops!",
                            Message = "Message not saved successfully",
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Clearing Body resets the title to "Compose". MsgID is kept, so a later save overwrites
        /// the same stored message.
        /// </summary>
        public ICommand ClearCommand
        {
            get
            {
                return new Command(() =>
                {
                    Body = string.Empty;
                    Recipients = string.Empty;
                });
            }
        }

        /// <summary>
        /// Same action as RightCommand.
        /// </summary>
        public ICommand SettingCommand
        {
            get
            {
                return new Command(() =>
                {
                    PushAsync(new SettingPage());
                });
            }
        }

        public ICommand SendCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Send is started on the main thread, so its settings navigation and progress
                    // indicator run there.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Send();
                    });
                });
            }
        }


    }
}
