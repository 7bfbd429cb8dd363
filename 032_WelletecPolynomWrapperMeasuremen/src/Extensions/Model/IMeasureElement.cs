/*
 * Common contract that both measure entities and units extend. It combines naming, code, id,
 * description and rights capabilities, narrows Data to measure element data, and adds
 * GetPlainDescription, which the XML export uses.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model
{
  public interface IMeasureElement : IObjectWithCalculatableRight, ICodeableApiObject, IHavingSiblings, IAbleToHaveChangeableName, IAbleToHaveDescription, IAbleToHaveId
  {
    new IMeasureElementData Data { get; }
    String GetPlainDescription();
  }
}
