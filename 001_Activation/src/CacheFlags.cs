/*
 * Names the 32 single bits of the licence record's flag word, with further names laid over some of
 * the same bits.
 */
using System;

namespace Activation {

    /// <summary>
    /// The record's 32 state flags. Each mask in IsolatedFileCache keeps every flag but one, so
    /// each flag is one bit of its own; the licence checks name the same 32 bits in the same order
    /// under names of their own, and the limits and counters use bits that the others leave
    /// reserved.
    /// </summary>
    [Flags]
    internal enum CacheFlags : uint {
        /// <summary>
        /// Each member is 1u shifted by its position, so the values run 1, 2, 4, 8 and on up to 1u
        /// &lt;&lt; 31; the uint base type lets that top bit fit without turning negative.
        /// </summary>
        Reserved00 = 1u << 0,
        AllowOffline = 1u << 1,
        AllowTrial = 1u << 2,
        Reserved01 = 1u << 3,
        Reserved02 = 1u << 4,
        Reserved03 = 1u << 5,
        Reserved04 = 1u << 6,
        Reserved05 = 1u << 7,
        Reserved06 = 1u << 8,
        Reserved07 = 1u << 9,
        Reserved08 = 1u << 10,
        Reserved09 = 1u << 11,
        CheckHostLimit = 1u << 12,
        Reserved10 = 1u << 13,
        Reserved11 = 1u << 14,
        Reserved12 = 1u << 15,
        Reserved13 = 1u << 16,
        AllowRemote = 1u << 17,
        AllowExtended = 1u << 18,
        Reserved14 = 1u << 19,
        Reserved15 = 1u << 20,
        BlockDebugger = 1u << 21,
        ContentSet = 1u << 22,
        Reserved16 = 1u << 23,
        BlockVirtualMachine = 1u << 24,
        Locked = 1u << 25,
        Reserved17 = 1u << 26,
        Reserved18 = 1u << 27,
        Persistent = 1u << 28,
        Expiring = 1u << 29,
        Reserved19 = 1u << 30,
        /// <summary>
        /// Bit 31 is 0x80000000, the highest a uint holds, so no flag can be added past it.
        /// </summary>
        Reserved20 = 1u << 31,

        /// <summary>
        /// These are second names for reserved bits, so HasCounters and Reserved00 are the same
        /// value and setting one sets the other; for example Pinned is Reserved07, bit 9, which is
        /// 512.
        /// </summary>
        HasCounters = Reserved00,
        Full = Reserved01,
        Marked = Reserved02,
        Pinned = Reserved07,
        Linked = Reserved08,
        Loaded = Reserved09,

        /// <summary>
        /// This block gives further names to 27 of the bits in rising bit order; bits 1, 2, 9, 10
        /// and 11 (AllowOffline, AllowTrial, and the bits behind Pinned, Linked and Loaded) get
        /// none here.
        /// </summary>
        ccafd2b5b803c350ab0013fd4246202c8 = Reserved00,
        cd4a43c467317ad0a81fde5459dcfcc92 = Reserved01,
        cde8e0d7b58b2a325bc8f7b3c08ef58cb = Reserved02,
        c01aa182a2229ad83ba5a7e9a5dbcdf5a = Reserved03,
        cd71f8f903928386a422a529486e2e270 = Reserved04,
        c50d91cee4d16efc9bed4d0fc71df3ca6 = Reserved05,
        c701df7590969e9b6af38fd8d626ea66c = Reserved06,
        cd37512ca5c655520cf4a0e3b98688296 = CheckHostLimit,
        c7ad91afc98cb0d022a375c876c233a31 = Reserved10,
        c189b81e4956cd210a775662da1480f4d = Reserved11,
        c84536087aacb153b730609bb5fc529a0 = Reserved12,
        ce633b0b9faff7b36312a5a094d9d8da5 = Reserved13,
        c5744f1bf5c3d027052a5525524e9113b = AllowRemote,
        ca40834fa40e829f837347cdb6c7c4a8d = AllowExtended,
        cb16cf42a4e3e129e3716037d0429794a = Reserved14,
        ca226e316c27a554fbe332eb6c36ccdde = Reserved15,
        c4a3c30f8ec34e87091a06d7169db983a = BlockDebugger,
        c09394520f0157cf5c8a4624a3d0fc67a = ContentSet,
        c9a9c7e1b8e01cbcd83e982693c595646 = Reserved16,
        c90f74e97a113eff6985b5cddf435875d = BlockVirtualMachine,
        c0d134d4fb4bbeaeccdf42d42e1954b58 = Locked,
        cc56c5d8f42db3648852fe8df67785c44 = Reserved17,
        c895bb9fcf3be11d64471438eede6764b = Reserved18,
        c514fbb4cf4f5e32702f2a543f16e4e96 = Persistent,
        c27af22ca04849f4bbb6318a1c7cd4b8b = Expiring,
        c8c8445858426803b0201a0c0571b37e4 = Reserved19,
        c79cb252651ec7c63402c936d7da93bb3 = Reserved20
    }
}
