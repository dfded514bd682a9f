/*
 * Stand-in for UnityEngine.Transform and RectTransform: the place of a GameObject and its
 * children in order. Plain geometry: position = parent position + localPosition (no rotation
 * or scale composition); rotation composes with the parent's. A RectTransform's
 * anchoredPosition is its local x/y.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        [NonSerialized] internal Transform parentValue;

        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Vector3 position
        {
            get { return parentValue == null ? m_LocalPosition : parentValue.position + m_LocalPosition; }
            set { m_LocalPosition = parentValue == null ? value : value - parentValue.position; }
        }


        public Quaternion rotation
        {
            get { return parentValue == null ? m_LocalRotation : parentValue.rotation * m_LocalRotation; }
            set { m_LocalRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        /* Moves along the object's own axes (Space.Self), as Unity's default. */
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        /// <summary>
        /// Only the object's position is added; Unity also applies the object's own rotation and
        /// scale to the point.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            return position + point;
        }

        // ---- Hierarchy ----

        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentValue != null)
                    t = t.parentValue;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            // A bad index throws the List's ArgumentOutOfRangeException here; Unity throws a
            // UnityException.
            return children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /* Runs OnEnable/OnDisable when the move changes whether the object is live in the scene. */
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue)
                return;
            for (Transform t = p; t != null; t = t.parentValue)
                if (t == this)
                    return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool before = gameObject.LiveInScene;
            if (parentValue != null)
                parentValue.children.Remove(this);
            parentValue = p;
            if (p != null)
                p.children.Add(this);
            // Only position and rotation are kept; Unity also changes localScale so the world
            // scale stays.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (gameObject.LiveInScene != before)
                World.Propagate(gameObject);
        }

        public int GetSiblingIndex()
        {
            // A root gives 0 here; Unity gives its index among the scene's root objects.
            return parentValue == null ? 0 : parentValue.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // Roots are not reordered, unlike Unity, which orders the scene's root objects.
            if (parentValue == null)
                return;
            List<Transform> list = parentValue.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /* A child by name, or a path of names separated by '/'; inactive children count. */
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            // A copy of the children is walked, so reparenting inside a foreach still visits each
            // child once; Unity walks the live list by index.
            return children.ToArray().GetEnumerator();
        }

        /* Swaps this Transform for a RectTransform in place (AddComponent<RectTransform>). */
        internal RectTransform BecomeRect()
        {
            var rt = new RectTransform();
            rt.gameObject = gameObject;
            rt.m_LocalPosition = m_LocalPosition;
            rt.m_LocalRotation = m_LocalRotation;
            rt.m_LocalScale = m_LocalScale;
            rt.parentValue = parentValue;
            if (parentValue != null)
                parentValue.children[parentValue.children.IndexOf(this)] = rt;
            rt.children.AddRange(children);
            foreach (Transform c in children)
                c.parentValue = rt;
            children.Clear();
            gameObject.components[0] = rt;
            destroyed = true;
            return rt;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
    }
}
