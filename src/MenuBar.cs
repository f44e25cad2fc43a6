/*
 * Builds a menu bar of dropdown entries cloned from one prefab. Each entry created here reports
 * its selection back, and the bar answers by closing every other entry. Every frame it also
 * watches mouse buttons and touches, and a press that does not land on a UI element closes all
 * entries.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.EnhancedTouch;
using UnityEngine.UI;
using Touch = UnityEngine.InputSystem.EnhancedTouch.Touch;
namespace Fennelia.UI.Menu
{
    public class MenuBar : MonoBehaviour
    {
        [SerializeField] private MenuBarEntry menuItemPrefab;
        private List<MenuBarEntry> _allEntries = new List<MenuBarEntry>();

        private void Awake()
        {
            // The prefab is only a template, so it is hidden; CreateEntry re-activates each clone.
            HideIfNotPrefab(menuItemPrefab.gameObject);
            // CheckTouch reads Touch.activeFingers, which needs EnhancedTouch support enabled.
            EnhancedTouchSupport.Enable();
        }

        public MenuBarEntry CreateEntry(string displayName)
        {
            MenuBarEntry newItem = Instantiate(menuItemPrefab, transform);
            newItem.gameObject.SetActive(true);
            newItem.Setup(displayName);
            newItem.OnSelected += HandleItemSelected;
            // Rebuilds the layout at once so the bar's RectTransform reflects the width that Setup
            // gave the new entry this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
            _allEntries.Add(newItem);
            return newItem;
        }

        public void DestroyEntry(MenuBarEntry entry)
        {
            // Dropping the handler first keeps a destroyed entry from calling back into the bar.
            entry.OnSelected = null;
            _allEntries.Remove(entry);
            Destroy(entry.gameObject);
        }

        private void HandleItemSelected(MenuBarEntry entry)
        {
            foreach (var otherItem in _allEntries.Where(item => item != entry))
            {
                otherItem.Close();
            }
        }

        public static void HideIfNotPrefab(GameObject gameObject)
        {
            gameObject.SetActive(false);
        }

        private void Update()
        {
            CheckMouse();
            CheckTouch();
        }
        private void CheckMouse()
        {
            // A press of any of the three mouse buttons this frame, with the pointer over no UI
            // object, counts as a click outside the menu.
            if (Mouse.current != null && (Mouse.current.leftButton.wasPressedThisFrame || Mouse.current.rightButton.wasPressedThisFrame || Mouse.current.middleButton.wasPressedThisFrame) && !EventSystem.current.IsPointerOverGameObject())
            {
                Deselect();
            }
        }

        private void CheckTouch()
        {
            if (Touch.activeFingers.Count > 0 && !EventSystem.current.IsPointerOverGameObject())
            {
                Deselect();
            }
        }

        private void Deselect()
        {
            foreach (var entry in _allEntries)
            {
                entry.Close();
            }
        }
    }
}
