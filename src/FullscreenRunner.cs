/*
 * Moves an open document between the main view model and a newly built fullscreen one each time
 * the toggle fires. In both directions the active document context is compiled and its source
 * copied into a memory stream. That copy is reopened in the other view model together with the
 * same file saver, so pending edits travel with the document, along with the captured view state
 * and the opened file path. The last compiled context and path are kept in fields and reused when
 * the active view model has no document. The fullscreen view model raises its toggle event into
 * this same handler, which is unsubscribed on the way back.
 */
using System;
using System.Windows;
using Welletec.Pilot.XpsRender;
using Welletec.Pilot.XpsRender.Tools;

namespace Welletec.Pilot.PilotPDF
{
    public class FullscreenRunner
    {
        private bool _isFullscreenMode;
        internal readonly MainViewModel _mainViewModel;
        private readonly IViewHandler _viewHandler;
        private DocumentContext _openedDocumentContext;
        private string _currentOpenedFilePath;
        internal MainViewModel _fullScreenViewModel;

        public FullscreenRunner(MainViewModel viewModel, IViewHandler viewHandler)
        {
            _mainViewModel = viewModel;
            _viewHandler = viewHandler;
        }

        public void OnToggleFullscreenMode(object sender, EventArgs e)
        {
            // The mode flag flips on every call, so calls must alternate between entering and
            // leaving. The else branch expects _fullScreenViewModel to have been set by the
            // previous entry.
            _isFullscreenMode = !_isFullscreenMode;

            if(_mainViewModel == null) return;

            if (_isFullscreenMode)
            {
                // View state is captured before the main view is hidden, and later handed to the
                // fullscreen view model.
                var viewState = _mainViewModel.CaptureViewState();

                _viewHandler.Hide();

                var saver = _mainViewModel.GetFileSaver();
                if (_mainViewModel.GetCurrentDocumentContext() != null)
                {
                    _openedDocumentContext = _mainViewModel.GetCompiledDocumentContext();
                    _currentOpenedFilePath = _mainViewModel.GetCurrentOpenedFile();
                }

                var inMemoryData = IoUtils.CreateMemoryStream(_openedDocumentContext.GetStream(DocumentUsageArea.DocumentSource));

                _fullScreenViewModel = new MainViewModel(_mainViewModel.DialogService, isFullscreen: true, _mainViewModel.SettingsProvider);
                _fullScreenViewModel.OnToggleFullscreenMode += OnToggleFullscreenMode;

                _viewHandler.CreateAndShowFullscreenView(_fullScreenViewModel);
                _fullScreenViewModel.CreateOpenDocumentContext(inMemoryData, saver, _mainViewModel.GetCurrentOpenedFile(), viewState);
                _fullScreenViewModel.SetCurrentOpenedFile(_currentOpenedFilePath);
            }
            else
            {
                if (_fullScreenViewModel.GetCurrentDocumentContext() != null)
                {
                    _openedDocumentContext = _fullScreenViewModel.GetCompiledDocumentContext();
                    _currentOpenedFilePath = _fullScreenViewModel.GetCurrentOpenedFile();
                }

                var inMemoryData = IoUtils.CreateMemoryStream(_openedDocumentContext.GetStream(DocumentUsageArea.DocumentSource));
                var viewState = _fullScreenViewModel.CaptureViewState();

                _mainViewModel.Clear();
                var saver = _fullScreenViewModel.GetFileSaver();
                _fullScreenViewModel.OnToggleFullscreenMode -= OnToggleFullscreenMode;

                _viewHandler.CloseFullscreenView();
                _viewHandler.Show();

                // The main view model is reloaded only after it has been cleared and shown again.
                // The fullscreen view model is cleared last, once its saver, state and path have
                // been read.
                _mainViewModel.CreateOpenDocumentContext(inMemoryData, saver, _fullScreenViewModel.GetCurrentOpenedFile(), viewState);
                _mainViewModel.SetCurrentOpenedFile(_currentOpenedFilePath);
                _fullScreenViewModel.Clear();
            }
        }
    }
}
