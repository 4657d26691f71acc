// Stand-in for Welletec.Pilot.VisualElements' NotifyOfPropertyChanged extension (the maker's library is not
// available): raises the given PropertyChanged handler for the property that the lambda names.
// Free of WPF types so view models run under Mono.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Welletec.Pilot.VisualElements.Tools;

namespace Welletec.Pilot.VisualElements
{
    public static class NotifyPropertyChangedExtensions
    {
        public static void NotifyOfPropertyChanged<TProperty>(this INotifyPropertyChanged sender,
            Expression<Func<TProperty>> property, PropertyChangedEventHandler handler)
        {
            handler?.Invoke(sender, new PropertyChangedEventArgs(PropertyNames.Of(property)));
        }
    }
}
