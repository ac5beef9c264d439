/*
 * Empty class with only a no-argument constructor and no state.
 */
using UnityEngine;

public class MathModule
{
    public MathModule()
    {
        // constructor, meh
    }
}
