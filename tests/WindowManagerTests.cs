/*
 * Checks WindowManager with windows that only record IsOpen and raise OnClosed, each of its own
 * class so that Get<T>, Open<T>, Toggle<T> and IsOpen<T> can find it. PopupA and PopupB become
 * popups by overriding Type, while PanelA and PanelB keep Panel. The Manager helper passes
 * autoFocus to the constructor and registers the windows in the order given. With autoFocus on,
 * the tests expect a popup to close the other popup and hide open panels, and closing it or
 * calling UnFocus to reopen only the panels that were hidden.
 */
using System;
using Fennelia.UI.Menu;
using Xunit;

namespace Fennelia.UI.Menu.Tests
{
    public class WindowManagerTests
    {
        private class TestWindow : IWindow
        {
            public Action OnClosed { get; set; }
            /// <summary>
            /// init lets each test set the start state in an object initializer.
            /// </summary>
            public bool ShowFromStart { get; init; }
            public virtual WindowType Type => WindowType.Panel;
            public bool IsOpen { get; private set; }

            public void Open() => IsOpen = true;

            /// <summary>
            /// Raises OnClosed, which the tests expect the manager to hook on Register and to leave
            /// null after Unregister or after a popup closes.
            /// </summary>
            public void Close()
            {
                IsOpen = false;
                OnClosed?.Invoke();
            }
        }

        private class PanelA : TestWindow
        {
        }

        private class PanelB : TestWindow
        {
        }

        private class PopupA : TestWindow
        {
            public override WindowType Type => WindowType.Popup;
        }

        private class PopupB : TestWindow
        {
            public override WindowType Type => WindowType.Popup;
        }

        private static WindowManager Manager(bool autoFocus, params TestWindow[] windows)
        {
            var manager = new WindowManager(autoFocus);
            foreach (var window in windows)
            {
                manager.Register(window);
            }
            return manager;
        }

        [Fact]
        public void RegisterSetsTheStartStateOnceAndUnregisterClosesAndClears()
        {
            var shown = new PanelA { ShowFromStart = true };
            var hidden = new PanelB();
            // Opened before Register and still expected closed after it: registration sets IsOpen
            // from ShowFromStart.
            hidden.Open();
            var manager = Manager(true, shown, hidden);
            Assert.True(shown.IsOpen);
            Assert.False(hidden.IsOpen);

            shown.Close();
            // Registering the same window again must not reopen it, and Get<PanelA> must still
            // give that same instance.
            manager.Register(shown);
            Assert.False(shown.IsOpen);
            Assert.Same(shown, manager.Get<PanelA>());

            manager.Open<PanelA>();
            // A listener added from outside is cleared too: Unregister is expected to leave
            // OnClosed null and the window closed.
            shown.OnClosed += () => { };
            manager.Unregister(shown);
            Assert.False(shown.IsOpen);
            Assert.Null(shown.OnClosed);
            Assert.Null(manager.Get<PanelA>());
        }

        [Fact]
        public void OpenCloseToggleGetAndIsOpenFindTheWindowByType()
        {
            var a = new PanelA();
            var b = new PanelB();
            var manager = Manager(true, a, b);
            Assert.Same(a, manager.Open<PanelA>());
            Assert.True(manager.IsOpen<PanelA>());
            Assert.False(manager.IsOpen<PanelB>());
            manager.Close<PanelA>();
            Assert.False(a.IsOpen);
            Assert.Same(b, manager.Toggle<PanelB>());
            Assert.True(b.IsOpen);
            manager.Toggle<PanelB>();
            Assert.False(b.IsOpen);
            Assert.Same(b, manager.Get<PanelB>());
            Assert.False(manager.IsOpen<PopupA>());
            // A base type finds the one window derived from it.
            Assert.Same(a, Manager(true, a).Get<TestWindow>());
        }

        [Fact]
        public void APopupClosesTheOtherPopupAndHidesOpenPanelsUntilItCloses()
        {
            var a = new PanelA();
            var b = new PanelB();
            var p = new PopupA();
            var q = new PopupB();
            var manager = Manager(true, a, b, p, q);
            manager.Open<PanelA>();
            manager.Open<PopupB>();
            manager.Open<PopupA>();
            // A second Open of the already open PopupA still leaves the manager focused.
            manager.Open<PopupA>();
            // PopupA has closed PopupB and hidden PanelA, and IsFocused is true while the panel
            // stays hidden.
            Assert.False(q.IsOpen);
            Assert.False(a.IsOpen);
            Assert.True(manager.IsFocused);

            manager.Close<PopupA>();
            // Closing the popup reopens only PanelA, the panel it hid; PanelB was never open and
            // stays closed.
            Assert.True(a.IsOpen);
            Assert.False(b.IsOpen);
            Assert.False(manager.IsFocused);
            Assert.Null(p.OnClosed);

            var panel = new PanelA();
            // With autoFocus off, opening a popup leaves the open panel as it was.
            var unfocused = Manager(false, panel, new PopupA());
            unfocused.Open<PanelA>();
            unfocused.Open<PopupA>();
            Assert.True(panel.IsOpen);
        }

        [Fact]
        public void FocusByHandHidesTheOpenPanelsAndUnFocusReopensOnlyThose()
        {
            var a = new PanelA();
            var b = new PanelB();
            var manager = Manager(true, a, b);
            manager.Open<PanelA>();
            // Focus without any popup also hides the open panels.
            manager.Focus();
            Assert.True(manager.IsFocused);
            Assert.False(a.IsOpen);

            b.Open();
            // b is opened by hand, Focus is called again, and b is then closed by hand. After
            // UnFocus only a, hidden by the first Focus, is expected open, so a window closed by
            // hand is not brought back.
            manager.Focus();
            b.Close();
            manager.UnFocus();
            Assert.False(manager.IsFocused);
            Assert.True(a.IsOpen);
            Assert.False(b.IsOpen);
        }

        [Fact]
        public void DisposeLeavesNoWindowRegistered()
        {
            var a = new PanelA();
            var manager = Manager(true, a);
            // After Dispose, Get finds nothing.
            manager.Dispose();
            Assert.Null(manager.Get<PanelA>());
        }
    }
}
