/*
 * Wraps a COM converter object, created from a ProgID on first use and connected to the session's
 * component library. The two path methods read the presentation type, URL and method-body
 * properties from a property owner, and return null as soon as a required one is missing or empty.
 * Otherwise they serialize the owner to XML with OwnerToXml and pass it, with a numeric format
 * code, to the converter's Convert. GetPreviewFile fetches a file by path through the same object.
 * Any COMException disconnects and drops the COM object and is rethrown, so the next call creates
 * and connects a fresh instance.
 */
using System;
using System.IO;
using System.Linq;
using Welletec.Polynom.Api.Interfaces;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Clients.Convert
{
    internal class Converter : IDisposable
    {
        #region Поля

        /// <summary>
        /// Supplies the session's component library for Connect and the session's object collection
        /// for XML serialization.
        /// </summary>
        private readonly IProxyClient _proxyClient;
        /// <summary>
        /// Late-bound COM instance; null until Conv is first read, and null again after InnerClose.
        /// </summary>
        private dynamic _conv;
        /// <summary>
        /// Checked only by Dispose, so disposing twice closes the converter only once.
        /// </summary>
        private bool _disposed;

        #endregion

        #region Конструктор

        public Converter(IProxyClient proxyClient)
        {
            _proxyClient = proxyClient;
        }

        #endregion

        #region Вспомогательные

        /// <summary>
        /// Lazily creates and connects the COM object, so every method that goes through Conv works
        /// on a connected instance.
        /// </summary>
        private dynamic Conv => _conv ?? (_conv = CreateConvComObject());

        #endregion

        #region

        /// <summary>
        /// The flag is set before Close runs, so a repeated Dispose returns at once even if closing
        /// failed.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            Close();
        }

        private object CreateConvComObject()
        {
            var progid = "conv.PLConverterPolynom";
            // GetTypeFromProgID returns null when the ProgID is not registered, and
            // Activator.CreateInstance then throws ArgumentNullException.
            var type = Type.GetTypeFromProgID(progid);
            dynamic result = Activator.CreateInstance(type);
            
            // Connect must run before any Convert or GetFile call, which is why it happens here
            // inside creation.
            result.Connect(_proxyClient.Session.Storage.ComponentLibrary);
            return result;
        }

        /// <summary>
        /// Maps the presentation type to a converter code: "3D" gives 5, any other value gives
        /// 1003, and a null owner or missing property gives -1.
        /// </summary>
        private static int GetPreviewFormat(IPropertyOwner propertyOwner)
        {
            var form = (IEnumPropertyValue)propertyOwner?.GetProperty("c:@PartLib::c:@Method::pd:@TypePresentationProp")?.Value;
            if (form == null)
            {
                return -1;
            }
        
            return form.Value == "3D" ? 5 : 1003;
        }

        public string GetPreviewPath(IPropertyOwner propertyOwner, string hostName, IDictionary<IContractPropertySource, IPropertyValueData> customDictionary)
        {
            return InnerGetPreviewPath(propertyOwner, hostName, customDictionary);
        }

        private string InnerGetPreviewPath(IPropertyOwner propertyOwner, string hostName, IDictionary<IContractPropertySource, IPropertyValueData> customDictionary)
        {
            // A negative code means there is no presentation type, so the other properties are not
            // read.
            var format = GetPreviewFormat(propertyOwner);
            if (format < 0)
            {
                return null;
            }

            // A null Value stays null through both interface casts, but a value of another type
            // throws InvalidCastException.
            var url = ((IStringPropertyValueData)(IStringPropertyValue)propertyOwner.GetProperty("c:@PartLib::c:@Method::pd:@URL")?.Value)?.Value;
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            
            var filePropertyValue = ((IStringPropertyValueData)(IStringPropertyValue)propertyOwner.GetProperty("c:@PartLib::c:@Method::pd:@MethodBody")?.Value)?.Value;
            if (string.IsNullOrEmpty(filePropertyValue))
            {
                return null;
            }

            // All of the owner's properties are passed for serialization, along with the host name
            // and the caller's custom values.
            var xml = OwnerToXml.ToXml(propertyOwner, _proxyClient.Session.Objects, hostName, customDictionary, propertyOwner.Properties.OfType<IProperty>());

            try
            {
                // A result that is not a string, or is an empty string, becomes null.
                dynamic result = Conv.Convert(xml, format, 0);
                return string.IsNullOrEmpty(result as string) ? null : result;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Drops the faulted COM object before rethrowing, so the next Conv access builds a
                // new connected one.
                InnerClose();
                throw;
            }
        }

        public string GetSpecificFormatPath(IPropertyOwner propertyOwner, string hostName, IDictionary<IContractPropertySource, IPropertyValueData> customDictionary, ViewpointFileFormat viewpointFileFormat)
        {
            return InnerGetSpecificFormatPath(propertyOwner, hostName, customDictionary, viewpointFileFormat);
        }

        private string InnerGetSpecificFormatPath(IPropertyOwner propertyOwner, string hostName, IDictionary<IContractPropertySource, IPropertyValueData> customDictionary, ViewpointFileFormat viewpointFileFormat)
        {
            // The method body is read before the format because the Kompas3D case needs its file
            // extension.
            var url = ((IStringPropertyValueData)(IStringPropertyValue)propertyOwner.GetProperty("c:@PartLib::c:@Method::pd:@URL")?.Value)?.Value;
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            var filePropertyValue = ((IStringPropertyValueData)(IStringPropertyValue)propertyOwner.GetProperty("c:@PartLib::c:@Method::pd:@MethodBody")?.Value)?.Value;
            if (string.IsNullOrEmpty(filePropertyValue))
            {
                return null;
            }
            
            var format = GetPreviewFormat(propertyOwner, viewpointFileFormat, filePropertyValue);
            // int.MinValue means no code exists for the requested format or file extension.
            if (format == int.MinValue)
            {
                return null;
            }

            var xml = OwnerToXml.ToXml(propertyOwner, _proxyClient.Session.Objects, hostName, customDictionary, propertyOwner.Properties.OfType<IProperty>());

            try
            {
                dynamic result = Conv.Convert(xml, format, 0);
                return string.IsNullOrEmpty(result as string) ? null : result;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                InnerClose();
                throw;
            }
        }

        /// <summary>
        /// Overload that picks the code from the requested output format rather than from the
        /// presentation type. The presentation type is still required: without it the method
        /// returns -1 before the switch. An enum value not listed here throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static int GetPreviewFormat(IPropertyOwner propertyOwner, ViewpointFileFormat viewpointFileFormat, string filePropertyValue)
        {
            var form =
                (IEnumPropertyValue)propertyOwner?.GetProperty("c:@PartLib::c:@Method::pd:@TypePresentationProp")?.Value;
            if (form == null)
            {
                return -1;
            }
            
            int result = int.MinValue;
            switch (viewpointFileFormat)
            {
                case ViewpointFileFormat.StepAp203:
                    result = 3;
                    break;
                case ViewpointFileFormat.Vrml:
                    result = 5;
                    break;
                case ViewpointFileFormat.Acis:
                    result = 1;
                    break;
                case ViewpointFileFormat.Parasolid:
                    result = 2;
                    break;
                case ViewpointFileFormat.Iges:
                    result = 4;
                    break;
                case ViewpointFileFormat.Stl:
                    result = 6;
                    break;
                case ViewpointFileFormat.Jt:
                    result = 8;
                    break;
                case ViewpointFileFormat.C3D:
                    result = 7;
                    break;
                case ViewpointFileFormat.Kompas3D:
                    // The extension is lowercased, so "Part.M3D" gives ".m3d" and code 2002. Any
                    // extension other than .m3d or .a3d leaves int.MinValue.
                    switch (Path.GetExtension(filePropertyValue)?.ToLowerInvariant())
                    {
                        case ".m3d":
                            result = 2002;
                            break;
                        case ".a3d":
                            result = 2003;
                            break;
                    }
                    break;
                case ViewpointFileFormat.StepAp242:
                    result = 242;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(viewpointFileFormat), viewpointFileFormat, null);
            }
            return result;
        }

        public string GetPreviewFile(string path)
        {
            return InnerGetPreviewFile(path);
        }

        private string InnerGetPreviewFile(string path)
        {
            try
            {
                // Returns the converter's result for the path. A COM failure resets the object the
                // same way as in the path methods.
                return Conv.GetFile(path);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                InnerClose();
                throw;
            }
        }

        private void Close()
        {
            InnerClose();
        }

        /// <summary>
        /// A null _conv skips Disconnect. Disconnect errors are logged and not thrown, so the field
        /// is always cleared.
        /// </summary>
        private void InnerClose()
        {
            try
            {
                _conv?.Disconnect();
            }
            catch (Exception e)
            {
                GlobalClientData.LogError(e);
            }

            _conv = null;
        }

        #endregion
    }
}
