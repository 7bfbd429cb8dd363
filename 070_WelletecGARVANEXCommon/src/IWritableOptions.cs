/*
 * Extends IOptions<T> with updating options through a callback and reading named instances.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.Text.Json;

namespace Welletec.GARVANEX.Common
{
    public interface IWritableOptions<out T> : IOptions<T> where T : class, new()
    {
        void Update(Action<T> applyChanges);
        T Get(string name);
    }
}
