/*
 * Types that compare to T and expose a settable integer heapIndex.
 */
using System;
using UnityEngine;

namespace PolyNav
{
    public interface IHeapItem<T> : IComparable<T>
    {
        int heapIndex
        {
            get;
            set;
        }
    }
}
