// Stand-in for jabber-net's bedrock delegates (the jabber-net library is not available here).
using System;

namespace bedrock
{
    /// <summary>
    /// An event with only a sender.
    /// </summary>
    public delegate void ObjectHandler(object sender);

    /// <summary>
    /// An exception was raised (network or parse error).
    /// </summary>
    public delegate void ExceptionHandler(object sender, Exception ex);
}
