/*
 * Stores the WorkSpace passed to its constructor and declares a notification event for
 * subscribers.
 */
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.Console.Data
{
    public class Checker
    {
        private readonly WorkSpace _workSpace;

        public event EventHandler? SomeNotify;

        public Checker(WorkSpace workSpace)
        {
            _workSpace = workSpace;
        }
    }
}
