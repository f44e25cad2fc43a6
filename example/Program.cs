/*
 * Builds a menu-bar scene by hand, registers three example windows with a WindowManager, and fills
 * a File menu and a Window menu whose rows toggle those windows. It then drives selections, clicks
 * and frames through StandIn and prints the state after each step. BuildMenuBar keeps the root
 * inactive while StandIn.Set fills serialized fields by name, and activates it last so every
 * component wakes with its references in place. Main's local Click selects an entry, lets a frame
 * pass, clicks the named row, and runs further frames. Describe reads the result back from the
 * object tree: the Container's active flag, then each active row's Toggle, Tick and Shortcut text.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fennelia.UI.Menu.Example
{
    /// <summary>
    /// The game's part: a window that says when it closes.
    /// </summary>
    public class ExampleWindow : IWindow
    {
        public ExampleWindow(WindowType type)
        {
            Type = type;
        }

        public Action OnClosed { get; set; }
        /// <summary>
        /// False, so registration leaves these windows closed; WindowManagerTests expects Register
        /// to open a window only when ShowFromStart is true.
        /// </summary>
        public bool ShowFromStart => false;
        public WindowType Type { get; }
        public bool IsOpen { get; private set; }

        public void Open() => IsOpen = true;

        public void Close()
        {
            IsOpen = false;
            // OnClosed is raised after IsOpen is already false, so a listener sees the window
            // closed; the tests expect the manager to hook this on Register.
            OnClosed?.Invoke();
        }
    }

    /// <summary>
    /// Inventory and Map are panels and Settings is a popup; with autoFocus on, the tests expect
    /// opening a popup to hide the open panels until it closes.
    /// </summary>
    public class Inventory : ExampleWindow
    {
        public Inventory() : base(WindowType.Panel)
        {
        }
    }

    public class Map : ExampleWindow
    {
        public Map() : base(WindowType.Panel)
        {
        }
    }

    public class Settings : ExampleWindow
    {
        public Settings() : base(WindowType.Popup)
        {
        }
    }

    /// <summary>
    /// Plays the host and the game: builds the scene's objects on the Unity stand-in, joins the
    /// menu bar to a window manager, then selects, clicks and runs frames.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Builds what a scene would hold, an EventSystem and a MenuBar whose child is the entry
        /// template, and wakes them.
        /// </summary>
        public static MenuBar BuildMenuBar()
        {
            // This object is active, so AddComponent runs the EventSystem's OnEnable at once,
            // which sets EventSystem.current for Main and for StandIn's clicks.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var root = new GameObject("MenuBar");
            // Inactive while it is built, so no MenuBar or MenuBarEntry gets Awake or OnEnable
            // before its serialized fields are set.
            root.SetActive(false);
            root.AddComponent<RectTransform>();
            var bar = root.AddComponent<MenuBar>();
            // The Entry child is the template that the bar clones for each CreateEntry; the tests
            // expect the template itself to be inactive once the bar is awake.
            var entryObject = Child("Entry", root);
            entryObject.AddComponent<RectTransform>();
            var entry = entryObject.AddComponent<MenuBarEntry>();
            // StandIn.Set looks the field up only among those declared on the component's own
            // class, so each name must match one exactly; otherwise GetField gives null and
            // SetValue throws.
            StandIn.Set(entry, "button", entryObject.AddComponent<Button>());
            Child("Label", entryObject).AddComponent<TMP_Text>();
            var container = Child("Container", entryObject).AddComponent<RectTransform>();
            // The Row under Container is the sub-entry template: a button, its text, a shortcut,
            // and a toggle container holding the tick.
            var rowObject = Child("Row", container.gameObject);
            var row = rowObject.AddComponent<MenuBarSubEntry>();
            StandIn.Set(row, "button", rowObject.AddComponent<Button>());
            StandIn.Set(row, "text", Child("Text", rowObject).AddComponent<TMP_Text>());
            StandIn.Set(row, "shortcut", Child("Shortcut", rowObject).AddComponent<TMP_Text>());
            var toggle = Child("Toggle", rowObject);
            StandIn.Set(row, "toggleContainer", toggle);
            StandIn.Set(row, "toggleTick", Child("Tick", toggle));
            StandIn.Set(entry, "container", container);
            StandIn.Set(entry, "subEntryPrefab", row);
            // The divider has no Toggle child, which is how Describe tells it from a button row
            // and prints --- for it.
            StandIn.Set(entry, "dividerPrefab", Child("Divider", container.gameObject));
            // Instantiate copies [SerializeField] fields into each clone and redirects references
            // to objects inside the copied tree, such as the container and row template, to the
            // clone's own copies.
            StandIn.Set(bar, "menuItemPrefab", entry);
            // Activation runs StandIn.Refresh over the whole tree: on each object, Awake and then
            // OnEnable for each behaviour, and parents before their children.
            root.SetActive(true);
            return bar;
        }

        private static GameObject Child(string name, GameObject parent)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }

        public static void Main()
        {
            var bar = BuildMenuBar();
            var manager = new WindowManager();
            // One instance per class, since Toggle<T>, IsOpen<T> and the rest find a window by its
            // type.
            IWindow[] windows = { new Inventory(), new Map(), new Settings() };
            foreach (var window in windows)
            {
                manager.Register(window);
            }
            var file = bar.CreateEntry("File");
            file.AddButton("New", "Ctrl+N", () => Console.WriteLine("  ran New"));
            // A divider is not counted as a row: the tests expect two buttons and a divider to
            // give an EntryCount of 2.
            file.AddDivider();
            file.AddButton("Quit", "", () => Console.WriteLine("  ran Quit"));
            var windowEntry = bar.CreateEntry("Window");
            // The fourth argument is the tick getter; the tests expect it to be reread each time
            // the entry is selected, so the tick follows the window after each toggle.
            windowEntry.AddButton("Inventory", "I", () => manager.Toggle<Inventory>(), manager.IsOpen<Inventory>);
            windowEntry.AddButton("Map", "M", () => manager.Toggle<Map>(), manager.IsOpen<Map>);
            windowEntry.AddButton("Settings", "", () => manager.Toggle<Settings>(), manager.IsOpen<Settings>);
            foreach (var entry in new[] { file, windowEntry })
            {
                // By the tests' rule, an entry is its label width plus 48 wide, so at 10 units a
                // character File is 4 × 10 + 48 = 88 and Window is 108.
                Console.WriteLine($"{entry.gameObject.name}: {entry.EntryCount} rows, {entry.GetComponent<RectTransform>().sizeDelta.x} wide, drop-down {entry.transform.Find("Container").GetComponent<RectTransform>().sizeDelta.x} wide");
            }

            // Builds the printout only from object state, so it shows exactly what the frames run
            // so far have done.
            void Show(string step)
            {
                var open = windows.Where(window => window.IsOpen).Select(window => window.GetType().Name);
                Console.WriteLine($"{step}\n  {Describe(file)}\n  {Describe(windowEntry)}\n  windows open: {string.Join(", ", open)}");
            }

            void Click(MenuBarEntry entry, string row)
            {
                // Selecting the entry opens its drop-down, as the tests expect, and the frame that
                // follows lets Update run before the row is clicked.
                EventSystem.current.SetSelectedGameObject(entry.gameObject);
                StandIn.Frame(0.02f);
                // StandIn.Click presses the left button, selects the row and invokes its onClick
                // at once; Update sees the press as wasPressedThisFrame only in the next Frame.
                StandIn.Click(entry.transform.Find("Container/" + row).gameObject);
                StandIn.Frame(0.02f);
                Show($"clicked {entry.gameObject.name} > {row}");
                // By the tests' timing, a drop-down closes between 0.06 and 0.12 s after a row
                // click, so this frame lets the close fall due before the next step.
                StandIn.Frame(0.1f);
            }

            EventSystem.current.SetSelectedGameObject(file.gameObject);
            StandIn.Frame(0.02f);
            Show("selected File");
            Click(file, "New");
            Click(windowEntry, "Inventory");
            Click(windowEntry, "Map");
            Click(windowEntry, "Settings");
            EventSystem.current.SetSelectedGameObject(windowEntry.gameObject);
            StandIn.Frame(0.02f);
            Show("selected Window");
            // A click over nothing clears the selection and sets the pointer over no object; the
            // tests expect an open drop-down to close on the next frame.
            StandIn.Click(null);
            StandIn.Frame(0.02f);
            Show("clicked outside the menu");
            // Clicking Settings a second time toggles the popup closed; the last Show prints the
            // state after the 0.1 s frame inside Click.
            Click(windowEntry, "Settings");
            Show("0.1 s later");
        }

        /// <summary>
        /// An inactive Container means closed. Otherwise each active child is described in order,
        /// so rows that are not active are left out.
        /// </summary>
        private static string Describe(MenuBarEntry entry)
        {
            var container = entry.transform.Find("Container");
            if (!container.gameObject.activeSelf)
            {
                return entry.gameObject.name + ": closed";
            }
            // Cast works because Transform enumerates its child transforms.
            var rows = container.Cast<Transform>().Where(row => row.gameObject.activeSelf).Select(Describe);
            return $"{entry.gameObject.name}: open | {string.Join(" | ", rows)}";
        }

        /// <summary>
        /// A row with no Toggle child is taken to be a divider.
        /// </summary>
        private static string Describe(Transform row)
        {
            var toggle = row.Find("Toggle");
            if (toggle == null)
            {
                return "---";
            }
            var shortcut = row.Find("Shortcut").GetComponent<TMP_Text>().text;
            // A tick column appears only for rows whose toggle container is active; for example,
            // Inventory with its window open gives "[x] Inventory I".
            var tick = toggle.gameObject.activeSelf ? (toggle.Find("Tick").gameObject.activeSelf ? "[x] " : "[ ] ") : "";
            // TrimEnd drops the trailing space when the shortcut is empty, so the Quit row prints
            // "Quit".
            return $"{tick}{row.gameObject.name} {shortcut}".TrimEnd();
        }
    }
}
