/*
 * A tile whose Ignite does nothing, so water never catches fire.
 */
using UnityEngine;

public class Water : ITile
{
    public override void Ignite()
    {
        //ignoring
    }
}
