/*
 * An EventArgs subtype that adds no data, for events with no payload.
 */
using System;

namespace PrileVex.AM.Common.EventHandlerClass
{
    public class CustomEventArgs : EventArgs
    {
    }
}
