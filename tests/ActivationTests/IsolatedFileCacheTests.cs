/*
 * Exercises IsolatedFileCache, a record kept under a key prefix. Each test makes a cache under a
 * fresh prefix, and most call Initialize first. The asserts check that derived counters clamp at
 * zero, that setters need Initialize and that limit values raise and clear their own flags. They
 * also check that Validate combines several LicenseState faults, that stored bytes, counters and
 * values reach a second cache opened on the same prefix, and how often Changed is raised.
 */
using System;
using System.Text;
using Activation;
using Xunit;

namespace ActivationTests {

    public class IsolatedFileCacheTests {

        /// <summary>
        /// The LicenseState members are aliased under names that say what each test checks for; the
        /// Validate test combines them with | and tests one with &amp;.
        /// </summary>
        private const LicenseState NotLoaded = LicenseState.c22ebcb130dfa0257c7915e2a1ad42aac;
        private const LicenseState NotActivated = LicenseState.c4571d9871050e776d71b95ce57b41eb5;
        private const LicenseState BadSignature = LicenseState.cd21996841e48b91565a19e3714839e79;
        private const LicenseState Expired = LicenseState.c66fd1dbabb676e48a202335050da4e81;
        private const LicenseState OverCeiling = LicenseState.cfdcbfe576b80429ec2e55142fcc1b921;
        private const LicenseState OverThreshold = LicenseState.c8e01d91664f3150e453eea54a48c8d4b;
        private const LicenseState OverQuota = LicenseState.cc14620211ba2fe12c042e6fde8b7776a;

        // Each test keeps its record under a prefix of its own.
        private static IsolatedFileCache NewCache(bool initialize = true) {
            // A new GUID in each prefix keeps the records of different tests apart; the tests that
            // reopen a record pass the same KeyPrefix to a second cache.
            IsolatedFileCache cache = new IsolatedFileCache("test-" + Guid.NewGuid());
            if (initialize) {
                cache.Initialize();
            }
            return cache;
        }

        [Fact]
        public void LimitsAndCountersKeepTheirSentinelsFlagsAndClamps() {
            IsolatedFileCache before = NewCache(false);
            // Before Initialize, setting Used does not throw, but the value reads back as 0.
            before.Used = 3;
            Assert.Equal(0, before.Used);

            IsolatedFileCache cache = NewCache();
            // An initialised cache reports a Limit of 32767, and IsMarked follows Limit here: set
            // to 10 it is true, and put back to 32767 it is false.
            Assert.Equal(32767, cache.Limit);
            Assert.False(cache.IsMarked);
            cache.Limit = 10;
            Assert.True(cache.IsMarked);
            cache.Limit = 32767;
            Assert.False(cache.IsMarked);

            // Available is Capacity minus Used, held at zero: 5 − 8 clamps to 0, and 5 − 2 gives
            // 3.
            cache.Capacity = 5;
            cache.Used = 8;
            Assert.Equal(0, cache.Available);
            cache.Used = 2;
            Assert.Equal(3, cache.Available);

            // Spare is Ceiling minus Reserved with the same clamp: 10 − 4 gives 6, and 10 − 14
            // gives 0.
            cache.Ceiling = 10;
            cache.Reserved = 4;
            Assert.True(cache.IsPinned);
            Assert.Equal(6, cache.Spare);
            cache.Reserved = 14;
            Assert.Equal(0, cache.Spare);

            // Margin reads 0 with Threshold 3 and Minimum 7, matching 3 − 7 clamped to zero;
            // IsLinked is set once both have values.
            cache.Threshold = 3;
            cache.Minimum = 7;
            Assert.True(cache.IsLinked);
            Assert.Equal(0, cache.Margin);

            // Remaining is Quota minus Allocated, so 20 − 12 gives 8. Putting Quota back to 32767
            // clears IsLoaded, but IsPinned from the earlier Ceiling and Reserved stays true, so
            // each flag answers only to its own fields.
            cache.Quota = 20;
            cache.Allocated = 12;
            Assert.True(cache.IsLoaded);
            Assert.Equal(8, cache.Remaining);
            cache.Quota = 32767;
            Assert.False(cache.IsLoaded);
            Assert.True(cache.IsPinned);
        }

        [Fact]
        public void FlagSettersNeedInitialiseAndClearOnlyTheirOwnFlag() {
            IsolatedFileCache before = NewCache(false);
            // Each of these setters throws InvalidOperationException on an uninitialised cache,
            // unlike Used above, which only reads back 0.
            Assert.Throws<InvalidOperationException>(() => before.Limit = 1);
            Assert.Throws<InvalidOperationException>(() => before.AllowOffline = true);
            Assert.Throws<InvalidOperationException>(() => before.ExpirationDate = DateTime.Now);
            Assert.Throws<InvalidOperationException>(() => before.Content = "x");
            Assert.Throws<InvalidOperationException>(() => before.IsLocked = true);
            Assert.Throws<InvalidOperationException>(() => before.Lifetime = 5);

            IsolatedFileCache cache = NewCache();
            cache.AllowOffline = true;
            cache.AllowTrial = true;
            cache.IsLocked = true;
            cache.IsPersistent = true;
            cache.BlockVirtualMachine = true;
            cache.Content = "text";
            cache.Lifetime = 30;
            cache.Ceiling = 4;
            // After these settings, with Content non-empty and Lifetime 30, both HasContent and
            // IsExpired hold.
            Assert.True(cache.HasContent && cache.IsExpired);

            // Each reset clears only its own flag: false, an empty Content, a Lifetime of 0, the
            // latest possible expiry and a null Signature. AllowTrial, IsPersistent,
            // BlockVirtualMachine and the IsPinned raised by Ceiling 4 all stay true.
            cache.AllowOffline = false;
            cache.IsLocked = false;
            cache.Content = "";
            cache.Lifetime = 0;
            cache.ExpirationDate = DateTime.MaxValue;
            cache.Signature = null;
            Assert.False(cache.AllowOffline || cache.IsLocked || cache.HasContent || cache.IsExpired);
            Assert.True(cache.AllowTrial && cache.IsPersistent && cache.BlockVirtualMachine && cache.IsPinned);
            // Used is not clamped itself: 8 reads back as 8, since the clamp applies only to the
            // derived Available.
            cache.Used = 8;
            Assert.Equal(8, cache.Used);
        }

        [Fact]
        public void ExpiryTimeLimitLicenseeAndSignatureRoundTripAndTheSignatureIsVerified() {
            IsolatedFileCache cache = NewCache();
            // A new record has none of the four optional fields.
            Assert.False(cache.HasExpiration || cache.HasTimeLimit || cache.HasLicenseeName || cache.HasSignature);

            DateTime expiry = new DateTime(2030, 1, 2);
            cache.ExpirationDate = expiry;
            cache.TimeLimit = TimeSpan.FromHours(2);
            cache.LicenseeName = "Host";
            // SignatureText takes Base64 and Signature returns the decoded bytes, so "signed"
            // round-trips, yet VerifySignature rejects them.
            cache.SignatureText = Convert.ToBase64String(Encoding.UTF8.GetBytes("signed"));
            Assert.True(cache.HasExpiration && cache.HasTimeLimit && cache.HasLicenseeName && cache.HasSignature);
            Assert.Equal(expiry, cache.ExpirationDate);
            Assert.Equal(TimeSpan.FromHours(2), cache.TimeLimit);
            Assert.Equal("Host", cache.LicenseeName);
            Assert.Equal("signed", Encoding.UTF8.GetString(cache.Signature));
            Assert.False(cache.VerifySignature());

            // TimeSpan.Zero, null and an empty array each count as unset, and an empty Signature
            // reads back as an empty SignatureText; the expiry set above is untouched.
            cache.TimeLimit = TimeSpan.Zero;
            cache.LicenseeName = null;
            cache.Signature = new byte[0];
            Assert.False(cache.HasTimeLimit || cache.HasLicenseeName || cache.HasSignature);
            Assert.Equal(string.Empty, cache.SignatureText);
            Assert.True(cache.HasExpiration);
        }

        [Fact]
        public void ValidateReportsEachFaultAndNeverPassesWithoutActivation() {
            // Without Initialize, Validate gives NotLoaded; initialised but never activated, it
            // gives NotActivated alone.
            Assert.Equal(NotLoaded, NewCache(false).Validate());

            IsolatedFileCache plain = NewCache();
            Assert.Equal(NotActivated, plain.Validate());

            IsolatedFileCache cache = NewCache();
            // Each line sets up one fault: an expiry a day past, bytes that fail verification,
            // Reserved 6 over Ceiling 5, and Allocated 2 over Quota 1.
            cache.ExpirationDate = DateTime.Now.AddDays(-1);
            cache.Signature = Encoding.UTF8.GetBytes("forged");
            cache.Ceiling = 5;
            cache.Reserved = 6;
            cache.Threshold = 5;
            cache.Minimum = 5;
            cache.Quota = 1;
            cache.Allocated = 2;
            LicenseState state = cache.Validate();
            Assert.Equal(NotActivated | BadSignature | Expired | OverCeiling | OverQuota, state);
            // Minimum 5 equal to Threshold 5 does not raise OverThreshold, so that bit is absent
            // from the result.
            Assert.Equal(0, (int)(state & OverThreshold));
            // Validate also stamps LastSyncTime with the current time.
            Assert.True(cache.LastSyncTime > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void StoredBytesAndCountersComeBackUnderTheSamePrefix() {
            IsolatedFileCache cache = NewCache();
            // The record and page byte stores are separate, each giving back only its own write,
            // and a fresh record gives null.
            cache.WriteBytes(new byte[] { 1, 2, 3 });
            cache.WritePageBytes(new byte[] { 4, 5 });
            Assert.Equal(new byte[] { 1, 2, 3 }, cache.ReadBytes());
            Assert.Equal(new byte[] { 4, 5 }, cache.ReadPageBytes());
            Assert.Null(NewCache().ReadBytes());

            IsolatedFileCache counted = NewCache();
            // The test calls Validate before reopening, and a second cache initialised on the same
            // KeyPrefix then reads Reserved back as 9.
            counted.Reserved = 9;
            counted.Validate();
            IsolatedFileCache reread = new IsolatedFileCache(counted.KeyPrefix);
            reread.Initialize();
            Assert.Equal(9, reread.Reserved);
        }

        [Fact]
        public void ValuesAreSetReadRemovedClearedAndSaved() {
            IsolatedFileCache cache = NewCache();
            string value;
            // A null key throws ArgumentNullException, while a missing key gives false and sets
            // the out value to null.
            Assert.Throws<ArgumentNullException>(() => cache.SetValue(null, "x"));
            Assert.False(cache.TryGetValue("edition", out value));
            Assert.Null(value);

            cache.SetValue("edition", "standard");
            cache.SetValue("seats", "3");
            cache.RemoveValue("seats");
            Assert.True(cache.TryGetValue("edition", out value));
            Assert.Equal("standard", value);
            Assert.False(cache.TryGetValue("seats", out value));

            // A new cache on the same prefix sees the value with no save call in between.
            // ClearValues also removes it from the stored record, so initialising again does not
            // bring edition back.
            IsolatedFileCache reread = new IsolatedFileCache(cache.KeyPrefix);
            reread.Initialize();
            Assert.True(reread.TryGetValue("edition", out value));
            reread.ClearValues();
            Assert.False(reread.TryGetValue("edition", out value));
            reread.Initialize();
            Assert.False(reread.TryGetValue("edition", out value));
        }

        [Fact]
        public void ChangedIsRaisedWhenTheRecordIsSavedUntilUnsubscribed() {
            IsolatedFileCache cache = NewCache();
            int changes = 0;
            // The handler checks that the sender is the cache itself and counts each call.
            ChangedHandler handler = (sender, e) => { Assert.Same(cache, sender); changes++; };
            cache.Changed += handler;
            cache.SetValue("a", "1");
            cache.Validate();
            // One SetValue and one Validate together raise Changed three times; once unsubscribed,
            // ClearValues adds no calls.
            Assert.Equal(3, changes);
            cache.Changed -= handler;
            cache.ClearValues();
            Assert.Equal(3, changes);
        }
    }
}
