/*
 * Keeps the storages of one configuration as an ordered list, with lookup, create, move and remove
 * by index, by Guid or by name. Name comparisons ignore case under the invariant culture, and
 * CreateStorage keeps names unique on that basis. Callers see the list only through a read-only
 * view, so every change goes through these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Tools.Resources;

namespace Welletec.Polynom.Tools.Config.Storage.Model
{
    /// <summary>
    /// Конфигурация хранилищ
    /// </summary>
    internal class Configuration : IConfiguration
    {
        /// <summary>
        /// Order matters here. An index from IndexOfStorage is valid for GetStorage, MoveStorage
        /// and RemoveStorage(int) only until the list changes.
        /// </summary>
        private readonly List<IStorageConfiguration> _storages = new List<IStorageConfiguration>();

        #region Constructors
        public Configuration()
        {
        }

        /// <summary>
        /// Each source storage is copied into a new StorageConfiguration, keeping the source order.
        /// </summary>
        public Configuration(IConfiguration configuration)
        {
            foreach (var serviceConfiguration in configuration.Storages)
            {
                _storages.Add(new StorageConfiguration(serviceConfiguration));
            }
        }
        #endregion Constructors

        #region IConfiguration Members

        /// <summary>
        /// A read-only wrapper over the live list: later changes show through, but callers cannot
        /// add or remove storages.
        /// </summary>
        public IEnumerable<IStorageConfiguration> Storages => _storages.AsReadOnly();

        public IStorageConfiguration GetStorage(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside the list.
            return _storages[index];
        }

        public bool ContainsStorage(string name)
        {
            return _storages.Any(i => i.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        public bool ContainsStorage(Guid id)
        {
            return _storages.Any(i => i.Id == id);
        }

        public void RemoveStorage(int index)
        {
            _storages.RemoveAt(index);
        }

        /// <summary>
        /// Returns the first storage with that Id, or null when none has it.
        /// </summary>
        public IStorageConfiguration? GetStorage(Guid id)
        {
            foreach (var config in Storages)
            {
                if (config.Id == id)
                {
                    return config;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first storage whose name matches ignoring case, or null when none does.
        /// </summary>
        public IStorageConfiguration? GetStorage(string name)
        {
            foreach (var config in Storages)
            {
                if (config.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return config;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the position of the first storage with that Id, or -1 when none has it.
        /// </summary>
        public int IndexOfStorage(Guid id)
        {
            int index = 0;
            foreach (var config in Storages)
            {
                if (config.Id == id)
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        public int IndexOfStorage(string name)
        {
            int index = 0;
            foreach (var config in Storages)
            {
                if (config.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        /// <summary>
        /// newIndex counts positions after the removal. For [A, B, C], MoveStorage(0, 2) removes A
        /// to give [B, C], then inserts at 2 to give [B, C, A].
        /// </summary>
        public void MoveStorage(int oldIndex, int newIndex)
        {
            var serviceConfiguration = _storages[oldIndex];
            _storages.RemoveAt(oldIndex);
            _storages.Insert(newIndex, serviceConfiguration);
        }

        /// <summary>
        /// The new storage gets a fresh Id and the StorageConfiguration defaults, and is appended
        /// at the end.
        /// </summary>
        public IStorageConfiguration CreateStorage(string name)
        {
            if (ContainsStorage(name))
            {
                throw new ArgumentException(string.Format(ErrorStrings.StorageNameHasAlready, name));
            }

            var cfg = new StorageConfiguration(name);
            _storages.Add(cfg);
            return cfg;
        }

        /// <summary>
        /// Copies every field of other, Id included, then renames the copy; the duplicate check
        /// looks at the new name only.
        /// </summary>
        public IStorageConfiguration CreateStorage(string name, IStorageConfiguration other)
        {
            if (ContainsStorage(name))
            {
                throw new ArgumentException(string.Format(ErrorStrings.StorageNameHasAlready, name));
            }

            var cfg = new StorageConfiguration(other) { Name = name };
            _storages.Add(cfg);
            return cfg;
        }

        /// <summary>
        /// A name that is not present is ignored, and only the first match is removed.
        /// </summary>
        public void RemoveStorage(string name)
        {
            int index = IndexOfStorage(name);
            if (index >= 0)
            {
                _storages.RemoveAt(index);
            }
        }

        public void RemoveStorage(Guid id)
        {
            int index = IndexOfStorage(id);
            if (index >= 0)
            {
                _storages.RemoveAt(index);
            }
        }
        #endregion IConfiguration Members
    }
}
