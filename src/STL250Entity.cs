/*
 * Empty base type that the event, item and user records derive from.
 */
using UnityEngine;

public class STL250Entity
{
    public STL250Entity()
    {

    }
}
