// Stand-in for the Unity engine's UI components: Text, Image, Button, Slider, InputField and ScrollRect.
// They keep what the code sets; nothing is drawn. Button and ScrollRect answer the pointer as in the engine.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : Graphic
    {
        float fill = 1;
        public Sprite sprite;
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image
        {
            // When targetGraphic is not an Image, the stub falls back to the object's own Image
            // component; the engine's getter only casts targetGraphic and gives null in that case.
            get { return targetGraphic as Image ?? GetComponent<Image>(); }
            set { targetGraphic = value; }
        }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // The stub does not check which mouse button was used, because its PointerEventData
            // carries no button; the engine's Button only responds to a left-button click.
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float min, max = 1, current;

        public float minValue
        {
            get { return min; }
            set { min = value; Set(current); }
        }

        public float maxValue
        {
            get { return max; }
            set { max = value; Set(current); }
        }

        public float value
        {
            get { return current; }
            set { Set(value); }
        }

        void Set(float v)
        {
            v = Mathf.Clamp(v, min, max);
            if (v == current) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    // Dragging the view moves it over its content: a drag to the left scrolls right, by the drag's share of the
    // part of the content that does not fit in the view.
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        float x, y = 1;

        public float horizontalNormalizedPosition
        {
            get { return x; }
            set { x = Mathf.Clamp01(value); }
        }

        public float verticalNormalizedPosition
        {
            get { return y; }
            set { y = Mathf.Clamp01(value); }
        }

        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnEndDrag(PointerEventData eventData) { }

        public void OnDrag(PointerEventData eventData)
        {
            if (content == null || !isActiveAndEnabled) return;
            Vector2 view = transform is RectTransform r ? r.sizeDelta : Vector2.zero;
            float hiddenX = content.sizeDelta.x - view.x, hiddenY = content.sizeDelta.y - view.y;
            if (hiddenX > 0) horizontalNormalizedPosition -= eventData.delta.x / hiddenX;
            if (hiddenY > 0) verticalNormalizedPosition -= eventData.delta.y / hiddenY;
        }
    }
}
