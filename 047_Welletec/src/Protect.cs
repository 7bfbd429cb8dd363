namespace Welletec
{
	/// <summary>
	/// Обрабатывает защиту приложения.
	/// </summary>
	public class Protect
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="Protect"/> с указанными параметрами.
		/// </summary>
		/// <param name="prodNumber">Номер продукта.</param>
		/// <param name="prodTrialNumber">Номер продукта для триального режима.</param>
		public Protect(int prodNumber, int prodTrialNumber)
		{
			_ProdNumber = prodNumber;
			_ProdTrialNumber = prodTrialNumber;

			// The product number is cast to uint for the licence manager, so a negative value
			// wraps to a large unsigned number.
			_LicenseManager = new LicenseSingle(null, (uint)prodNumber);
		}

		/// <summary>
		/// Logs out when the object is collected, so an open session is ended even without an
		/// explicit call. Logout swallows LicenseException, so the finalizer does not throw it.
		/// </summary>
		~Protect()
		{
			Logout();
		}

		/// <summary>
		/// Возвращает текущий статус защиты.
		/// </summary>
		/// <returns>Статус защиты.</returns>
		public ProtectStatus GetStatus()
		{
			return ConvertStatus(_LicenseManager.GetStatus());
		}
		
		/// <summary>
		/// Выполняет вход.
		/// </summary>
		public ProtectStatus Login()
		{
			try
			{
				_LicenseManager.Login();

				// A Login that returns without a LicenseException counts as Success.
				return ProtectStatus.Success;
			}
			catch (LicenseException ex)
			{
				// The exception's status code goes through the same mapping as GetStatus results.
				return ConvertStatus((uint)ex.GrdlicStatus);
			}
		}
		
		/// <summary>
		/// Выполняет выход.
		/// </summary>
		public void Logout()
		{
			try
			{
				_LicenseManager.Logout();
			}
			catch (LicenseException)
			{
			}
		}
		
		private static ProtectStatus ConvertStatus(uint status)
		{
			switch (status)
			{
				case (uint)LicenseStatus.SUCCESS:
					{
						return ProtectStatus.Success;
					}
				case (uint)LicenseStatus.E_entitleNotFound:
					{
						return ProtectStatus.Unavailable;
					}
				case (uint)LicenseStatus.E_evaluationExpired:
					{
						return ProtectStatus.Expired;
					}
				case (uint)LicenseStatus.E_productNotFound:
					{
						return ProtectStatus.KeyNotFound;
					}
				case (uint)LicenseStatus.E_unchecked:
					{
						return ProtectStatus.Unchecked;
					}
				// Any status not listed above becomes Fail.
				default:
					{
						return ProtectStatus.Fail;
					}
			}
		}

		private readonly int _ProdNumber;
		private readonly int _ProdTrialNumber;
		private readonly LicenseSingle _LicenseManager;
	}
}
