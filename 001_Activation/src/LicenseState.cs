using System;

namespace Activation {

    /// <summary>
    /// What Validate found: the first value is a record with nothing wrong, every other value is
    /// one fault of its own, so several can be reported together.
    /// </summary>
    [Flags]
    internal enum LicenseState {
        c7df883fe112f9c3ecdf853dcdc43e1de = 0,
        c22ebcb130dfa0257c7915e2a1ad42aac = 1 << 0,
        c4571d9871050e776d71b95ce57b41eb5 = 1 << 1,
        cd21996841e48b91565a19e3714839e79 = 1 << 2,
        c66fd1dbabb676e48a202335050da4e81 = 1 << 3,
        cd6ca3d2033101c9c28d3e64fd1069920 = 1 << 4,
        cfdcbfe576b80429ec2e55142fcc1b921 = 1 << 5,
        c8e01d91664f3150e453eea54a48c8d4b = 1 << 6,
        cc14620211ba2fe12c042e6fde8b7776a = 1 << 7,
        c3c098dec648e1e0cae8e3610744adffe = 1 << 8,
        c9c20512fd808107e5174fc43dd60ef25 = 1 << 9,
        c96a9bedf79d1ff9e905acaee58d3b611 = 1 << 10,
        ce3b1004f9c9f4f6d0f4c3f473c0e191a = 1 << 11
    }

    /// <summary>
    /// The optional checks that Validate runs.
    /// </summary>
    [Flags]
    internal enum CheckFlags : uint {
        ca9cff368c24698804b0db202c9614858 = 1u << 0
    }
}
