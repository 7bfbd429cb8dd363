// The namespace Welletec.GARVANEX.WinRepo.Mvvm that Storage/Item/StorageItemSearch.cs imports: the view
// models come from CommunityToolkit.Mvvm (ObservableObject), and none of the types it uses is missing.
namespace Welletec.GARVANEX.WinRepo.Mvvm { }
