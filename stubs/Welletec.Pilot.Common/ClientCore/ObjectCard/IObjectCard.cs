// Stand-in for Welletec.Pilot.ClientCore.ObjectCard's IObjectCard (the maker's library is not
// available): the card of an object (here a remark) with its attribute fields.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Welletec.Pilot.ClientCore.ObjectCard.Controls;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.ClientCore.ObjectCard
{
    public interface IObjectCard
    {
        ReadOnlyObservableCollection<ICardControlViewModel> ViewModelCollection { get; }

        IReadOnlyDictionary<string, ObjectCardAttributeValue> Values { get; }

        bool IsChildDialogOpen { get; }

        bool IsDataChanged { get; }

        bool IsCardUpdated { get; }

        bool IsValidInput { get; }

        event EventHandler IsValidInputChanged;

        bool IsNewObject { get; }

        INType Type { get; }

        DateTime CreatedDate { get; }

        string CreatedBy { get; }

        string ModifiedBy { get; }

        bool ShowCreatedBy { get; set; }

        string CreatedAuthor { get; }

        void SetIsReadOnly(bool value);
    }
}
