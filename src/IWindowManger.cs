/*
 * Contract for opening, closing, toggling and looking up windows by type, plus a focus mode that
 * hides the other windows.
 */
namespace Fennelia.UI.Menu
{
    public interface IWindowManger
    {
        public T Open<T>() where T : IWindow;
        public T Toggle<T>() where T : IWindow;
        public T Get<T>() where T : IWindow;
        public void Close<T>() where T : IWindow;
        public bool IsOpen<T>() where T : IWindow;
        public void Focus();
        public bool IsFocused { get; }
        public void UnFocus();
    }
}
