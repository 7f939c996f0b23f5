using System;
using System.Runtime.InteropServices;
using System.IO.IsolatedStorage;
using System.IO;

namespace Activation
{
	internal partial class IsolatedFileCache
	{
		protected internal virtual byte [] ReadPageBytes()
		{
			// The page file name is derived from KeyPrefix plus a fixed suffix, so it never
			// collides with the main file from ReadBytes.
			string sFile = ArrayUtil.GetHashString(KeyPrefix + Resources.GetString(10292));
			// Braces are trimmed so the hash string can serve as a file name.
			sFile = sFile.Trim (new char[]{'{','}'});
			// Any failure, including a missing file, is swallowed and reported as a null result.
			try { using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication()){ using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(sFile, FileMode.Open, userStore)) {
						// The buffer is sized to the whole file, so the data is read in one piece.
						byte [] abData = new Byte [stream.Length]; stream.Read (abData, 0, abData.Length);
						return abData; }}}catch{}
			return null;
		}
		protected internal virtual void WritePageBytes(byte [] data)
		{
			string sFile = ArrayUtil.GetHashString(KeyPrefix + Resources.GetString(10292));
			sFile = sFile.Trim (new char[]{'{','}'});
			// OpenOrCreate writes from offset zero; data is placed at the start of the file.
			try { using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication()){ using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(sFile, FileMode.OpenOrCreate, userStore)) {
						stream.Write (data, 0, data.Length); }}}catch{}
		}
		protected internal virtual byte [] ReadBytes()
		{
			// The main file name depends only on KeyPrefix, so each prefix gets its own file in
			// the per-user, per-application store.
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
			try { using (IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication()){ using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(sFile, FileMode.OpenOrCreate, userStore)) {
						stream.Write (data, 0, data.Length); }}}catch{}
		}

		public string Content
		{
			get {
				// Getters call Load first so they reflect stored state; the result is not checked.
				bool loaded = Load();
				return content; }
			set {
				// Setters require initialization so changes are not made before the stored state
				// is known.
				if (IsInitialized == false) throw new InvalidOperationException(Resources.GetString(8910)); // have to initialize before setting
				content = value;
				// Null and empty content both count as no content, so HasContent is false for
				// either.
				if (content != null && content.Length > 0) StateFlags |= CacheFlags.ContentSet;
				else StateFlags &= CacheFlags.Reserved00 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.Reserved01 | CacheFlags.Reserved02 | CacheFlags.Reserved03 | CacheFlags.Reserved04 | CacheFlags.Reserved05 | CacheFlags.Reserved06 | CacheFlags.Reserved07 | CacheFlags.Reserved08 | CacheFlags.Reserved09 | CacheFlags.CheckHostLimit | CacheFlags.Reserved10 | CacheFlags.Reserved11 | CacheFlags.Reserved12 | CacheFlags.Reserved13 | CacheFlags.AllowRemote | CacheFlags.AllowExtended | CacheFlags.Reserved14 | CacheFlags.Reserved15 | CacheFlags.BlockDebugger | CacheFlags.Reserved16 | CacheFlags.BlockVirtualMachine | CacheFlags.Locked | CacheFlags.Reserved17 | CacheFlags.Reserved18 | CacheFlags.Persistent | CacheFlags.Expiring | CacheFlags.Reserved19 | CacheFlags.Reserved20;
			}
		}
		public bool HasContent
		{
			get { bool loaded = Load(); return (StateFlags & CacheFlags.ContentSet) != 0; }
		}
		public bool BlockVirtualMachine
		{
			get { bool loaded = Load(); return (StateFlags & CacheFlags.BlockVirtualMachine) != 0; }
			set {
				if (IsInitialized == false) throw new InvalidOperationException(Resources.GetString(8910)); // have to initialize before setting
				if (value) StateFlags |= CacheFlags.BlockVirtualMachine;
				else StateFlags &= CacheFlags.Reserved00 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.Reserved01 | CacheFlags.Reserved02 | CacheFlags.Reserved03 | CacheFlags.Reserved04 | CacheFlags.Reserved05 | CacheFlags.Reserved06 | CacheFlags.Reserved07 | CacheFlags.Reserved08 | CacheFlags.Reserved09 | CacheFlags.CheckHostLimit | CacheFlags.Reserved10 | CacheFlags.Reserved11 | CacheFlags.Reserved12 | CacheFlags.Reserved13 | CacheFlags.AllowRemote | CacheFlags.AllowExtended | CacheFlags.Reserved14 | CacheFlags.Reserved15 | CacheFlags.BlockDebugger | CacheFlags.ContentSet |
					CacheFlags.Reserved16 | CacheFlags.Locked | CacheFlags.Reserved17 | CacheFlags.Reserved18 | CacheFlags.Persistent | CacheFlags.Expiring | CacheFlags.Reserved19 | CacheFlags.Reserved20;
			}
		}
		public bool IsLocked
		{
			get { bool loaded = Load(); return (StateFlags & CacheFlags.Locked) != 0; }
			set {
				if (IsInitialized == false) throw new InvalidOperationException(Resources.GetString(8910)); // have to initialize before setting
				if (value) StateFlags |= CacheFlags.Locked;
				else StateFlags &= CacheFlags.Reserved00 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.Reserved01 | CacheFlags.Reserved02 | CacheFlags.Reserved03 | CacheFlags.Reserved04 | CacheFlags.Reserved05 | CacheFlags.Reserved06 | CacheFlags.Reserved07 | CacheFlags.Reserved08 | CacheFlags.Reserved09 | CacheFlags.CheckHostLimit | CacheFlags.Reserved10 | CacheFlags.Reserved11 | CacheFlags.Reserved12 | CacheFlags.Reserved13 | CacheFlags.AllowRemote | CacheFlags.AllowExtended | CacheFlags.Reserved14 | CacheFlags.Reserved15 | CacheFlags.BlockDebugger | CacheFlags.ContentSet | CacheFlags.Reserved16 |
					CacheFlags.BlockVirtualMachine | CacheFlags.Reserved17 | CacheFlags.Reserved18 | CacheFlags.Persistent | CacheFlags.Expiring | CacheFlags.Reserved19 | CacheFlags.Reserved20;
			}
		}
		[ComVisible(false)]
		public bool IsPersistent
		{
			get { bool loaded = Load(); return (StateFlags & CacheFlags.Persistent) != 0; }
			set {
				if (IsInitialized == false) throw new InvalidOperationException(Resources.GetString(8910)); // have to initialize before setting
				// Mask is every flag except Persistent; clearing is tested first, so false is the
				// path that touches the other flags.
				if (!value) StateFlags &= CacheFlags.Reserved00 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.Reserved01 | CacheFlags.Reserved02 | CacheFlags.Reserved03 | CacheFlags.Reserved04 | CacheFlags.Reserved05 | CacheFlags.Reserved06 | CacheFlags.Reserved07 | CacheFlags.Reserved08 | CacheFlags.Reserved09 | CacheFlags.CheckHostLimit | CacheFlags.Reserved10 | CacheFlags.Reserved11 | CacheFlags.Reserved12 | CacheFlags.Reserved13 | CacheFlags.AllowRemote | CacheFlags.AllowExtended | CacheFlags.Reserved14 | CacheFlags.Reserved15 | CacheFlags.BlockDebugger | CacheFlags.ContentSet |
					CacheFlags.Reserved16 | CacheFlags.BlockVirtualMachine | CacheFlags.Locked | CacheFlags.Reserved17 | CacheFlags.Reserved18 | CacheFlags.Expiring | CacheFlags.Reserved19 | CacheFlags.Reserved20;
				else StateFlags |= CacheFlags.Persistent;
			}
		}

		public void SetValue(string key, string value)
		{
			// Null keys are rejected before the dictionary is touched.
			if (key == null) throw new ArgumentNullException(Resources.GetString(10305));
			Integrity.Values[key] = value;
			// Every set is saved at once, so each call costs a write.
			Integrity.Save(); // Save
		}
		public bool TryGetValue(string key, out string value)
		{
			if (key == null) throw new ArgumentNullException(Resources.GetString(10305));
			// Value is null whenever the key is absent.
			value = null;
			if (Integrity.Values.ContainsKey (key)) { value = Integrity.Values[key];
				return true; }
			return false;
		}
		public void RemoveValue(string key)
		{
			if (key == null) throw new ArgumentNullException(Resources.GetString(10305));
			Integrity.Values.Remove (key);
		}
		public void ClearValues()
		{
			// Clearing is saved at once, like SetValue.
			Integrity.Values.Clear();
			Integrity.Save(); // Save
		}

		public event ChangedHandler Changed { 
			// Lock-free add: combine with the snapshot and publish only if no other thread swapped
			// the delegate in between, otherwise retry with the newer value so no subscriber is
			// lost.
			add { ChangedHandler current = changedHandlers; ChangedHandler previous; do { previous = current;
					ChangedHandler combined = previous + value; current = System.Threading.Interlocked.CompareExchange<ChangedHandler>(ref changedHandlers, combined, previous);
				} while (System.Object.ReferenceEquals(current, previous) == false); } 
			// Same compare-and-swap retry as add, so concurrent unsubscribes cannot overwrite each
			// other.
			remove { ChangedHandler current = changedHandlers; ChangedHandler previous; do { previous = current;
					ChangedHandler combined = previous - value; current = System.Threading.Interlocked.CompareExchange<ChangedHandler>(ref changedHandlers, combined, previous);
				} while (System.Object.ReferenceEquals(current, previous) == false); } 
		}

		internal void OnChanged(ChangedEventArgs e)
		{ if (changedHandlers != null) changedHandlers(this, e); }

		public int Lifetime
		{
			get {
				bool loaded = Load();
				return LifetimeValue; }
			set {
				if (IsInitialized == false) throw new InvalidOperationException(Resources.GetString(8910)); // have to initialize before setting
				if (value <= 0 && value > 35790) throw new ArgumentOutOfRangeException(Resources.GetString(393), Resources.GetString(10312));
				LifetimeValue = value;
				// Zero lifetime clears Expiring; any other value marks the cache as expiring.
				if (LifetimeValue == 0) StateFlags &= CacheFlags.Reserved00 | CacheFlags.AllowOffline | CacheFlags.AllowTrial | CacheFlags.Reserved01 | CacheFlags.Reserved02 | CacheFlags.Reserved03 | CacheFlags.Reserved04 | CacheFlags.Reserved05 | CacheFlags.Reserved06 | CacheFlags.Reserved07 | CacheFlags.Reserved08 | CacheFlags.Reserved09 | CacheFlags.CheckHostLimit | CacheFlags.Reserved10 | CacheFlags.Reserved11 | CacheFlags.Reserved12 | CacheFlags.Reserved13 | CacheFlags.AllowRemote | CacheFlags.AllowExtended | CacheFlags.Reserved14 | CacheFlags.Reserved15 | CacheFlags.BlockDebugger | CacheFlags.ContentSet | CacheFlags.Reserved16 | CacheFlags.BlockVirtualMachine | CacheFlags.Locked | CacheFlags.Reserved17 | CacheFlags.Reserved18 | CacheFlags.Persistent | CacheFlags.Reserved19 | CacheFlags.Reserved20;
				else StateFlags |= CacheFlags.Expiring;
			}
		}
		public bool IsExpired
		{
			get { bool loaded = Load(); return (StateFlags & CacheFlags.Expiring) != 0; }
		}
	}
}
