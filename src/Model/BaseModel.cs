/*
 * Base for bindable models: change and error notifications are posted to the main thread, and
 * validation is driven by ValidatorAttribute markers on properties. ValidateProperty checks one
 * property's markers in Order and keeps at most one message per property in a shared dictionary,
 * which GetErrors, HasErrors and IsValid read. Reading IsValid runs Validate over every runtime
 * property.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Mobile.Model.ValidationAttribute;
using Xamarin.Forms;
using ComponentModel = System.ComponentModel;

#endregion

namespace Mobile.Model
{
    public class BaseModel : ComponentModel.INotifyDataErrorInfo, ComponentModel.INotifyPropertyChanged
    {
        #region Constructor

        public BaseModel()
        {
            // Under Single, Validate stops at the first property that ends up with an error.
            ValidationSheme = ModelValidationScheme.Single;
            ValidateOnPropertyChange = false;
        }

        #endregion

        #region Custom INotifyPropertyChanged Implementation

        public event ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private bool _validateOnPropertyChanged;

        public bool ValidateOnPropertyChange
        {
            get { return _validateOnPropertyChanged; }
            set
            {
                if (object.Equals(_validateOnPropertyChanged, value)) return;
                _validateOnPropertyChanged = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The name defaults to null and nothing fills it in, so setters that call this with no
        /// argument raise the event with a null name, which bindings read as every property
        /// changed. The event and the optional validation both run later on the main thread, not
        /// inside the setter.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName = null)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                PropertyChanged?.Invoke(this, new ComponentModel.PropertyChangedEventArgs(propertyName));
                // With a null or blank name, ValidateProperty finds no property and returns
                // without work.
                if (ValidateOnPropertyChange)
                    ValidateProperty(propertyName, null, true);
            });
        }

        #endregion

        #region INotifyDataErrorInfo Implementation

        /// <summary>
        /// Maps a property name to its error list; a property with no current error has no key.
        /// </summary>
        private readonly Dictionary<string, IList<string>> _errors = new Dictionary<string, IList<string>>();
        public event EventHandler<ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName)
        {
            // A null or blank name returns every stored message in one flattened list; an unknown
            // name returns null, not an empty list.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                var errors = new List<string>();
                foreach (var error in _errors)
                {
                    errors.AddRange(error.Value);
                }
                return errors;
            }
            if (_errors.ContainsKey(propertyName))
                return _errors[propertyName];
            return null;
        }

        public bool HasErrors => _errors.Count > 0;

        private ModelValidationScheme _validationSheme;

        public ModelValidationScheme ValidationSheme
        {
            get { return _validationSheme; }
            set
            {
                if (object.Equals(_validationSheme, value)) return;
                _validationSheme = value;
                RaisePropertyChanged(nameof(IsValid));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Reading this reruns Validate, which updates the error dictionary without raising
        /// ErrorsChanged.
        /// </summary>
        public bool IsValid
        {
            get
            {
                Validate();
                return !HasErrors;
            }
        }

        protected void Validate()
        {
            // Properties without validator attributes, including inherited ones such as IsValid,
            // return at once from ValidateProperty. When the loop breaks early, later properties
            // keep whatever entries they had before.
            foreach (var property in GetType().GetRuntimeProperties())
            {
                ValidateProperty("", property);
                if (_errors.ContainsKey(property.Name) && ValidationSheme == ModelValidationScheme.Single)
                    break;
            }
        }


        protected void ValidateProperty(string propertyName = "", PropertyInfo property = null,
            bool notifyErrorChanged = false)
        {
            // A non-blank name takes priority over the passed PropertyInfo; with neither, property
            // stays null and the method returns.
            if (!string.IsNullOrWhiteSpace(propertyName))
            {
                property = GetType().GetRuntimeProperty(propertyName);
            }
            // Ascending Order makes Required (1) run before Email (3); only those two types have a
            // branch below, so other validator types add no error here.
            var validators =
                property?.GetCustomAttributes<ValidatorAttribute>(true).OrderBy(p => p.Order).ToList
                    ();
            if (validators == null || !validators.Any()) return;

            var errorValue = string.Empty;

            var value = property.GetValue(this);
            foreach (var validator in validators)
            {
                // Only string properties are checked: null, empty or whitespace text fails, and
                // values of other types pass.
                if (validator is RequiredAttribute)
                {
                    if (property.PropertyType == typeof(string)
                        && string.IsNullOrWhiteSpace((string) value))
                    {
                        GenerateRequiredErrorMessage(validator, out errorValue);
                    }
                }
                else if (validator is EmailAttribute)
                {
                    // Blank text is skipped, so an empty optional field passes. Example:
                    // "user@host" has no dot-part after the host, fails the default pattern, and
                    // gets "Please enter a valid Email" unless ErrorMessage is set.
                    if (property.PropertyType == typeof(string)
                        && !string.IsNullOrWhiteSpace(value as string)
                        && !Regex.IsMatch(value as string,
                            (validator as EmailAttribute).RegEx))
                    {
                        errorValue = string.IsNullOrWhiteSpace((validator as EmailAttribute).ErrorMessage)
                            ? "Please enter a valid Email"
                            : (validator as EmailAttribute).ErrorMessage;
                    }
                }
                // The first failing validator wins and the rest are skipped, so a property holds
                // at most one message.
                if (!string.IsNullOrWhiteSpace(errorValue))
                {
                    AddError(property.Name, errorValue, notifyErrorChanged);
                    break;
                }
            }
            // A passing property has its entry dropped, which is what clears an earlier error.
            if (string.IsNullOrWhiteSpace(errorValue))
                RemoveError(property.Name, notifyErrorChanged);
        }

        protected void AddError(string propertyName, string error, bool notifyErrorChanged)
        {
            // Assignment replaces any earlier message for the property instead of adding to it.
            _errors[propertyName] = new List<string> {error};
            if (notifyErrorChanged)
                OnErrorsChanged(propertyName);
        }

        protected void RemoveError(string propertyName, bool notifyErrorChanged)
        {
            if (_errors.ContainsKey(propertyName))
                _errors.Remove(propertyName);

            // ErrorsChanged is raised when notifying even if there was no entry to remove.
            if (notifyErrorChanged)
                OnErrorsChanged(propertyName);
        }

        protected void OnErrorsChanged(string propertyName)
        {
            Device.BeginInvokeOnMainThread(() => { ErrorsChanged?.Invoke(this, new ComponentModel.DataErrorsChangedEventArgs(propertyName)); });
        }

        private void GenerateRequiredErrorMessage(ValidatorAttribute validator, out string msg)
        {
            msg = string.IsNullOrWhiteSpace(validator.ErrorMessage) ? "Please enter a value" : validator.ErrorMessage;
        }

        #endregion
    }
}
