/*
 * Keeps a mark for each string in a list, pairing the list with a bool array by index. The list is
 * the caller's own object and the array is sized from its count at construction, so the list's
 * length must stay the same afterwards. On an empty list the marking methods change nothing and
 * IsMarked returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace M2AF
{
    internal class StatusCollection
    {
        private List<string> items;
        private bool[] status;

        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        public StatusCollection(List<string> items) : this(items, false)
        {
        }

        public StatusCollection(List<string> items, bool initialStatus)
        {
            this.items = items;
            this.status = new bool[Count];
            MarkAll(initialStatus, null);
        }

        public bool IsMarked(int index)
        {           
            return (items.Count == 0) ? false : status[index];
        }

        /// <summary>
        /// Flips the mark at index, for example from false to true.
        /// </summary>
        public void Mark(int index)
        {
            if (items.Count != 0)
                Mark(index, !status[index]);
        }

        public void Mark(int index, bool flag)
        {
            if (items.Count != 0)
                status[index] = flag;
        }

        /// <summary>
        /// Names that are not in the list are skipped; a name present twice marks only its first
        /// position, which is the one IndexOf finds.
        /// </summary>
        public void Mark(List<string> _items, bool flag)
        {
            if (this.items != null && _items != null)
                if (this.items.Count != 0)
                {
                    foreach (string gamertag in _items)
                        if (this.items.Contains(gamertag))
                            status[this.items.IndexOf(gamertag)] = flag;
                }
        }

        /// <summary>
        /// Excluded items keep their current mark: with items A, B and C all marked, MarkAll(false,
        /// [B]) leaves only B marked.
        /// </summary>
        public void MarkAll(bool flag, List<string> exclusionList)
        {
            for (int i = 0; i < Count; i++)
            {
                if (exclusionList != null)
                {
                    if (!exclusionList.Contains(items[i]))
                        status[i] = flag;
                }
                else
                {
                    status[i] = flag;
                }
            }
        }

        public string GetItem(int index)
        {
            return items[index];
        }

        /// <summary>
        /// Items come back in list order, in a new list.
        /// </summary>
        public List<string> GetMarkedItems()
        {
            List<string> buffer = new List<string>();

            for (int i = 0; i < Count; i++)
                if (status[i])
                    buffer.Add(items[i]);

            return buffer;
        }

        public List<string> GetItems()
        {
            return items;
        }
    }
}
