/*
 * Bindable menu entry pairing a display title with an Action delegate.
 */
using System;
using Mobile.Model;

namespace Mobile.Model
{
    public class Menu : BaseModel
    {
        #region Properties

        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                // Titles differing only in letter case count as equal and are not stored.
                if (string.Equals(_title, value, StringComparison.InvariantCultureIgnoreCase)) return;
                _title = value;
                RaisePropertyChanged();
            }
        }

        private Action _action;

        public Action MenuAction
        {
            get { return _action; }
            set
            {
                // Delegate equality skips the change when the same method on the same target is
                // assigned again.
                if (_action == value) return;
                _action = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        public Menu(string title,Action action)
        {
            Title = title;
            MenuAction = action;
        }
    }
}
