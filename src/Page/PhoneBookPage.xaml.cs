/*
 * Contact picker. Each tap on a ContactList row toggles that contact's Selected flag, and the list
 * it receives is handed to the model's AllContacts.
 */
using System;
using System.Collections.Generic;
using Mobile.Model;
using Mobile.PageModel;
using Mobile.Services;
using Xamarin.Forms.Xaml;

namespace Mobile.Page
{
    public partial class PhoneBookPage : BasePage<PhoneBookPageModel>
    {
        public PhoneBookPage()
        {
            InitializeComponent();
            ContactList.SelectionChanged += OnSelectionChanged;
        }


        void OnSelectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Tapping twice deselects. Any exception, such as empty NewItems, is logged and
                // ignored.
                var contact = e.NewItems[0] as Contact;
                if (contact != null)
                {
                    contact.Selected = !contact.Selected;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            
        }

        public List<Contact> Contacts
        {
            // A null list becomes an empty one, so the model never receives null from here.
            set { CurrentPageModel.AllContacts = value ?? new List<Contact>(); }
        }
    }
}
