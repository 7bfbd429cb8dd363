/*
 * Collects measure entities into Entities in the order they are added, keeping the first entity
 * seen for each Identifier and throwing ArgumentNullException for null.
 */
namespace Welletec.Polynom.Web.Api.Data.PropertyContainer;

using Base;
using Measurement;

using System;
using System.Collections.Generic;

public class AbleMeasureEntities
{
  private HashSet<ObjectIdentifier> _entitiesExists = new HashSet<ObjectIdentifier>();

  public List<MeasureEntity> Entities { get; } = new();

  public void Add(MeasureEntity entity)
  {
    if (entity is null)
      throw new ArgumentNullException(nameof(entity));

    // HashSet.Add returns false for an Identifier already seen, so a duplicate is dropped
    // silently.
    if (_entitiesExists.Add(entity.Identifier))
      Entities.Add(entity);
  }
}
