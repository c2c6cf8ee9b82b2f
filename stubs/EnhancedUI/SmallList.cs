// Stand-in for EnhancedScroller's SmallList<T>: a growable list kept in an array.
// Global, not in EnhancedUI: the game reaches it from files that import only EnhancedUI and from files that import only EnhancedUI.EnhancedScroller.
using System;

public class SmallList<T>
{
    public T[] data;
    public int Count;

    public SmallList()
    {
        data = new T[4];
    }

    public T this[int i]
    {
        get { Check(i); return data[i]; }
        set { Check(i); data[i] = value; }
    }

    void Check(int i)
    {
        if (i < 0 || i >= Count)
            throw new ArgumentOutOfRangeException(nameof(i));
    }

    void Grow()
    {
        if (Count == data.Length)
            Array.Resize(ref data, Math.Max(4, data.Length * 2));
    }

    public void Clear()
    {
        Array.Clear(data, 0, Count);
        Count = 0;
    }

    public T First()
    {
        return Count == 0 ? default(T) : data[0];
    }

    public void Add(T item)
    {
        Grow();
        data[Count++] = item;
    }

    public void AddStart(T item)
    {
        Insert(item, 0);
    }

    public void Insert(T item, int index)
    {
        Grow();
        Array.Copy(data, index, data, index + 1, Count - index);
        data[index] = item;
        Count++;
    }

    public T RemoveAt(int index)
    {
        Check(index);
        T item = data[index];
        Array.Copy(data, index + 1, data, index, Count - index - 1);
        data[--Count] = default(T);
        return item;
    }

    public T Remove(T item)
    {
        int index = IndexOf(item);
        return index < 0 ? default(T) : RemoveAt(index);
    }

    public int IndexOf(T item)
    {
        return Array.IndexOf(data, item, 0, Count);
    }
}
