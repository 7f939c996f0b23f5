using System;

namespace Activation {

    internal delegate void ChangedHandler(object sender, ChangedEventArgs e);

    /// <summary>
    /// Raised by IsolatedFileCache.Changed when the record's counters or values are saved.
    /// </summary>
    internal class ChangedEventArgs : EventArgs {
    }
}
