/*
 * Finds serial number sets that have lost their owner or repeat a number, and gathers them into a
 * SerialNumbersErrorCollection. Scan first checks that the runtime model defines the serial
 * numbers class, and returns an empty collection when it does not. Otherwise it wraps every
 * ISerialNumbersData through the package factory and walks the list once. Each positive number is
 * recorded under its scope in one shared set, so repeats are caught in a single pass. Events,
 * console output on failure and Percent follow the same pattern as the link instance scanner.
 */
using Welletec.Polynom.Api.Service.Repair.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Properties;

namespace Welletec.Polynom.Api.Service.Repair.Wrappers.SerialNumbers;

internal class SerialNumbersScanner : IScanner
{
    /// <summary>
    /// This qualified name is looked up in the runtime model to decide whether serial numbers exist
    /// at all.
    /// </summary>
    private const string SerialNumbersClassifierQualifiedName = "Properties.SerialNumbersData";

    private readonly IObjectSpace _objectSpace;
    private readonly IObjectIdGenerator _objectIdGenerator;
    /// <summary>
    /// Starts at 1 so that Percent is 0, not a division by zero, before Scan sets the total.
    /// </summary>
    private int _total = 1;
    private int _current;
    private bool _done;

    public SerialNumbersScanner(IObjectSpace objectSpace, IObjectIdGenerator objectIdGenerator)
    {
        _objectSpace = objectSpace;
        _objectIdGenerator = objectIdGenerator;
    }

    public event Action<string>? OperationStarted;
    public event Action<string>? ErrorFound;
    public event Action<string>? OperationFinished;
    public event Action<Exception>? ExceptionThrown;

    public ICoreObjectManager CoreObjectManager => _objectSpace.CoreObjectManager;
    public IRunTimeModelManager ModelManager => CoreObjectManager.ModelManager;

    /// <summary>
    /// Returns whatever TryGetClass puts in its out argument, and Scan treats a null result as the
    /// class being absent.
    /// </summary>
    private IRunTimeClass? GetClass(string qualifiedName)
    {
        ModelManager.TryGetClass(qualifiedName, out var result);
        return result;
    }

    private Type? GetType(string qualifiedName)
    {
        ModelManager.TryGetType(GetClass(qualifiedName), out var type);
        return type;
    }

    /// <summary>
    /// A set is damaged when its owner is gone or when it repeats a number another set holds
    /// within the same catalog, group, reference or vault.
    /// </summary>
    public IErrorCollection Scan()
    {
        OperationStarted?.Invoke($"{Name} scan begin");
        try
        {
            using var tm = TicketsModelRegistry.Create(_objectSpace, _objectIdGenerator);
            var registry = tm.PropertiesModelRegistry;
            var result = new SerialNumbersErrorCollection(_objectSpace, registry);
            // Without the class there is nothing to read, so the scan finishes at once with an
            // empty report.
            if (GetClass(SerialNumbersClassifierQualifiedName) == null)
            {
                _done = true;
                OperationFinished?.Invoke($"{Name} scan complete.\r{result.GetReport()}");
                return result;
            }

            var serialNumbers = CoreObjectManager.AllInstances<ISerialNumbersData>()
                .Select(x => registry.SerialNumbersPackageRegistry.ModelObjectsFactory.CreateSerialNumbers(x)).ToList();
            _total = serialNumbers.Count;
            _current = 0;
            // Each key pairs a scope object with a tag from 1 to 4 (catalog, group, reference or
            // vault) and the number, so equal numbers in different kinds of scope never collide.
            var used = new HashSet<(object, int, int)>();
            foreach (var numbers in serialNumbers)
            {
                var damaged = numbers.SerialNumberOwner == null;
                // The first set to claim a number keeps it, and only later sets are marked. For
                // example, if two sets in one catalog both have CatalogNumber 5, the first Add
                // succeeds, the second returns false, and that second set is flagged. Zero or
                // negative numbers are skipped as unset.
                if (numbers.Catalog != null && numbers.CatalogNumber > 0)
                    damaged |= !used.Add((numbers.Catalog, 1, numbers.CatalogNumber));
                if (numbers.Group != null && numbers.GroupNumber > 0)
                    damaged |= !used.Add((numbers.Group, 2, numbers.GroupNumber));
                if (numbers.Reference != null && numbers.ReferenceNumber > 0)
                    damaged |= !used.Add((numbers.Reference, 3, numbers.ReferenceNumber));
                // Vault numbers share one fixed key object, so they must be unique across all sets
                // rather than within a scope.
                if (numbers.VaultNumber > 0)
                    damaged |= !used.Add((string.Empty, 4, numbers.VaultNumber));
                if (damaged)
                {
                    result.Add(numbers);
                    ErrorFound?.Invoke(Name);
                }

                // This counts every set, damaged or not, so Percent reaches the list's full length
                // at the end of the walk.
                _current++;
            }

            _done = true;
            OperationFinished?.Invoke($"{Name} scan complete.\r{result.GetReport()}");
            return result;
        }
        catch (Exception e)
        {
            ExceptionThrown?.Invoke(e);
            Console.WriteLine(e);
            throw;
        }
    }

    public string Name => "SerialNumbers";

    public int Percent => _done ? 100 : (int)(100.0 * _current / _total);
}
