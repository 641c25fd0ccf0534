/*
 * Adds no behavior of its own: it only defers to PopupGameMessage, whose Start it calls.
 */
using UnityEngine;

public class PopupGameMessageClear : PopupGameMessage
{
    public PopupGameMessageClear()
    {
    }

    public override void Start()
    {
        base.Start();
    }
}
