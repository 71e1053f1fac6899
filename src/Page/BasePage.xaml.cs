/*
 * Base for each page that pairs it with a freshly built page model of type T. The constructor
 * creates the model, gives it a back reference to the page and makes it the binding context. Base
 * constructors run first, so a derived page's XAML already sees that context. On first appearance
 * the model's title is copied to the page and PageLoad runs, guarded by the model's IsPageLoaded
 * flag.
 */
using Mobile.Component;
using Mobile.PageModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Page
{
    public class BasePage<T> : ContentPage where T : BasePageModel, new()
    {
        T viewmodel;
        public BasePage()
        {
            var model = new T();
            model.Contentpage = this;
            CurrentPageModel = model;
            // iOS gets 20 units of top padding; other platforms get none.
            Padding = Device.OS == TargetPlatform.iOS ? new Thickness(0, 20, 0, 0) : new Thickness(0);
            BindingContext = CurrentPageModel;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public T CurrentPageModel
        {
            get { return viewmodel; }
            set
            {
                if (Equals(viewmodel, value))
                {
                    return;
                }

                viewmodel = value;
                OnPropertyChanged("CurrentPageModel");

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrentPageModel.IsPageLoaded)
            {
                return;
            }
            this.Title = CurrentPageModel.Title;
            CurrentPageModel.IsPageLoaded = true;
            CurrentPageModel.PageLoad();
        }
    }
}
