/*
 * Represents one launch slot: a name, a selected Linux or Windows repository, and a selected
 * StorageItem. Each setter assigns and raises its event only when the value actually changes.
 * Choosing a different Windows repository drops the selected item when that item belongs to
 * another, non-zero repository. Reset clears the item and, on a full reset, both repositories.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.LinRepo;
using Welletec.GARVANEX.RepoSettings;
using Welletec.GARVANEX.WinRepo;
using System;

namespace Welletec.GARVANEX.Console.Data
{
    public class LauncherPackage
    {

        private LinRepository? _linRepo;

        private WindowsRepo _winRepo;

        public string Name { get; set; } = string.Empty;
        public LauncherPackage(string name)
        {
            Name = name;
        }
        public event EventHandler RepoSelectNotify;
        public event EventHandler PackageSelectNotify;

        public LinRepository? linRepo
        {
            get
            {
                return _linRepo;
            }
            set
            {
                if (CommonFunc.NotEqvail(value, _linRepo))
                {
                    _linRepo = value;
                    // The event's sender is the new repository Id (0 when cleared), not this
                    // package.
                    RepoSelectNotify?.Invoke(_linRepo?.Id ?? 0, EventArgs.Empty);
                }
            }
        }

        public WindowsRepo winRepo
        {
            get
            {
                return _winRepo;
            }

            set
            {
                if (CommonFunc.NotEqvail(value, _winRepo))
                {
                    _winRepo = value;

                    // The item is dropped only when both it and the new repository are non-null,
                    // its RepoID is non-zero, and that RepoID differs from the new Id. It is
                    // cleared through the private property, so PackageSelectNotify is not raised.
                    if (item != null) 
                        if (_winRepo != null)
                           if (item.RepoID != 0)
                            if (item.RepoID != _winRepo.Id)  
                            {
                                item = null;
                            }
                        
                    RepoSelectNotify?.Invoke(_winRepo?.Id ?? 0, EventArgs.Empty);
                }
            }
        }


        public void ClearErrors()
        {
            
        }

        public void Reset(bool full = false)
        {
            ClearErrors();
            // Clears the item through the private property, so no PackageSelectNotify is raised.
            // Clearing the repositories on a full reset still raises RepoSelectNotify for each one
            // that was set.
            item = null;
            if (full)
            {
                winRepo = null;
                linRepo = null;
            }
        }

        private StorageItem item { get; set; }
        public StorageItem Item
        {
            get
            {
                return item;
            }

            set
            {
                // Fires only on a real change: null to an item, an item to null, or two items that
                // are not Equal. Assigning null over null, or an Equal item, does nothing.
                if ((((value == null) && (item != null))
                    || ((value != null) && (item == null))
                    || ((value != null) && (item != null) && (!value.Equals(item)))))
                {
                    item = value;
                    ClearErrors();
                    PackageSelectNotify?.Invoke(this, EventArgs.Empty);
                }

            }
        }




    }
}
