using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Свойства соединения по протоколу безопасности TLS
	/// </summary>
	public interface ISslConfiguration
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Путь до сертификата
		/// </summary>
		public string CertificatePath { get; set; }

		/// <summary>
		/// Пароль от сертификата
		/// </summary>
		public string CertificatePassphrase { get; set; }

		/// <summary>
		/// Имя сервера
		/// </summary>
		public string ServerName { get; set; }

		/// <summary>
		/// Игнорировать ошибки, связанные с цепочкой сертификации
		/// </summary>
		public bool IgnoreRemoteCertificateChainErrors { get; set; }
	}
}
