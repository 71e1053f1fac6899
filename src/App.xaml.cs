using Mobile.Page;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace Mobile
{
    public partial class App : Application
    {
        /// <summary>
        /// Starts on the message list. The pages hide the navigation bar and draw their own header.
        /// </summary>
        public App()
        {
            InitializeComponent();
            MainPage = new NavigationPage(new HomePage());
        }
    }
}
