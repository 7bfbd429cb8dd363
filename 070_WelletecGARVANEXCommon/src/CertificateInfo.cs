/*
 * Holds a certificate's subject, issuer, common and friendly names and validity window, with the
 * string fields defaulting to empty rather than null.
 */
using System;

namespace Welletec.GARVANEX.Common
{
public class CertificateInfo
{
 public string Subject { get; set; } = string.Empty;
 public string Issuer { get; set; } = string.Empty;
 public string CommonName { get; set; } = string.Empty;
 public string FriendlyName { get; set; } = string.Empty;
 public DateTime NotBefore { get; set; }
 public DateTime NotAfter { get; set; }
}
}
