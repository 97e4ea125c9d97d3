using System;

namespace LanroVik.MVVM
{
    public class EventEntry
    {
        /// <summary>
        /// Equality rests on this per-instance Guid, so two entries with the same subscriber and
        /// flag are still unequal.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        public bool ExecuteOnDispatcher { get; set; }
        /// <summary>
        /// A weak reference does not keep the subscriber alive.
        /// </summary>
        public WeakReference Subscriber { get; set; }
        public static EventEntry Create(bool executeOnDispatcher, WeakReference subscriber)
        {
            return new EventEntry { ExecuteOnDispatcher = executeOnDispatcher, Subscriber = subscriber, };
        }

        #region equality operations override

        /// <summary> Determines if "this" event equals to some object </summary>
        /// <param name="obj">Object to compare to "this"</param>
        /// <returns>"True" if objects are equal and "False" otherwise</returns>
        public override bool Equals(object obj)
        {
            // The runtime types must match exactly, so a subclass instance never equals a base
            // instance.
            if (obj == null || this.GetType() != obj.GetType()) { return false; }
            return ((EventEntry)obj)._guid.Equals(this._guid);
        }

        /// <summary> Returns hashcode of the object </summary>
        /// <returns>Hashcode of the object </returns>
        public override int GetHashCode()
        {
            return this._guid.GetHashCode();
        }

        #endregion
    }
}
