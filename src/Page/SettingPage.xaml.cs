/*
 * Settings screen; BasePage creates and binds its SettingPageModel, and the constructor only loads
 * the XAML.
 */
using Mobile.PageModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Page
{
    public partial class SettingPage : BasePage<SettingPageModel>
    {
        public SettingPage()
        {
            InitializeComponent();
        }
    }
}
