namespace LanroVik.MVVM.Contracts
{
    public interface IEventAggregator
    {
        /// <summary>
        /// Publishes the specified event.
        /// </summary>
        /// <param name="sampleEvent">The sample event.</param>
        /// <typeparam name="TEvent">The type of the event.</typeparam>
        void Publish<TEvent>(TEvent sampleEvent);

        /// <summary>
        /// Subscribes the specified subscriber.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        /// <typeparam name="TEvent">The type of the event.</typeparam>
        void Subscribe<TEvent>(IEventSink<TEvent> subscriber);

        /// <summary>
        /// Dispatcher variant of Subscribe, for sinks whose HandleEvent touches UI objects that may
        /// only be used on the dispatcher thread.
        /// </summary>
        void SubscribeOnDispatcher<TEvent>(IEventSink<TEvent> subscriber);

        /// <summary>
        /// Unsubscribes the specified unsubscriber.
        /// </summary>
        /// <param name="unsubscriber">The unsubscriber.</param>
        /// <typeparam name="TEvent">The type of the event.</typeparam>
        void Unsubscribe<TEvent>(IEventSink<TEvent> unsubscriber);
    }

    /// <summary>
    /// A class that handles several event types implements this interface once for each type.
    /// </summary>
    public interface IEventSink<T>
    {
        void HandleEvent(T publishedEvent);
    }
}
