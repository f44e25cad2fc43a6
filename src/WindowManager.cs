/*
 * Keeps a list of registered windows and opens, closes, toggles or finds them by type. Opening a
 * popup closes any other popup. When auto-focus is on, it also calls Focus, which closes all open
 * panels and remembers them; the popup's OnClosed then calls UnFocus to reopen those panels.
 * Register applies each window's start visibility, and Unregister and Dispose set each window's
 * OnClosed to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Fennelia.UI.Menu
{
    public class WindowManager : IWindowManger, IWindowRegister, IDisposable
    {
        private readonly bool _autoFocusWhenOpeningPopup;
        /// <summary>
        /// The popup whose OnClosed is being watched by HandleWindowClosed; Open sets it and that
        /// handler clears it.
        /// </summary>
        private IWindow _currentPopupWindow;
        private readonly List<IWindow> _windows = new List<IWindow>();
        /// <summary>
        /// The panels that Focus closed, so UnFocus can reopen exactly those.
        /// </summary>
        private readonly List<IWindow> _focusedWindows = new List<IWindow>();

        public WindowManager(bool autoFocusWhenOpeningPopup = true)
        {
            _autoFocusWhenOpeningPopup = autoFocusWhenOpeningPopup;
        }

        private bool TryGet<T>(out T window) where T : IWindow
        {
            // Matches when the window's type is T or derives from T; SingleOrDefault throws if more
            // than one registered window matches.
            window = (T)_windows.SingleOrDefault(candidate => typeof(T).IsAssignableFrom(candidate.GetType()));
            return window != null;
        }

        public T Open<T>() where T : IWindow
        {
            TryGet(out T window);
            Open(window);
            return window;
        }

        public T Toggle<T>() where T : IWindow
        {
            TryGet(out T window);
            if (window.IsOpen)
            {
                Close(window);
            }
            else
            {
                Open(window);
            }
            return window;
        }

        public T Get<T>() where T : IWindow
        {
            TryGet(out T window);
            return window;
        }

        private void Open(IWindow window)
        {
            if (window.Type == WindowType.Popup)
            {
                // Every other registered popup is closed before this one opens.
                CloseAllWindowsOfTypeExcept(window.Type, window);
                _currentPopupWindow = window;
                if (_autoFocusWhenOpeningPopup)
                {
                    // Removed first, so a popup reopened before closing keeps a single handler.
                    window.OnClosed -= HandleWindowClosed;
                    window.OnClosed += HandleWindowClosed;
                    Focus();
                }
            }
            window.Open();
        }

        public void Close<T>() where T : IWindow
        {
            TryGet(out T window);
            Close(window);
        }

        public bool IsOpen<T>() where T : IWindow
        {
            T window = Get<T>();
            return window != null && window.IsOpen;
        }

        public void Focus()
        {
            // A non-empty list means focus is already active, so a nested call keeps the original
            // set of hidden panels.
            if (_focusedWindows.Any())
            {
                return;
            }
            // Example: with panel A open, panel B closed and popup P, only A is recorded and
            // closed.
            _focusedWindows.AddRange(_windows.Where(window => window.Type == WindowType.Panel && window.IsOpen));
            foreach (var window in _focusedWindows)
            {
                window.Close();
            }
        }

        public bool IsFocused => _focusedWindows.Count > 0;

        public void UnFocus()
        {
            if (!_focusedWindows.Any())
            {
                return;
            }
            foreach (var window in _focusedWindows)
            {
                // Panels are reopened directly, so one closed by other means while focus was
                // active also comes back.
                window.Open();
            }
            _focusedWindows.Clear();
        }

        private void Close(IWindow window)
        {
            window.Close();
        }

        private void CloseAllWindowsOfTypeExcept(WindowType type, IWindow dontClose)
        {
            foreach (var window in _windows.Where(candidate => candidate != dontClose && candidate.Type == type))
            {
                window.Close();
            }
        }

        public void Register(IWindow window)
        {
            if (_windows.Contains(window))
            {
                return;
            }
            _windows.Add(window);
            // Windows not shown from start are closed explicitly, so their state matches at
            // registration.
            if (window.ShowFromStart)
            {
                Open(window);
                return;
            }
            Close(window);
        }

        public void Unregister(IWindow window)
        {
            if (!_windows.Contains(window))
            {
                return;
            }
            // Closing before removal keeps an unregistered window from staying visible.
            Close(window);
            _windows.Remove(window);
            window.OnClosed = null;
        }

        private void HandleWindowClosed()
        {
            if (_currentPopupWindow == null)
            {
                return;
            }
            if (_autoFocusWhenOpeningPopup && _currentPopupWindow.Type == WindowType.Popup)
            {
                UnFocus();
            }
            // Unsubscribing here makes the handler run once for each popup opening.
            _currentPopupWindow.OnClosed -= HandleWindowClosed;
            _currentPopupWindow = null;
        }

        public void Dispose()
        {
            foreach (var window in _windows)
            {
                window.OnClosed = null;
            }
            _windows.Clear();
            _focusedWindows.Clear();
        }
    }
}
