/*
 * Makes an item comparable to its own type and carry a settable HeapIndex.
 */
using System;

namespace EldaTro
{
    public interface IHeapItem<T> : IComparable<T>
    {
        int HeapIndex { get; set; }
    }
}
