using Xamarin.Forms;

namespace Mobile.Views
{
    /// <summary>
    /// A drawer that shows its content while IsOpen is true. It starts closed.
    /// </summary>
    public class DrawerView : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(
            nameof(IsOpen), typeof(bool), typeof(DrawerView), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((DrawerView)bindable).IsVisible = (bool)newValue);

        public DrawerView()
        {
            IsVisible = false;
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }
    }
}
