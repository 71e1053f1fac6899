using Mobile.PageModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Page
{
    public partial class LandingPage : BasePage<BasePageModel>
    {
        /// <summary>
        /// Uses the plain BasePageModel and loads no XAML content.
        /// </summary>
        public LandingPage()
        {
        }
    }
}
