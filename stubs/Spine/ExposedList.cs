// Stand-in for the Spine runtime's Spine.ExposedList: a list whose array and count are open
using System;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length)
            {
                Array.Resize(ref Items, Items.Length * 2);
            }
            Items[Count++] = item;
        }

        public ExposedList<T> Resize(int newSize)
        {
            if (newSize > Items.Length)
            {
                Array.Resize(ref Items, Math.Max(newSize, Items.Length * 2));
            }
            else
            {
                Array.Clear(Items, newSize, Count > newSize ? Count - newSize : 0);
            }
            Count = newSize;
            return this;
        }

        public void Clear()
        {
            Array.Clear(Items, 0, Count);
            Count = 0;
        }
    }
}
