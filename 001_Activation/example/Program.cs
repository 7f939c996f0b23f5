/*
 * Walks the licence cache through one run as its host does. It opens and initialises a cache under
 * an application name, sets its counters and limits, fills in expiry, time limit, licensee and
 * signature, stores a named value, validates, then opens a second cache under the same name and
 * reads the value back. Anything raised through Changed is printed as it happens, so the output
 * shows where in this order each save falls.
 */
using System;
using System.Text;
using Activation;

namespace ActivationExample {

    /// <summary>
    /// Does the host program's part: creates the licence cache, initialises it, fills it in,
    /// stores and reads it back, validates it and prints what comes back.
    /// </summary>
    internal static class Program {

        private static void Main() {
            // The same name is passed again to the second cache below, which reads back what this
            // one holds.
            IsolatedFileCache cache = new IsolatedFileCache("ActivationExample");
            cache.Changed += (sender, e) => Console.WriteLine("changed: record saved");
            // The handler is attached before Initialize, so a Changed raised during initialisation
            // is printed too.
            cache.Initialize();
            Console.WriteLine("initialised: " + cache.IsInitialized);

            // All six values are set before the line below reads the properties derived from them.
            cache.Capacity = 10;
            cache.Used = 4;
            cache.Ceiling = 5;
            cache.Reserved = 8;
            cache.Quota = 20;
            cache.Allocated = 12;
            Console.WriteLine("available: {0}, spare: {1}, remaining: {2}, pinned: {3}, loaded: {4}",
                cache.Available, cache.Spare, cache.Remaining, cache.IsPinned, cache.IsLoaded);

            cache.ExpirationDate = DateTime.Now.AddDays(30);
            cache.TimeLimit = TimeSpan.FromHours(2);
            cache.LicenseeName = "Example Host";
            cache.Signature = Encoding.UTF8.GetBytes("example signature");
            Console.WriteLine("expires: {0:d}, time limit: {1}, licensee: {2}, signature: {3}",
                cache.ExpirationDate, cache.TimeLimit, cache.LicenseeName, cache.SignatureText);
            Console.WriteLine("signature verified: " + cache.VerifySignature());

            // The value is set before Validate, so the record that is checked and later read back
            // includes it.
            cache.SetValue("edition", "standard");
            LicenseState state = cache.Validate();
            Console.WriteLine("validate: " + state);

            Console.WriteLine("stored bytes: {0}, page bytes: {1}", cache.ReadBytes().Length, cache.ReadPageBytes().Length);
            IsolatedFileCache reread = new IsolatedFileCache("ActivationExample");
            reread.Initialize();
            string edition;
            reread.TryGetValue("edition", out edition);
            Console.WriteLine("read back: edition = {0}, reserved = {1}, last sync: {2}", edition, reread.Reserved, reread.LastSyncTime);
        }
    }
}
