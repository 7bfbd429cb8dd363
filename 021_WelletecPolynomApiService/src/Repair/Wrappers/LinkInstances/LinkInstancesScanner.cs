/*
 * Finds link instances whose direction is inconsistent and gathers them into a
 * LinkInstancesErrorCollection for repair. Scan builds a tickets model registry and wraps every
 * ILinkInstanceData through the links package's factory. It flags an instance when its source
 * link's definition end is not a source, or when its destination link's end is a source. It raises
 * OperationStarted, then ErrorFound for each newly added instance, then OperationFinished with the
 * collection's report, while Percent tracks the walk.
 */
using System;
using System.Linq;
using Welletec.Polynom.Api.Service.Repair.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Tools;
using Console = System.Console;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Api.Service.Repair.Wrappers.LinkInstances;

internal class LinkInstancesScanner : IScanner
{
    private readonly IObjectIdGenerator _objectIdGenerator;
    /// <summary>
    /// Starts at 1 so that Percent reads 0, instead of dividing by zero, before Scan sets the real
    /// total.
    /// </summary>
    private int _total = 1;
    private int _current;
    private bool _done;

    public LinkInstancesScanner(IObjectSpace objectSpace, IObjectIdGenerator objectIdGenerator)
    {
        _objectIdGenerator = objectIdGenerator;
        ObjectSpace = objectSpace;
    }

    public IObjectSpace ObjectSpace { get; }

    public event Action<string>? OperationStarted;
    public event Action<string>? ErrorFound;
    public event Action<string>? OperationFinished;
    public event Action<Exception>? ExceptionThrown;

    public ICoreObjectManager CoreObjectManager => ObjectSpace.CoreObjectManager;
    public IRunTimeModelManager ModelManager => CoreObjectManager.ModelManager;

    public IErrorCollection Scan()
    {
        OperationStarted?.Invoke($"{Name} scan begin");
        try
        {
            using var tm = TicketsModelRegistry.Create(ObjectSpace, _objectIdGenerator);
            var registry = tm.PropertiesModelRegistry;
            var result = new LinkInstancesErrorCollection(ObjectSpace, registry);
            var linkInstances = CoreObjectManager.AllInstances<ILinkInstanceData>()
                .Select(x => registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkInstance(x)).ToList();
            _total = linkInstances.Count;
            _current = 0;
            foreach (var linkInstance in linkInstances)
            {
                // For example, a source-link end with IsSource false, or a destination-link end
                // with IsSource true, marks the instance. Only a source end on the source link
                // together with a non-source end on the destination link passes.
                if (!linkInstance.SourceLink.LinkDefinitionEnd.IsSource ||
                    linkInstance.DestinationLink.LinkDefinitionEnd.IsSource)
                {
                    if(result.Add(linkInstance))
                        ErrorFound?.Invoke(Name);
                }

                _current++;
            }

            _done = true;
            OperationFinished?.Invoke($"{Name} scan complete.\r{result.GetReport()}");
            return result;
        }
        catch (Exception e)
        {
            // Any failure is raised as ExceptionThrown, written to the console and rethrown, so
            // the caller gets no partial collection.
            ExceptionThrown?.Invoke(e);
            Console.WriteLine(e);
            throw;
        }
    }

    public string Name => "LinkInstances";

    public int Percent => _done ? 100 : (int)(100.0 * _current / _total);
}
