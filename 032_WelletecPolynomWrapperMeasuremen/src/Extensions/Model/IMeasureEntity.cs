/*
 * A measure entity groups its units and marks one of them as basic. It can create units under
 * itself, convert a value between two units, and delete itself.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model
{
  public interface IMeasureEntity : IMeasureElement
  {
    new IMeasureEntityData Data { get; }

    /// <summary>
    /// The XML export tags this unit as basicMeasureUnit, and import sets it again from that tag.
    /// </summary>
    IMeasureUnit BasicUnit { get; set; }

    IModelCollection<IMeasureUnit> Units { get; }

    void Delete();

    IMeasureUnit CreateMeasureUnit(Guid id, String name);

    IMeasureUnit CreateMeasureUnit(String name);

    double Convert(IMeasureUnit srcUnit, IMeasureUnit dstUnit, double value);

  }
}
