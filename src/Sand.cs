/*
 * A tile whose Ignite does nothing, so sand never catches fire.
 */
using UnityEngine;

public class Sand : ITile
{
    public override void Ignite() { }
}
