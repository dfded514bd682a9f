/*
 * Stand-in for UnityEngine.UI.Graphic, Image and HorizontalLayoutGroup: they hold what the game
 * sets (colour, sprite, fill) and draw nothing. Active graphics are kept in a list so that
 * EventSystem.IsPointerOverGameObject can test the pointer against them: a graphic under a
 * Canvas, with raycastTarget on, is hit when the point lies in the rectangle of its
 * RectTransform's sizeDelta centred on its position (plain: no anchors, pivot or scale).
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        private static readonly List<Graphic> live = new List<Graphic>();

        [SerializeField] private Color colorValue = new Color(1f, 1f, 1f, 1f);
        [SerializeField] private bool raycastTargetValue = true;

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }

        public bool raycastTarget
        {
            get { return raycastTargetValue; }
            set { raycastTargetValue = value; }
        }

        protected virtual void OnEnable()
        {
            if (!live.Contains(this))
                live.Add(this);
        }

        protected virtual void OnDisable()
        {
            live.Remove(this);
        }

        internal static bool AnyHit(Vector2 screenPoint)
        {
            for (int i = live.Count - 1; i >= 0; i--)
            {
                Graphic g = live[i];
                if (!g)
                    live.RemoveAt(i);
                else if (g.raycastTarget && g.isActiveAndEnabled && g.Hit(screenPoint))
                    return true;
            }
            return false;
        }

        private bool Hit(Vector2 screenPoint)
        {
            RectTransform rect = transform as RectTransform;
            Canvas canvas = GetComponentInParent<Canvas>();
            if (rect == null || canvas == null || !canvas.isActiveAndEnabled)
                return false;
            Vector3 p = new Vector3(screenPoint.x, screenPoint.y, 0f);
            if (canvas.worldCamera != null)
                p = canvas.worldCamera.ScreenToWorldPoint(p);
            Vector3 centre = rect.position;
            Vector2 size = rect.sizeDelta;
            return Mathf.Abs(p.x - centre.x) <= size.x / 2f && Mathf.Abs(p.y - centre.y) <= size.y / 2f;
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite spriteValue;
        [SerializeField] private float fillAmountValue = 1f;

        public Sprite sprite
        {
            get { return spriteValue; }
            set { spriteValue = value; }
        }

        public float fillAmount
        {
            get { return fillAmountValue; }
            set { fillAmountValue = Mathf.Clamp(value, 0f, 1f); }
        }
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
    }
}
