/*
 * Declares one event that implementers raise with a TBEventArgs payload.
 */
using System;
namespace com.norvalia.belrivia
{
    public interface EventNotifier
    {
        event EventHandler<TBEventArgs> HandleTBEvent;
    }
}
