/*
 * Edits the stored account credentials and checks a balance. PageLoad fills UserName, Password and
 * Sender from the saved user token, ClosePage writes them back, and Send posts them with the
 * device signature to the balance endpoint. Results and validation errors appear as one-button
 * alerts, and a progress indicator covers the request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Mobile.Component;
using Mobile.Services;
using Mobile.Utility;
using Xamarin.Forms;
using System.Xml.Linq;

namespace Mobile.PageModel
{
	public class SettingPageModel : BasePageModel
	{
		#region Constructor

		public SettingPageModel()
		{
			// Shows the back button, whose command is the inherited ClosePageCommand.
			LeftImageIsVisible = true;
		}

		public override void PageLoad()
		{
			base.PageLoad();

		    // When no token is stored, an empty one is used, so the three fields take its values
		    // instead of the code failing on null.
		    var userToken = CurrentUserToken ?? new Model.Account.UserToken();

            this.Password = userToken.Password;

            this.UserName = userToken.UserName;

            this.Sender = userToken.Sender;

		}

		/// <summary>
		/// base.ClosePage only queues the pop, so the token below is built from the current field
		/// values and written to SQLite straight away. Xamarin.Forms application properties are
		/// flushed after that. Because this is async void, the caller cannot observe failures here.
		/// </summary>
		public override async void ClosePage()
		{
		    base.ClosePage();

		    this.CurrentUserToken = new Model.Account.UserToken()
		    {
		        Password = Password,

		        UserName = UserName,

                Sender = Sender
		    };

		    await Application.Current.SavePropertiesAsync();
		}

        #endregion

        #region Commands

        public ICommand BalanceCommand
        {
            get
            {
                // Builds a new Command on each read. It awaits Send, which supplies the progress
                // indicator and the alerts.
                return new Command(async () => {await Send();});
            }
        }

        #endregion
        
        #region Bindable properties

        private string sender;

        public string Sender
        {
            
            set
            {
                if (String.Equals(sender, value, StringComparison.CurrentCulture))
                {
                    return;
                }

                sender = value;

                this.OnPropertyChanged("Sender");
            }

            get
            {
                return sender;
            }
        }

        private string password;

        public string Password
        {
            set
            {
                if (String.Equals(password, value, StringComparison.CurrentCulture))
                {
                    return;
                }

                password = value;

                this.OnPropertyChanged("Password");
            }

            get
            {
                return password;
            }
        }

        private string username;

        public string UserName
        {
            set
            {
                if (String.Equals(username, value, StringComparison.CurrentCulture))
                {
                    return;
                }

                username = value;

                this.OnPropertyChanged("UserName");
            }

            get
            {
                return username;
            }
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// The indicator is shown before the work starts. The empty-field check must hide it itself
        /// because it returns before the try block, whose finally hides it on every other path.
        /// </summary>
        public async Task Send()
        {
            this.ShowProgressIndicator();

            await WorkerService.BeginNewTask(async () =>
                {
                    // If any one of the three fields is blank or whitespace-only, the request is
                    // not sent.
                    if (string.IsNullOrWhiteSpace(Sender)
                        || string.IsNullOrWhiteSpace(Password)
                        || string.IsNullOrWhiteSpace(UserName))
                    {
                        this.HideProgressIndicator();

                        this.ShowAlert(new MessageDialogOptions()
                        {
                            DialogType = MessageDialogType.SingleButton,
                            DialogTitle = "Whoops!",
                            Message = "All fields are required",
                            FirstButtonTitle = "Ok"
                        });

                        return;
                    }

                    try
                    {
                        // Five form fields are posted; Domain comes from Constant rather than from
                        // user input.
                        var parameters = new Dictionary<string, string>();

                        parameters.Add("UserName", this.UserName);

                        parameters.Add("Password", this.Password);

                        parameters.Add("Sender", this.Sender);

                        parameters.Add("Signature", this.Signature);

                        parameters.Add("Domain", Constant.Domain);

                        var response = await HttpService<string>.PostAsync(
                        Constant.BalanceEndpoint,
                        parameters, null);

                        // On success the payload is parsed as XML, and the root element's text,
                        // including all nested text, is shown under this page's title, Account. An
                        // unsuccessful response shows a generic retry message instead.
                        if (response.IsSuccessful)
                        {
                            var document = XDocument.Parse(response.PayLoad);

                            this.ShowAlert(new MessageDialogOptions
                            {
                                DialogType = MessageDialogType.SingleButton,
                                DialogTitle = this.Title,
                                Message = document.Root.Value,
                            });

                            return;
                        }

                        this.ShowAlert(new MessageDialogOptions()
                        {
                            DialogType = MessageDialogType.SingleButton,
                            DialogTitle = "Whoops!",
                            Message = "An error occured, please try again.",
                            FirstButtonTitle = "Ok"
                        });
                    }
                    catch (Exception exception)
                    {
                        // Exceptions, including malformed XML rejected by XDocument.Parse, are
                        // logged and reported under an Error! title rather than Whoops!.
                        LogService.Log(exception.ToString(), true);

                        this.ShowAlert(new MessageDialogOptions()
                        {
                            DialogType = MessageDialogType.SingleButton,
                            DialogTitle = "Error!",
                            Message = "An error occured, please try again.",
                            FirstButtonTitle = "Ok"
                        });
                    }
                    finally
                    {
                        this.HideProgressIndicator();
                    }
                });

            
        }

        #endregion

        #region Overidden Properties

        public override string Title
        {
            get
            {
                return "Account";
            }
        }

        #endregion

    }
}
