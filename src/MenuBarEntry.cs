/*
 * A top-level menu entry that shows a dropdown container of sub-entry buttons and dividers when it
 * is selected, and hides the container when selection leaves it. Sub-entries and dividers are
 * cloned from hidden prefabs and tracked in lists that Clear destroys. Selecting the entry opens
 * the container, refreshes each sub-entry's toggle tick and raises OnSelected so the owning bar
 * can close the others. Deselection is checked at the end of the frame, and Close clears the event
 * system selection if it sits on this entry or its children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fennelia.UI.Menu
{
    public class MenuBarEntry : Selectable, ICancelHandler
    {
        [SerializeField] private Button button;
        [SerializeField] private RectTransform container;
        [SerializeField] private MenuBarSubEntry subEntryPrefab;
        [SerializeField] private GameObject dividerPrefab;
        private readonly List<MenuBarSubEntry> _subEntries = new List<MenuBarSubEntry>();
        private readonly List<GameObject> _dividers = new List<GameObject>();
        private float _maxSubButtonWidth = 0f;
        public Action<MenuBarEntry> OnSelected;

        public int EntryCount => _subEntries.Count;
        protected override void Awake()
        {
            base.Awake();
            MenuBar.HideIfNotPrefab(subEntryPrefab.gameObject);
            MenuBar.HideIfNotPrefab(dividerPrefab.gameObject);
            Clear();
            Close();
        }

        public void Setup(string displayName)
        {
            gameObject.name = displayName;
            gameObject.SetActive(true);
            TMP_Text txt = button.GetComponentInChildren<TMP_Text>();
            if (txt != null)
            {
                txt.text = displayName;
                RectTransform rt = GetComponent<RectTransform>();
                Vector2 size = rt.sizeDelta;
                // The 48 units are horizontal padding around the label; for example, a label
                // preferring 60 units gives a width of 108.
                size.x = txt.preferredWidth + 48; //pad
                rt.sizeDelta = size;
            }
        }

        private void Clear()
        {
            foreach (var subEntry in _subEntries)
            {
                Destroy(subEntry.gameObject);
            }
            _subEntries.Clear();
            foreach (var divider in _dividers)
            {
                Destroy(divider);
            }
            _dividers.Clear();
        }

        public void AddButton(string displayName, string shortCutName, Action callback, Func<bool> toggleCallback = null)
        {
            var item = Instantiate(subEntryPrefab, container);
            item.gameObject.SetActive(true);
            item.SetTextWithShortcut(displayName, shortCutName, toggleCallback);
            item.OnClicked += callback;
            // Each click schedules Close 0.1 seconds later, after the caller's callback has run.
            item.OnClicked += () => { Invoke(nameof(Close), .1f); };
            // A sub-entry losing selection or receiving cancel is routed to this entry's own
            // handlers, so the dropdown can close.
            item.OnDeselected += OnDeselect;
            item.OnCancelled += OnCancel;
            item.gameObject.name = displayName;
            _subEntries.Add(item);
            // This is the only place the container width changes, and it only grows to the widest
            // sub-entry seen; widths of 200, 260 and then 230 leave it at 260.
            if (item.GetPreferredWidth() > _maxSubButtonWidth)
            {
                _maxSubButtonWidth = item.GetPreferredWidth();
                container.sizeDelta = new Vector2(_maxSubButtonWidth, container.sizeDelta.y);
            }
        }

        public void AddDivider()
        {
            // Divider clones go under the prefab's own parent, not under container.
            var item = Instantiate(dividerPrefab, dividerPrefab.transform.parent);
            item.SetActive(true);
            _dividers.Add(item);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            container.gameObject.SetActive(true);
            foreach (var item in _subEntries)
            {
                item.Refresh();
            }
            OnSelected?.Invoke(this);
        }


        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            // Selection may be moving to one of this entry's own sub-entries, so the decision
            // waits until the end of the frame, when the event system has settled.
            StartCoroutine(CheckDeselect());
        }

        private IEnumerator CheckDeselect()
        {
            yield return new WaitForEndOfFrame();
            GameObject currentSelected = EventSystem.current.currentSelectedGameObject;
            // Closes only when nothing is selected or when the new selection lies outside this
            // entry's hierarchy.
            if (currentSelected == null || !currentSelected.transform.IsChildOf(transform))
            {
                Close();
            }
        }
        public void Close()
        {
            // Clears the button's selected visual state.
            button.OnDeselect(null);
            container.gameObject.SetActive(false);
            // Reuses the cancel path to release a selection held by this entry or any of its
            // children.
            OnCancel(null);
        }

        public void OnCancel(BaseEventData eventData)
        {
            if (EventSystem.current == null)
            {
                return;
            }
            GameObject currentSelected = EventSystem.current.currentSelectedGameObject;
            if (currentSelected == null)
            {
                return;
            }
            // Check if gameObject or any child is selected and set the selected object to null.
            if (currentSelected == gameObject || currentSelected.transform.IsChildOf(gameObject.transform))
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }
}
