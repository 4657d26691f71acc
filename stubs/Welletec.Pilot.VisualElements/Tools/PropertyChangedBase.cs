// Stand-in for Welletec.Pilot.VisualElements' PropertyChangedBase (the maker's library is not available):
// base of the view models; raises PropertyChanged for the named property, for the property of a
// lambda, or for all properties (empty name). Free of WPF types so view models run under Mono.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Welletec.Pilot.VisualElements.Tools
{
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyOfPropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            NotifyOfPropertyChange(PropertyNames.Of(property));
        }

        public void NotifyOfAllPropertiesChanged()
        {
            NotifyOfPropertyChange(string.Empty);
        }
    }
}
