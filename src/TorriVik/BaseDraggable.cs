using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TorriVik
{
    /// <summary>
    /// A UI item that can be dragged. While dragged it sits under draggingHandlerParent (by default
    /// the canvas), follows the pointer and lets raycasts through, so the droppable below receives
    /// the drop. Every drag start and end is announced through the static events.
    /// </summary>
    public class BaseDraggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public static event Action<BaseDraggable> OnItemDragStartEvent;
        public static event Action<BaseDraggable> OnItemDragEndEvent;

        /// <summary>
        /// The canvas the items are dragged on, taken from the first draggable that finds one.
        /// </summary>
        public static Canvas canvas;

        public Transform draggingHandlerParent;

        protected bool isDragging;
        /// <summary>
        /// Where the item sat when the drag began; null once a drop target has taken it.
        /// </summary>
        protected Transform parentBeforeDrag;

        protected virtual void Awake()
        {
            GetDraggingParent();
        }

        /// <summary>
        /// Whether a drag may start now.
        /// </summary>
        protected virtual bool CanDrag()
        {
            return true;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!CanDrag())
                return;
            isDragging = true;
            parentBeforeDrag = transform.parent;
            Transform dragParent = GetDraggingParent();
            if (dragParent != null)
                transform.SetParent(dragParent, true);
            transform.SetAsLastSibling();
            OnItemDragStartEvent?.Invoke(this);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!isDragging)
                return;
            transform.position = GetDragPosition(eventData);
        }

        /// <summary>
        /// Drop handlers run before this. If none of them moved the item, it goes back to where it
        /// came from.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (!isDragging)
                return;
            isDragging = false;
            if (transform.parent == GetDraggingParent() && parentBeforeDrag != null)
                ReturnAfterMissedDrop(parentBeforeDrag);
            parentBeforeDrag = null;
            OnItemDragEndEvent?.Invoke(this);
        }

        /// <summary>
        /// Ends a running drag without a drop, e.g. when the item is taken away mid-drag.
        /// </summary>
        protected void CancelDrag()
        {
            if (!isDragging)
                return;
            isDragging = false;
            parentBeforeDrag = null;
            OnItemDragEndEvent?.Invoke(this);
        }

        protected virtual Vector3 GetDragPosition(PointerEventData eventData)
        {
            return eventData.position;
        }

        protected virtual void ReturnAfterMissedDrop(Transform previousParent)
        {
            transform.SetParent(previousParent, true);
        }

        /// <summary>
        /// draggingHandlerParent, set to the canvas the first time it is needed if none was given.
        /// </summary>
        protected Transform GetDraggingParent()
        {
            if (draggingHandlerParent == null)
            {
                if (canvas == null)
                    canvas = GetComponentInParent<Canvas>();
                if (canvas != null)
                    draggingHandlerParent = canvas.transform;
            }
            return draggingHandlerParent;
        }
    }
}
