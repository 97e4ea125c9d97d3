using System;
using System.Linq;
using System.Text;

namespace com.ixvonex.common.lang.internal_Renamed
{
    /// <summary>
    /// Maps int keys to objects. The key is its own hash, so entries match exactly when their keys
    /// are equal. Buckets are singly linked chains, and new entries go at the head.
    /// </summary>
    public class IntHashMap
    {
        private const int DEFAULT_INITIAL_CAPACITY = 16;
        private const int MAXIMUM_CAPACITY = 1 << 30;
        // Default load factor.
        private const float DEFAULT_LOAD_FACTOR = 0.75f;
        private Entry[] table;
        /**
	 * The number of key-value mappings contained in this identity hash map.
	 */
        private int count;
        /**
         * The next size value at which to resize (capacity * load factor).
         */
        private int threshold;
        private float loadFactor;
        public IntHashMap()
            : this(DEFAULT_INITIAL_CAPACITY, DEFAULT_LOAD_FACTOR)
        {
        }

        /**
         * Constructs a new, empty map with the specified capacity and load factor.
         *
         * @param initialCapacity
         *            the initial capacity.
         * @throws IllegalArgumentException
         *             if the initial capacity is less than zero or can't be represented
         */
        public IntHashMap(int initialCapacity)
            : this(initialCapacity, DEFAULT_LOAD_FACTOR)
        {
        }

        /**
     * Constructs a new, empty map with the specified capacity and load factor.
     *
     * @param initialCapacity
     *            the initial capacity.
     * @param loadFactor
     *            the initial load factor.
     * @throws IllegalArgumentException
     *             if the initial capacity is less than zero or can't be
     *             represented
     */
        public IntHashMap(int initialCapacity, float loadFactor)
        {
            if (initialCapacity < 0)
            {
                throw new System.ArgumentException("Illegal Capacity: "
                        + initialCapacity);
            }

            // Clamping to 2^30 keeps the doubling loop below from overflowing int.
            if (initialCapacity > IntHashMap.MAXIMUM_CAPACITY)
            {
                initialCapacity = MAXIMUM_CAPACITY;
            }

            // Any positive load factor is accepted, including values above 1, which allow longer
            // chains before a resize.
            if (loadFactor <= 0)
            {
                throw new System.ArgumentException("Illegal Load: " + loadFactor);
            }
            // Rounded up to a power of two. 10 gives 16 with threshold 12 (16 × 0.75). 0 gives 1
            // with threshold 0, so the first put already rehashes, to 2 with threshold 1.
            int capacity = 1;
            // smallest power of 2
            while (capacity < initialCapacity)
            {
                capacity <<= 1;
            }

            this.loadFactor = loadFactor;
            table = new Entry[capacity];
            threshold = (int)(capacity * loadFactor);
        }

        /**
         * Returns the number of key-value mappings in this map.
         *
         * @return int The size of the map.
         */
        public virtual int size()
        {
            return count;
        }

        /**
         * Returns true if this map contains no mapping.
         *
         * @return true if the map contains no mapping.
         */
        public virtual bool isEmpty()
        {
            return count == 0;
        }

        /**
         * Returns true if there is a mapping directly using the key object.
         *
         * @param key
         *            the key object to look for.
         * @return true if the map contains the key object.
         */
        public virtual bool containsKey(int key)
        {
            Entry[] tab = table;
            int hash = (key);
            // Masking the sign bit keeps the index non-negative: key -1 gives 0x7FFFFFFF % 16 =
            // 15.
            int index = (hash & 0x7FFFFFFF) % tab.Length;

            for (Entry e = tab[index]; e != null; e = e.next)
            {
                if (e.hash == hash)
                    return true;
            }
            return false;
        }

        /**
         * Returns true if there is a mapping to map which the key object maps to.
         *
         * @param value
         *            the value object to look for.
         * @return true if the map contains the value object.
         */
        public virtual bool containsValue(object value)
        {
            Entry[] tab = table;
            bool nullvalue = value == null;
            int len = tab.Length;

            while (len-- > 0)
            {
                for (Entry e = tab[len]; e != null; e = e.next)
                {
                    // A null argument matches entries holding null; otherwise value.Equals
                    // decides. Every bucket is scanned, so cost grows with capacity, not only with
                    // count.
                    if (nullvalue ? e.value == null : value.Equals(e.value))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /**
         * Gets the given key's mapping to the value object.
         *
         * @param key
         *            the key object.
         * @return map The value object the given key maps to.
         */
        public virtual Object get_Renamed(int key)
        {
            Entry[] tab = table;
            int hash = (key);
            int index = (hash & 0x7FFFFFFF) % tab.Length;

            for (Entry e = tab[index]; e != null; e = e.next)
            {
                if (e.hash == hash)
                {
                    return e.value;
                }
            }
            // A null result means either that the key is absent or that it maps to null; use
            // containsKey to tell them apart.
            return null;
        }

        /**
         * Puts the specified key value pair of objects to the map. If another value is the map maps
         * to the given key, it will be overwritten with the new value.
         *
         * @param key
         *            the first
         * @param value
         *            the second
         * @return The original value object for the given key or null if the
         *         key is new.
         */
        public virtual Object put(int key, Object value)
        {
            // An existing key keeps its entry and count; only its value changes, and the old value
            // is returned.
            Entry[] tab = table;
            int hash = (key);
            int index = (hash & 0x7FFFFFFF) % tab.Length;
            for (Entry e = tab[index]; e != null; e = e.next)
            {
                if (e.hash == hash)
                {
                    Object r = e.value;
                    e.value = value;
                    return r;
                }
            }
            // Checked only for a new key, and before inserting. At capacity 16 and load 0.75, the
            // 13th distinct key finds count 12 >= 12 and doubles the table to 32, with threshold
            // 24.
            if (count >= threshold)
            {
                // Need to rehash.
                rehash();
                tab = table;
                // The index must be recomputed against the new table length.
                index = (hash & 0x7FFFFFFF) % tab.Length;
            }

            // Creates the new entry.
            Entry new_ = new Entry(hash, key, value, tab[index]);
            tab[index] = new_;
            count++;
            return null;
        }

        /**
	 * Removes the mapping to the key object from the map.
	 *
	 * @param key
	 *            the key object to be removed from the map.
	 * @return map The value object the key object maps to.
	 */
        public virtual Object remove(int key)
        {
            Entry[] tab = table;
            int hash = (key);
            int index = (hash & 0x7FFFFFFF) % tab.Length;
            Entry e = tab[index];
            for (Entry prev = null; e != null; prev = e, e = e.next)
            {
                if (e.hash == hash)
                {
                    if (prev != null)
                    {
                        prev.next = e.next;
                    }
                    else
                    {
                        tab[index] = e.next;
                    }
                    count--;
                    Object oldValue = e.value;
                    e.value = null;
                    return oldValue;
                }
            }
            return null;
        }

        /**
         * Clears the map.
         */
        public virtual void clear()
        {
            // Keeps the current capacity and threshold; only the buckets and count are reset.
            Entry[] tab = table;
            int index = tab.Length;
            while (--index >= 0)
            {
                tab[index] = null;
            }
            count = 0;

        }

        /**
         * Returns an array containing all the keys of the map.
         */
        public virtual int[] key_s()
        {
            if (count == 0)
                return new int[] { };
            int[] result = new int[count];
            int index = 0;
            // Order follows bucket index, then chain order. It is not insertion order, and it
            // changes after a rehash.
            for (int i = 0; i < table.Length; i++)
            {
                for (Entry e = table[i]; e != null; e = e.next)
                {
                    result[index] = e.key;
                    index++;
                }
            }
            return result;
        }

        /**
     * Returns a string with the entries '{key}={value}' separated by ', '
     * and with '{' '}' surrounding them.
     *
     * @return String the string representation of the map.
     */
        public override System.String ToString()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.Append('{');
            int[] keys = key_s();
            for (int index = 0; index < keys.Length; index++)
            {
                int key = keys[index];
                Object value = get_Renamed(key);
                if (index > 0)
                {
                    buffer.Append(", ");
                }
                // A map stored as its own value prints as "(this Map)", so ToString does not
                // recurse into itself.
                buffer.Append(key).Append('=').Append((value == this?"(this Map)":value));
            }
            buffer.Append('}');
            return buffer.ToString();
        }

        /**
         * Rehashes the content of the table into a bigger table. This method is called when the size
         * of the table exceeds the threshold.
         */
        protected internal virtual void rehash()
        {
            int oldCapacity = table.Length;
            Entry[] oldMap = table;

            int newCapacity = oldCapacity * 2;
            Entry[] newMap = new Entry[newCapacity];

            // The threshold is truncated: capacity 2 at load 0.75 gives 1.
            threshold = (int)(newCapacity * loadFactor);
            table = newMap;

            for (int i = oldCapacity; i-- > 0; )
            {
                // Each entry is moved, not copied, to the head of its new bucket, which reverses
                // the order within a chain.
                for (Entry old = oldMap[i]; old != null; )
                {
                    Entry e = old;
                    old = old.next;

                    int index = ((e.hash) & 0x7FFFFFFF) % newCapacity;
                    e.next = newMap[index];
                    newMap[index] = e;
                }
            }
        }


        /**
         * Returns the capacity. This method is called when the size is being fixed according to the
         * existing elements in the map.
         *
         * @return int the capacity.
         */
        protected internal virtual int getCapacity()
        {
            return table.Length;
        }

        /**
         * Returns the threshold. This method is called when the size is being fixed according to the
         * existing elements in the map
         *
         * @return int the threashold.
         */
        protected internal virtual int getThreshold()
        {
            return threshold;
        }

        /**
         * The entries are stored in these structures.
         */
        protected internal class Entry
        {
            /// <summary>
            /// In this class hash always equals key; both are stored.
            /// </summary>
            protected internal int hash;
            protected internal int key;
            // The value object.
            protected internal Object value;
            protected internal Entry next;

            protected internal Entry(int hash, int key, Object value, Entry next)
            {
                this.hash = hash;
                this.key = key;
                this.value = value;
                this.next = next;
            }
        }
    }
}
