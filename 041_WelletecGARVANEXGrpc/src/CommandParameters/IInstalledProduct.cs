/*
 * Declares a contract of four read-write properties: a Guid product code, an integer installer,
 * and name and version strings.
 */
using System;
namespace Welletec.GARVANEX.Grpc.CommandParameters
{
    interface IInstalledProduct
    {
        Guid ProductCode { get; set; }
        int Installer               { get; set; }
        string ProductName          { get; set; }
        string ProductVersion       { get; set; }
    }
}
