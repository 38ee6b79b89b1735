/*
 * Named user record with a points counter; the name is set at construction.
 */
using UnityEngine;

public class STL250User : STL250Entity
{
    public string Name;
    public int Points;
    public STL250User(string name)
    {
        Name = name;
    }
}
