/*
 * Shows the about screen; BasePage creates and binds its AboutPageModel before the XAML loads.
 */
using Mobile.PageModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Page
{
    public partial class AboutPage : BasePage<AboutPageModel>
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
