/*
 * Backs the message list screen. It builds a fixed side menu whose entries push new pages, and it
 * keeps an observable Messages collection filled from the local SQLite Message table. Refresh runs
 * after each PageLoad and again whenever RefreshCommand fires, each time rebuilding the list in
 * descending ID order.
 */
using Mobile.Component;
using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mobile.Services;
using System.Linq;
using Mobile.Model;
using Mobile.Model.Account;
using Xamarin.Forms;
using Mobile.Page;
using Menu = Mobile.Model.Menu;

namespace Mobile.PageModel
{
       
    public class HomePageModel : BasePageModel
    {
        ObservableCollection<Message> messages;

        public ObservableCollection<Message> Messages
        {
            get { return messages; }
            set
            {
                if (this.messages == value)
                {
                    return;
                }

                this.messages = value;
                
                // RefreshCommand hands out a new Command on each read, so raising it here makes
                // bindings pick up a fresh command along with the new collection.
                OnPropertyChanged("RefreshCommand");

                OnPropertyChanged("Messages");
            }
        }

        public HomePageModel()
        {
            // Each tap creates a fresh page instance and pushes it with this model linked as its
            // PreviousPageModel.
            MenuItems = new List<Menu>()
            {
                new Menu("Compose", () => { this.PushAsync(new ComposePage()); }),

                new Menu("Settings", () => { this.PushAsync(new SettingPage()); }),

                new Menu("About", () => { this.PushAsync(new AboutPage()); }),
            };

            Messages = new ObservableCollection<Message>();
        }

        /// <summary>
        /// The base load runs first, so IsPageLoaded and the page size are set before the list is
        /// filled.
        /// </summary>
        public override void PageLoad()
        {
            base.PageLoad();

            Refresh();
        }

        public ICommand RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    Refresh();
                });
            }
        }

        /// <summary>
        /// The table is read before Clear, so a failed read leaves the current list intact. Rows
        /// with IDs 1, 3, 2 are shown as 3, 2, 1. Errors are logged, not rethrown.
        /// </summary>
        private void Refresh()
        {
            try
            {

                using (var dbManager = new SqLiteService())
                {
                    var list =  dbManager.Connection.Table<Message>().ToList();

                    this.Messages.Clear();

                    foreach (var message in list?.OrderByDescending(s => s.ID).ToList())
                    {
                        this.Messages.Add(message);
                    }
                }
            }
            catch (Exception exception)
            {
                LogService.Log(exception, true);
            }
        }

        private bool isOpen;

        public bool IsOpen
        {
            get
            {
                return this.isOpen;
            }
            set
            {
                if (Equals(this.isOpen, value))
                {
                    return;
                }

                this.isOpen = value;

                this.OnPropertyChanged("IsOpen");
            }
        }

        public ICommand ComposeCommand
        {
            get
            {
                return new Command(() =>
                {
                    this.PushAsync(new ComposePage());
                });
            }


        }

        /// <summary>
        /// The value is fixed; the inherited setter still stores a title, but this getter ignores
        /// it.
        /// </summary>
        public override string Title
        {
            get
            {
                return "Messages";
            }
        }

        private List<Menu> menuItems;

        public List<Menu> MenuItems
        {
            get { return menuItems; }
            private set
            {
                if (this.menuItems == value)
                {
                    return;
                }

                this.menuItems = value;

                this.OnPropertyChanged("MenuItems");
            }
        }

    }

}
