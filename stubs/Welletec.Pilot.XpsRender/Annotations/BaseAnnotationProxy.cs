// Stand-in for Welletec.Pilot.XpsRender's BaseAnnotationProxy (the maker's library is not
// available): the base of a host's remark rules; CalcUserMark makes the short mark (initials) shown
// on a remark from a user name.
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Pilot.Common;

namespace Welletec.Pilot.XpsRender.Annotations
{
    public abstract class BaseAnnotationProxy : IAnnotationProxy
    {
        public abstract bool IsEnabled { get; }

        public abstract bool DefaultViewedState { get; }

        public abstract string GetUserName();

        public abstract string GetUserMark();

        public abstract bool CanUserEdit(string attributeName, Guid annotationObjId);

        public abstract bool CanUserEdit(Guid guid);

        public abstract bool CanUserEdit(int posId);

        public abstract bool AnnotationDeleteAvailable();

        public abstract object GetObjectCard(Guid annotationId, int typeId, bool isInEditMode, bool showCreatedModifiedBy);

        public abstract object GetStatesInfo(Guid annotationId);

        public abstract IEnumerable<RemarkTypeProxy> GetAvailableAnnotationTypes();

        public abstract bool Enable();

        /// <summary>
        /// The upper-case first letters of the words of the name ("Ann Lee" gives "AL"); empty for no
        /// name.
        /// </summary>
        protected string CalcUserMark(string userName)
        {
            if (string.IsNullOrWhiteSpace(userName))
                return string.Empty;
            return new string(userName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(word => char.ToUpperInvariant(word[0]))
                .ToArray());
        }
    }
}
