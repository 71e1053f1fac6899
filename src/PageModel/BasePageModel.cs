/*
 * Serves as the shared view-model base for pages. Its bindable properties raise PropertyChanged
 * only when a value actually changes, and navigation, dialogs and progress indicators go through
 * the attached Contentpage and the UserDialogs singleton. Contentpage must be assigned before any
 * navigation method, Navigation or PageLoad is used, since each of them dereferences it. UI work
 * is queued with Device.BeginInvokeOnMainThread, so these methods return before that work runs.
 * SaveData and GetData keep small values as JSON rows keyed by string in SQLite, and
 * CurrentUserToken uses them under the key "UserToken".
 */
using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Input;
using Mobile.Component;
using Mobile.Services;
using Acr.UserDialogs;
using Xamarin;

namespace Mobile.PageModel
{
	public class BasePageModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

        public bool IsLargeScreen
        {
            get
            {
                return this.largeScreen;
            }
            set
            {
                if (Equals(this.largeScreen, value))
                {
                    return;
                }

                this.largeScreen = value;

                this.OnPropertyChanged("IsLargeScreen");
            }
        }
        
        private bool largeScreen;

        /// <summary>
        /// Creates the loading dialog through UserDialogs and displays it when show is true. It
        /// then waits 100 milliseconds before returning it, so the caller only gets the dialog
        /// after that short pause.
        /// </summary>
        public async Task<IProgressDialog> Loading(string title, Action onCancel = null, string cancelText = null,
                                                   bool show = true, MaskType? maskType = null)
        {
            var loader = UserDialogs.Instance.Loading(title, onCancel, cancelText, show, maskType);

            await Task.Delay(100);

            return loader;
        }

        public string Signature
        {
            get
            {
                // Built afresh on each read from the current platform and idiom, for example
                // OS(iOS), IDIOM(Phone). SettingPageModel sends it with the balance request.
                return string.Format("OS({0}), IDIOM({1})", Device.OS, Device.Idiom);
            }
        }

		#region ImageProperties

		public virtual ImageSource LeftImage
		{
			get
			{
				return ImageSource.FromFile("back.png");
			}
		}

		public virtual ImageSource RightImage
		{
			get
			{
				return  ImageSource.FromFile("settings.png");;
			}
		}

		public bool LeftImageIsVisible
		{
			get
			{
				return this.leftImageIsVisible;
			}
			set
			{
				if (Equals(this.leftImageIsVisible, value))
				{
					return;
				}

				this.leftImageIsVisible = value;

				this.OnPropertyChanged("LeftImageIsVisible");
			}
		}

		private bool leftImageIsVisible;

		public bool RightImageIsVisible
		{
			get
			{
				return this.rightImageIsVisible;
			}
			set
			{
				if (Equals(this.rightImageIsVisible, value))
				{
					return;
				}

				this.rightImageIsVisible = value;

				this.OnPropertyChanged("RightImageIsVisible");
			}
		}

		private bool rightImageIsVisible;

		/// <summary>
		/// Defaults to ClosePageCommand, which builds a new Command on each read, so every read
		/// returns a distinct instance.
		/// </summary>
		public virtual ICommand LeftCommand
		{
			get
			{
				return this.ClosePageCommand;
			}
		}

		public virtual ICommand RightCommand
		{
			get
			{
				return this.rightCommand;
			}
			set
			{
				if (rightCommand == value)
				{
					return;
				}

				rightCommand = value;

				OnPropertyChanged("RightCommand");
			}
		}

		private ICommand rightCommand;
		#endregion

		public bool IsPageLoaded
		{
			get
			{
				return this.isPageLoaded;
			}
			set
			{
				if (Equals(this.isPageLoaded, value))
				{
					return;
				}

				this.isPageLoaded = value;

				this.OnPropertyChanged("IsPageLoaded");
			}
		}

		private bool isPageLoaded;

		/// <summary>
		/// Setting this also raises a change for Navigation, because Navigation is read straight
		/// from this page and bindings to it would otherwise stay stale.
		/// </summary>
		public Xamarin.Forms.Page Contentpage
		{
			get
			{
				return this.contentpage;
			}

			set
			{
				if (contentpage == value)
				{
					return;
				}

				contentpage = value;

				OnPropertyChanged("Navigation");

				OnPropertyChanged("Contentpage");
			}
		}

		private Xamarin.Forms.Page contentpage;

		public virtual string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				if (String.Equals(this.title, value, StringComparison.CurrentCulture))
				{
					return;
				}

				this.title = value;

				this.OnPropertyChanged("Title");
			}
		}

		private string title;

		public double PageWidth
		{
			get
			{
				return this.pageWidth;
			}
			set
			{
				if (Equals(this.pageWidth, value))
				{
					return;
				}

				this.pageWidth = value;

				this.OnPropertyChanged("PageWidth");
			}
		}

		private double pageWidth;

		public double PageHeight
		{
			get
			{
				return this.pageHeight;
			}
			set
			{
				if (Equals(this.pageHeight, value))
				{
					return;
				}

				this.pageHeight = value;

				this.OnPropertyChanged("PageHeight");
			}
		}

		private double pageHeight;

		public virtual ICommand LeftImageCommand
		{
			get
			{
				return this.leftImageCommand;
			}
			set
			{
				if (leftImageCommand == value)
				{
					return;
				}

				leftImageCommand = value;

				OnPropertyChanged("LeftImageCommand");
			}
		}

		private ICommand leftImageCommand;

		public virtual ICommand RightImageCommand
		{
			get
			{
				return this.rightImageCommand;
			}
			set
			{
				if (rightImageCommand == value)
				{
					return;
				}

				rightImageCommand = value;

				OnPropertyChanged("RightImageCommand");
			}
		}

		private ICommand rightImageCommand;

        /// <summary>
        /// Nothing is cached: every read deserializes the "UserToken" row from SQLite, and the
        /// setter's comparison triggers another read. A write that passes the comparison replaces
        /// the row before notifying, and any failure while reading yields null.
        /// </summary>
        public Mobile.Model.Account.UserToken CurrentUserToken
	    {
	        get
	        {
	            return this.GetData<Mobile.Model.Account.UserToken>("UserToken"); 
	        }
	        set
	        {
	            if (CurrentUserToken == value)
	            {
	                return;
	            }

                this.SaveData(value, "UserToken");

	            OnPropertyChanged("CurrentUserToken");
	        }
	    }
		#region Common Command

		/// <summary>
		/// Returns a new Command bound to ClosePage on each read, so overrides of ClosePage in
		/// subclasses are the ones that run.
		/// </summary>
		public ICommand ClosePageCommand
		{
			get
			{
				return new Command(ClosePage);
			}
		}
		#endregion

		#region Private Methods

		public void PushModalAsync(ContentPage page)
		{
			Device.BeginInvokeOnMainThread(async () =>
				{
					await Contentpage.Navigation.PushModalAsync(page, true);
				});
		}

		/// <summary>
		/// When the pushed page's BindingContext is a BasePageModel, its PreviousPageModel is set
		/// to this model. Pages with any other binding context, or none, are pushed without that
		/// link.
		/// </summary>
		public void PushAsync(ContentPage page)
		{
			Device.BeginInvokeOnMainThread(async () =>
				{
					var pageModel = page?.BindingContext as BasePageModel;

					if (pageModel != null)
					{
						pageModel.PreviousPageModel = this;
					}

					await Contentpage.Navigation.PushAsync(page);
				});

		}

		public void PopToRootAsync()
		{
			Device.BeginInvokeOnMainThread(async () =>
				{
					await Contentpage.Navigation.PopToRootAsync(true);
				});

		}

		/// <summary>
		/// Pops the current page with animation, logging any navigation error instead of
		/// propagating it, and forces a garbage collection afterwards in every case. The pop is
		/// only queued, so code after this call runs before the page leaves.
		/// </summary>
		public virtual void ClosePage()
		{
			Device.BeginInvokeOnMainThread(async () =>
				{
					try
					{
						await Navigation.PopAsync(true);
					}
					catch (Exception exception)
					{
						LogService.Log(exception, true);
					}
					finally
					{
						GC.Collect();
					}
				});
		}

		/// <summary>
		/// Serializes data to JSON and upserts it as a DataRepo row under key, so saving twice
		/// under one key keeps only the latest value. Failures are logged and swallowed, and the
		/// caller is not told.
		/// </summary>
		public void SaveData<T>(T data, string key) where T : class
		{
			try
			{
				using (var dbManager = new SqLiteService())
				{
					dbManager.Connection.InsertOrReplace(new Model.DB.DataRepo()
					{
						key = key,
						Data = Newtonsoft.Json.JsonConvert.SerializeObject(data)
					});
				}
			}
			catch (Exception exception)
			{
				LogService.Log(exception, true);
			}
		}

		/// <summary>
		/// Reads the DataRepo row for key and deserializes its JSON into T. Any exception while
		/// reading or deserializing is logged and null is returned, so a null result can mean
		/// either absent or failed.
		/// </summary>
		public T GetData<T>(string key) where T : class
		{
			T value = null;

			try
			{
				using (var dbManager = new SqLiteService())
				{
					value = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(dbManager.Connection.Get<Model.DB.DataRepo>(key).Data);
				}
			}
			catch (Exception exception)
			{
				LogService.Log(exception, true);
			}

			return value;
		}

		public virtual void ShowProgressIndicator(ProgressDialogOptions options = null)
		{
			Device.BeginInvokeOnMainThread(() =>
				{
					// Null options fall back to defaults, and the mask is black whatever options
					// are passed.
					options = options ?? new ProgressDialogOptions();

					UserDialogs.Instance.ShowLoading(options.Text, MaskType.Black);
				});
		}

		public virtual void ShowProgressIndicator(string text)
		{
			try
			{
				// Blank or whitespace-only text is replaced by default options, so only non-blank
				// text is passed on as the caption.
				ShowProgressIndicator(!string.IsNullOrWhiteSpace(text) ? new ProgressDialogOptions() { Text = text } : new ProgressDialogOptions());
			}
			catch (Exception exception)
			{
				LogService.Log(exception.ToString(), true);
			}
		}

		/// <summary>
		/// The catch only covers queuing the call; HideLoading itself runs later on the main
		/// thread, outside it.
		/// </summary>
		public virtual void HideProgressIndicator()
		{
			try
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					UserDialogs.Instance.HideLoading();
				});
			}
			catch(Exception e)
			{
				LogService.Log(e, true);
				LogService.Log(e.ToString(), true);
			}
		}

		public virtual void ShowAlert(string msg, string title, MessageDialogType dialogType = MessageDialogType.Toast)
		{
			this.ShowAlert(new MessageDialogOptions()
				{
					DialogType = dialogType,
					DialogTitle = title,
					Message = msg
				});
		}

        /// <summary>
        /// Branches on DialogType. SingleButton awaits an alert and then invokes
        /// FirstButtonClickDel. DualButtons invokes the first or second delegate depending on the
        /// confirm result. Toast shows Message without waiting. Any other value shows the title and
        /// message in the loading overlay for half a second.
        /// </summary>
        public virtual void ShowAlert(MessageDialogOptions options)
		{
			Device.BeginInvokeOnMainThread(async () =>
				{
					switch (options.DialogType)
					{
						case MessageDialogType.SingleButton:
						{
                                var alertConfig = new AlertConfig()
								{
									Title = options.DialogTitle,
									Message = options.Message,
									OkText = options.FirstButtonTitle
								};

                                await UserDialogs.Instance.AlertAsync(alertConfig)
									.ContinueWith(task =>
									{
										if (options.FirstButtonClickDel != null)
										{
											options.FirstButtonClickDel();
										}
									});
							}
							break;

                        case MessageDialogType.DualButtons:
						{
								var confirmConfig = new ConfirmConfig()
								{
									Title = options.DialogTitle,
									Message = options.Message,
									OkText = options.FirstButtonTitle,
									CancelText = options.SecondButtonTitle
								};

								var result = await UserDialogs.Instance.ConfirmAsync(confirmConfig);

								if (result)
								{
									options.FirstButtonClickDel?.Invoke();
								}
								else
								{
									options.SecondButtonClickDel?.Invoke();
								}
							}

							break;

                        case MessageDialogType.Toast:
						{
								UserDialogs.Instance.Toast(options.Message);

								break;
						}

						// The exception is thrown inside the queued main-thread callback, so the
						// caller of ShowAlert never sees it.
						case MessageDialogType.NoButon:
							throw new NotSupportedException();

						default:
						{
							this.ShowProgressIndicator(string.Format("{0}\n{1}", options.DialogTitle, options.Message));

							await Task.Delay(TimeSpan.FromSeconds(.5));

							this.HideProgressIndicator();
							break;
						}
					}
				});
		}

		/// <summary>
		/// Width and Height are copied from Contentpage as they are at this moment, so this should
		/// run after layout. Handlers on OnPageLoad are invoked last, with null event args.
		/// </summary>
		public virtual void PageLoad()
		{
            IsPageLoaded = true;
            
		    this.PageWidth = Contentpage.Width;
		    
            this.PageHeight = Contentpage.Height;

            this.OnPageLoad?.Invoke(this, null);
		}

		/// <summary>
		/// Starts as an empty handler, so the null-conditional call in PageLoad has something to
		/// invoke unless the field is set to null.
		/// </summary>
		public EventHandler OnPageLoad = (s, e) =>
		{

		};

		/// <summary>
		/// Shows a one-button alert whose button closes the current page.
		/// </summary>
		public void InvalidPageRequest()
		{
			this.ShowAlert(new MessageDialogOptions()
			{
				DialogType = MessageDialogType.SingleButton,

				DialogTitle = "Whoops",
                
				Message = "Invalid page request",
                
				FirstButtonTitle = "Ok",
                
				SecondButtonTitle = "Cancel",
                
				FirstButtonClickDel = () =>
				{
					ClosePage();
				}
			});
		}

		#endregion

		#region Properties

		public BasePageModel PreviousPageModel
		{
			get
			{
				return this.previousPageModel;
			}
			set
			{
				if (previousPageModel == value)
				{
					return;
				}

				previousPageModel = value;

				OnPropertyChanged("PreviousPageModel");
			}
		}

		private BasePageModel previousPageModel;

		public INavigation Navigation
		{
			get
			{
				return Contentpage.Navigation;
			}
		}

		#endregion

		public BasePageModel()
		{

		}

		/// <summary>
		/// The handler is copied to a local first, so a subscriber removed between the null check
		/// and the call cannot lead to a null invocation.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName)
		{
			var handler = this.PropertyChanged;

			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
