// Stand-in for the Unity engine's UI and events (UnityEngine.UI, UnityEngine.Events): plain
// components that keep what the scripts set; touches come from Player.Click.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text;
        public FontStyle fontStyle;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        /// <summary>Interactable, and no parent CanvasGroup turns interaction or raycasts off.</summary>
        public bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                var group = t.gameObject.GetComponent<CanvasGroup>();
                // Unlike Unity, a group with blocksRaycasts off also gives false here, and
                // ignoreParentGroups never stops the walk; Unity checks only the group's
                // interactable flag.
                if (group != null && (!group.interactable || !group.blocksRaycasts))
                {
                    return false;
                }
            }
            return interactable;
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 normalizedPosition;
    }
}
