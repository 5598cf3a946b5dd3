/*
 * A mutable pair of two values. Its constructors are internal to this assembly.
 */
using UnityEngine;
public class Tuple<T1, T2>
{
    public T1 First { get; set; }
    public T2 Second { get; set; }
    internal Tuple(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }
    internal Tuple()
    {
    }
    
}
