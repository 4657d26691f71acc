/*
 * Builds a one-field object card for an annotation's text. It defines a new type with a single
 * string attribute, seeds it from the annotation's TEXT attribute and wraps it in a
 * ViewerCardControlViewModel. Every PropertyChanged from that view model re-evaluates
 * IsValidInput, which raises both PropertyChanged and IsValidInputChanged. Values returns the
 * field keyed by attribute name once it holds a value or has changed. A null annotation marks a
 * new object, whose author comes from the proxy.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Welletec.Pilot.ClientCore.ObjectCard;
using Welletec.Pilot.ClientCore.ObjectCard.Controls;
using Welletec.Pilot.Common;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.VisualElements.Tools;

namespace Welletec.Pilot.PilotPDF.Annotations
{
    using System.Collections.Generic;

    using Welletec.Pilot.PilotPDF.Properties;
    using Welletec.Pilot.XpsRender.Annotations;

    internal class ViewerObjectCard : PropertyChangedBase, IObjectCard
    {
        private readonly AnnotationContainerWithAttributes _annotation;
        private bool _isValidInput;

        public ViewerObjectCard(AnnotationContainerWithAttributes annotation, IAnnotationProxy proxy, bool isEditMode)
        {
            _annotation = annotation;
            var type = new MType();
            Type = type;
            // The only attribute of the card's type: a multi-line string field (DisplayHeight 3)
            // named by SystemObjectAttributes.TEXT.
            var att = new MAttribute
                          {
                              Type = MAttrType.attrString,
                              Name = SystemObjectAttributes.TEXT,
                              Title = Resources.AnnotationText,
                              DisplayHeight = 3,
                              DisplaySortOrder = 1,
                              ShowInTree = true
                          };
            type.Attributes.Add(att);
            string val = null;
            // If the annotation is null or has no TEXT attribute, the field starts as null. The
            // cast expects the stored DValue to be a string or null.
            if (annotation != null && annotation.Attributes.TryGetValue(SystemObjectAttributes.TEXT, out var a))
            {
                val = (string)a.DValue;
            }
            // The field is read-only exactly when the card is not in edit mode, although the view
            // model's own EditMode is always true.
            var vm = new ViewerCardControlViewModel(att, type, val) { IsReadOnly = !isEditMode };
            vm.PropertyChanged += (o, e) => { InvalidateIsValidInput(); };
            ViewModelCollection = new ReadOnlyObservableCollection<ICardControlViewModel>(new ObservableCollection<ICardControlViewModel> { vm });
            CreatedDate = annotation?.CreatedDate ?? DateTime.MinValue;
            // The proxy is used only for new annotations. Existing ones keep their recorded
            // author.
            CreatedAuthor = annotation != null ? annotation.Author : proxy.GetUserName();
            InvalidateIsValidInput();
        }

        public ReadOnlyObservableCollection<ICardControlViewModel> ViewModelCollection { get; }

        public IReadOnlyDictionary<string, ObjectCardAttributeValue> Values
        {
            get
            {
                var values = new Dictionary<string, ObjectCardAttributeValue>();
                // A field is included when it has changed, even if its value is now null, so that
                // a cleared text can still be passed on. An unchanged null field is left out.
                foreach (var viewModel in ViewModelCollection.Where(x => x.IsDataChanged || x.Value != null))
                {
                    values[viewModel.Attribute.Name] = new ObjectCardAttributeValue(DValue.GetDValue(viewModel.Value), viewModel.IsCreateLink, viewModel.TargetIds);
                }
                return values;
            }
        }

        public bool IsChildDialogOpen => false;

        public bool IsDataChanged => ViewModelCollection.Any(x => x.IsDataChanged);

        public bool IsCardUpdated => false;

        public bool IsValidInput
        {
            get => _isValidInput;
            // Both notifications fire on every assignment, even when the value is the same.
            set { _isValidInput = value; NotifyOfPropertyChange(() => IsValidInput); RaiseIsValidInputChanged(); }
        }

        public event EventHandler IsValidInputChanged;

        public bool IsNewObject => _annotation == null;

        public INType Type { get; }

        public DateTime CreatedDate { get; }

        public string CreatedBy => string.Empty;

        public string ModifiedBy => null;

        public bool ShowCreatedBy { get; set; }

        public string CreatedAuthor { get; }

        public void SetIsReadOnly(bool value)
        {

        }

        /// <summary>
        /// Input is valid when at least one field is non-null. An empty string counts as valid,
        /// because only null is rejected.
        /// </summary>
        private void InvalidateIsValidInput()
        {
            IsValidInput = ViewModelCollection.Any(x => x.Value != null);
        }

        private void RaiseIsValidInputChanged()
        {
            IsValidInputChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
