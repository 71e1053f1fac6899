/*
 * Bindable phone-book entry holding a name and number, whose selection state also sets its row
 * color.
 */
using Xamarin.Forms;

namespace Mobile.Model
{
    public class Contact : BaseModel
    {
        #region Properties
        private string _number;
        public string Number
        {
            get { return _number; }
            set
            {
                // Comparison ignores case, so a value differing only in letter case is not stored
                // or notified.
                if (string.Equals(_number, value, System.StringComparison.InvariantCultureIgnoreCase)) return;
                _number = value;
                RaisePropertyChanged();
            }
        }
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, System.StringComparison.InvariantCultureIgnoreCase)) return;
                _name = value;
                RaisePropertyChanged();
            }
        }

        private int _index;
        public int Index
        {
            get { return _index; }
            set
            {
                if (object.Equals(_index, value)) return;
                _index = value;
                RaisePropertyChanged();
            }
        }

        private Color _itemColor;
        public Color ItemColor
        {
            get { return _itemColor; }
            set
            {
                if (object.Equals(_itemColor, value)) return;
                _itemColor = value;
                RaisePropertyChanged();
            }
        }

        private bool _selected;
        /// <summary>
        /// Setting this lowercase property directly notifies Selected but leaves ItemColor as it
        /// was; only the Selected setter recolors.
        /// </summary>
        public bool selected
        {
            get { return _selected; }
            set
            {
                if (object.Equals(_selected, value)) return;
                _selected = value;
                RaisePropertyChanged(nameof(Selected));
                RaisePropertyChanged();
            }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                if (object.Equals(selected, value)) return;
                selected = value;

                // The cast throws if the application resources lack an AppLightColor entry or it
                // holds something other than a Color.
                if (value)
                    ItemColor = (Color) Application.Current.Resources["AppLightColor"];
                else
                    ItemColor = Color.White;
                RaisePropertyChanged();
            }
        }

        #endregion

        public Contact()
        {
            // -1 marks an entry not yet numbered; PhoneBookPageModel assigns indexes from 0. White
            // matches the unselected color used by Selected.
            Index = -1;
            ItemColor = Color.White;
        }
    }
}
