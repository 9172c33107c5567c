/*
 * A List-backed LIFO: Push appends and Pop removes the last element, so index 0 is the bottom, and
 * Pop on an empty stack throws.
 */
using System.Collections.Generic;
using System.Linq;

namespace Seldalia.AppCommon.System
{
    public class CustomStack<T> : List<T>
    {
        public T Pop()
        {
            T PoppedItem = this.Last();
            this.RemoveAt(Count - 1);
            return PoppedItem;
        }

        public void Push(T pushItem)
        {
            Add(pushItem);
        }
    }
}
