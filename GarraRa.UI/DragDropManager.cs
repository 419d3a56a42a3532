/*
 * Routes drag-over and drop events for element drags to registered handlers. Each request first
 * sets the drag effect to None, reads the dragged elements from the event, and passes them to the
 * first handler in list order whose TargetType is assignable from the target's runtime type. That
 * handler alone decides the effect and performs the drop; with no target, no element data or no
 * matching handler, the drag is refused. Handlers for more specific types must therefore be listed
 * before those for their base types.
 */
using GarraRa.Props;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GarraRa.UI
{
    public class DragDropManager : MyDisposable
    {
        private List<DragDropHandler> m_handler = new List<DragDropHandler>();
        public DragDropManager()
        {

        }
        protected override void Dispose(bool disposing)
        {
            if (m_handler != null)
            {
                m_handler.Clear();
            }
        }
        /// <summary>
        /// The live, ordered handler list; callers add and remove handlers here directly.
        /// </summary>
        public IList<DragDropHandler> Handler
        {
            get
            {
                return m_handler;
            }
        }
        public void CanHandleDrag(object target, ElementRelation dropPosition, DragEventArgs drgevent)
        {
            drgevent.Effect = DragDropEffects.None;
            if (target == null)
            {
                return;
            }
            Type targetType = target.GetType();

            IElement[] data = DragDropManager.GetElementsFromDragEvent(drgevent);
            if (data == null)
            {
                return;
            }
            foreach (var item in m_handler)
            {
                // Stops at the first match, so a handler for Control placed earlier would take
                // targets that a later handler for a derived control type also matches.
                if (item.TargetType.IsAssignableFrom(targetType))
                {
                    item.CanHandleDrag(this, target, dropPosition, data, drgevent);
                    break;
                }
            }
        }
        public void Drop(object target, ElementRelation dropPosition, DragEventArgs drgevent)
        {
            drgevent.Effect = DragDropEffects.None;
            if (target == null)
            {
                return;
            }
            Type targetType = target.GetType();

            IElement[] data = DragDropManager.GetElementsFromDragEvent(drgevent);
            if (data == null)
            {
                return;
            }
            foreach (var item in m_handler)
            {
                if (item.TargetType.IsAssignableFrom(targetType))
                {
                    item.Drop(this, target, dropPosition, data, drgevent);
                    break;
                }
            }
        }

        /// <summary>
        /// Accepts either an IElement[] or a single IElement, which is wrapped in a one-item array.
        /// Any other payload gives null.
        /// </summary>
        public static IElement[] GetElementsFromDragEvent(DragEventArgs drgevent)
        {
            IElement[] data = null;
            if (drgevent.Data.GetDataPresent(typeof(IElement[])))
            {
                data = (IElement[])drgevent.Data.GetData(typeof(IElement[]));
            }
            else if (drgevent.Data.GetDataPresent(typeof(IElement)))
            {
                data = new IElement[1] { (IElement)drgevent.Data.GetData(typeof(IElement)) };
            }
            return data;
        }
    }

    /// <summary>
    /// Base class for a handler. TargetType picks which targets it serves, and its two methods are
    /// expected to set drgevent.Effect and carry out the drop.
    /// </summary>
    public abstract class DragDropHandler
    {
        private Type m_targetType;
        public DragDropHandler(Type targetType)
        {
            m_targetType = targetType;
        }

        public Type TargetType
        {
            get
            {
                return m_targetType;
            }
        }
        public abstract void CanHandleDrag(DragDropManager manager, object target, ElementRelation dropPosition, IElement[] data, DragEventArgs drgevent);
        public abstract void Drop(DragDropManager manager, object target, ElementRelation dropPosition, IElement[] data, DragEventArgs drgevent);
    }
}
