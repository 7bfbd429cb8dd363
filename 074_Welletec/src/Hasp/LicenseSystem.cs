using System.Text;

namespace Welletec.Hasp
{
    /// <summary>
    /// Процедуры работы с лицензионными системами HASP
    /// </summary>
    internal class LicenseSystem : ILicenseSystem
    {
        /// <summary>
        /// Код вендора анонсирован производителем HASP
        /// </summary>
        private const string VENDOR_CODE = "YOUR_HASP_VENDOR_CODE";

        /// <summary>
        /// Лицензия
        /// </summary>
        private readonly Aladdin.HASP.HaspFeature _Feature;

        /// <summary>
        /// Объект - Ключ аппаратной защиты
        /// </summary>
        private Aladdin.HASP.Hasp _Hasp;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="featureNumber">Номер лицензии</param>
        public LicenseSystem(int featureNumber)
        {
            _Feature = new Aladdin.HASP.HaspFeature(featureNumber);
        }

        /// <summary>
        /// Ключ реализации процедур очистки внутренних ресурсов
        /// (деструктор)
        /// </summary>
        ~LicenseSystem()
        {
            // Releasing the session here ends the key login when the object is collected without
            // an explicit Logout.
            Logout();
            _Hasp = null;
        }

        /// <summary>
        /// Аутентификация лицензии
        /// </summary>
        /// <returns>
        /// 0 если не произошло ошибки, иначе код ошибки 
        /// Aladdin.HASP.HaspStatus
        /// </returns>
        public int Login()
        {
            // An existing key object is reused, so repeated Login calls log in again on the same
            // object.
            if (_Hasp == null)
            {
                _Hasp = new Aladdin.HASP.Hasp(_Feature);
            }

            Aladdin.HASP.HaspStatus status = _Hasp.Login(VENDOR_CODE);

            if (status == Aladdin.HASP.HaspStatus.StatusOk)
            {
                return 0;
            }

            return (int)status;
        }

        /// <summary>
        /// Деаутентификация лицензии
        /// </summary>
        /// <returns>
        /// 0 если не произошло ошибки, иначе код ошибки 
        /// Aladdin.HASP.HaspStatus
        /// </returns>
        public int Logout()
        {
            if (_Hasp == null)
            {
                return 0;
            }

            Aladdin.HASP.HaspStatus status = _Hasp.Logout();
            // The reference is dropped even when logout fails, so the next Login always builds a
            // new key object.
            _Hasp = null;

            if (status == Aladdin.HASP.HaspStatus.StatusOk)
            {
                return 0;
            }
            return (int)status;
        }

        /// <summary>
        /// Проверка на наличие ключа
        /// </summary>
        /// <returns>
        /// 0 если не произошло ошибки, иначе код ошибки 
        /// Aladdin.HASP.HaspStatus
        /// </returns>
        public int GetStatus()
        {
            if (_Hasp == null)
            {
                // Without a login there is no key object to query, so a fixed non-zero code is
                // returned instead of a key status.
                return -8;
            }

            byte[] testEncryptionData = Encoding.Unicode.GetBytes("welletec@welletec");
            Aladdin.HASP.HaspStatus status = Aladdin.HASP.HaspStatus.StatusOk;

            // Up to three attempts are made; the status of the last failing call is what gets
            // returned.
            for (int i = 0; i < 3; i++)
            {
                status = _Hasp.Encrypt(testEncryptionData);

                // When encryption is unavailable for this feature or this data, a session-info
                // query stands in as the presence check, so its status decides the attempt.
                if (status == Aladdin.HASP.HaspStatus.EncryptionNotSupported ||
                    status == Aladdin.HASP.HaspStatus.TooShort ||
                    status == Aladdin.HASP.HaspStatus.IncompatibleFeature)
                {
                    string sessionInfo = string.Empty;
                    status = _Hasp.GetSessionInfo("<haspformat format=\"sessioninfo\"/>", ref sessionInfo);
                }

                if (status == Aladdin.HASP.HaspStatus.StatusOk)
                {
                    return 0;
                }

                // A successful decrypt also counts as the key being present, so either call
                // succeeding ends the check with 0.
                status = _Hasp.Decrypt(testEncryptionData);
                if (status == Aladdin.HASP.HaspStatus.StatusOk)
                {
                    return 0;
                }
            }

            return (int)status;
        }
    }
}
