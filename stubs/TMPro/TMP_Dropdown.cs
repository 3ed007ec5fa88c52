// Stand-in for TMPro.TMP_Dropdown: options, value and onValueChanged, and an item list built from the template on Show (no blocker, no fades).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        public class DropdownItem : MonoBehaviour
        {
            [SerializeField] TMP_Text m_Text;
            [SerializeField] Image m_Image;
            [SerializeField] RectTransform m_RectTransform;
            [SerializeField] Toggle m_Toggle;

            public TMP_Text text { get => m_Text; set => m_Text = value; }
            public Image image { get => m_Image; set => m_Image = value; }
            public RectTransform rectTransform { get => m_RectTransform; set => m_RectTransform = value; }
            public Toggle toggle { get => m_Toggle; set => m_Toggle = value; }
        }

        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] RectTransform m_Template;
        [SerializeField] TMP_Text m_CaptionText;
        [SerializeField] Image m_CaptionImage;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        GameObject m_Dropdown;
        readonly List<DropdownItem> m_Items = new List<DropdownItem>();
        public TMP_Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get => m_Options; set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => SetValue(value, true); }
        public bool IsExpanded => m_Dropdown != null && m_Dropdown.activeSelf;

        public void SetValueWithoutNotify(int input) => SetValue(input, false);

        // As TMP: an unchanged value or an empty list is ignored, otherwise the value is clamped to the options.
        void SetValue(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        protected override void Awake()
        {
            // base.Awake is not called, so Selectable does not fill targetGraphic from this
            // object's Graphic as it does in UGUI.
            if (m_Template != null) m_Template.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
            if (m_CaptionText != null) m_CaptionText.text = data?.text ?? "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data?.image;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();

        // Clones the template under the dropdown and adds one item (with its Toggle) per option; the current option is on.
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Dropdown != null) return;
            // TMP_Dropdown logs an error and shows nothing when no template is assigned, but this
            // stub builds a default one instead.
            if (m_Template == null) m_Template = BuildDefaultTemplate();
            m_Dropdown = CreateDropdownList(m_Template.gameObject);
            m_Template.gameObject.SetActive(false);
            m_Dropdown.name = "Dropdown List";
            m_Dropdown.transform.SetParent(transform, false);
            m_Dropdown.SetActive(true);

            // Only a DropdownItem is required here; TMP_Dropdown also rejects a template whose
            // item has no Toggle.
            DropdownItem itemTemplate = m_Dropdown.GetComponentInChildren<DropdownItem>(true);
            if (itemTemplate == null)
            {
                Debug.LogError("The dropdown template is not valid. The template must have a child GameObject with a DropdownItem component.");
                Destroy(m_Dropdown);
                m_Dropdown = null;
                return;
            }
            itemTemplate.gameObject.SetActive(true);
            m_Items.Clear();
            for (int i = 0; i < m_Options.Count; i++)
            {
                DropdownItem item = CreateItem(itemTemplate);
                item.gameObject.SetActive(true);
                // Items keep the template's position and size. TMP_Dropdown stacks them one item
                // height apart, resizes the list to fit them and selects the current item.
                item.transform.SetParent(itemTemplate.transform.parent, false);
                item.name = "Item " + i + (m_Options[i].text != null ? ": " + m_Options[i].text : "");
                if (item.text != null) item.text.text = m_Options[i].text;
                if (item.image != null) item.image.sprite = m_Options[i].image;
                if (item.toggle != null)
                {
                    Toggle toggle = item.toggle;
                    toggle.SetIsOnWithoutNotify(i == m_Value);
                    toggle.onValueChanged.AddListener(_ => OnSelectItem(toggle));
                }
                m_Items.Add(item);
            }
            itemTemplate.gameObject.SetActive(false);
        }

        public void Hide()
        {
            if (m_Dropdown == null) return;
            GameObject list = m_Dropdown;
            m_Dropdown = null;
            m_Items.Clear();
            list.SetActive(false);
            DestroyDropdownList(list);
            Select();
        }

        void OnSelectItem(Toggle toggle)
        {
            if (!toggle.isOn) toggle.SetIsOnWithoutNotify(true);
            int index = m_Items.FindIndex(it => it.toggle == toggle);
            if (index < 0) return;
            value = index;
            Hide();
        }

        protected virtual GameObject CreateDropdownList(GameObject template) => Instantiate(template);
        protected virtual void DestroyDropdownList(GameObject dropdownList) => Destroy(dropdownList);
        protected virtual DropdownItem CreateItem(DropdownItem itemTemplate) => Instantiate(itemTemplate);

        // Used when no template is assigned: an inactive "Template" child holding one item with a Toggle and a label.
        RectTransform BuildDefaultTemplate()
        {
            var root = new GameObject("Template", typeof(RectTransform));
            root.SetActive(false);
            root.transform.SetParent(transform, false);
            var itemGo = new GameObject("Item", typeof(RectTransform));
            itemGo.transform.SetParent(root.transform, false);
            var item = itemGo.AddComponent<DropdownItem>();
            item.rectTransform = itemGo.transform as RectTransform;
            item.toggle = itemGo.AddComponent<Toggle>();
            var label = new GameObject("Item Label", typeof(RectTransform));
            label.transform.SetParent(itemGo.transform, false);
            item.text = label.AddComponent<TextMeshProUGUI>();
            return root.transform as RectTransform;
        }
    }
}
