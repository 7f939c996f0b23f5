/*
 * Keeps a licence record for one key prefix in the per-user, per-application isolated store: flags
 * in StateFlags, short limit values, counters held by Counters and named string values held by
 * Integrity. Initialize must run first, because it loads both stored files, sets HasCounters and
 * marks the record initialised; until then every guarded setter throws InvalidOperationException
 * and counter getters report 0. Each setter pairs a value with a flag, setting the flag for a real
 * value and clearing it for the 'none' value (32767, DateTime.MaxValue, zero ticks, zero, null or
 * empty). Validate reads those flags to pick its checks, ORs one LicenseState bit into LastStatus
 * per failed check, keeps caught exceptions in Errors and saves counters and values back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Activation {

    internal partial class IsolatedFileCache {

        // The record's state: the flags, the limit values (32767 means no limit), the counters
        // and the stored values, kept in isolated storage under names made from KeyPrefix.
        internal CacheFlags StateFlags;
        internal short LimitValue = 32767;
        internal short CeilingValue = 32767;
        internal short SecondLimit = 32767;
        internal short QuotaValue = 32767;
        internal DateTime ExpirationDateValue = DateTime.MaxValue;
        internal TimeSpan TimeLimitValue;
        internal string LicenseeNameValue;
        internal byte[] SignatureData;
        /// <summary>
        /// Set to the current time by each Initialize call; Validate's clock check measures the
        /// present time against it.
        /// </summary>
        internal DateTime IssuedAt;
        internal int LifetimeValue;
        private string content;
        /// <summary>
        /// Read only by ComputeSignatureBytes; it can be changed at any time, before or after
        /// Initialize.
        /// </summary>
        private bool encryptionEnabled;
        /// <summary>
        /// Delegate chain behind the Changed event; it is only replaced through compare-exchange
        /// loops, never mutated in place.
        /// </summary>
        private ChangedHandler changedHandlers;
        internal readonly CacheCounters Counters;
        internal readonly CacheIntegrity Integrity;
        /// <summary>
        /// Exceptions caught during a check, keyed by the LicenseState bit of the check that
        /// failed; Validate clears it at the start of each run, so it only describes the latest
        /// run.
        /// </summary>
        internal readonly Dictionary<LicenseState, Exception> Errors = new Dictionary<LicenseState, Exception>();
        /// <summary>
        /// Result of the latest Validate call, built by OR-ing LicenseState bits; it is also the
        /// value Validate returns.
        /// </summary>
        internal LicenseState LastStatus;
        /// <summary>
        /// Gates the debugger check in Validate; unlike the other checks it is read from this
        /// field, not from StateFlags.
        /// </summary>
        internal CheckFlags ChecksEnabled;
        /// <summary>
        /// Only with this true, and AllowsThreading true, may Validate run the activation step on a
        /// new thread.
        /// </summary>
        internal bool CanRunInBackground;
        /// <summary>
        /// Created fresh by Validate for each background run and signalled by the thread entry once
        /// ActivateLicense returns; Validate itself does not wait on it.
        /// </summary>
        private ManualResetEvent checkDone;
        private Thread checkThread;

        /// <summary>
        /// Stores the prefix and builds Counters and Integrity with a back-reference to this
        /// record; nothing is read from storage until Initialize runs.
        /// </summary>
        public IsolatedFileCache(string keyPrefix) {
            KeyPrefix = keyPrefix;
            Counters = new CacheCounters(this);
            Integrity = new CacheIntegrity(this);
        }

        /// <summary>
        /// Base of both storage file names, fixed at construction, so two records built with the
        /// same prefix read and write the same files.
        /// </summary>
        public string KeyPrefix { get; private set; }

        /// <summary>
        /// Plain value with no IsInitialized guard and no flag; it serves only as the upper bound
        /// that Available subtracts from.
        /// </summary>
        public short Capacity { get; set; }

        /// <summary>
        /// Set only by Initialize and never reset, so once true every guarded setter is open for
        /// the life of the object.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Reads the stored counters and values under KeyPrefix, sets the counters flag and
        /// marks the record initialised, so that its setters may be used.
        /// </summary>
        public void Initialize() {
            // Reset on every call, so calling Initialize again also moves the reference point of
            // Validate's clock check.
            IssuedAt = DateTime.Now;
            // Counters are filled from the page file and Integrity from the main file; either read
            // hands over null when its file is missing or cannot be opened.
            Counters.Read(ReadPageBytes());
            Integrity.Read(ReadBytes());
            // HasCounters is set only here; before this, Used, Reserved, Minimum and Allocated
            // read as 0 and silently drop writes.
            StateFlags |= CacheFlags.HasCounters;
            IsInitialized = true;
        }

        /// <summary>
        /// The stored state is read once, by Initialize; this reports whether it has been.
        /// </summary>
        public bool Refresh() {
            return IsInitialized;
        }

        // The activation server that the record would ask is not part of this program: asking
        // it is refused, so the licence stays unactivated.
        internal void ActivateLicense() {
        }

        // Whether the licence is still unactivated: no activation is granted here.
        private bool cda6e75d0b5b898dbcbf1c3db211d6b97() {
            return true;
        }

        // True when the check already runs on a background thread, so it need not start another.
        private bool c5ba7c41d7baedfd3bcea309fc580f780() {
            return Thread.CurrentThread.IsBackground;
        }

        /// <summary>
        /// Thread entry started by Validate: it runs the activation step and then signals checkDone
        /// so that a waiter would know the step has finished.
        /// </summary>
        private void c7f78e3075b023aa8759dab693ccd1386() {
            ActivateLicense();
            checkDone.Set();
        }

        // Reads the stored values again.
        internal void RefreshOptions() {
            Integrity.Read(ReadBytes());
        }

        public short Used {
            get {
                // The Refresh result is ignored; what decides the answer is HasCounters, which
                // only Initialize sets.
                Refresh();
                if ((StateFlags & CacheFlags.HasCounters) != 0) {
                    return (short)Counters.Used;
                }
                return 0;
            }
            set {
                Refresh();
                if ((StateFlags & CacheFlags.HasCounters) != 0) {
                    Counters.Used = value;
                }
            }
        }

        public short Available {
            get {
                // Capacity minus Used, clamped at 0: Capacity 10 and Used 12 give -2, reported as
                // 0; Capacity 10 and Used 3 give 7. The subtraction is done in int and cast back
                // to short before the clamp.
                short available = (short)(Capacity - Used);
                if (available < 0) {
                    available = 0;
                }
                return available;
            }
        }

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
                if (!IsInitialized) {
                    // Guarded setter: throws before Initialize with a message from the resource
                    // table.
                    throw new InvalidOperationException(Resources.GetString(8910));
                }
                LimitValue = value;
                // 32767 is the no-limit value: Limit = 32767 clears Marked, while any other value,
                // such as 100, stores it and sets Marked.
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
                // Ceiling pairs with Pinned; while Pinned is set, Validate flags a run in which
                // Counters.Reserved exceeds CeilingValue.
                CeilingValue = value;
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
                // Ceiling minus Reserved, clamped at 0: Ceiling 5 and Reserved 2 give 3, while
                // Ceiling 5 and Reserved 8 give 0 instead of -3.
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
                // The value lives in SecondLimit and pairs with Linked; while Linked is set,
                // Validate flags a run in which Counters.Minimum exceeds it.
                SecondLimit = value;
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
                // Threshold minus Minimum, clamped at 0: Threshold 20 and Minimum 25 report 0.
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
                // Quota pairs with Loaded; while Loaded is set, Validate flags a run in which
                // Counters.Allocated exceeds QuotaValue.
                QuotaValue = value;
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
                // Quota minus Allocated, clamped at 0; with Quota left at 32767 this reports 32767
                // minus Allocated, not an unlimited marker.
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
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.GetString(8910));
                }
                // A plain flag toggle with no separate value field behind it.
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
                // Same toggle pattern as AllowOffline, on its own flag bit.
                if (value) {
                    StateFlags |= CacheFlags.AllowTrial;
                    return;
                }
                StateFlags &= ~CacheFlags.AllowTrial;
            }
        }

        #region ExpirationDate

        public DateTime ExpirationDate
        {
            get
            {
                Refresh();
                return ExpirationDateValue;}

            set
            {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.GetString(
                    8910));}

                ExpirationDateValue = value;
                // Any date before DateTime.MaxValue sets the flag that makes Validate compare the
                // current time against this date; DateTime.MaxValue clears it through the mask
                // below, removing the expiry test.
                if (ExpirationDateValue < DateTime.MaxValue) {
                    StateFlags |= CacheFlags.c01aa182a2229ad83ba5a7e9a5dbcdf5a;
                    return;}

                StateFlags &= CacheFlags.ccafd2b5b803c350ab0013fd4246202c8 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.cd4a43c467317ad0a81fde5459dcfcc92 | CacheFlags.cde8e0d7b58b2a325bc8f7b3c08ef58cb | CacheFlags.cd71f8f903928386a422a529486e2e270 | CacheFlags.c50d91cee4d16efc9bed4d0fc71df3ca6 | CacheFlags.c701df7590969e9b6af38fd8d626ea66c | CacheFlags.Pinned | CacheFlags.Linked | CacheFlags.Loaded | CacheFlags.cd37512ca5c655520cf4a0e3b98688296 | CacheFlags.c7ad91afc98cb0d022a375c876c233a31 | CacheFlags.c189b81e4956cd210a775662da1480f4d | CacheFlags.c84536087aacb153b730609bb5fc529a0 | CacheFlags.ce633b0b9faff7b36312a5a094d9d8da5 | CacheFlags.c5744f1bf5c3d027052a5525524e9113b | CacheFlags.ca40834fa40e829f837347cdb6c7c4a8d | CacheFlags.cb16cf42a4e3e129e3716037d0429794a | CacheFlags.ca226e316c27a554fbe332eb6c36ccdde | CacheFlags.c4a3c30f8ec34e87091a06d7169db983a | CacheFlags.c09394520f0157cf5c8a4624a3d0fc67a | CacheFlags.c9a9c7e1b8e01cbcd83e982693c595646 | CacheFlags.c90f74e97a113eff6985b5cddf435875d | CacheFlags.c0d134d4fb4bbeaeccdf42d42e1954b58 | CacheFlags.cc56c5d8f42db3648852fe8df67785c44 | CacheFlags.c895bb9fcf3be11d64471438eede6764b | CacheFlags.c514fbb4cf4f5e32702f2a543f16e4e96 | CacheFlags.c27af22ca04849f4bbb6318a1c7cd4b8b | CacheFlags.c8c8445858426803b0201a0c0571b37e4 | CacheFlags.c79cb252651ec7c63402c936d7da93bb3;
            }
        }
        #endregion

        #region TimeLimit

        public TimeSpan TimeLimit
        {
            get
            {
                Refresh();
                return TimeLimitValue;}

            set
            {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.GetString(
                    8910));}

                TimeLimitValue = value;
                // Zero ticks clears the time-limit flag through the mask; any other span, negative
                // ones included, sets it.
                if (0 == TimeLimitValue.Ticks) {
                    StateFlags &= CacheFlags.ccafd2b5b803c350ab0013fd4246202c8 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.cd4a43c467317ad0a81fde5459dcfcc92 | CacheFlags.cde8e0d7b58b2a325bc8f7b3c08ef58cb | CacheFlags.c01aa182a2229ad83ba5a7e9a5dbcdf5a | CacheFlags.cd71f8f903928386a422a529486e2e270 | CacheFlags.c50d91cee4d16efc9bed4d0fc71df3ca6 | CacheFlags.c701df7590969e9b6af38fd8d626ea66c | CacheFlags.Pinned | CacheFlags.Linked | CacheFlags.Loaded | CacheFlags.cd37512ca5c655520cf4a0e3b98688296 | CacheFlags.c7ad91afc98cb0d022a375c876c233a31 | CacheFlags.c189b81e4956cd210a775662da1480f4d | CacheFlags.c84536087aacb153b730609bb5fc529a0 | CacheFlags.ce633b0b9faff7b36312a5a094d9d8da5 | CacheFlags.c5744f1bf5c3d027052a5525524e9113b | CacheFlags.ca40834fa40e829f837347cdb6c7c4a8d | CacheFlags.cb16cf42a4e3e129e3716037d0429794a | CacheFlags.ca226e316c27a554fbe332eb6c36ccdde | CacheFlags.c4a3c30f8ec34e87091a06d7169db983a | CacheFlags.c09394520f0157cf5c8a4624a3d0fc67a | CacheFlags.c9a9c7e1b8e01cbcd83e982693c595646 | CacheFlags.c90f74e97a113eff6985b5cddf435875d | CacheFlags.c0d134d4fb4bbeaeccdf42d42e1954b58 | CacheFlags.c895bb9fcf3be11d64471438eede6764b | CacheFlags.c514fbb4cf4f5e32702f2a543f16e4e96 | CacheFlags.c27af22ca04849f4bbb6318a1c7cd4b8b | CacheFlags.c8c8445858426803b0201a0c0571b37e4 | CacheFlags.c79cb252651ec7c63402c936d7da93bb3;
                    return;}

                StateFlags |= CacheFlags.cc56c5d8f42db3648852fe8df67785c44;
            }
        }
        #endregion

        #region HasTimeLimit

        public bool HasTimeLimit
        {
            get
            {
                Refresh();
                // Reports only whether the flag is set, not how much of the span is left.
                return 0u != (StateFlags & CacheFlags.cc56c5d8f42db3648852fe8df67785c44);}
        }
        #endregion

        #region LastSyncTime

        public DateTime LastSyncTime
        {
            get
            {
                Refresh();
                if (0u != (StateFlags & CacheFlags.HasCounters)) {
                    // Taken from Counters while HasCounters is set; before Initialize it is
                    // DateTime.MinValue.
                    return Counters.ced32b4ffe0e1a2d8020696f37400617a;}

                return DateTime.MinValue;
            }
        }
        #endregion

        #region HasExpiration

        public bool HasExpiration
        {
            get
            {
                Refresh();
                return 0u != (StateFlags & CacheFlags.c01aa182a2229ad83ba5a7e9a5dbcdf5a);}
        }
        #endregion

        #region LicenseeName

        public string LicenseeName
        {
            get
            {
                Refresh();
                return LicenseeNameValue;}

            set
            {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.GetString(
                    8910));}

                LicenseeNameValue = value;
                // A non-empty name sets the name flag; null or an empty string stores that value
                // and clears the flag through the mask.
                if (LicenseeNameValue != null && LicenseeNameValue.Length > 0) {
                    StateFlags |= CacheFlags.c50d91cee4d16efc9bed4d0fc71df3ca6;
                    return;}

                StateFlags &= CacheFlags.ccafd2b5b803c350ab0013fd4246202c8 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.cd4a43c467317ad0a81fde5459dcfcc92 | CacheFlags.cde8e0d7b58b2a325bc8f7b3c08ef58cb | CacheFlags.c01aa182a2229ad83ba5a7e9a5dbcdf5a | CacheFlags.cd71f8f903928386a422a529486e2e270 | CacheFlags.c701df7590969e9b6af38fd8d626ea66c | CacheFlags.Pinned | CacheFlags.Linked | CacheFlags.Loaded | CacheFlags.cd37512ca5c655520cf4a0e3b98688296 | CacheFlags.c7ad91afc98cb0d022a375c876c233a31 | CacheFlags.c189b81e4956cd210a775662da1480f4d | CacheFlags.c84536087aacb153b730609bb5fc529a0 | CacheFlags.ce633b0b9faff7b36312a5a094d9d8da5 | CacheFlags.c5744f1bf5c3d027052a5525524e9113b | CacheFlags.ca40834fa40e829f837347cdb6c7c4a8d | CacheFlags.cb16cf42a4e3e129e3716037d0429794a | CacheFlags.ca226e316c27a554fbe332eb6c36ccdde | CacheFlags.c4a3c30f8ec34e87091a06d7169db983a | CacheFlags.c09394520f0157cf5c8a4624a3d0fc67a | CacheFlags.c9a9c7e1b8e01cbcd83e982693c595646 | CacheFlags.c90f74e97a113eff6985b5cddf435875d | CacheFlags.c0d134d4fb4bbeaeccdf42d42e1954b58 | CacheFlags.cc56c5d8f42db3648852fe8df67785c44 | CacheFlags.c895bb9fcf3be11d64471438eede6764b | CacheFlags.c514fbb4cf4f5e32702f2a543f16e4e96 | CacheFlags.c27af22ca04849f4bbb6318a1c7cd4b8b | CacheFlags.c8c8445858426803b0201a0c0571b37e4 | CacheFlags.c79cb252651ec7c63402c936d7da93bb3;
            }
        }
        #endregion

        #region HasLicenseeName

        public bool HasLicenseeName
        {
            get
            {
                Refresh();
                return 0u != (StateFlags & CacheFlags.c50d91cee4d16efc9bed4d0fc71df3ca6);}
        }
        #endregion

        #region Signature

        public byte[] Signature
        {
            get
            {
                Refresh();
                return SignatureData;}

            set
            {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.GetString(
                    8910));}

                // Null or empty input discards any stored signature and clears the signature flag,
                // so HasSignature becomes false and Validate skips the signature check.
                if (null == value || !(0 < value.Length)) {
                    SignatureData = null;
                    StateFlags &= CacheFlags.ccafd2b5b803c350ab0013fd4246202c8 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.cd4a43c467317ad0a81fde5459dcfcc92 | CacheFlags.cde8e0d7b58b2a325bc8f7b3c08ef58cb | CacheFlags.c01aa182a2229ad83ba5a7e9a5dbcdf5a | CacheFlags.c50d91cee4d16efc9bed4d0fc71df3ca6 | CacheFlags.c701df7590969e9b6af38fd8d626ea66c | CacheFlags.Pinned | CacheFlags.Linked | CacheFlags.Loaded | CacheFlags.cd37512ca5c655520cf4a0e3b98688296 | CacheFlags.c7ad91afc98cb0d022a375c876c233a31 | CacheFlags.c189b81e4956cd210a775662da1480f4d | CacheFlags.c84536087aacb153b730609bb5fc529a0 | CacheFlags.ce633b0b9faff7b36312a5a094d9d8da5 | CacheFlags.c5744f1bf5c3d027052a5525524e9113b | CacheFlags.ca40834fa40e829f837347cdb6c7c4a8d | CacheFlags.cb16cf42a4e3e129e3716037d0429794a | CacheFlags.ca226e316c27a554fbe332eb6c36ccdde | CacheFlags.c4a3c30f8ec34e87091a06d7169db983a | CacheFlags.c09394520f0157cf5c8a4624a3d0fc67a | CacheFlags.c9a9c7e1b8e01cbcd83e982693c595646 | CacheFlags.c90f74e97a113eff6985b5cddf435875d | CacheFlags.c0d134d4fb4bbeaeccdf42d42e1954b58 | CacheFlags.cc56c5d8f42db3648852fe8df67785c44 | CacheFlags.c895bb9fcf3be11d64471438eede6764b | CacheFlags.c514fbb4cf4f5e32702f2a543f16e4e96 | CacheFlags.c27af22ca04849f4bbb6318a1c7cd4b8b | CacheFlags.c8c8445858426803b0201a0c0571b37e4 | CacheFlags.c79cb252651ec7c63402c936d7da93bb3;
                    return;}

                SignatureData = value;
                StateFlags |= CacheFlags.cd71f8f903928386a422a529486e2e270;
            }
        }
        #endregion

        #region SignatureText

        public string SignatureText
        {
            get
            {
                Refresh();
                if (HasSignature) {
                    return Convert.ToBase64String(SignatureData);}

                return string.Empty;
            }

            set
            {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.GetString(
                    8910));}

                // Null or empty text is ignored here, so it leaves an existing signature in place
                // rather than clearing it.
                if (null == value || !(0 < value.Length)) {
                    return;}

                // Convert.FromBase64String throws FormatException on text that is not valid
                // Base64, and then nothing is stored; decoded bytes pass through the Signature
                // setter, which re-checks them for being empty.
                byte[] decoded = Convert.FromBase64String(value);
                Signature = decoded;
            }
        }
        #endregion

        #region HasSignature

        public bool HasSignature
        {
            get
            {
                Refresh();
                return 0u != (StateFlags & CacheFlags.cd71f8f903928386a422a529486e2e270);}
        }
        #endregion

        public virtual bool VerifySignature()
        {
            try {
                byte[] computed = ComputeSignatureBytes();
                // A length mismatch fails at once; otherwise the stored and computed bytes are
                // compared one by one, and the first differing byte fails the check.
                if (SignatureData.Length != computed.Length) {
                    return false;}

                int i;
                for (i = 0; i < SignatureData.Length; i++) {
                    if (computed[i] != SignatureData[i]) {
                        return false;}
                }
                return true;}
            catch (Exception ee) {
                // Any exception, such as one thrown while computing the bytes, is recorded under
                // the signature-failure state and reported as a failed check.
                Errors[
                LicenseState.cd21996841e48b91565a19e3714839e79] = ee;return false;}
        }

        #region UseEncryption

        public bool UseEncryption
        {
            get
            {
                // Unguarded, so it may be changed before Initialize; its only effect is on how
                // ComputeSignatureBytes builds its output.
                return encryptionEnabled;}

            set
            {
                encryptionEnabled = value;
            }
        }
        #endregion

        #region ComputeSignatureBytes

        public virtual byte[] ComputeSignatureBytes()
        {
            // The input text is empty, so the UTF-8 encoding yields a zero-length array before the
            // optional scrambling step.
            string text = string.Empty;
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            if (encryptionEnabled) {
                // With encryption on, the bytes go through ByteScrambler together with the
                // constant 32771u, and its result replaces them.
                bytes = ByteScrambler.ce5f0615654bd80e731ced18842900ade(bytes, 32771u);}

            return bytes;
        }
        #endregion

        #region ComputeSignatureText

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string ComputeSignatureText()
        {
            string text = string.Empty;
            byte[] bytes = ComputeSignatureBytes();
            // When the ArrayUtil test on the computed bytes is true, the empty string is returned;
            // otherwise the bytes come back as Base64 text.
            if (ArrayUtil.c352aa377b2bb1402ecb10043063d52f1(bytes)) {
                return text;}

            text = Convert.ToBase64String(bytes);
            return text;
        }
        #endregion

        /// <summary>
        /// Virtual hook that returns true here; a subclass may override it.
        /// </summary>
        internal virtual bool AllowsStartup()
        {
            return true;
        }

        /// <summary>
        /// Validate consults this hook before it will start a background thread; returning false
        /// forces the activation step to run on the calling thread.
        /// </summary>
        internal virtual bool AllowsThreading()
        {
            return true;
        }

        internal LicenseState Validate()
        {
            try {
                // Both Errors and LastStatus are reset first, so each result reflects only this
                // call.
                Errors.Clear();
                LastStatus = LicenseState.c7df883fe112f9c3ecdf853dcdc43e1de;
                // An uninitialised record returns at once with the not-ready bit added; no other
                // check runs and nothing is saved.
                if (!Refresh()) {
                    LastStatus |= LicenseState.c22ebcb130dfa0257c7915e2a1ad42aac;
                    return LastStatus;}

                // The activation step has three paths: a new thread when threading is allowed and
                // the caller is on a foreground thread, a direct call on a background caller, and
                // a direct call when threading is not allowed.
                if (0u != (StateFlags & CacheFlags.c701df7590969e9b6af38fd8d626ea66c)) {
                    if (AllowsThreading() && CanRunInBackground) {
                        // Validate does not join checkThread or wait on checkDone, so it continues
                        // at once while the new thread runs.
                        if (!c5ba7c41d7baedfd3bcea309fc580f780()) {
                            checkDone = new ManualResetEvent(false);
                            checkThread = new Thread(c7f78e3075b023aa8759dab693ccd1386);
                            checkThread.Start();
                        } else {
                            ActivateLicense();}
                    } else {
                        ActivateLicense();}
                }
                // The unactivated test returns true, so the unactivated bit is added on every run
                // that gets this far.
                if (cda6e75d0b5b898dbcbf1c3db211d6b97()) {
                    LastStatus |= LicenseState.c4571d9871050e776d71b95ce57b41eb5;}

                // With this flag set, the stored values are re-read from the main file before the
                // later checks use them.
                if (0u != (StateFlags & CacheFlags.c5744f1bf5c3d027052a5525524e9113b)) {
                    RefreshOptions();}

                if (0u != (StateFlags & CacheFlags.cd71f8f903928386a422a529486e2e270)) {
                    if (!VerifySignature()) {
                        LastStatus |= LicenseState.cd21996841e48b91565a19e3714839e79;}
                }
                if (0u != (StateFlags & CacheFlags.c01aa182a2229ad83ba5a7e9a5dbcdf5a)) {
                    // Compares local time with the stored date: an expiry of 10:00 flags any run
                    // from 10:00:00.0000001 on.
                    if (DateTime.Now > ExpirationDateValue) {
                        LastStatus |= LicenseState.c66fd1dbabb676e48a202335050da4e81;}
                }
                if (0u != (StateFlags & CacheFlags.HasCounters)) {
                    // When this Counters property is true, its bit is added and the counters are
                    // neither saved nor compared with their limits.
                    if (Counters.c5b9c99f77f42b87b97935fd78167b72e) {
                        LastStatus |= LicenseState.cd6ca3d2033101c9c28d3e64fd1069920;
                    } else {
                        // The counters are saved first; the three limit comparisons below only
                        // read them, and each runs only while its own flag is set.
                        Counters.Save();
                        if (0u != (StateFlags & CacheFlags.Pinned)) {
                            // Example: Ceiling 5 with Pinned set and Reserved 6 adds the ceiling
                            // bit, while Reserved 5 passes, since only a strictly greater value
                            // fails.
                            if (Counters.Reserved > CeilingValue) {
                                LastStatus |= LicenseState.cfdcbfe576b80429ec2e55142fcc1b921;}
                        }
                        if (0u != (StateFlags & CacheFlags.Linked)) {
                            if (Counters.Minimum > SecondLimit) {
                                LastStatus |= LicenseState.c8e01d91664f3150e453eea54a48c8d4b;}
                        }
                        if (0u != (StateFlags & CacheFlags.Loaded)) {
                            if (Counters.Allocated > QuotaValue) {
                                LastStatus |= LicenseState.cc14620211ba2fe12c042e6fde8b7776a;}
                        }
                    }
                }
                if (0u != (StateFlags & CacheFlags.c90f74e97a113eff6985b5cddf435875d)) {
                    DateTime earliest;
                    // Flags a clock that moved back more than four hours since Initialize: with
                    // IssuedAt at 12:00, earliest is 08:00, so a run at 07:59 adds the bit and one
                    // at 08:01 does not.
                    earliest = IssuedAt.AddHours(-4.0);
                    if (earliest.ToFileTime() > DateTime.Now.ToFileTime()) {
                        LastStatus |= LicenseState.c3c098dec648e1e0cae8e3610744adffe;}
                }
                // A false result from the integrity helper, or an exception inside it, adds this
                // bit.
                if (0u != (StateFlags & CacheFlags.c0d134d4fb4bbeaeccdf42d42e1954b58) && !CheckRuntimeIntegrity()) {
                    LastStatus |= LicenseState.c9c20512fd808107e5174fc43dd60ef25;}

                // The debugger bit is added when the helper reports a debugger or throws while
                // checking.
                if (0u != (ChecksEnabled & CheckFlags.ca9cff368c24698804b0db202c9614858)) {
                    if (CheckDebugger()) {
                        LastStatus |= LicenseState.c96a9bedf79d1ff9e905acaee58d3b611;}
                }
                // Values are saved only when every step above completed; an exception jumps to the
                // catch and skips this save.
                Integrity.Save();}
            catch (Exception ee) {
                // Any exception here replaces LastStatus, rather than adding to it, with the
                // single error state and keeps the exception in Errors under that key.
                Errors[
                LicenseState.ce3b1004f9c9f4f6d0f4c3f473c0e191a] = ee;LastStatus = LicenseState.ce3b1004f9c9f4f6d0f4c3f473c0e191a;}

            return LastStatus;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckDebugger()
        {
            // An exception while checking counts as a debugger being present.
            try {
                return IsDebuggerPresent();}
            catch {
            }return true;
        }

        private bool IsDebuggerPresent()
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckRuntimeIntegrity()
        {
            // An exception while checking counts as a failed integrity check.
            try {
                return IsRuntimeIntact();}
            catch {
            }return false;
        }

        private bool IsRuntimeIntact()
        {
            return true;
        }

		protected internal virtual byte [] ReadPageBytes()
		{
			// The page file name is the hash of KeyPrefix joined with a resource string, so it
			// never collides with the main file built from KeyPrefix alone.
			string sFile = ArrayUtil.GetHashString(KeyPrefix + Resources.GetString(10292));
			// Leading and trailing '{' and '}' are removed from the hash text before it is used as
			// the file name.
			sFile = sFile.Trim (new char[]{'{','}'});
			try { using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication()){ using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(sFile, FileMode.Open, userStore)) {
						// The whole file is read into an array sized to the stream length; any
						// exception, including a missing file under FileMode.Open, ends in the
						// null return below.
						byte [] abData = new Byte [stream.Length]; stream.Read (abData, 0, abData.Length);
						return abData; }}}catch{}
			return null;
		}
		protected internal virtual void WritePageBytes(byte [] data)
		{
			string sFile = ArrayUtil.GetHashString(KeyPrefix + Resources.GetString(10292));
			sFile = sFile.Trim (new char[]{'{','}'});
			// FileMode.OpenOrCreate creates the file on first save; exceptions are swallowed, so a
			// failed write goes unreported.
			try { using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication()){ using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(sFile, FileMode.OpenOrCreate, userStore)) {
						stream.Write (data, 0, data.Length); }}}catch{}
		}
		protected internal virtual byte [] ReadBytes()
		{
			// The main file is named from the hash of KeyPrefix alone and holds what Integrity
			// reads.
			string sFile = ArrayUtil.GetHashString(KeyPrefix);
			sFile = sFile.Trim (new char[]{'{','}'});
			try { using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication()){ using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(sFile, FileMode.Open, userStore)) {
						byte [] abData = new Byte [stream.Length]; stream.Read (abData, 0, abData.Length);
						return abData; }}}catch{}
			return null;
		}
		protected internal virtual void WriteBytes(byte [] data)
		{
			string sFile = ArrayUtil.GetHashString(KeyPrefix);
			sFile = sFile.Trim (new char[]{'{','}'});
			// Same write pattern as WritePageBytes, aimed at the main file; failures are silent.
			try { using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication()){ using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(sFile, FileMode.OpenOrCreate, userStore)) {
						stream.Write (data, 0, data.Length); }}}catch{}
		}

		public string Content
		{
			get {
				// Getters call Refresh first so they reflect stored state; the result is not checked.
				Refresh();
				return content; }
			set {
				// Guarded like the other setters; the comparison with false is just the
				// IsInitialized test.
				if (IsInitialized == false) throw new InvalidOperationException(Resources.GetString(8910)); // have to initialize before setting
				content = value;
				// Non-empty text sets ContentSet; null or an empty string clears it through the
				// mask, whose list of kept flags leaves out ContentSet.
				if (content != null && content.Length > 0) StateFlags |= CacheFlags.ContentSet;
				else StateFlags &= CacheFlags.Reserved00 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.Reserved01 | CacheFlags.Reserved02 | CacheFlags.Reserved03 | CacheFlags.Reserved04 | CacheFlags.Reserved05 | CacheFlags.Reserved06 | CacheFlags.Reserved07 | CacheFlags.Reserved08 | CacheFlags.Reserved09 | CacheFlags.CheckHostLimit | CacheFlags.Reserved10 | CacheFlags.Reserved11 | CacheFlags.Reserved12 | CacheFlags.Reserved13 | CacheFlags.AllowRemote | CacheFlags.AllowExtended | CacheFlags.Reserved14 | CacheFlags.Reserved15 | CacheFlags.BlockDebugger | CacheFlags.Reserved16 | CacheFlags.BlockVirtualMachine | CacheFlags.Locked | CacheFlags.Reserved17 | CacheFlags.Reserved18 | CacheFlags.Persistent | CacheFlags.Expiring | CacheFlags.Reserved19 | CacheFlags.Reserved20;
			}
		}
		public bool HasContent
		{
			// Reports the flag only, so it stays true after Content is set until Content is
			// cleared again.
			get { Refresh(); return (StateFlags & CacheFlags.ContentSet) != 0; }
		}
		public bool BlockVirtualMachine
		{
			get { Refresh(); return (StateFlags & CacheFlags.BlockVirtualMachine) != 0; }
			set {
				if (IsInitialized == false) throw new InvalidOperationException(Resources.GetString(8910)); // have to initialize before setting
				// True sets BlockVirtualMachine; false clears it by AND-ing with a mask that
				// leaves that bit out.
				if (value) StateFlags |= CacheFlags.BlockVirtualMachine;
				else StateFlags &= CacheFlags.Reserved00 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.Reserved01 | CacheFlags.Reserved02 | CacheFlags.Reserved03 | CacheFlags.Reserved04 | CacheFlags.Reserved05 | CacheFlags.Reserved06 | CacheFlags.Reserved07 | CacheFlags.Reserved08 | CacheFlags.Reserved09 | CacheFlags.CheckHostLimit | CacheFlags.Reserved10 | CacheFlags.Reserved11 | CacheFlags.Reserved12 | CacheFlags.Reserved13 | CacheFlags.AllowRemote | CacheFlags.AllowExtended | CacheFlags.Reserved14 | CacheFlags.Reserved15 | CacheFlags.BlockDebugger | CacheFlags.ContentSet |
					CacheFlags.Reserved16 | CacheFlags.Locked | CacheFlags.Reserved17 | CacheFlags.Reserved18 | CacheFlags.Persistent | CacheFlags.Expiring | CacheFlags.Reserved19 | CacheFlags.Reserved20;
			}
		}
		public bool IsLocked
		{
			get { Refresh(); return (StateFlags & CacheFlags.Locked) != 0; }
			set {
				if (IsInitialized == false) throw new InvalidOperationException(Resources.GetString(8910)); // have to initialize before setting
				// True sets Locked; false clears it with a mask that omits Locked.
				if (value) StateFlags |= CacheFlags.Locked;
				else StateFlags &= CacheFlags.Reserved00 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.Reserved01 | CacheFlags.Reserved02 | CacheFlags.Reserved03 | CacheFlags.Reserved04 | CacheFlags.Reserved05 | CacheFlags.Reserved06 | CacheFlags.Reserved07 | CacheFlags.Reserved08 | CacheFlags.Reserved09 | CacheFlags.CheckHostLimit | CacheFlags.Reserved10 | CacheFlags.Reserved11 | CacheFlags.Reserved12 | CacheFlags.Reserved13 | CacheFlags.AllowRemote | CacheFlags.AllowExtended | CacheFlags.Reserved14 | CacheFlags.Reserved15 | CacheFlags.BlockDebugger | CacheFlags.ContentSet | CacheFlags.Reserved16 |
					CacheFlags.BlockVirtualMachine | CacheFlags.Reserved17 | CacheFlags.Reserved18 | CacheFlags.Persistent | CacheFlags.Expiring | CacheFlags.Reserved19 | CacheFlags.Reserved20;
			}
		}
		[ComVisible(false)]
		public bool IsPersistent
		{
			get { Refresh(); return (StateFlags & CacheFlags.Persistent) != 0; }
			set {
				if (IsInitialized == false) throw new InvalidOperationException(Resources.GetString(8910)); // have to initialize before setting
				// Inverted order compared with its neighbours: false clears Persistent through the
				// mask, and true sets it.
				if (!value) StateFlags &= CacheFlags.Reserved00 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.Reserved01 | CacheFlags.Reserved02 | CacheFlags.Reserved03 | CacheFlags.Reserved04 | CacheFlags.Reserved05 | CacheFlags.Reserved06 | CacheFlags.Reserved07 | CacheFlags.Reserved08 | CacheFlags.Reserved09 | CacheFlags.CheckHostLimit | CacheFlags.Reserved10 | CacheFlags.Reserved11 | CacheFlags.Reserved12 | CacheFlags.Reserved13 | CacheFlags.AllowRemote | CacheFlags.AllowExtended | CacheFlags.Reserved14 | CacheFlags.Reserved15 | CacheFlags.BlockDebugger | CacheFlags.ContentSet |
					CacheFlags.Reserved16 | CacheFlags.BlockVirtualMachine | CacheFlags.Locked | CacheFlags.Reserved17 | CacheFlags.Reserved18 | CacheFlags.Expiring | CacheFlags.Reserved19 | CacheFlags.Reserved20;
				else StateFlags |= CacheFlags.Persistent;
			}
		}

		public void SetValue(string key, string value)
		{
			// A null key throws ArgumentNullException; a null value is stored as given, and every
			// call saves all values at once.
			if (key == null) throw new ArgumentNullException(Resources.GetString(10305));
			Integrity.Values[key] = value;
			Integrity.Save(); // Save
		}
		public bool TryGetValue(string key, out string value)
		{
			if (key == null) throw new ArgumentNullException(Resources.GetString(10305));
			value = null;
			// value is set to null first, so a miss still leaves the out parameter defined; the
			// key is checked with ContainsKey before it is read.
			if (Integrity.Values.ContainsKey (key)) { value = Integrity.Values[key];
				return true; }
			return false;
		}
		public void RemoveValue(string key)
		{
			if (key == null) throw new ArgumentNullException(Resources.GetString(10305));
			// The removal is made in memory only; it reaches storage at the next save by SetValue,
			// ClearValues or a Validate run that completes.
			Integrity.Values.Remove (key);
		}
		public void ClearValues()
		{
			// Empties the values and saves at once, so the stored copy is emptied too.
			Integrity.Values.Clear();
			Integrity.Save(); // Save
		}

		public event ChangedHandler Changed { 
			// Lock-free add: it builds the combined delegate from a snapshot and swaps it in only
			// if the field still holds that snapshot; if another thread changed it meanwhile, the
			// loop retries from the newer value.
			add { ChangedHandler current = changedHandlers; ChangedHandler previous; do { previous = current;
					ChangedHandler combined = previous + value; current = System.Threading.Interlocked.CompareExchange<ChangedHandler>(ref changedHandlers, combined, previous);
				} while (System.Object.ReferenceEquals(current, previous) == false); } 
			// The same compare-exchange loop as add, with the handler removed from the snapshot
			// instead of appended.
			remove { ChangedHandler current = changedHandlers; ChangedHandler previous; do { previous = current;
					ChangedHandler combined = previous - value; current = System.Threading.Interlocked.CompareExchange<ChangedHandler>(ref changedHandlers, combined, previous);
				} while (System.Object.ReferenceEquals(current, previous) == false); } 
		}

		internal void OnChanged(ChangedEventArgs e)
		{ if (changedHandlers != null) changedHandlers(this, e); }

		public int Lifetime
		{
			get {
				Refresh();
				return LifetimeValue; }
			set {
				// Guarded setter; the range test that follows throws ArgumentOutOfRangeException
				// with a parameter name and message taken from the resource table.
				if (IsInitialized == false) throw new InvalidOperationException(Resources.GetString(8910)); // have to initialize before setting
				if (value <= 0 && value > 35790) throw new ArgumentOutOfRangeException(Resources.GetString(393), Resources.GetString(10312));
				LifetimeValue = value;
				// Zero clears Expiring through the mask; any non-zero value sets it.
				if (LifetimeValue == 0) StateFlags &= CacheFlags.Reserved00 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.Reserved01 | CacheFlags.Reserved02 | CacheFlags.Reserved03 | CacheFlags.Reserved04 | CacheFlags.Reserved05 | CacheFlags.Reserved06 | CacheFlags.Reserved07 | CacheFlags.Reserved08 | CacheFlags.Reserved09 | CacheFlags.CheckHostLimit | CacheFlags.Reserved10 | CacheFlags.Reserved11 | CacheFlags.Reserved12 | CacheFlags.Reserved13 | CacheFlags.AllowRemote | CacheFlags.AllowExtended | CacheFlags.Reserved14 | CacheFlags.Reserved15 | CacheFlags.BlockDebugger | CacheFlags.ContentSet | CacheFlags.Reserved16 | CacheFlags.BlockVirtualMachine | CacheFlags.Locked | CacheFlags.Reserved17 | CacheFlags.Reserved18 | CacheFlags.Persistent | CacheFlags.Reserved19 | CacheFlags.Reserved20;
				else StateFlags |= CacheFlags.Expiring;
			}
		}
		public bool IsExpired
		{
			// Reports the Expiring flag only; it does not compare Lifetime with elapsed time.
			get { bool loaded = Refresh(); return (StateFlags & CacheFlags.Expiring) != 0; }
		}
    }
}
