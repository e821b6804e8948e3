/*
 * Scrollbar that also reports drag start and drag end through two optional callbacks that take no
 * arguments.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// This scroll bar extension adds callback events for when dragging begins and when it has finished.
    [AddComponentMenu("UI/My/PlayerScrollBar", 34)]
    public class PlayerScrollBar : Scrollbar, IEndDragHandler
    {
        public delegate void OnDragEndCallback();

        public OnDragEndCallback onDragEnd { get; set; }

        public OnDragEndCallback onDragBegin { get; set; }

        /// <summary>
        /// Declared virtual rather than override, so no Scrollbar base method runs here. An unset
        /// callback is skipped.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (onDragEnd != null)
            {
                onDragEnd();
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // The base handling runs first, so onDragBegin is called after the scrollbar has
            // started the drag.
            base.OnBeginDrag(eventData);

            if (onDragBegin != null)
            {
                onDragBegin();
            }
        }
    }
}
