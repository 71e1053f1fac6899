/*
 * Drives the phone book screen: PageLoad asks for contacts permission on a worker task, reads the
 * device address book once with one Contact per usable phone number, then Search filters into
 * Contacts on the main thread. The check, uncheck and refresh commands set Selected on shown
 * Contact objects, the same objects held in AllContacts, so selections survive filtering.
 * ClosePage hands AllContacts back to a ComposePageModel caller and reports the selected count.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Acr.UserDialogs;
using Mobile.Component;
using Mobile.Model;
using Mobile.Services;
using Plugin.Contacts;
using Plugin.Contacts.Abstractions;
using Xamarin.Forms;
using Contact = Mobile.Model.Contact;

#endregion

namespace Mobile.PageModel
{
    /// <summary>
    /// Page model for the phone book screen. It keeps the full address-book list in AllContacts and
    /// the search-filtered view in Contacts.
    /// </summary>
    public class PhoneBookPageModel : BasePageModel
    {
        #region Variables

        private string _searchText;
        private List<Contact> _allContacts;
        private List<Contact> _contacts;

        #endregion

        #region Constructor

        public PhoneBookPageModel()
        {
            LeftImageIsVisible = true;
            RightImageIsVisible = true;
            Contacts = new List<Contact>();
        }

        #endregion

        #region Properties

        public override ImageSource RightImage => ImageSource.FromFile("refresh.png");

        public override ICommand RightCommand => RefreshCommand;

        /// <summary>
        /// Must be assigned before PageLoad and ClosePage run, since both read it; PageLoad fills
        /// it in place only when it is empty, so a revisit keeps earlier entries and selections.
        /// </summary>
        internal List<Contact> AllContacts
        {
            get { return _allContacts; }
            set
            {
                if (_allContacts == value) return;
                _allContacts = value;
                OnPropertyChanged(nameof(AllContacts));
            }
        }

        public List<Contact> Contacts
        {
            get { return _contacts; }
            set
            {
                if (_contacts == value) return;
                _contacts = value;
                // Each command getter builds a new Command, so the command names are raised with
                // Contacts to make bindings fetch fresh instances.
                OnPropertyChanged(nameof(RefreshCommand));
                OnPropertyChanged(nameof(RightCommand));
                OnPropertyChanged(nameof(CheckCommand));
                OnPropertyChanged(nameof(UnCheckCommand));
                OnPropertyChanged(nameof(Contacts));
            }
        }

        #endregion

        #region Commands

        public void CheckAll()
        {
            // Only the currently shown contacts change; ones hidden by the search keep their
            // state.
            foreach (var item in Contacts)
            {
                item.Selected = true;
            }
        }

        public ICommand SearchCommand
            => new Command(async () =>
            {
                // Search only queues the filtering on the main thread, so the indicator is hidden
                // once that work is queued, not when it finishes.
                ShowProgressIndicator();
                await WorkerService.BeginNewTask(() =>
                {
                    Search();
                    HideProgressIndicator();
                });
            });

        public ICommand RefreshCommand
            => new Command(() =>
            {
                // UncheckAll runs before Search, so it clears only the contacts shown under the
                // old filter; hidden ones stay selected.
                SearchText = string.Empty;
                UncheckAll();
                Search();
            });

        public ICommand CheckCommand
            => new Command(CheckAll);

        public ICommand UnCheckCommand
            => new Command(UncheckAll);


        public void UncheckAll()
        {
            foreach (var item in Contacts)
            {
                item.Selected = false;
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (string.Equals(_searchText, value, StringComparison.InvariantCultureIgnoreCase)) return;
                _searchText = value;
                OnPropertyChanged(nameof(RefreshCommand));
                OnPropertyChanged(nameof(RightCommand));
                OnPropertyChanged(nameof(SearchText));
            }
        }

        #endregion

        #region Override Methods

        public void Search()
        {
            // SearchText must not be null here; PageLoad sets it to empty before its first Search.
            // Upper-casing both sides gives a case-insensitive substring match: " 55 " becomes
            // "55" and keeps a Number of "0555123456"; empty text keeps every contact.
            var searchText = SearchText.Trim().ToUpper();
            // Contacts is assigned on the main thread because its setter raises binding
            // notifications; if filtering throws, the error is logged and Contacts keeps its
            // previous list.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    Contacts = AllContacts.Where(c => string.IsNullOrEmpty(searchText) ||
                                                    c.Number.ToUpper().Contains(searchText.Trim()) ||
                                                    c.Name.ToUpper().Contains(searchText.Trim())).ToList();
                }
                catch (Exception ex)
                {
                    LogService.Log(ex); 
                }
            });
        }

        public override void ClosePage()
        {
            var previous = PreviousPageModel as ComposePageModel;
            if (previous != null)
                previous.Contacts = AllContacts;
            // The same list comes back after a second visit, so Numbers is raised here too.
            previous?.OnPropertyChanged("Numbers");
            // Counts over AllContacts, not the filtered list, so selections hidden by a search are
            // included.
            var numbers = AllContacts.Count(s => s.Selected);
            UserDialogs.Instance.Toast(new ToastConfig($"{numbers} contact(s) selected"));
            base.ClosePage();
        }

        public override void PageLoad()
        {
            base.PageLoad();
            ShowProgressIndicator();
            // The task is started without awaiting, so PageLoad returns while permission and
            // loading proceed in the background.
            WorkerService.BeginNewTask(async () =>
            {
                // Nothing is read unless the user grants contacts permission. A request that fails
                // counts as a denial.
                var granted = false;
                try
                {
                    granted = await CrossContacts.Current.RequestPermission();
                }
                catch (Exception ex)
                {
                    LogService.Log(ex);
                }
                if (granted)
                {
                    CrossContacts.Current.PreferContactAggregation = false;
                    try
                    {
                        if (AllContacts.Count <= 0)
                        {
                            var contacts = CrossContacts.Current.Contacts.ToArray();
                            // Entries without a display name or without any phone are dropped, and
                            // the rest are sorted by display name before numbering.
                            var allContacts = contacts.Where(
                                c => !string.IsNullOrWhiteSpace(c.DisplayName) && c.Phones.Count > 0)
                                .OrderBy(c => c.DisplayName).ToList();
                            // counter grows per stored number, not per address-book entry, so an
                            // entry with two usable numbers yields two Contacts with consecutive
                            // Index values from 0.
                            var counter = 0;
                            foreach (var contact in allContacts)
                            {
                                if (contact == null) continue;
                                foreach (var phone in contact.Phones)
                                {
                                    var number = phone?.Number?.Trim();
                                    // The length check runs before separators are stripped:
                                    // "12-34-56-78" has 11 characters, passes, and is stored as
                                    // "12345678".
                                    if (string.IsNullOrEmpty(number) || number.Length <= 8) continue;
                                    // Removes spaces, commas, parentheses, hyphens and
                                    // underscores; "(01) 234-5678" becomes "012345678".
                                    foreach (var c in " , )(-_".ToCharArray())
                                    {
                                        number = number.Replace(c.ToString(), string.Empty);
                                    }
                                    AllContacts.Add(new Contact
                                    {
                                        Index = counter++,
                                        Name = contact.DisplayName,
                                        Number = number
                                    });
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogService.Log(ex);
                    }
                    finally
                    {
                        // Runs even after a failed read, so the view is refilled from whatever
                        // AllContacts holds and the indicator is hidden.
                        SearchText = string.Empty;
                        Search();
                        HideProgressIndicator();
                    }
                }
                else
                {
                    // Denied or failed permission leaves AllContacts and Contacts untouched.
                    HideProgressIndicator();
                }
            });
        }

        public override string Title => "Phone Book";

        #endregion
    }
}
