using System;

namespace Activation {

    internal partial class IsolatedFileCache {

        public short Used {
            get {
                Refresh();
                // Without counters the record reports zero use rather than failing.
                if ((StateFlags & CacheFlags.HasCounters) != 0) {
                    return (short)Counters.Used;
                }
                return 0;
            }
            set {
                Refresh();
                // Writes are dropped without error when HasCounters is clear, so a value set here
                // may never be stored. Refresh runs first so the flag is checked against current
                // state.
                if ((StateFlags & CacheFlags.HasCounters) != 0) {
                    Counters.Used = value;
                }
            }
        }

        public short Available {
            get {
                // The subtraction is done in int and then cast back to short, so a very large gap
                // can wrap. Negative results clamp to 0. For example, Capacity 5 with Used 8 gives
                // 0, not -3.
                short available = (short)(Capacity - Used);
                if (available < 0) {
                    available = 0;
                }
                return available;
            }
        }

        /// <summary>
        /// This only reports the Full flag. It is not derived from Available, so the two can
        /// disagree.
        /// </summary>
        public bool IsFull {
            get {
                Refresh();
                return (StateFlags & CacheFlags.Full) != 0;
            }
        }

        public short Limit {
            get {
                Refresh();
                return LimitValue;
            }
            set {
                // Limit setters throw until the record is initialised. Counter setters never
                // throw; they only depend on HasCounters.
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.GetString(8910));
                }
                LimitValue = value;
                // 32767 is short.MaxValue and means no limit: setting it clears Marked, and any
                // other value sets Marked, so IsMarked always follows the last value written.
                if (LimitValue == 32767) {
                    StateFlags &= ~CacheFlags.Marked;
                    return;
                }
                StateFlags |= CacheFlags.Marked;
            }
        }

        public bool IsMarked {
            get {
                Refresh();
                return (StateFlags & CacheFlags.Marked) != 0;
            }
        }

        public short Ceiling {
            get {
                Refresh();
                return CeilingValue;
            }
            set {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.GetString(8910));
                }
                CeilingValue = value;
                // The 32767 sentinel works the same way as for Limit, but it drives the Pinned
                // flag.
                if (CeilingValue == 32767) {
                    StateFlags &= ~CacheFlags.Pinned;
                    return;
                }
                StateFlags |= CacheFlags.Pinned;
            }
        }

        public short Reserved {
            get {
                Refresh();
                if ((StateFlags & CacheFlags.HasCounters) != 0) {
                    return (short)Counters.Reserved;
                }
                return 0;
            }
            set {
                Refresh();
                if ((StateFlags & CacheFlags.HasCounters) != 0) {
                    Counters.Reserved = value;
                }
            }
        }

        public short Spare {
            get {
                // Both reads refresh on their own. Ceiling 10 with Reserved 4 gives 6, and
                // Reserved above Ceiling gives 0.
                short spare = (short)(Ceiling - Reserved);
                if (spare < 0) {
                    spare = 0;
                }
                return spare;
            }
        }

        public bool IsPinned {
            get {
                Refresh();
                return (StateFlags & CacheFlags.Pinned) != 0;
            }
        }

        public short Threshold {
            get {
                Refresh();
                return SecondLimit;
            }
            set {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.GetString(8910));
                }
                SecondLimit = value;
                // Threshold keeps its value in SecondLimit. The 32767 sentinel clears Linked and
                // any other value sets it.
                if (SecondLimit == 32767) {
                    StateFlags &= ~CacheFlags.Linked;
                    return;
                }
                StateFlags |= CacheFlags.Linked;
            }
        }

        public short Minimum {
            get {
                Refresh();
                if ((StateFlags & CacheFlags.HasCounters) != 0) {
                    return (short)Counters.Minimum;
                }
                return 0;
            }
            set {
                Refresh();
                if ((StateFlags & CacheFlags.HasCounters) != 0) {
                    Counters.Minimum = value;
                }
            }
        }

        public short Margin {
            get {
                // Threshold 3 with Minimum 7 clamps to 0 instead of going negative.
                short margin = (short)(Threshold - Minimum);
                if (margin < 0) {
                    margin = 0;
                }
                return margin;
            }
        }

        public bool IsLinked {
            get {
                Refresh();
                return (StateFlags & CacheFlags.Linked) != 0;
            }
        }

        public short Quota {
            get {
                Refresh();
                return QuotaValue;
            }
            set {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.GetString(8910));
                }
                QuotaValue = value;
                // Quota uses the same sentinel as the other limits and drives the Loaded flag.
                if (QuotaValue == 32767) {
                    StateFlags &= ~CacheFlags.Loaded;
                    return;
                }
                StateFlags |= CacheFlags.Loaded;
            }
        }

        public short Allocated {
            get {
                Refresh();
                if ((StateFlags & CacheFlags.HasCounters) != 0) {
                    return (short)Counters.Allocated;
                }
                return 0;
            }
            set {
                Refresh();
                if ((StateFlags & CacheFlags.HasCounters) != 0) {
                    Counters.Allocated = value;
                }
            }
        }

        public short Remaining {
            get {
                // Quota 20 with Allocated 12 gives 8. If Allocated exceeds Quota, the result is 0.
                short remaining = (short)(Quota - Allocated);
                if (remaining < 0) {
                    remaining = 0;
                }
                return remaining;
            }
        }

        public bool IsLoaded {
            get {
                Refresh();
                return (StateFlags & CacheFlags.Loaded) != 0;
            }
        }

        public bool AllowOffline {
            get {
                Refresh();
                return (StateFlags & CacheFlags.AllowOffline) != 0;
            }
            set {
                // Only the flag is changed here; no counter or limit value is touched.
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.GetString(8910));
                }
                if (value) {
                    StateFlags |= CacheFlags.AllowOffline;
                    return;
                }
                StateFlags &= ~CacheFlags.AllowOffline;
            }
        }

        public bool AllowTrial {
            get {
                Refresh();
                return (StateFlags & CacheFlags.AllowTrial) != 0;
            }
            set {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.GetString(8910));
                }
                if (value) {
                    StateFlags |= CacheFlags.AllowTrial;
                    return;
                }
                StateFlags &= ~CacheFlags.AllowTrial;
            }
        }
    }
}
