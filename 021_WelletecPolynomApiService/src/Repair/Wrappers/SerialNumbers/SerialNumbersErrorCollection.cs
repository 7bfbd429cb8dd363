/*
 * Holds damaged serial number sets and repairs them pack by pack. For each set, Repair asks its
 * owner to reassign all serial numbers, and deletes the set instead when that throws. Both
 * outcomes are reported through FixedError and counted. Each pack from SplitSequence runs in its
 * own transaction; a pack that fails is rolled back and kept, and afterwards the set holds only
 * those kept items.
 */
namespace Welletec.Polynom.Api.Service.Repair.Wrappers.SerialNumbers;

using Welletec.Polynom.Engine.Extensions;

using Welletec.Polynom.Api.Service.Repair.Common;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using System;
using System.Collections.Generic;
using System.Linq;

public class SerialNumbersErrorCollection : IErrorCollection
{
    private readonly IObjectSpace _objectSpace;
    private readonly IPropertiesModelRegistry _registry;
    private readonly HashSet<ISerialNumbers> _errors = new();
    private int _current;
    private bool _done;

    public SerialNumbersErrorCollection(IObjectSpace objectSpace, IPropertiesModelRegistry registry)
    {
        _objectSpace = objectSpace;
        _registry = registry;
    }

    /// <summary>
    /// Unlike the other collections, Add returns nothing, and the set silently drops a duplicate.
    /// </summary>
    public void Add(ISerialNumbers serialNumberError) => _errors.Add(serialNumberError);

    public int Count => _errors.Count;

    /// <summary>
    /// Count stays the full set during Repair, so 50 processed out of 100 reads as 50. An empty
    /// collection reads 0 until Repair finishes.
    /// </summary>
    public int Percent => _done ? 100 : Count > 0 ? (int)(100.0 * _current / Count) : 0;

    public void Clear() => _errors.Clear();

    public void Repair()
    {
        _current = 0;
        var failed = new List<ISerialNumbers>();

        foreach (var pack in _errors.SplitSequence(100).ToList())
        {
            var wd = WrappersDataEx.EnsureWrappersData(_objectSpace, _registry);
            var transaction = wd.TransactionManager.StartTransaction();
            try
            {
                foreach (var numbers in pack)
                {
                    try
                    {
                        // Asks the owner to reassign serial numbers for every flag in
                        // SerialNumberFlags.All.
                        numbers.SerialNumberOwner.SetSerialNumbers(SerialNumberFlags.All, true);
                    }
                    catch (Exception)
                    {
                        // When renumbering throws, the set itself is removed, so each item that
                        // reaches the report line below has been either renumbered or deleted.
                        numbers.Data.PrivateDelete();
                    }

                    // This message names the owner's Identifier, while GetReport lists the set's
                    // own Identifier.
                    FixedError?.Invoke($"SerialNumberOwner Id = {numbers.SerialNumberOwner.Identifier}");
                    _current++;
                }

                transaction.Commit();
            }
            catch (Exception exception)
            {
                // A failure outside the per-item handler rolls back the whole batch of up to 100
                // items, though they were already reported as fixed; the batch is kept for a later
                // Repair call.
                transaction.Rollback();
                Tools.Log.Logger.Current.Error(exception);
                failed.AddRange(pack);
                ExceptionThrown?.Invoke(exception);
            }
        }

        _done = true;
        // Clear followed by UnionWith leaves only items from rolled-back packs, so a second Repair
        // retries just those.
        Clear();
        _errors.UnionWith(failed);
    }

    public event Action<string>? FixedError;
    public event Action<Exception>? ExceptionThrown;

    public string GetReport()
    {
        var stringBuilder = new System.Text.StringBuilder();
        var errorCount = Count;
        if (errorCount > 0)
        {
            stringBuilder.AppendLine($"Errors: {errorCount}");
        }

        foreach (var sn in _errors)
        {
            stringBuilder.AppendLine($"SerialNumber Id={sn.Identifier}");
        }

        return stringBuilder.ToString();
    }
}
