// Stand-in for jabber-net's jabber.protocol.x.EventType (the jabber-net library is not available
// here): message events of jabber:x:event (XEP-0022).
using System;

namespace jabber.protocol.x
{
    /// <summary>
    /// Message events a sender asks for or a receiver reports (one child element each).
    /// </summary>
    [Flags]
    public enum EventType
    {
        NONE = 0,
        offline = 1,
        delivered = 2,
        displayed = 4,
        composing = 8
    }
}
