/*
 * Contract for adding windows to, and removing them from, a manager.
 */
namespace Fennelia.UI.Menu
{
    public interface IWindowRegister
    {
        public void Register(IWindow window);
        public void Unregister(IWindow window);
    }
}
