/*
 * Stand-in for UnityEngine.Renderer, SpriteRenderer, Material and Collider: components that only
 * hold the state the game sets for a renderer or the physics engine. Nothing is drawn or hit.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool enabledValue = true;
        [SerializeField] private int sortingOrderValue;
        [NonSerialized] private Material materialValue;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }

        public int sortingOrder
        {
            get { return sortingOrderValue; }
            set { sortingOrderValue = value; }
        }

        // Each renderer gets its own material on first use, so setting a colour on it never
        // reaches another renderer.
        public Material material
        {
            get
            {
                if (materialValue == null)
                    materialValue = new Material(name);
                return materialValue;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite spriteValue;
        [SerializeField] private Color colorValue = new Color(1f, 1f, 1f, 1f);

        public Sprite sprite
        {
            get { return spriteValue; }
            set { spriteValue = value; }
        }

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        internal Material(string name)
        {
            this.name = name;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }
    }

    public class Collider : Component
    {
        [SerializeField] private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }
    }
}
