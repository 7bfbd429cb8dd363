/*
 * Resets the parent container's item lists and dirs, then walks MspItems. Each patch is linked to
 * the product item that ContainsProduct finds for its target product code, target version and
 * upgrade code.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.WinRepo.Mvvm;

namespace Welletec.GARVANEX.WinRepo.Storage.Item
{
    public class StorageItemSearch
    {
        public List<DirectoryInfo> dirs { get; set; } = [];

        StorageContainerModel Parent;
        /// <summary>
        /// Every later call works on this container's collections, so it must not be null.
        /// </summary>
        public StorageItemSearch(StorageContainerModel parent)
        {
            Parent = parent;
        }

        public void RunStorageItemSearch(string folderPath)
        {
            dirs.Clear();
            Parent.MsiItems.Clear();
            Parent.GARVANEXItems.Clear();
            Parent.MspItems.Clear();
            Parent.ScriptItems.Clear();
            Parent.ExeItems.Clear();
            Parent.RegItems.Clear();

            //добавить msp к параентам в msi
            foreach (StorageItem msp in Parent.MspItems)
            {
                StorageItem parent = Parent.ContainsProduct(msp.TargetProductCode, msp.TargetVersion, msp.UpgradeCode);
                if (parent is not null)
                {
                    {
                        msp.Owner = parent;
                        // Owner is set for every match, but the patch becomes a child only when
                        // both items are archives, neither is, or ViewAll is on.
                        if (msp.IsArchive && parent.IsArchive || !msp.IsArchive && !parent.IsArchive || Parent.ViewAll)
                            parent.Children.Add(msp);
                    }
                }
            }
        }
    }
}
