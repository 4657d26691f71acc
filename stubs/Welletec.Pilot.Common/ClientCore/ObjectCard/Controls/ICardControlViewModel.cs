// Stand-in for Welletec.Pilot.ClientCore.ObjectCard.Controls' ICardControlViewModel (the maker's
// library is not available): one attribute field of an object card.
using System;
using System.Collections.Generic;
using Welletec.Pilot.ClientCore.ObjectCard.ReferenceBook;
using Welletec.Pilot.ClientCore.ObjectCard.Tools;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.ProjectionsRepository;

namespace Welletec.Pilot.ClientCore.ObjectCard.Controls
{
    public interface ICardControlViewModel
    {
        IProjectionsRepository Repository { get; }

        object Value { get; set; }

        INAttribute Attribute { get; }

        bool IsReadOnly { get; set; }

        InheritedAttributeInfo InheritedAttributeInfo { get; }

        bool EditMode { get; }

        bool IsDataChanged { get; }

        bool IsCreateLink { get; set; }

        bool HasValidationError { get; }

        bool ValueChangedByUser { get; }

        event EventHandler<ValueChangedEventArgs> ValueChanged;

        IReadOnlyDictionary<string, DValue> InitAttrsSource { get; }

        IObjectCardAutoFill AutoFill { get; }

        INType Type { get; }

        IEnumerable<Guid> TargetIds { get; set; }

        string Error { get; }

        string ElementBookTitle { get; }

        void RaiseValueChangedAndSetValue(object newValue);

        void SetValue(object value);
    }
}
