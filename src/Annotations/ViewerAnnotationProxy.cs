/*
 * Answers annotation questions for a viewer where the only identity is a user name kept in
 * application settings. Ownership is decided by comparing an annotation's Author with that name
 * through the builder given to SetBuilder, so SetBuilder must be called before any edit check,
 * object card or state lookup. When no name is stored, GetUserName opens the user name dialog, and
 * Enable opens it in every case; that dialog writes the chosen name into the same settings.
 */
using System;
using System.Collections.Generic;
using Welletec.Pilot.ClientCore;
using Welletec.Pilot.Common;
using Welletec.Pilot.Common.Annotations.Filters;
using Welletec.Pilot.Common.States;
using Welletec.Pilot.Common.Utils;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.ProjectionsRepository;
using Welletec.Pilot.VisualElements.Tools;
using Welletec.Pilot.XpsRender.Annotations;

namespace Welletec.Pilot.PilotPDF.Annotations
{
    public class ViewerAnnotationProxy : BaseAnnotationProxy, IAnnotationBuilderBasedProxy
    {
        private readonly IApplicationSettingsProvider _settingsProvider;
        private readonly IDialogService _dialogService;
        private IAnnotationBuilder _builder;

        public ViewerAnnotationProxy(IApplicationSettingsProvider settingsProvider, IDialogService dialogService)
        {
            _settingsProvider = settingsProvider;
            _dialogService = dialogService;
        }

        public override string GetUserName()
        {
            // The dialog appears only when no name is stored. Settings are read again afterwards,
            // so a name entered there is returned at once, and a name still null gives an empty
            // string.
            if (string.IsNullOrEmpty(_settingsProvider.Settings.UserName))
            {
                _dialogService.ShowUserNameSelectionDialog();
            }
            return _settingsProvider.Settings.UserName ?? string.Empty;
        }

        public override string GetUserMark()
        {
            // Unlike GetUserName, this never prompts and passes the stored name, possibly null or
            // empty, straight to CalcUserMark.
            return CalcUserMark((_settingsProvider.Settings.UserName));
        }

        public override bool CanUserEdit(string attributeName, Guid annotationObjId)
        {
            // The attribute name is ignored, so rights are decided per annotation.
            return CanUserEdit(annotationObjId);
        }

        public override bool CanUserEdit(Guid guid)
        {
            var annotation = _builder.GetAnnotation(guid);
            if (annotation == null)
                return false;

            // The string comparison is exact and case-sensitive: an annotation by "Anna" is not
            // editable by "anna", and changing the stored name removes rights over earlier
            // annotations.
            return annotation.Author == _settingsProvider.Settings.UserName;
        }

        public override bool CanUserEdit(int posId)
        {
            // Position-based annotations are never editable here.
            return false;
        }

        public override bool AnnotationDeleteAvailable()
        {
            return true;
        }

        /// <summary>
        /// Annotation features count as enabled only while a non-empty user name is stored.
        /// </summary>
        public override bool IsEnabled => !string.IsNullOrEmpty(_settingsProvider.Settings.UserName);
        public override bool DefaultViewedState => true;

        public override object GetObjectCard(Guid annotationId, int typeId, bool isInEditMode, bool showCreatedModifiedBy)
        {
            return new ViewerObjectCard(_builder.GetAnnotation(annotationId), this, isInEditMode);
        }

        public override object GetStatesInfo(Guid annotationId)
        {
            // Each pair is stored under its first item, so a repeated key keeps the last value.
            var states = _builder.GetStates(annotationId);
            var retval = new AnnotationStatesInfo();
            foreach (var state in states)
            {
                retval.States[state.Item1] = state.Item2;
            }
            return retval;
        }

        public override IEnumerable<RemarkTypeProxy> GetAvailableAnnotationTypes()
        {
            // The only type offered has TypeId -1 and five colour kinds, each colour an ARGB hex
            // string where "#FF" is full opacity.
            var documentRemarkType = new RemarkTypeProxy
            {
                TypeName = "document_remark",
                TypeTitle = Properties.Resources.DocumentRemark,
                Icon = Tools.IconsLoader.DocumentRemarkIcon,
                TypeId = -1,
                Kinds = new List<RemarkKindProxy>
                {
                    CreateRemarkKind("RedRemark", "#FFFF0000"),
                    CreateRemarkKind("BlueRemark", "#FF0000FF"),
                    CreateRemarkKind("GreenRemark", "#FF008000"),
                    CreateRemarkKind("YellowRemark", "#FFFFFF00"),
                    CreateRemarkKind("WhiteRemark", "#FFFFFFFF"),
                }
            };

            return new List<RemarkTypeProxy> { documentRemarkType };
        }

        public override bool Enable()
        {
            _dialogService.ShowUserNameSelectionDialog();
            // The dialog always opens. The result shows only whether a name is stored after it
            // closes, so cancelling still returns true when a name was already set.
            return !string.IsNullOrEmpty(_settingsProvider.Settings.UserName);
        }

        public void SetBuilder(IAnnotationBuilder builder)
        {
            _builder = builder;
        }

        private RemarkKindProxy CreateRemarkKind(string kind, string color)
        {
            return new RemarkKindProxy
            {
                Kind = kind,
                Color = color
            };
        }
    }
}
