using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32;
using SkiaSharp;

namespace Welletec.Reports;

/// <inheritdoc />
/// <summary>
/// Класс для получения превью из файлов в форматах KDW, CDW, KDS, KDT.
/// </summary>
internal class KompasFileToImageComConverter : KompasFileToImageConverterBase
{
	#region Static

	/// <summary>
	/// Static with a single permit, so at most one conversion runs at a time across all instances
	/// of this class, and the shared application object and its settings are never used
	/// concurrently.
	/// </summary>
	private static readonly SemaphoreSlim _Semaphore = new SemaphoreSlim(1, 1);

	#endregion //Static

	#region Nested types

	/// <summary>
	/// Тип документа Компас
	/// </summary>
	private enum DocType
	{
		/// <summary>
		/// Неизвестный
		/// </summary>
		lt_DocUnknown = 0,

		/// <summary>
		/// Оформление стандартное
		/// </summary>
		lt_DocSheetStandart = 1,

		/// <summary>
		/// Оформление пользовательское
		/// </summary>
		lt_DocSheetUser = 2,

		/// <summary>
		/// Фрагмент
		/// </summary>
		lt_DocFragment = 3,

		/// <summary>
		/// Спецификация стандартная
		/// </summary>
		lt_DocSpc = 4,

		/// <summary>
		/// Деталь
		/// </summary>
		lt_DocPart3D = 5,

		/// <summary>
		/// Сборка
		/// </summary>
		lt_DocAssemble3D = 6,

		/// <summary>
		/// Текстовый стандартный
		/// </summary>
		lt_DocTxtStandart = 7,

		/// <summary>
		/// Текстовый пользовательский
		/// </summary>
		lt_DocTxtUser = 8,

		/// <summary>
		/// Спецификация пользовательская
		/// </summary>
		lt_DocSpcUser = 9,

		/// <summary>
		/// Технологическая сборка
		/// </summary>
		lt_DocTechnologyAssemble3D = 10,
	}

	/// <summary>
	/// Результат подключения к Компас.
	/// </summary>
	private enum KompasConnectResult
	{
		/// <summary>
		/// Подключение не выполнялось.
		/// </summary>
		None,

		/// <summary>
		/// Подключение завершилось с ошибкой.
		/// </summary>
		Failed,

		/// <summary>
		/// Подключение к уже запущенному экземпляру Компас.
		/// </summary>
		Existing,

		/// <summary>
		/// Подключение к новому экземпляру Компас.
		/// </summary>
		New
	}

	/// <summary>
	/// A dispatch-only interface: calls are late-bound through IDispatch by the DispId values, so
	/// those numbers must match the application's, and member order does not matter.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("E36BC97C-39D6-4402-9C25-C7008A217E02")]
	private interface IKompasObjectDummy
	{
		#region Свойства

		/// <summary>
		/// Видимое
		/// </summary>
		[DispId(1)]
		bool Visible { get; set; }

		/// <summary>
		/// Рабочий каталог
		/// </summary>
		[DispId(137)]
		string CurrentDirectory { get; set; }

		#endregion //Свойства

		#region Методы

		/// <summary>
		/// Документ типа текст активного окна
		/// </summary>
		/// <returns>Объект CTxtDocument</returns>
		[DispId(88)]
		object ActiveDocumentTxt();

		/// <summary>
		/// Активный документ 2D
		/// </summary>
		/// <returns>Объект ksDocument2D</returns>
		[DispId(5)]
		object ActiveDocument2D();

		/// <summary>
		/// Активный документ 3D
		/// </summary>
		/// <returns>Объект ksDocument3D</returns>
		[DispId(3)]
		object ActiveDocument3D();

		/// <summary>
		/// Активный спец документ
		/// </summary>
		/// <returns>Объект ksSpcDocument</returns>
		[DispId(11)]
		object SpcActiveDocument();

		/// <summary>
		/// Документ типа текст
		/// </summary>
		/// <returns>Объект CTxtDocument</returns>
		[DispId(87)]
		object DocumentTxt();

		/// <summary>
		/// Документ 2D
		/// </summary>
		/// <returns>Объект ksDocument2D</returns>
		[DispId(4)]
		object Document2D();

		/// <summary>
		/// Документ 3D
		/// </summary>
		/// <returns>Объект ksDocument3D</returns>
		[DispId(2)]
		object Document3D();

		/// <summary>
		/// Спецификация
		/// </summary>
		/// <returns>Объект ksSpcDocument</returns>
		[DispId(10)]
		object SpcDocument();

		/// <summary>
		/// Получить параметры
		/// </summary>
		/// <param name="structType">Тип параметра, который нужно получить.</param>
		/// <returns>Объект ksStr</returns>
		[DispId(9)]
		object GetParamStruct(int structType);

		/// <summary>
		/// Включить контроль запуска КОМПАС-3D методом CoCreateInstance.
		/// </summary>
		/// <param name="key">Ключ</param>
		/// <param name="signature">Сигнатура ключа</param>
		/// <returns>Результат включения</returns>
		[DispId(136)]
		bool ksEnableKompasInvisible(string key, string signature);

		/// <summary>
		/// Интерфейс IApplication
		/// </summary>
		/// <returns>Возвращает объект интерфейса IApplication</returns>
		[DispId(103)]
		object ksGetApplication7();

		/// <summary>
		/// Получить тип файла документа системы КОМПАС-3D
		/// </summary>
		/// <param name="fileName">Полное имя файла документа</param>
		/// <returns>Тип файла</returns>
		/// <remarks>Существуют следующие типы файлов документов:
		/// 0 - неопределенный тип документа,	
		/// 1 - оформление стандартное,
		/// 2 - оформление пользовательское,
		/// 3 - фрагмент,
		/// 4 - спецификация стандартная,
		/// 5 - деталь,
		/// 6 - сборка,
		/// 7 - текстовый стандартный,
		/// 8 - текстовый пользовательский,
		/// 9 - спецификация пользовательская,
		/// 10	- технологическая сборка.</remarks>
		[DispId(94)]
		int ksGetDocumentTypeByName(string fileName);

		[DispId(50)]
		int ksGetSystemVersion(out int iMajor, out int iMinor, out int iRelease, out int iBuild);

		[DispId(23)]
		bool ksPumpWaitingMessages();

		/// <summary>
		/// Закрыть приложение, которое было запущено в невидимом режиме.
		/// </summary>
		[DispId(82)]
		void Quit();

		#endregion //Методы
	}

	#region Helper classes

	/// <summary>
	/// Трюк, чтобы принудительно выполнять RCW для COM-потока.
	/// </summary>
	private static class GetActiveObjectHelper
	{
		[DllImport("ole32.dll")]
		private static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable prot);

		[DllImport("ole32.dll")]
		private static extern int CreateBindCtx(int reserver, out IBindCtx ppbc);

		/// <summary>
		/// Returns the first Running Object Table entry whose display name contains the ProgID or
		/// its CLSID. It never returns null: a missing CLSID, an unavailable table or bind context,
		/// or no match all throw COMException.
		/// </summary>
		public static object GetActiveObject(string progId)
		{
			var clsid = GetClsIdFromProgId(progId);
			if (clsid == null)
			{
				throw new COMException("Failed to get CLSID from ProgId");
			}

			// Get the ROT.
			int hresult;
			hresult = GetRunningObjectTable(0, out var rot);
			if (hresult !=0 || rot == null)
			{
				throw new COMException("Failed to get Running Object Table", hresult);
			}

			// Get the BindCtx.
			hresult = CreateBindCtx(0, out var bindCtx);
			if (hresult != 0 || bindCtx == null)
			{
				throw new COMException("Failed to create BindCtx", hresult);
			}

			// Now look for what we're after.
			rot.EnumRunning(out var enumMoniker);
			enumMoniker.Reset();
			var moniker = new IMoniker[1];
			var numFetched = IntPtr.Zero;
			// Next returns 0 (S_OK) only while it fetched an element. IntPtr.Zero is passed for
			// the fetched count, which is allowed when asking for one element.
			while (enumMoniker.Next(1, moniker, numFetched) == 0)
			{
				moniker[0].GetDisplayName(bindCtx, null, out var name);
				if (name.Contains(progId) || name.Contains(clsid))
				{
					rot.GetObject(moniker[0], out var ppunkObject);
					return ppunkObject;
				}
			}

			throw new COMException("Active object not found");
		}

		private static string? GetClsIdFromProgId(string progId)
		{
			// Reads the default value of HKCR\<progId>\CLSID. It is null when the key or value is
			// absent.
			return Registry.ClassesRoot.OpenSubKey(progId + "\\CLSID")?.GetValue(null) as string;
		}
	}

	#endregion //Helper classes

	#endregion //Nested types

	#region Fields

	private KompasConnectResult _ConnectResult;
	private IKompasObjectDummy? _Kompas;

	#endregion //Fields

	#region Constructors

	/// <summary>
	/// Конструктор.
	/// </summary>
	public KompasFileToImageComConverter()
	{
		_Kompas = null;
		// Also disconnects at process exit, because a finalizer is not guaranteed to run then. The
		// handler keeps this instance reachable until exit.
		AppDomain.CurrentDomain.ProcessExit += (_, _) => DisconnectKompas();
	}

	/// <summary>
	/// Деструктор.
	/// </summary>
	~KompasFileToImageComConverter()
	{
		DisconnectKompas();
	}

	#endregion //Constructors

	#region Methods

	/// <summary>
	/// Проверяет, может ли данный экземпляр
	/// обработать файл с указанным именем.
	/// </summary>
	/// <param name="fileName">Имя файла.</param>
	/// <returns>Если <c>true</c>, то файл может быть обработан.</returns>
	public override bool CanConvert(string fileName)
	{
		// COM activation and the registry lookup exist only on Windows.
		if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
		{
			return false;
		}

		return base.CanConvert(fileName);
	}

	/// <summary>
	/// Преобразует конструкторскую документацию в изображение.
	/// </summary>
	/// <param name="fileName">Имя файла конструкторской документации.</param>
	/// <param name="targetSize">Необходимый размер в пикселах. Дробные части не учитываются.</param>
	/// <param name="bitmapResolution">Разрешение формируемого изображения в точках на дюйм (dpi).</param>
	/// <param name="cancellationToken">Токен отмены.</param>
	/// <returns>Преобразованное в изображение содержимое файла.</returns>
	/// <exception cref="T:System.ArgumentNullException"><paramref name="fileName" /> - <see langword="null" />.</exception>
	/// <exception cref="T:System.IO.FileNotFoundException">Файл с именем <paramref name="fileName" /> не найден.</exception>
	public override async Task<byte[]> ConvertAsync(
		string fileName, Size targetSize, double bitmapResolution, CancellationToken cancellationToken)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			throw new ArgumentNullException(nameof(fileName));
		}

		if (!File.Exists(fileName))
		{
			throw new FileNotFoundException($"File not found: {fileName}");
		}

		// Waiting happens before Task.Run, so a cancelled wait throws here without occupying a
		// pool thread and without entering the try.
		await _Semaphore.WaitAsync(cancellationToken);

		try
		{
			return await Task.Run<byte[]>(() =>
			{
				var kompas = GetKompas();

				cancellationToken.ThrowIfCancellationRequested();

				if (kompas == null)
				{
					// A failed connection yields an empty array rather than an exception.
					return [];
				}

				dynamic application = kompas.ksGetApplication7();
				// Read before anything else, so the finally below can restore the working
				// directory and message mode however the document handling ends.
				var currentDirectory = kompas.CurrentDirectory;
				int oldHideMessage = application.HideMessage;
				application.HideMessage = 2; // все сообщения стягиваются

				try
				{
					var docType = (DocType) kompas.ksGetDocumentTypeByName(fileName);

					if (docType == DocType.lt_DocUnknown)
					{
						throw new InvalidOperationException(Resources.ErrorKompasFileCorrupted);
					}

					// Every DocType member except lt_DocUnknown is listed, so this throws only for
					// values outside 0–10.
					if (docType != DocType.lt_DocFragment
						&& docType != DocType.lt_DocSheetStandart
						&& docType != DocType.lt_DocSheetUser
						&& docType != DocType.lt_DocAssemble3D
						&& docType != DocType.lt_DocPart3D
						&& docType != DocType.lt_DocTechnologyAssemble3D
						&& docType != DocType.lt_DocSpc
						&& docType != DocType.lt_DocSpcUser
						&& docType != DocType.lt_DocTxtStandart
						&& docType != DocType.lt_DocTxtUser)
					{
						throw new InvalidOperationException(
							string.Format(Resources.KompasDocumentType_Unsupported, docType));
					}

					var kompasDocument = application.Documents.Open(fileName, false, true);

					if (kompasDocument == null)
					{
						throw new InvalidOperationException(Resources.FileNotOpenedInKompas);
					}

					cancellationToken.ThrowIfCancellationRequested();

					try
					{
						var rasterPar = GetRasterFormatParam(kompasDocument);

						cancellationToken.ThrowIfCancellationRequested();

						// With an empty target size, or when the probe render fails, the defaults
						// from GetRasterFormatParam stay in effect: scale 1.0 at 96 dpi.
						if (!targetSize.IsEmpty)
						{
							// Renders once at the default parameters just to measure the image, so
							// a sized request renders the document twice.
							var bitmapSize = GetRealBitmapSize(kompasDocument, rasterPar);

							if (!bitmapSize.IsEmpty)
							{
								var targetWidth = (double) targetSize.Width;
								var targetHeight = (double) targetSize.Height;
								// Fits inside the target and keeps the aspect ratio. For example,
								// a 1000×500 probe with a 200×200 target gives min(0.2, 0.4) =
								// 0.2, about 200×100. A zero side contributes 1 instead of
								// dividing by zero.
								var scale =
									Math.Min(bitmapSize.Width > 0 ? targetWidth / bitmapSize.Width : 1,
									bitmapSize.Height > 0 ? targetHeight / bitmapSize.Height : 1);

								rasterPar.Scale = scale * (double) rasterPar.Resolution / bitmapResolution;
								rasterPar.Resolution = bitmapResolution;
							}
						}

						cancellationToken.ThrowIfCancellationRequested();

						// An empty file name together with ReturnResultAsArrayBytes returns the
						// image in ResultArrayBytes instead of writing a file.
						kompasDocument.SaveAsToRasterFormat(string.Empty, rasterPar);
						return rasterPar.ResultArrayBytes;
					}
					finally
					{
						// Runs on success, failure and cancellation, so no document stays open in
						// the shared instance between calls.
						kompasDocument.Close(0);
						kompas.ksPumpWaitingMessages();
					}
				}
				catch (Exception exception)
				{
					// The failure is logged here and rethrown unchanged, so the caller still gets
					// the original exception.
					Logger.Current.Error(string.Format(Resources.File_NotOpenedInKompas, Path.GetFileName(fileName)), exception.Message);
					throw;
				}
				finally
				{
					application.HideMessage = oldHideMessage;

					if (!string.IsNullOrEmpty(currentDirectory))
					{
						kompas.CurrentDirectory = currentDirectory;
					}
				}
			}, cancellationToken);
		}
		finally
		{
			if (_Semaphore.CurrentCount == 0)
			{
				_ = _Semaphore.Release();
			}
		}
	}

	/// <summary>
	/// Получить COM-объект из ROT.
	/// </summary>
	/// <param name="progId">Program ID объекта.</param>
	/// <returns>COM-объект.</returns>
	private static object GetActiveCOMObject(string progId)
	{
		return GetActiveObjectHelper.GetActiveObject(progId);
	}

	/// <summary>
	/// Gets the real bitmap size.
	/// </summary>
	/// <param name="kompasDocument">The kompas document.</param>
	/// <param name="rasterPar">The raster par.</param>
	private static Size GetRealBitmapSize(dynamic kompasDocument, dynamic rasterPar)
	{
		try
		{
			kompasDocument.SaveAsToRasterFormat(string.Empty, rasterPar);
			// Only the image header is needed for the dimensions. Any failure, including a null
			// codec for unreadable bytes, ends in default(Size), which the caller treats as "keep
			// the defaults".
			using var stream = new SKMemoryStream((byte[]) rasterPar.ResultArrayBytes);
			using var codec = SKCodec.Create(stream);
			var imageInfo = codec.Info;
			return new Size(imageInfo.Width, imageInfo.Height);
		}
		catch
		{
			return default(Size);
		}
	}

	/// <summary>
	/// Получить параметры преобразования документа в изображение
	/// </summary>
	private static dynamic GetRasterFormatParam(dynamic kompasDocument)
	{
		// Each call builds a fresh parameter object: 24-bit colour, 96 dpi, scale 1.0, result
		// returned as a byte array.
		dynamic rasterFormatParamStruct = kompasDocument.GetInterface(10130);
		rasterFormatParamStruct.ColorBPP = 24;
		rasterFormatParamStruct.ColorType = 3;
		rasterFormatParamStruct.GreyScale = false;
		rasterFormatParamStruct.MultiPageOutput = 2;
		rasterFormatParamStruct.OnlyThinLine = false;
		rasterFormatParamStruct.RasterFormat = 3; // lt_RFPNG
		rasterFormatParamStruct.Resolution = 96;
		rasterFormatParamStruct.ReturnResultAsArrayBytes = true;
		rasterFormatParamStruct.SaveWorkArea = false;
		rasterFormatParamStruct.Scale = 1.0;
		rasterFormatParamStruct.Sheets = "";
		rasterFormatParamStruct.SheetsRange = 0;
		rasterFormatParamStruct.Uncompressed = false;
		
		return rasterFormatParamStruct;
	}

	private IKompasObjectDummy? GetKompas()
	{
		// Failed persists: only DisconnectKompas resets it, so until then every call returns null
		// without retrying.
		if (_ConnectResult == KompasConnectResult.Failed)
		{
			// Чтобы не стараться соединиться с КОМПАС-3D при каждом обращении к нему.
			return null;
		}

		if (_Kompas != null)
		{
			try
			{
				// Acts as a liveness check. A positive result keeps the cached object; zero or an
				// exception drops it and a new connection is made.
				if (_Kompas.ksGetSystemVersion(out _, out _, out _, out _) > 0)
				{
					return _Kompas;
				}
				_Kompas = null;
			}
			catch (Exception exception)
			{
				_Kompas = null;
				Logger.Current.Error(exception);
			}
		}

		_Kompas = ConnectKompas();
		return _Kompas;
	}

	private IKompasObjectDummy? ConnectKompas()
	{
		IKompasObjectDummy? kompas = null;

		try
		{
			// A running instance is tried first. It is marked Existing, so DisconnectKompas
			// releases it without quitting it.
			kompas = (IKompasObjectDummy?) GetActiveCOMObject("KOMPAS.Application.5");

			if (kompas != null)
			{
				_ConnectResult = KompasConnectResult.Existing;
			}
		}
		catch (Exception exception)
		{
			Logger.Current.Error("Не удалось получить соединение с активным экземпляром КОМПАС-3D.", exception.Message);
		}

		if (kompas == null)
		{
			try
			{
				{
					var kompasType = Type.GetTypeFromProgID("KOMPAS.Application.5");
					if (kompasType != null)
					{
						// Only an instance created here is marked New and is later quit on
						// disconnect.
						kompas = (IKompasObjectDummy?) Activator.CreateInstance(kompasType);
					}
				}

				if (kompas != null)
				{
					_ConnectResult = KompasConnectResult.New;

					if (kompas.Visible)
					{
						kompas.Visible = false;
					}
					kompas.ksGetSystemVersion(out var iMajor, out var iMinor, out _, out _);
					// The settings below are changed only for version 9.1 and later. For example,
					// 9.0 skips them, while 9.1 and 10.x apply them.
					if (iMajor > 9 || (iMajor == 9 && iMinor >= 1))
					{
						dynamic application = kompas.ksGetApplication7();

						if (application != null)
						{
							dynamic? kompasSystemSettings = application.SystemSettings;

							if (kompasSystemSettings != null)
							{
								// These settings are changed only in an instance this class
								// started; a reused instance keeps its own settings.
								kompasSystemSettings.FilesAutoSaveSwitchOn = false;
								kompasSystemSettings.FilesBackupPrevCopySwitchOn = false;
							}
						}
					}
				}
			}
			catch (Exception exception)
			{
				Logger.Current.Error("Не удалось соединиться с КОМПАС-3D.", exception.Message);
				_ConnectResult = KompasConnectResult.Failed;
			}
		}

		return kompas;
	}

	private void DisconnectKompas()
	{
		try
		{
			if (_Kompas != null)
			{
				try
				{
					if (_ConnectResult == KompasConnectResult.New)
					{
						_Kompas.Quit();
					}
				}
				catch (Exception exception)
				{
					Logger.Current.Error(exception);
				}
				finally
				{
					// Runs even when Quit throws. Clearing _Kompas makes the next GetKompas
					// connect again.
					Marshal.ReleaseComObject(_Kompas);
					_Kompas = null;
				}
			}
		}
		catch (Exception exception)
		{
			Logger.Current.Error("Не удалось отсоединиться от КОМПАС-3D.", exception.Message);
		}

		// Also clears Failed, so the next GetKompas attempts a new connection.
		_ConnectResult = KompasConnectResult.None;
	}

	#endregion //Methods
}
