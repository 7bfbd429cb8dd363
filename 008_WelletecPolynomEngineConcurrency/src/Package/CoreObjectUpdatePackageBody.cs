/*
 * Turns a flat list of change records into per-object indexes of what a package changes: sets of
 * created and deleted object identifiers, changed attribute indexes per object, new single
 * references, added and removed many-side references, and reorder requests. The constructor
 * creates every collection empty, so callers can read them without null checks. SetChangerDatas
 * clears them all and rebuilds them from the given list, keeping the list itself in ChangerDatas.
 * Each record is routed by its runtime type, and nested dictionaries are created on the first use
 * of a target and index.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
    public class CoreObjectUpdatePackageBody : IUpdatePackageBody
    {
        #region Public properties

        /// <summary>
        /// Идентификаторы созданных объектов (пакет формирует кто-то другой)
        /// </summary>
        public HashSet<CoreObjectIdentifier> CreatedObjects { get; set; }

        /// <summary>
        /// Идентификаторы удаленных объектов (пакет формирует кто-то другой)
        /// </summary>
        public HashSet<CoreObjectIdentifier> DeletedObjects { get; set; }

        /// <summary>
        /// Идентификаторы измененных объектов (пакет формирует кто-то другой)
        /// </summary>
        public Dictionary<CoreObjectIdentifier, HashSet<int>> ModifiedObjects { get; set; }


        /// <summary>
        /// Ссылки объектов с ролью "OneEnd"  <br/>
        /// <b>Владелец роли OneEnd -> Роль OneEnd ->Новая ссылка</b>
        /// </summary>
        public Dictionary<CoreObjectIdentifier, Dictionary<int, CoreObjectIdentifier>> OneEndReferences { get; set; }

        /// <summary>
        /// Добавленные ссылки объектов с ролью "many"  <br/>
        /// <b>Владелец роли many -> Роль many -> Корень связи -> Добавленная ссылка</b>
        /// </summary>
        public Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>> AddedManyEndReferences { get; set; }

        /// <summary>
        /// Удаленные ссылки объектов с ролью "many"     <br/>
        /// <b>Владелец роли many -> Роль many -> Корень связи -> Удаленная ссылка</b>
        /// </summary>
        public Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>> RemovedManyEndReferences { get; set; }

        /// <summary>
        /// Измененная позиция ссылки объекта с ролью "many"
        /// </summary>
        public Dictionary<CoreObjectIdentifier, Dictionary<int, List<Tuple<CoreObjectIdentifier, int>>>> OrderManyEndReferences { get; set; }

        /// <summary>
        /// Starts as an empty list, so reading it before SetChangerDatas yields no records;
        /// SetChangerDatas stores the caller's list reference as is.
        /// </summary>
        public IReadOnlyList<BaseChangerData> ChangerDatas { get; private set; } = new List<BaseChangerData>();

        #endregion Public properties

        #region Constructors

        public CoreObjectUpdatePackageBody()
        {
            Version = "1.0.0.0";

            CreatedObjects = new HashSet<CoreObjectIdentifier>();
            DeletedObjects = new HashSet<CoreObjectIdentifier>();
            ModifiedObjects = new Dictionary<CoreObjectIdentifier, HashSet<int>>();

            OneEndReferences = new Dictionary<CoreObjectIdentifier, Dictionary<int, CoreObjectIdentifier>>();
            AddedManyEndReferences = new Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>>();
            RemovedManyEndReferences = new Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>>();
            OrderManyEndReferences = new Dictionary<CoreObjectIdentifier, Dictionary<int, List<Tuple<CoreObjectIdentifier, int>>>>();
        }

        #endregion Constructors

        public string Version { get; set; }

        /// <summary>
        /// Rebuilds every index from scratch, so calling it twice keeps only the second list's
        /// changes. A null list makes the foreach throw after ChangerDatas has been set and the
        /// collections cleared.
        /// </summary>
        public void SetChangerDatas(IReadOnlyList<BaseChangerData> changerDatas)
        {
            ChangerDatas = changerDatas;

            // Clearing first matters because the loop below merges into any existing entries;
            // without it, records from an earlier call would stay mixed in.
            CreatedObjects.Clear();
            DeletedObjects.Clear();
            ModifiedObjects.Clear();
            OneEndReferences.Clear();
            AddedManyEndReferences.Clear();
            RemovedManyEndReferences.Clear();
            OrderManyEndReferences.Clear();

            // Records are handled in list order. Order matters where later records overwrite
            // earlier ones (one-end values, many-end items) or are appended (moves). A record of a
            // type no case matches is ignored.
            foreach (var changer in changerDatas)
            {
                switch (changer)
                {
                    // Duplicate targets collapse in the set, and a target with both a create and a
                    // delete record appears in both sets without being reconciled.
                    case CreateObjectChangerData co:
                        CreatedObjects.Add(co.Target);
                        break;

                    case DeleteObjectChangerData dro:
                        DeletedObjects.Add(dro.Target);
                        break;

                    // Only the attribute index is kept, not its value. For example, indexes 3, 5
                    // and 3 on object A give A -> {3, 5}.
                    case AttributeChangerData tmo:
                        if (!ModifiedObjects.TryGetValue(tmo.Target, out var attributeRaws))
                        {
                            attributeRaws = new HashSet<int>();
                            ModifiedObjects.Add(tmo.Target, attributeRaws);
                        }
                        attributeRaws.Add(tmo.Index);
                        break;

                    // A later record for the same object and role overwrites an earlier one, so
                    // only the last value survives: A role 2 -> B, then A role 2 -> C, leaves A ->
                    // {2: C}.
                    case OneEndChangerData se:
                        if (!OneEndReferences.TryGetValue(se.Target, out var endRightRaws))
                        {
                            endRightRaws = new Dictionary<int, CoreObjectIdentifier>();
                            OneEndReferences.Add(se.Target, endRightRaws);
                        }
                        endRightRaws[se.Index] = se.Value;
                        break;

                    case ItemManyEndChangerData me:
                        {
                            // Action is cast to ManyEndAction. Any value other than Add or Remove
                            // reaches the default branch and throws, leaving the indexes filled
                            // only with the records before it.
                            var action = (ManyEndAction)me.Action;
                            switch (action)
                            {
                                case ManyEndAction.Add:
                                    if (!AddedManyEndReferences.TryGetValue(me.Target, out var endRightL1Raws))
                                    {
                                        endRightL1Raws = new Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>();
                                        AddedManyEndReferences.Add(me.Target, endRightL1Raws);
                                    }

                                    if (!endRightL1Raws.TryGetValue(me.Index, out var endRightL2Raws))
                                    {
                                        endRightL2Raws = new Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>();
                                        endRightL1Raws.Add(me.Index, endRightL2Raws);
                                    }

                                    // For pair records the stored value is the association item;
                                    // for plain item records the item maps to itself. A repeated
                                    // add of the same item under the same owner and role
                                    // overwrites the earlier value.
                                    endRightL2Raws[me.Item] = me is PairManyEndChangerData ps ? ps.AssociationItem : me.Item;
                                    break;

                                // Adds and removes are kept in separate trees and are not netted
                                // against each other, so an item added and then removed appears in
                                // both.
                                case ManyEndAction.Remove:
                                    if (!RemovedManyEndReferences.TryGetValue(me.Target, out var endRightL1Raws1))
                                    {
                                        endRightL1Raws1 = new Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>();
                                        RemovedManyEndReferences.Add(me.Target, endRightL1Raws1);
                                    }

                                    if (!endRightL1Raws1.TryGetValue(me.Index, out var endRightL2Raws1))
                                    {
                                        endRightL2Raws1 = new Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>();
                                        endRightL1Raws1.Add(me.Index, endRightL2Raws1);
                                    }

                                    endRightL2Raws1[me.Item] = me is PairManyEndChangerData ps1 ? ps1.AssociationItem : me.Item;
                                    break;

                                default:
                                    throw new ArgumentOutOfRangeException("Action");
                            }

                            break;
                        }
                    // Moves are appended rather than replaced, so every move is kept in record
                    // order: moving X to 1 and then to 4 gives [(X,1),(X,4)].
                    case MoveManyEndChangerData mr:
                        if (!OrderManyEndReferences.TryGetValue(mr.Target, out var rightL1Raws))
                        {
                            rightL1Raws = new Dictionary<int, List<Tuple<CoreObjectIdentifier, int>>>();
                            OrderManyEndReferences.Add(mr.Target, rightL1Raws);
                        }

                        if (!rightL1Raws.TryGetValue(mr.Index, out var rightL2Raws))
                        {
                            rightL2Raws = new List<Tuple<CoreObjectIdentifier, int>>();
                            rightL1Raws.Add(mr.Index, rightL2Raws);
                        }

                        rightL2Raws.Add(new Tuple<CoreObjectIdentifier, int>(mr.Item, mr.NewIndex));
                        break;

                }
            }
        }
    }
}
