using System.Runtime.InteropServices;

namespace grdlic
{
    /// <summary>
    /// The vendor's access codes for its licences, passed to login and licence queries.
    /// </summary>
    public class VendorCodes
    {
        public UInt32 m_publicCode;
        public UInt32 m_privateReadCode;
        public UInt32 m_privateWriteCode;

        public VendorCodes(UInt32 publicCode, UInt32 privateReadCode, UInt32 privateWriteCode)
        {
            m_publicCode = publicCode;
            m_privateReadCode = privateReadCode;
            m_privateWriteCode = privateWriteCode;
        }
    }

    /// <summary>
    /// Native layout of the vendor codes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GrdVendorCodes
    {
        public UInt32 publicCode;
        public UInt32 privateReadCode;
        public UInt32 privateWriteCode;

        public GrdVendorCodes(UInt32 publicCode, UInt32 privateReadCode, UInt32 privateWriteCode)
        {
            this.publicCode = publicCode;
            this.privateReadCode = privateReadCode;
            this.privateWriteCode = privateWriteCode;
        }
    }

    /// <summary>
    /// A product and one of its features.
    /// </summary>
    public class GrdProductFeaturePair
    {
        public UInt32 productNumber;
        public UInt32 featureNumber;

        public GrdProductFeaturePair(UInt32 productNumber, UInt32 featureNumber)
        {
            this.productNumber = productNumber;
            this.featureNumber = featureNumber;
        }
    }

    /// <summary>
    /// Native layout of <see cref="GrdProductFeaturePair"/>.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GrdProductFeaturePairInternal
    {
        public UInt32 productNumber;
        public UInt32 featureNumber;

        public GrdProductFeaturePairInternal(UInt32 productNumber, UInt32 featureNumber)
        {
            this.productNumber = productNumber;
            this.featureNumber = featureNumber;
        }
    }

    /// <summary>
    /// AES chaining state kept between encrypt/decrypt calls: the 16-byte IV and 8 bytes of state.
    /// </summary>
    public class GrdAesContext
    {
        public Byte[] iv = new Byte[16];
        public Byte[] inf = new Byte[8];
    }

    /// <summary>
    /// Customer data sent with a licence activation.
    /// </summary>
    public class CustomerInfo
    {
        public String m_firstName = string.Empty;
        public String m_lastName = string.Empty;
        public String m_email = string.Empty;
        public String m_companyName = string.Empty;
        public String m_phone = string.Empty;
    }

    /// <summary>
    /// Dongle part of the licence report.
    /// </summary>
    public class DongleInfo
    {
        public long Id { get; set; }
        public long Model { get; set; }
        public long Flags { get; set; }
        public long FirmwareVersion { get; set; }
        public long FirmwareState { get; set; }
        public long DriverType { get; set; }
    }
}
