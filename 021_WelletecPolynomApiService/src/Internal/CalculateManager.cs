/*
 * Keeps a set of items waiting for deferred calculation and runs them when Calculate is called.
 * NeedCalculate may be called from any thread. The set is locked only while an item is added,
 * taken or counted, and never while an item is calculated. Because it is a hash set, an item
 * registered twice before it runs is calculated once.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using System.Reflection;

namespace Welletec.Polynom.Api.Service.Internal
{
    /// <summary>
    /// Манагер подсчета отложенных вычислений
    /// </summary>
    internal class CalculateManager
    {
        public void NeedCalculate(ICalculateableImpl calculateableImpl)
        {
            lock (_calculateableImpls)
            {
                _calculateableImpls.Add(calculateableImpl);
            }
        }

        private ICalculateableImpl? GetNextCalculateable()
        {
            lock (_calculateableImpls)
            {
                var calculateable = _calculateableImpls.FirstOrDefault();
                _calculateableImpls.Remove(calculateable!);
                return calculateable;
            }
        }

        private bool IsNeedCalculate
        {
            get
            {
                lock (_calculateableImpls)
                {
                    return _calculateableImpls.Count > 0;
                }
            }
        }

        public void Calculate()
        {
            if (!IsNeedCalculate)
            {
                return;
            }

            ICalculateableImpl? nextCalculateable;
            do
            {
                // Each item is removed before it runs, so items registered while the loop runs are
                // handled in this same pass. A null result means the set is empty and ends the
                // loop.
                nextCalculateable = GetNextCalculateable();
                try
                {
                    nextCalculateable?.Calculate();
                }
                catch (Exception e)
                {
                    // A failure thrown through reflection is unwrapped so that the inner
                    // exception's type is checked. Only a refresh-needed exception leads to one
                    // object-space refresh and one retry. Any other failure, or a failed retry, is
                    // dropped so the loop goes on.
                    if (e is TargetInvocationException targetInvocationException)
                    {
                        e = targetInvocationException.InnerException ?? targetInvocationException;
                    }

                    if (e is Engine.Concurrency.Exceptions.NeedRefreshObjectSpaceCoreException)
                    {
                        try
                        {
                            if (nextCalculateable != null)
                            {
                                ((IConcurrencyItem)nextCalculateable.ObjectSpace)?.Update();
                            }

                            nextCalculateable?.Calculate();
                        }
                        catch (Exception) { }
                    }
                }
            }
            while (nextCalculateable != null);
        }

        private readonly HashSet<ICalculateableImpl> _calculateableImpls = new HashSet<ICalculateableImpl>();
    }
}
