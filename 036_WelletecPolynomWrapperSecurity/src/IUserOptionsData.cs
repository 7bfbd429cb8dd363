using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
	/// <summary>
	/// Данные параметров пользователя
	/// </summary>
	public interface IUserOptionsData : ICoreObject
	{
		/// <summary>
		/// Способ выделения элемента при наведении на него курсором
		/// </summary>
		ColorHighlight ClientColorHighlight
		{
			get;
			set;
		}

		/// <summary>
		/// Способ отображения цветовой схемы
		/// </summary>
		ColorTheme ClientColorTheme
		{
			get;
			set;
		}

		/// <summary>
		/// Флаг отображения элементов диалога подстановки по умолчанию
		/// </summary>
		GroupDisplayMode DefaultGroupDisplayMode
		{
			get;
			set;
		}

		/// <summary>
		/// Минимальное количество символов для инкрементного поиска
		/// </summary>
		int FastSearchStartSymbolsCount
		{
			// Minimum number of typed characters before incremental search starts. The int type
			// does not stop zero or negative values.
			get;
			set;
		}

		ApplyColor ImApplyColor
		{
			get;
			set;
		}

		bool ImDensityCheck
		{
			get;
			set;
		}

		/// <summary>
		/// Состояние сенсора проверки штриховок на этом слое
		/// </summary>
		bool ImHatchCheck
		{
			get;
			set;
		}

		/// <summary>
		/// Количество объектов в последней выборке
		/// </summary>
		int ImLastSelectedMaxCount
		{
			// Count of objects in the last selection. The int type does not stop negative values.
			get;
			set;
		}

		bool ImLockStampEditing
		{
			get;
			set;
		}

		bool ImSelectionMethod
		{
			get;
			set;
		}

		/// <summary>
		/// Режим отображения главного окна при запуске
		/// </summary>
		bool ImShowMainWindow
		{
			get;
			set;
		}

		/// <summary>
		/// Startup location held as a free string, with no format enforced by this interface.
		/// </summary>
		string ImStartUpLocation
		{
			get;
			set;
		}

		bool IspAutoConjuration
		{
			get;
			set;
		}

		bool IspAutoDimensionByGeometry
		{
			get;
			set;
		}

		bool IspChangeMaterialMsg
		{
			get;
			set;
		}

		bool IspCreateSpcObject
		{
			get;
			set;
		}

		bool IspEditSpcObject
		{
			get;
			set;
		}

		bool IspOpenAutoSize
		{
			get;
			set;
		}

		bool IspPosLeader3D
		{
			get;
			set;
		}

		bool IspRestoreSelect
		{
			get;
			set;
		}

		bool IspSpcRefresh
		{
			get;
			set;
		}

		/// <summary>
		/// Startup location held as a free string, separate from ImStartUpLocation.
		/// </summary>
		string IspStartUpLocation
		{
			get;
			set;
		}

		/// <summary>
		/// Автоматическое сохранение после сохранения объектов
		/// </summary>
		bool ObjectsAutoSave
		{
			get;
			set;
		}

		bool OpenAllPartSizes
		{
			get;
			set;
		}

		bool ViewApplicableOnly
		{
			get;
			set;
		}

		bool ViewGroupsWithElementsOnly
		{
			get;
			set;
		}

		/// <summary>
		/// Коллекция дополнительных параметров пользователя
		/// </summary>
		ICoreObjectWrapperCollection<IAdditionalUserOptionsData> AdditionalUserOptions
		{
			// Get-only: items are added to or removed from this collection, and the collection
			// itself is never replaced.
			get;
		}

		/// <summary>
		/// Шаблон каталога избранного для пользователя
		/// </summary>
		IFavoritesCatalogFromSecurityData FavoritesCatalog
		{
			get;
			set;
		}

		/// <summary>
		/// Коллекция сопоставления для записи о возможных недавно использованных объектов
		/// </summary>
		ICoreObjectWrapperCollection<IAbleToBeRecentData> Recent
		{
			// Get-only like AdditionalUserOptions. EnsureRoleRecent, GetRoleRecent and
			// RemoveRoleRecent work with entries keyed by IAbleToBeRecentData.
			get;
		}

		/// <summary>
		/// Возвращает и создает, если ранее не создавали, объект сопоставления для записи о возможных недавно использованных объектов
		/// </summary>
		/// <param name="obj">Объект-запись о возможных недавно использованных объектов</param>
		IUserRecent EnsureRoleRecent(IAbleToBeRecentData obj);

		/// <summary>
		/// Возвращает объект сопоставления для записи о возможных недавно использованных объектов
		/// </summary>
		/// <param name="obj">Объект-запись о возможных недавно использованных объектов</param>
		IUserRecent GetRoleRecent(IAbleToBeRecentData obj);

		/// <summary>
		/// Удаляет объект сопоставления для записи о возможных недавно использованных объектов
		/// </summary>
		/// <param name="obj">Объект-запись о возможных недавно использованных объектов</param>
		bool RemoveRoleRecent(IAbleToBeRecentData obj);

		/// <summary>
		/// Список условий фильтрации, созданных пользователем вручную
		/// </summary>
		ICoreObjectWrapperCollection<IStoredConditionFromSecurityData> StoredConditions
		{
			// Get-only: filter conditions that the user created by hand are edited in place.
			get;
		}

		/// <summary>
		/// Пользователь, которому принадлежат параметры
		/// </summary>
		IUserData User
		{
			// Back-reference to the owning user. It is settable, so the options object can be
			// re-attached to another user.
			get;
			set;
		}

		/// <summary>
		/// Коллекция зарегестрированных недавних объектов об объектах использованных пользователем
		/// </summary>
		ICoreObjectWrapperCollection<IUserRecent> UserRecent
		{
			// Get-only collection of IUserRecent links. Each link points back to these options
			// through IUserRecent.UserOptions.
			get;
		}
	}
}
