/*
 * Declares one row of an element factory table: a property and value owner with a settable Guid
 * that refers to its table and to viewpoint factory tables.
 */
using System;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IElementFactoryTableRowData : IPropertyOwnerData, IAbleToHaveIdData, IAbleToHaveAbsoluteCodeData, ILinkableData, ILocationableObjectData, Welletec.Polynom.Wrapper.Properties.ICustomPropertyValueOwnerData, Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData {
    Guid Guid { get; set; }
    IElementFactoryTableData ElementFactoryTable { get; set; }
    /// <summary>
    /// Besides its element factory table, a row can refer to a 2D and a 3D viewpoint factory table,
    /// and each reference is set separately.
    /// </summary>
    IViewpoint2dFactoryTableData Viewpoint2dFactoryTable { get; set; }
    IViewpoint3dFactoryTableData Viewpoint3dFactoryTable { get; set; }
  }
}
