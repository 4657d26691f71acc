/*
 * A filter rule that XAML can use directly, because ProvideValue returns the instance itself. It
 * matches a node when every space-separated word of the filter occurs in the node's title,
 * ignoring case.
 */
using Welletec.Pilot.Theme.Controls;
using Welletec.Pilot.XpsMerger.ViewModels;
using System;
using System.Linq;
using System.Windows.Markup;

namespace Welletec.Pilot.PilotPDF.Tabs.FolderNavigation
{
    internal class FolderFilterRule : MarkupExtension, IFilterRule
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public bool Matches(object obj, string filter)
        {
            var title = (obj as NodeBase)?.Title;
            // A filter made only of spaces passes this check but splits into no words, so All
            // returns true and every titled node matches.
            if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(filter))
            {
                return false;
            }
            // For example, the filter "annual rep" matches "Annual Report.pdf" and does not match
            // "Annual.pdf".
            return filter.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .All(word => title.IndexOf(word, StringComparison.CurrentCultureIgnoreCase) != -1);
        }
    }
}
