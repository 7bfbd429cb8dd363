using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace Welletec
{
    /// <summary>
    /// <see cref="ObservableDynamicObject"/> that supports data validation.
    /// </summary>
    public abstract class ValidatableObservableDynamicObject : ObservableDynamicObject,
        INotifyDataErrorInfo
    {
        /// <summary>
        /// Internal dictionary for keeping track of validation errors.
        /// </summary>
        protected readonly Dictionary<string, List<string>> Errors;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidatableObservableDynamicObject"/> class.
        /// </summary>
        protected ValidatableObservableDynamicObject()
        {
            // Each key is a property name. A key is present only while its list holds at least one
            // message: RemoveValidationError deletes keys whose list becomes empty. HasErrors
            // depends on this.
            Errors = new Dictionary<string, List<string>>();
        }

        #region INotifyDataErrorInfo

        /// <summary>
        /// Occurs when the validation errors have changed for a property or for the entire object.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Gets a value that indicates whether the object has validation errors.
        /// </summary>
        /// <value><c>true</c> if the object has validation errors; otherwise, <c>false</c>.</value>
        public bool HasErrors
        {
            // This is true as soon as any key exists. That is correct only because empty lists are
            // never left in the dictionary.
            get { return Errors.Any(); }
        }

        /// <summary>
        /// Gets the validation errors for a specified property or for the entire object.
        /// </summary>
        /// <param name="propertyName">The name of the property to retrieve validation errors for; or <c>null</c> or <see cref="F:System.String.Empty"/>, to retrieve entity-level errors.</param>
        /// <returns>
        /// The validation errors for the property or object.
        /// </returns>
        public IEnumerable GetErrors(string propertyName)
        {
            // For a named property, the live internal list is returned, not a copy. Callers that
            // enumerate it while errors change can see the change or fail.
            if (!string.IsNullOrWhiteSpace(propertyName))
            {
                return Errors.ContainsKey(propertyName)
                           ? Errors[propertyName]
                           : Enumerable.Empty<string>();
            }

            // A null, empty or whitespace name returns every message for every property, flattened
            // into a new list. Keys are not listed separately.
            var allErrors = new List<string>();
            foreach(var kvp in Errors)
            {
                allErrors.AddRange(kvp.Value);
            }
            return allErrors;
        }
        #endregion

        /// <summary>
        /// Raises the errors changed event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnErrorsChangedEvent(string propertyName)
        {
            // Handlers run synchronously, in the caller's thread.
            if (ErrorsChanged != null)
            {
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Adds the provided error message to the internal dictionary used for tracking errors.
        /// </summary>
        /// <param name="propertyName">Name of the property to add the error message for.</param>
        /// <param name="errorMessage">The error message to add.</param>
        /// <exception cref="ArgumentNullException">When <paramref name="propertyName"/> or
        /// <paramref name="errorMessage"/> is <c>null</c>.</exception>
        protected virtual void AddValidationError(string propertyName, string errorMessage)
        {
            // Empty strings are rejected with ArgumentNullException in the same way as null.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (string.IsNullOrEmpty(errorMessage))
            {
                throw new ArgumentNullException("errorMessage");
            }

            if (!Errors.ContainsKey(propertyName))
            {
                // The list is created just before a message is added to it, so it is never left
                // empty.
                Errors.Add(propertyName, new List<string>());
            }

            // A duplicate message is ignored and raises no events. The same message can still be
            // stored under different properties.
            if (!Errors[propertyName].Contains(errorMessage))
            {
                Errors[propertyName].Add(errorMessage);
                OnErrorsChangedEvent(propertyName);
                OnPropertyChanged("HasErrors");
            }
        }

        /// <summary>
        /// Removes all validation error messages for the named property from the internal
        /// dictionary used for tracking errors.
        /// </summary>
        /// <remarks>Provided name should be the property name. Invalid name will be ignored.
        /// If <paramref name="propertyName"/> is <c>null</c> or <c>String.Empty</c>,
        /// all error messages existing in the dictionary will be removed.</remarks>
        /// <param name="propertyName">Name of the property to clear error messages for or 
        /// <c>null</c> to clear all error messages.</param>
        protected virtual void ClearValidationErrors(string propertyName)
        {
            // A null or empty name clears everything. The events are raised even when nothing was
            // removed, and the event then carries the null or empty name, meaning the whole
            // object.
            if (string.IsNullOrEmpty(propertyName))
            {
                Errors.Clear();
            }
            else
            {
                Errors.Remove(propertyName);
            }

            OnErrorsChangedEvent(propertyName);
            OnPropertyChanged("HasErrors");
        }

        /// <summary>
        /// Removes the provided error message from the internal dictionary used for
        /// tracking errors.
        /// </summary>
        /// <param name="propertyName">Name of the property to remove the error message from.</param>
        /// <param name="errorMessage">The error message to remove.</param>
        /// <exception cref="ArgumentNullException">When <paramref name="propertyName"/> or
        /// <paramref name="errorMessage"/> is <c>null</c>.</exception>
        protected virtual void RemoveValidationError(string propertyName, string errorMessage)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (string.IsNullOrEmpty(errorMessage))
            {
                throw new ArgumentNullException("errorMessage");
            }

            // An unknown property or an unknown message is a silent no-op with no events.
            if (!Errors.ContainsKey(propertyName))
            {
                return;
            }

            if (Errors[propertyName].Contains(errorMessage))
            {
                Errors[propertyName].Remove(errorMessage);

                if (!Errors[propertyName].Any())
                {
                    // The key is removed so that HasErrors turns false once the last message is
                    // gone.
                    Errors.Remove(propertyName);
                }

                OnErrorsChangedEvent(propertyName);
                OnPropertyChanged("HasErrors");
            }
        }

        /// <summary>
        /// Validates the property using the provided rule and adds/removes the provided
        /// error message to/from the internal validation error dictionary.
        /// </summary>
        /// <param name="rule">Expression to evaluate.</param>
        /// <param name="errorMessage">The error message to add/remove.</param>
        /// <param name="propertyName">The property on the current ViewModel to validate.</param>
        /// <returns><c>true</c> if validation was successful; <c>false</c> otherwise.</returns>
        protected virtual bool ValidateProperty(Func<bool> rule, string errorMessage, string propertyName)
        {
            if (rule == null)
            {
                throw new ArgumentNullException("rule");
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (string.IsNullOrEmpty(errorMessage))
            {
                throw new ArgumentNullException("errorMessage");
            }

            // Only this one message is added or removed. Other messages stored for the same
            // property are left as they are, so several rules can share one property.
            var valid = rule();

            if (!valid)
            {
                AddValidationError(propertyName, errorMessage);
                return valid;
            }

            RemoveValidationError(propertyName, errorMessage);

            return valid;
        }

        #region Internal field setters

        /// <summary>
        /// Sets the backing field of a property and triggers the
        /// <see cref="ObservableDynamicObject.PropertyChanged"/> event if the new value is different.
        /// Validates the new value using the given rule and updates the internal
        /// error collection appropriately.
        /// </summary>
        /// <param name="field">The backing field of the property.</param>
        /// <param name="value">The value that should be applied to the backing field.</param>
        /// <param name="rule">The validation rule that should be executed.</param>
        /// <param name="errorMessage">The error message that should be applied if the validation rule fails.</param>
        /// <param name="propertyName">The name of the property how will be applied to the backing field.</param>
        /// <returns>Returns <c>true</c> if property has been changed; <c>false</c> otherwise.</returns>
        protected bool SetField<T>(ref T field, T value, Func<bool> rule, string errorMessage, string propertyName)
        {
            // An equal value skips everything: there are no events and the rule is not run, so
            // existing errors for the property stay unchanged.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            // The order is: changing, then assign, then validate, then changed. ErrorsChanged and
            // the HasErrors notification therefore fire before PropertyChanged for the property
            // itself. The rule sees the new value.
            OnPropertyChanging(propertyName);
            field = value;
            ValidateProperty(rule, errorMessage, propertyName);
            OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Sets the backing field of a property and triggers the
        /// <see cref="ObservableDynamicObject.PropertyChanged"/> event if the new value is different.
        /// Validates the new value using the given rule and updates the internal
        /// error collection appropriately.
        /// </summary>
        /// <param name="field">The backing field of the property.</param>
        /// <param name="value">The value that should be applied to the backing field.</param>
        /// <param name="rule">The validation rule that should be executed.</param>
        /// <param name="errorMessage">The error message that should be applied if the validation rule fails.</param>
        /// <param name="expr">Expression represent property name how will be applied to the backing field.</param>
        /// <returns>Returns <c>true</c> if property has been changed; <c>false</c> otherwise.</returns>
        protected bool SetField<T>(ref T field, T value, Func<bool> rule, string errorMessage, Expression<Func<T>> expr)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            var propertyName = GetPropertyName(expr);
            OnPropertyChanging(propertyName);
            field = value;
            ValidateProperty(rule, errorMessage, propertyName);
            OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Set the property using delegate and triggers the <see cref="ObservableDynamicObject.PropertyChanged"/> event
        /// if the new value is different.
        /// Validates the new value using the given rule and updates the internal
        /// error collection appropriately.
        /// </summary>
        /// <param name="setter">Delegate to set property.</param>
        /// <param name="field">The backing field of the property.</param>
        /// <param name="value">The value that should be applied to the backing field.</param>
        /// <param name="rule">The validation rule that should be executed.</param>
        /// <param name="errorMessage">The error message that should be applied if the validation rule fails.</param>
        /// <param name="propertyName">The name of the property how will be applied to the backing field.</param>
        /// <returns>Returns <c>true</c> if property has been changed; <c>false</c> otherwise.</returns>
        protected bool SetField<T>(Action<T> setter, T field, T value, Func<bool> rule, string errorMessage, string propertyName)
        {
            // Here "field" is only the current value used for comparison. The change is made
            // through the setter, so "field" itself is not updated.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            OnPropertyChanging(propertyName);
            setter(value);
            ValidateProperty(rule, errorMessage, propertyName);
            OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Set the property using delegate and triggers the <see cref="ObservableDynamicObject.PropertyChanged"/> event
        /// if the new value is different.
        /// Validates the new value using the given rule and updates the internal
        /// error collection appropriately.
        /// </summary>
        /// <param name="setter">Delegate to set property.</param>
        /// <param name="field">The backing field of the property.</param>
        /// <param name="value">The value that should be applied to the backing field.</param>
        /// <param name="rule">The validation rule that should be executed.</param>
        /// <param name="errorMessage">The error message that should be applied if the validation rule fails.</param>
        /// <param name="expr">Expression represent property name how will be applied to the backing field.</param>
        /// <returns>Returns <c>true</c> if property has been changed; <c>false</c> otherwise.</returns>
        protected bool SetField<T>(Action<T> setter, T field, T value, Func<bool> rule, string errorMessage, Expression<Func<T>> expr)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            var propertyName = GetPropertyName(expr);
            OnPropertyChanging(propertyName);
            setter(value);
            ValidateProperty(rule, errorMessage, propertyName);
            OnPropertyChanged(propertyName);

            return true;
        }
        #endregion
    }
}
