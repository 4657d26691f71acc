/*
 * Holds the value of one card field and reports whether it differs from the value it was created
 * with. Most other card-control members return constants or ignore calls, so setting Value is the
 * only way to change the field.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Welletec.Pilot.ClientCore.ObjectCard;
using Welletec.Pilot.ClientCore.ObjectCard.Controls;
using Welletec.Pilot.ClientCore.ObjectCard.ReferenceBook;
using Welletec.Pilot.ClientCore.ObjectCard.Tools;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.ProjectionsRepository;
using Welletec.Pilot.VisualElements.Tools;

namespace Welletec.Pilot.PilotPDF.Annotations
{
    /// <summary>
    /// View model for the single text field of the viewer card. Apart from Value, most card members
    /// return fixed values.
    /// </summary>
    internal class ViewerCardControlViewModel : PropertyChangedBase, ICardControlViewModel
    {
        /// <summary>
        /// Kept unchanged from the constructor so that IsDataChanged can compare the current value
        /// against it.
        /// </summary>
        private readonly object _originalValue;
        private object _value;

        public ViewerCardControlViewModel(INAttribute attribute, INType type, object value)
        {
            Attribute = attribute;
            EditMode = true;
            Type = type;
            _originalValue = value;
            // Assigned through the property setter, so _value and _originalValue start as the same
            // object.
            Value = value;
        }

        public IProjectionsRepository Repository => null;

        public object Value
        {
            get => _value;
            set
            {
                _value = value;
                NotifyOfPropertyChange(() => Value);
            }
        }

        public INAttribute Attribute { get; }

        public bool IsReadOnly { get; set; }

        public InheritedAttributeInfo InheritedAttributeInfo => null;

        public bool EditMode { get; }

        public bool IsDataChanged
        {
            get
            {
                // The current value is converted with DValue.GetDValue before the comparison,
                // while the original is compared as it was passed in.
                var val = DValue.GetDValue(Value);
                // With a null original, any non-null converted value counts as a change. Otherwise
                // the original's Equals decides.
                return _originalValue == null ? val != null : !_originalValue.Equals(val);
            }
        }

        public bool IsCreateLink { get; set; }

        public bool HasValidationError => false;

        public bool ValueChangedByUser => false;

        /// <summary>
        /// Both accessors discard the handler, so subscribers are never called. Change notification
        /// reaches listeners only through PropertyChanged for Value.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { }
            remove { }
        }

        public IReadOnlyDictionary<string, DValue> InitAttrsSource => null;

        public IObjectCardAutoFill AutoFill => null;

        public INType Type { get; }

        public IEnumerable<Guid> TargetIds { get; set; }

        public string Error => null;

        public string ElementBookTitle { get; }

        /// <summary>
        /// Empty, so calls to it leave Value and all notifications untouched.
        /// </summary>
        public void RaiseValueChangedAndSetValue(object newValue)
        {
        }

        /// <summary>
        /// Empty as well; callers must assign Value directly.
        /// </summary>
        public void SetValue(object value)
        {
        }
    }
}
