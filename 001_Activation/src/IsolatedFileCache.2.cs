using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
namespace Activation
{
    internal partial class IsolatedFileCache
    {
        #region ExpirationDate

        public DateTime ExpirationDate
        {
            get
            {
                bool isValid = c421794c050b5d49449a76498150dafcb();
                return ExpirationDateValue;}

            set
            {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.c9172a3c82181eb071d606cdbf4b22a9f(
                    8910));}

                ExpirationDateValue = value;
                if (ExpirationDateValue < DateTime.MaxValue) {
                    StateFlags |= CacheFlags.c01aa182a2229ad83ba5a7e9a5dbcdf5a;
                    return;}

                StateFlags &= CacheFlags.ccafd2b5b803c350ab0013fd4246202c8 | CacheFlags.c4e1149630fd2094961b4216830323497 | CacheFlags.c7c305332c32d92802ea094b17458daae | CacheFlags.cd4a43c467317ad0a81fde5459dcfcc92 | CacheFlags.cde8e0d7b58b2a325bc8f7b3c08ef58cb | CacheFlags.cd71f8f903928386a422a529486e2e270 | CacheFlags.c50d91cee4d16efc9bed4d0fc71df3ca6 | CacheFlags.c701df7590969e9b6af38fd8d626ea66c | CacheFlags.ca39402b676c8a2ad85db9c0317dab603 | CacheFlags.c0786ab383dc9e12f4baf20591f8e4135 | CacheFlags.c95a5378868efb5888b336a3403496cfc | CacheFlags.cd37512ca5c655520cf4a0e3b98688296 | CacheFlags.c7ad91afc98cb0d022a375c876c233a31 | CacheFlags.c189b81e4956cd210a775662da1480f4d | CacheFlags.c84536087aacb153b730609bb5fc529a0 | CacheFlags.ce633b0b9faff7b36312a5a094d9d8da5 | CacheFlags.c5744f1bf5c3d027052a5525524e9113b | CacheFlags.ca40834fa40e829f837347cdb6c7c4a8d | CacheFlags.cb16cf42a4e3e129e3716037d0429794a | CacheFlags.ca226e316c27a554fbe332eb6c36ccdde | CacheFlags.c4a3c30f8ec34e87091a06d7169db983a | CacheFlags.c09394520f0157cf5c8a4624a3d0fc67a | CacheFlags.c9a9c7e1b8e01cbcd83e982693c595646 | CacheFlags.c90f74e97a113eff6985b5cddf435875d | CacheFlags.c0d134d4fb4bbeaeccdf42d42e1954b58 | CacheFlags.cc56c5d8f42db3648852fe8df67785c44 | CacheFlags.c895bb9fcf3be11d64471438eede6764b | CacheFlags.c514fbb4cf4f5e32702f2a543f16e4e96 | CacheFlags.c27af22ca04849f4bbb6318a1c7cd4b8b | CacheFlags.c8c8445858426803b0201a0c0571b37e4 | CacheFlags.c79cb252651ec7c63402c936d7da93bb3;
            }
        }
        #endregion

        #region TimeLimit

        public TimeSpan TimeLimit
        {
            get
            {
                c421794c050b5d49449a76498150dafcb();
                return TimeLimitValue;}

            set
            {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.c9172a3c82181eb071d606cdbf4b22a9f(
                    8910));}

                TimeLimitValue = value;
                if (0 == TimeLimitValue.Ticks) {
                    StateFlags &= CacheFlags.ccafd2b5b803c350ab0013fd4246202c8 | CacheFlags.c4e1149630fd2094961b4216830323497 | CacheFlags.c7c305332c32d92802ea094b17458daae | CacheFlags.cd4a43c467317ad0a81fde5459dcfcc92 | CacheFlags.cde8e0d7b58b2a325bc8f7b3c08ef58cb | CacheFlags.c01aa182a2229ad83ba5a7e9a5dbcdf5a | CacheFlags.cd71f8f903928386a422a529486e2e270 | CacheFlags.c50d91cee4d16efc9bed4d0fc71df3ca6 | CacheFlags.c701df7590969e9b6af38fd8d626ea66c | CacheFlags.ca39402b676c8a2ad85db9c0317dab603 | CacheFlags.c0786ab383dc9e12f4baf20591f8e4135 | CacheFlags.c95a5378868efb5888b336a3403496cfc | CacheFlags.cd37512ca5c655520cf4a0e3b98688296 | CacheFlags.c7ad91afc98cb0d022a375c876c233a31 | CacheFlags.c189b81e4956cd210a775662da1480f4d | CacheFlags.c84536087aacb153b730609bb5fc529a0 | CacheFlags.ce633b0b9faff7b36312a5a094d9d8da5 | CacheFlags.c5744f1bf5c3d027052a5525524e9113b | CacheFlags.ca40834fa40e829f837347cdb6c7c4a8d | CacheFlags.cb16cf42a4e3e129e3716037d0429794a | CacheFlags.ca226e316c27a554fbe332eb6c36ccdde | CacheFlags.c4a3c30f8ec34e87091a06d7169db983a | CacheFlags.c09394520f0157cf5c8a4624a3d0fc67a | CacheFlags.c9a9c7e1b8e01cbcd83e982693c595646 | CacheFlags.c90f74e97a113eff6985b5cddf435875d | CacheFlags.c0d134d4fb4bbeaeccdf42d42e1954b58 | CacheFlags.c895bb9fcf3be11d64471438eede6764b | CacheFlags.c514fbb4cf4f5e32702f2a543f16e4e96 | CacheFlags.c27af22ca04849f4bbb6318a1c7cd4b8b | CacheFlags.c8c8445858426803b0201a0c0571b37e4 | CacheFlags.c79cb252651ec7c63402c936d7da93bb3;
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
                c421794c050b5d49449a76498150dafcb();
                return 0u != (StateFlags & CacheFlags.cc56c5d8f42db3648852fe8df67785c44);}
        }
        #endregion

        #region LastSyncTime

        public DateTime LastSyncTime
        {
            get
            {
                c421794c050b5d49449a76498150dafcb();
                if (0u != (StateFlags & CacheFlags.caa9fbee4260bcead74af4b78ae09a44e)) {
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
                c421794c050b5d49449a76498150dafcb();
                return 0u != (StateFlags & CacheFlags.c01aa182a2229ad83ba5a7e9a5dbcdf5a);}
        }
        #endregion

        #region LicenseeName

        public string LicenseeName
        {
            get
            {
                c421794c050b5d49449a76498150dafcb();
                return ExtraData;}

            set
            {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.c9172a3c82181eb071d606cdbf4b22a9f(
                    8910));}

                ExtraData = value;
                if (ExtraData != null && ExtraData.Length > 0) {
                    StateFlags |= CacheFlags.c50d91cee4d16efc9bed4d0fc71df3ca6;
                    return;}

                StateFlags &= CacheFlags.ccafd2b5b803c350ab0013fd4246202c8 | CacheFlags.c4e1149630fd2094961b4216830323497 | CacheFlags.c7c305332c32d92802ea094b17458daae | CacheFlags.cd4a43c467317ad0a81fde5459dcfcc92 | CacheFlags.cde8e0d7b58b2a325bc8f7b3c08ef58cb | CacheFlags.c01aa182a2229ad83ba5a7e9a5dbcdf5a | CacheFlags.cd71f8f903928386a422a529486e2e270 | CacheFlags.c701df7590969e9b6af38fd8d626ea66c | CacheFlags.ca39402b676c8a2ad85db9c0317dab603 | CacheFlags.c0786ab383dc9e12f4baf20591f8e4135 | CacheFlags.c95a5378868efb5888b336a3403496cfc | CacheFlags.cd37512ca5c655520cf4a0e3b98688296 | CacheFlags.c7ad91afc98cb0d022a375c876c233a31 | CacheFlags.c189b81e4956cd210a775662da1480f4d | CacheFlags.c84536087aacb153b730609bb5fc529a0 | CacheFlags.ce633b0b9faff7b36312a5a094d9d8da5 | CacheFlags.c5744f1bf5c3d027052a5525524e9113b | CacheFlags.ca40834fa40e829f837347cdb6c7c4a8d | CacheFlags.cb16cf42a4e3e129e3716037d0429794a | CacheFlags.ca226e316c27a554fbe332eb6c36ccdde | CacheFlags.c4a3c30f8ec34e87091a06d7169db983a | CacheFlags.c09394520f0157cf5c8a4624a3d0fc67a | CacheFlags.c9a9c7e1b8e01cbcd83e982693c595646 | CacheFlags.c90f74e97a113eff6985b5cddf435875d | CacheFlags.c0d134d4fb4bbeaeccdf42d42e1954b58 | CacheFlags.cc56c5d8f42db3648852fe8df67785c44 | CacheFlags.c895bb9fcf3be11d64471438eede6764b | CacheFlags.c514fbb4cf4f5e32702f2a543f16e4e96 | CacheFlags.c27af22ca04849f4bbb6318a1c7cd4b8b | CacheFlags.c8c8445858426803b0201a0c0571b37e4 | CacheFlags.c79cb252651ec7c63402c936d7da93bb3;
            }
        }
        #endregion

        #region HasLicenseeName

        public bool HasLicenseeName
        {
            get
            {
                c421794c050b5d49449a76498150dafcb();
                return 0u != (StateFlags & CacheFlags.c50d91cee4d16efc9bed4d0fc71df3ca6);}
        }
        #endregion

        #region Signature

        public byte[] Signature
        {
            get
            {
                c421794c050b5d49449a76498150dafcb();
                return SignatureData;}

            set
            {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.c9172a3c82181eb071d606cdbf4b22a9f(
                    8910));}

                if (null == value || !(0 < value.Length)) {
                    SignatureData = null;
                    StateFlags &= CacheFlags.ccafd2b5b803c350ab0013fd4246202c8 | CacheFlags.c4e1149630fd2094961b4216830323497 | CacheFlags.c7c305332c32d92802ea094b17458daae | CacheFlags.cd4a43c467317ad0a81fde5459dcfcc92 | CacheFlags.cde8e0d7b58b2a325bc8f7b3c08ef58cb | CacheFlags.c01aa182a2229ad83ba5a7e9a5dbcdf5a | CacheFlags.c50d91cee4d16efc9bed4d0fc71df3ca6 | CacheFlags.c701df7590969e9b6af38fd8d626ea66c | CacheFlags.ca39402b676c8a2ad85db9c0317dab603 | CacheFlags.c0786ab383dc9e12f4baf20591f8e4135 | CacheFlags.c95a5378868efb5888b336a3403496cfc | CacheFlags.cd37512ca5c655520cf4a0e3b98688296 | CacheFlags.c7ad91afc98cb0d022a375c876c233a31 | CacheFlags.c189b81e4956cd210a775662da1480f4d | CacheFlags.c84536087aacb153b730609bb5fc529a0 | CacheFlags.ce633b0b9faff7b36312a5a094d9d8da5 | CacheFlags.c5744f1bf5c3d027052a5525524e9113b | CacheFlags.ca40834fa40e829f837347cdb6c7c4a8d | CacheFlags.cb16cf42a4e3e129e3716037d0429794a | CacheFlags.ca226e316c27a554fbe332eb6c36ccdde | CacheFlags.c4a3c30f8ec34e87091a06d7169db983a | CacheFlags.c09394520f0157cf5c8a4624a3d0fc67a | CacheFlags.c9a9c7e1b8e01cbcd83e982693c595646 | CacheFlags.c90f74e97a113eff6985b5cddf435875d | CacheFlags.c0d134d4fb4bbeaeccdf42d42e1954b58 | CacheFlags.cc56c5d8f42db3648852fe8df67785c44 | CacheFlags.c895bb9fcf3be11d64471438eede6764b | CacheFlags.c514fbb4cf4f5e32702f2a543f16e4e96 | CacheFlags.c27af22ca04849f4bbb6318a1c7cd4b8b | CacheFlags.c8c8445858426803b0201a0c0571b37e4 | CacheFlags.c79cb252651ec7c63402c936d7da93bb3;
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
                c421794c050b5d49449a76498150dafcb();
                if (HasSignature) {
                    return Convert.ToBase64String(SignatureData);}

                return string.Empty;
            }

            set
            {
                if (!IsInitialized) {
                    throw new InvalidOperationException(Resources.c9172a3c82181eb071d606cdbf4b22a9f(
                    8910));}

                if (null == value || !(0 < value.Length)) {
                    return;}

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
                c421794c050b5d49449a76498150dafcb();
                return 0u != (StateFlags & CacheFlags.cd71f8f903928386a422a529486e2e270);}
        }
        #endregion

        public virtual bool VerifySignature()
        {
            try {
                byte[] computed = ComputeSignatureBytes();
                if (SignatureData.Length != computed.Length) {
                    return false;}

                int i;
                for (i = 0; i < SignatureData.Length; i++) {
                    if (computed[i] != SignatureData[i]) {
                        return false;}
                }
                return true;}
            catch (Exception ee) {
                Errors[
                LicenseState.cd21996841e48b91565a19e3714839e79] = ee;return false;}
        }

        #region UseEncryption

        public bool UseEncryption
        {
            get
            {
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
            string text = string.Empty;
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            if (encryptionEnabled) {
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
            if (ArrayUtil.c352aa377b2bb1402ecb10043063d52f1(bytes)) {
                return text;}

            text = Convert.ToBase64String(bytes);
            return text;
        }
        #endregion

        internal virtual bool AllowsStartup()
        {
            return true;
        }

        internal virtual bool AllowsThreading()
        {
            return true;
        }

        internal LicenseState Validate()
        {
            try {
                Errors.Clear();
                LastStatus = LicenseState.c7df883fe112f9c3ecdf853dcdc43e1de;
                if (!c421794c050b5d49449a76498150dafcb()) {
                    LastStatus |= LicenseState.c22ebcb130dfa0257c7915e2a1ad42aac;
                    return LastStatus;}

                if (0u != (StateFlags & CacheFlags.c701df7590969e9b6af38fd8d626ea66c)) {
                    if (AllowsThreading() && CanRunInBackground) {
                        if (!c5ba7c41d7baedfd3bcea309fc580f780()) {
                            checkDone = new ManualResetEvent(false);
                            checkThread = new Thread(c7f78e3075b023aa8759dab693ccd1386);
                            checkThread.Start();
                        } else {
                            ActivateLicense();}
                    } else {
                        ActivateLicense();}
                }
                if (cda6e75d0b5b898dbcbf1c3db211d6b97()) {
                    LastStatus |= LicenseState.c4571d9871050e776d71b95ce57b41eb5;}

                if (0u != (StateFlags & CacheFlags.c5744f1bf5c3d027052a5525524e9113b)) {
                    RefreshOptions();}

                if (0u != (StateFlags & CacheFlags.cd71f8f903928386a422a529486e2e270)) {
                    if (!VerifySignature()) {
                        LastStatus |= LicenseState.cd21996841e48b91565a19e3714839e79;}
                }
                if (0u != (StateFlags & CacheFlags.c01aa182a2229ad83ba5a7e9a5dbcdf5a)) {
                    if (DateTime.Now > ExpirationDateValue) {
                        LastStatus |= LicenseState.c66fd1dbabb676e48a202335050da4e81;}
                }
                if (0u != (StateFlags & CacheFlags.caa9fbee4260bcead74af4b78ae09a44e)) {
                    if (Counters.c5b9c99f77f42b87b97935fd78167b72e) {
                        LastStatus |= LicenseState.cd6ca3d2033101c9c28d3e64fd1069920;
                    } else {
                        Counters.cf11c9d6fc34febb6aba1777f26b79286();
                        if (0u != (StateFlags & CacheFlags.ca39402b676c8a2ad85db9c0317dab603)) {
                            if (Counters.c7df40a26f402da4e93dfa9596ece1a16 > CeilingValue) {
                                LastStatus |= LicenseState.cfdcbfe576b80429ec2e55142fcc1b921;}
                        }
                        if (0u != (StateFlags & CacheFlags.c0786ab383dc9e12f4baf20591f8e4135)) {
                            if (Counters.c939c4b1f662f4b36941280051479fdf4 > SecondLimit) {
                                LastStatus |= LicenseState.c8e01d91664f3150e453eea54a48c8d4b;}
                        }
                        if (0u != (StateFlags & CacheFlags.c95a5378868efb5888b336a3403496cfc)) {
                            if (Counters.c8f950588ad50e74cf3f41216ab159e4a > QuotaValue) {
                                LastStatus |= LicenseState.cc14620211ba2fe12c042e6fde8b7776a;}
                        }
                    }
                }
                if (0u != (StateFlags & CacheFlags.c90f74e97a113eff6985b5cddf435875d)) {
                    DateTime earliest;
                    earliest = IssuedAt.AddHours(-4.0);
                    if (earliest.ToFileTime() > DateTime.Now.ToFileTime()) {
                        LastStatus |= LicenseState.c3c098dec648e1e0cae8e3610744adffe;}
                }
                if (0u != (StateFlags & CacheFlags.c0d134d4fb4bbeaeccdf42d42e1954b58) && !c0d134d4fb4bbeaeccdf42d42e1954b58()) {
                    LastStatus |= LicenseState.c9c20512fd808107e5174fc43dd60ef25;}

                if (0u != (ChecksEnabled & CheckFlags.ca9cff368c24698804b0db202c9614858)) {
                    if (CheckDebugger()) {
                        LastStatus |= LicenseState.c96a9bedf79d1ff9e905acaee58d3b611;}
                }
                Integrity.cf11c9d6fc34febb6aba1777f26b79286();}
            catch (Exception ee) {
                Errors[
                LicenseState.ce3b1004f9c9f4f6d0f4c3f473c0e191a] = ee;LastStatus = LicenseState.ce3b1004f9c9f4f6d0f4c3f473c0e191a;}

            return LastStatus;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckDebugger()
        {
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
            try {
                return IsRuntimeIntact();}
            catch {
            }return false;
        }

        private bool IsRuntimeIntact()
        {
            return true;
        }
    }
}
