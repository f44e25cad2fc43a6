/*
 * Defines the window contract the manager uses: panel or popup kind, open state, start visibility
 * and a close callback.
 */
using System;
namespace Fennelia.UI.Menu
{
    public enum WindowType
    {
        Panel,
        Popup
    }
    public interface IWindow
    {
        public Action OnClosed { get; set; }
        public bool ShowFromStart { get; }
        public WindowType Type { get; }
        public bool IsOpen { get; }
        public void Open();
        public void Close();
    }
}
