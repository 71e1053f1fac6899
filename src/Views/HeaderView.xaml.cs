/*
 * Code-behind that only loads the header's XAML layout.
 */
using Xamarin.Forms;

namespace Mobile.Views
{
    public partial class HeaderView : ContentView
    {
        public HeaderView()
        {
            InitializeComponent();
        }
    }
}
