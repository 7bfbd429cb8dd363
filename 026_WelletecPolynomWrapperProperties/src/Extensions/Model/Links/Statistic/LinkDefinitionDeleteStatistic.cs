/*
 * Builds a preview of what deleting a link definition would affect. The extension method creates
 * the statistic, whose DefineItems registers two slots keyed by LinkDefinitionDeleteStatisticItem.
 * It then fills only the slots that OptionsEx selects, using the links of the definition's ends.
 * When Options is None nothing is collected, and the caller receives the statistic with its slots
 * left empty.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.Statistic;

using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

public class LinkDefinitionDeleteStatistic(
 ILinkDefinition linkDefinition,
 StatisticOptions options,
 LinkDefinitionDeleteStatisticOptions optionsEx,
 IObjectIdGenerator objectIdGenerator,
 ICommonModelRegistry commonModelRegistry)
 : CustomStatistic(linkDefinition, options, objectIdGenerator, commonModelRegistry)
{
 public LinkDefinitionDeleteStatisticOptions OptionsEx { get; private set; } = optionsEx;

 /// <summary>
 /// Lets callers pick a slot by enum value; the cast to int gives the same key DefineItems used to
 /// register it.
 /// </summary>
 public IStatisticItem this[LinkDefinitionDeleteStatisticItem item] => this[(int)item];

 /// <summary>
 /// Both slots are keyed by the enum value cast to int, which is the key the enum indexer looks up.
 /// </summary>
 public override void DefineItems()
 {
  AddItem((int)LinkDefinitionDeleteStatisticItem.LinkInstancesWillBeDeleted, StringResources.LinkInstancesWillBeDeleted);
  AddItem((int)LinkDefinitionDeleteStatisticItem.ElementsWillLoseLink, StringResources.ElementsWillLoseLink);
 }
}

public static class LinkDefinitionDeleteStatisticExtensions
{
 public static LinkDefinitionDeleteStatistic GetStatistic(
  this ILinkDefinition linkDefinition,
  StatisticOptions options,
  LinkDefinitionDeleteStatisticOptions optionsEx,
  IObjectIdGenerator objectIdGenerator,
  ICommonModelRegistry commonModelRegistry)
 {
  var statistic = new LinkDefinitionDeleteStatistic(linkDefinition, options, optionsEx, objectIdGenerator, commonModelRegistry);
  // With Options equal to None, no slot is filled.
  if (statistic.Options != StatisticOptions.None)
  {
   // The first end is read as source and the second as target; ElementAt throws if the definition
   // has fewer than two ends.
   var source = linkDefinition.LinkDefinitionEnds.ElementAt(0);
   var target = linkDefinition.LinkDefinitionEnds.ElementAt(1);

   if (statistic.OptionsEx.HasFlag(LinkDefinitionDeleteStatisticOptions.ElementsWillLoseLink))
   {
    var sourceClassificationItems = GetClassificationItems(source);
    var targetClassificationItem = GetClassificationItems(target);
    // A set, so an element reached through both ends is counted once.
    var linkedElements = new HashSet<IElement>();
    foreach (var item in sourceClassificationItems)
    {
     linkedElements.Add(item.LinkedElement);
    }

    foreach (var item in targetClassificationItem)
    {
     linkedElements.Add(item.LinkedElement);
    }

    statistic[LinkDefinitionDeleteStatisticItem.ElementsWillLoseLink].AddRange(linkedElements);
   }

   if (statistic.OptionsEx.HasFlag(LinkDefinitionDeleteStatisticOptions.LinkInstancesWillBeDeleted))
   {
    // Instances are gathered through the source end's links only.
    var linkInstancesWillBeDeleted = source.Links.SelectMany(link => link.LinkedInstances);
    statistic[LinkDefinitionDeleteStatisticItem.LinkInstancesWillBeDeleted].AddRange(linkInstancesWillBeDeleted);
   }
  }

  return statistic;
 }

 /// <summary>
 /// Maps each link of the end to its source linked item, whose LinkedElement the caller then
 /// collects.
 /// </summary>
 private static IEnumerable<ILinkable> GetClassificationItems(ILinkDefinitionEnd source)
  => source.Links.Select(link => link.SourceLinkedItem);
}
