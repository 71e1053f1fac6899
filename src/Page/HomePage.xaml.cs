/*
 * Home screen with a message list and a slide-out menu drawer. Each appearance runs the model's
 * RefreshCommand. Tapping an outgoing message opens ComposePage for that stored message. Choosing
 * a menu item closes the drawer and runs that item's action. Both lists have their selection
 * cleared right after handling, so the same row can be chosen again.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mobile.Component;
using Mobile.Services;
using Mobile.PageModel;
using Mobile.Model.DB;
using Mobile.Model;

namespace Mobile.Page
{
    public partial class HomePage : BasePage<HomePageModel>
    {
        public HomePage()
        {
            InitializeComponent();
        }

        void OnMenuTapped(object sender, EventArgs args)
        {
            MenuDrawer.IsOpen = !MenuDrawer.IsOpen;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CurrentPageModel?.RefreshCommand.Execute(null);
        }


        public void OnMsgItemSelected(Object sender, SelectedItemChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var msg = e.SelectedItem as Message;
                // Incoming messages, such as stored server replies, do nothing when tapped.
                if (msg != null && !msg.IsIncoming)
                {
                    CurrentPageModel?.PushAsync(new ComposePage { MsgID = msg.ID });
                }
            });
            // Clearing raises ItemSelected again with a null item, which the null check ignores;
            // the queued lambda still holds the earlier item through the captured event args.
            MessagesListView.SelectedItem = null;
        }

        void OnMenuItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            MenuDrawer.IsOpen = false;
            MenuList.SelectedItem = null;
        }

        void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            MenuDrawer.IsOpen = false;
            var menu = e.SelectedItem as Model.Menu;
            menu?.MenuAction.Invoke();
            MenuList.SelectedItem = null;
        }
    }
}
