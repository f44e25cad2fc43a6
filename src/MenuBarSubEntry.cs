/*
 * One dropdown row: a button with a label, an optional shortcut text and an optional toggle tick.
 * It forwards click, deselect and cancel to public delegates that its owner subscribes to. It also
 * computes a preferred width from its texts so the owner can size the dropdown. The tick state is
 * read from a Func<bool> each time Refresh runs.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Fennelia.UI.Menu
{
    internal class MenuBarSubEntry : MonoBehaviour, IDeselectHandler, ICancelHandler
    {
        [SerializeField] private Button button;
        [SerializeField] private TMP_Text text;
        [SerializeField] private TMP_Text shortcut;
        [SerializeField] private GameObject toggleContainer;
        [SerializeField] private GameObject toggleTick;
        public Action OnClicked;
        public Action<BaseEventData> OnDeselected;
        public Action<BaseEventData> OnCancelled;

        private const float MIN_WIDTH = 200f;
        private Func<bool> _toggleCallback;
        private void OnEnable()
        {
            // The listener is added on enable, and every onClick listener is removed on disable,
            // so a re-enabled row holds exactly one.
            button.onClick.AddListener(() =>
            {
                OnClicked?.Invoke();
            });
        }
        private void OnDisable()
        {
            button.onClick.RemoveAllListeners();
        }

        public void SetTextWithShortcut(string txt, string shortcutTxt, Func<bool> toggleCallback)
        {
            text.text = txt;
            shortcut.text = shortcutTxt;
            _toggleCallback = toggleCallback;
            Refresh();
        }
        public float GetPreferredWidth()
        {
            // Example: text 100 wide, a shortcut 40 wide and a toggle give 100+64+40+128+48 = 380;
            // with no shortcut and no toggle, 164 is raised to MIN_WIDTH 200.
            float pad = 32 /*left/right pad*/ + 32 /*text-shortcut pad*/;
            float width = text.preferredWidth + pad;
            if (!string.IsNullOrEmpty(shortcut.text))
            {
                width += shortcut.preferredWidth + 128;
            }
            if (toggleContainer.activeSelf)
            {
                width += 48;
            }
            return Math.Max(MIN_WIDTH, width);
        }
        public void OnDeselect(BaseEventData eventData)
        {
            OnDeselected?.Invoke(eventData);
        }

        public void OnCancel(BaseEventData eventData)
        {
            OnCancelled?.Invoke(eventData);
        }

        public void Refresh()
        {
            if (_toggleCallback == null)
            {
                toggleContainer.SetActive(false);
                return;
            }
            toggleContainer.SetActive(true);
            toggleTick.SetActive(_toggleCallback());
        }
    }
}
