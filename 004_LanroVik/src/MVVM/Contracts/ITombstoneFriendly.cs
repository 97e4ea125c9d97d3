/*
 * Implementers save their state into a string-keyed dictionary and restore from it.
 */
using System.Collections.Generic;

namespace LanroVik.MVVM.Contracts
{
    public interface ITombstoneFriendly
    {
        void Save(IDictionary<string, object> pageState);

        void Restore(IDictionary<string, object> pageState);
    }
}
