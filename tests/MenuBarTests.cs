/*
 * Checks MenuBar and MenuBarEntry through the scene that Program.BuildMenuBar builds. It drives
 * them only with StandIn selections, clicks, taps, cancels and frames, and reads the results back
 * from the object tree. xUnit makes a new instance of the class for each test, so each test gets a
 * fresh bar from the field initializer, and its new EventSystem becomes EventSystem.current
 * through OnEnable. The helpers treat an entry as open exactly when its Container child is active.
 */
using System.Linq;
using Fennelia.UI.Menu.Example;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Fennelia.UI.Menu.Tests
{
    // The stand-in's engine state is static, so every menu-bar test stays in this one class.
    public class MenuBarTests
    {
        private readonly MenuBar _bar = Program.BuildMenuBar();

        private static Transform Container(MenuBarEntry entry) => entry.transform.Find("Container");

        private static bool IsOpen(MenuBarEntry entry) => Container(entry).gameObject.activeSelf;

        private static void Select(Component target) => EventSystem.current.SetSelectedGameObject(target.gameObject);

        [Fact]
        public void CreateEntryGivesALabelledActiveCloneAndDestroyEntryRemovesIt()
        {
            var entry = _bar.CreateEntry("Edit");
            var label = entry.transform.Find("Label").GetComponent<TMP_Text>();
            Assert.Equal("Edit", entry.gameObject.name);
            Assert.True(entry.gameObject.activeSelf);
            Assert.Equal("Edit", label.text);
            // The entry is its label width plus 48: "Edit" is 4 × 10 = 40, so 88.
            Assert.Equal(label.preferredWidth + 48, entry.GetComponent<RectTransform>().sizeDelta.x);
            // The template is expected to stay inactive while its clone is active.
            Assert.False(_bar.transform.Find("Entry").gameObject.activeSelf);

            _bar.DestroyEntry(entry);
            // Find by the clone's name gives null, because StandIn's Destroy detaches the object
            // from its parent at once.
            Assert.Null(_bar.transform.Find("Edit"));
        }

        [Fact]
        public void RowsAndDividersGoInTheEntrysOwnContainer()
        {
            var file = _bar.CreateEntry("File");
            var other = _bar.CreateEntry("Other");
            file.AddButton("New", "Ctrl+N", () => { });
            file.AddDivider();
            // The fourth argument, a tick getter, makes the row show its toggle; rows without one
            // are expected to keep it hidden, as the asserts below check.
            file.AddButton("Grid", "", () => { }, () => true);
            other.AddButton("A", "", () => { });
            // Only active children are taken, so any inactive templates in the container are not
            // among the expected names.
            var rows = Container(file).Cast<Transform>().Where(row => row.gameObject.activeSelf).ToList();
            Assert.Equal(new[] { "New", "Divider", "Grid" }, rows.Select(row => row.gameObject.name));
            // Two buttons and a divider give 2: the divider is not counted.
            Assert.Equal(2, file.EntryCount);
            Assert.Equal(1, other.EntryCount);
            Assert.False(rows[0].Find("Toggle").gameObject.activeSelf);
            Assert.True(rows[2].Find("Toggle").gameObject.activeSelf);
            // At 10 units a character: New 30 + 64 padding + Ctrl+N 60 + 128 stays the widest.
            Assert.Equal(282, Container(file).GetComponent<RectTransform>().sizeDelta.x);
            // Other's drop-down, holding only "A" with no shortcut, is expected to be 200 wide,
            // unaffected by File's rows.
            Assert.Equal(200, Container(other).GetComponent<RectTransform>().sizeDelta.x);
        }

        [Fact]
        public void SelectingAnEntryOpensItRereadsItsTicksAndClosesTheOthers()
        {
            var ticked = false;
            var file = _bar.CreateEntry("File");
            var view = _bar.CreateEntry("View");
            // The getter reads ticked when the entry is selected, so setting it to true before
            // selecting View must show the tick.
            view.AddButton("Grid", "", () => { }, () => ticked);
            Select(file);
            Assert.True(IsOpen(file));
            Assert.False(IsOpen(view));

            ticked = true;
            Select(view);
            Assert.True(IsOpen(view));
            Assert.False(IsOpen(file));
            Assert.True(Container(view).Find("Grid/Toggle/Tick").gameObject.activeSelf);
        }

        [Fact]
        public void ClickingARowRunsItOnceAndClosesTheDropDownATenthOfASecondLater()
        {
            var runs = 0;
            var file = _bar.CreateEntry("File");
            file.AddButton("New", "", () => runs++);
            Select(file);
            // After Cancel and a frame, Select opens File again, and the row click that follows
            // must still run New only once.
            StandIn.Cancel();
            StandIn.Frame(0.02f);
            Select(file);
            StandIn.Click(Container(file).Find("New").gameObject);
            // 0.06 s after the click the action has run once and the drop-down is still open;
            // after 0.12 s in total it is closed, so the close comes due between the two.
            StandIn.Frame(0.06f);
            Assert.Equal(1, runs);
            Assert.True(IsOpen(file));

            StandIn.Frame(0.06f);
            Assert.False(IsOpen(file));
        }

        [Fact]
        public void PressesFingersSelectionAndCancelDecideWhetherTheDropDownStaysOpen()
        {
            var file = _bar.CreateEntry("File");
            file.AddButton("New", "", () => { });
            Select(file);
            // A click on the entry itself keeps it open; a click over nothing closes it on the
            // next frame.
            StandIn.Click(file.gameObject);
            StandIn.Frame(0.02f);
            Assert.True(IsOpen(file));
            StandIn.Click(null);
            StandIn.Frame(0.02f);
            Assert.False(IsOpen(file));

            Select(file);
            // Tap puts a finger down over no object for one frame, which is expected to close the
            // drop-down as an outside click does.
            StandIn.Tap(0.02f);
            Assert.False(IsOpen(file));

            Select(file);
            // Moving the selection to the bar does not close the drop-down at once; it is expected
            // to close only after the next frame.
            Select(_bar);
            Assert.True(IsOpen(file));
            StandIn.Frame(0.02f);
            Assert.False(IsOpen(file));

            Select(file);
            // Moving the selection to one of its own rows keeps the entry open through a frame;
            // Cancel then closes it on the following frame.
            Select(Container(file).Find("New"));
            StandIn.Frame(0.02f);
            Assert.True(IsOpen(file));
            StandIn.Cancel();
            StandIn.Frame(0.02f);
            Assert.False(IsOpen(file));

            // With the mouse detached, Mouse.current is null and a tap must still close the
            // drop-down; the mouse is reattached before the assert, so later tests get it back
            // even if the assert fails.
            StandIn.AttachMouse(false);
            Select(file);
            StandIn.Tap(0.02f);
            StandIn.AttachMouse(true);
            Assert.False(IsOpen(file));
        }
    }
}
