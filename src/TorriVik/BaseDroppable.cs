using UnityEngine;
using UnityEngine.EventSystems;

namespace TorriVik
{
    /// <summary>
    /// A UI area that BaseDraggable items can be dropped on. While enabled it hears about every
    /// drag start and end, so it can get ready for a drop.
    /// </summary>
    public abstract class BaseDroppable : MonoBehaviour, IDropHandler
    {
        protected virtual void OnEnable()
        {
            BaseDraggable.OnItemDragStartEvent += OnAnyItemDragStart;
            BaseDraggable.OnItemDragEndEvent += OnAnyItemDragEnd;
        }

        protected virtual void OnDisable()
        {
            BaseDraggable.OnItemDragStartEvent -= OnAnyItemDragStart;
            BaseDraggable.OnItemDragEndEvent -= OnAnyItemDragEnd;
        }

        public virtual void OnDrop(PointerEventData eventData)
        {
        }

        public virtual void OnAnyItemDragStart(BaseDraggable item)
        {
        }

        public virtual void OnAnyItemDragEnd(BaseDraggable item)
        {
        }
    }
}
