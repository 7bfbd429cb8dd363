using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Reports
{
    /// <summary>
    /// Преобразует файлы любых форматов в растровый вид с помощью механизма OLE.
    /// </summary>
    internal class FileToImageOleConverter : IFileToImageConverter
    {
        /// <summary>
        /// One converter, and with it one loaded library, is shared by all instances of this class.
        /// </summary>
        private static ExternalFileConverter _Converter;

        /// <summary>
        /// Held for reading while the shared converter is in use and for writing while it is unloaded.
        /// </summary>
        private static readonly ReaderWriterLockSlim _ConverterLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Внешняя библиотека.
        /// </summary>
        private sealed class ExternalFileConverter
        {
            public ExternalFileConverter()
            {
                // The library path is resolved relative to the folder of this assembly, not the
                // working directory.
                string dllName = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), @"..\..\Vertical\bin\ExternalFileConverter.dll");

                // Load failures are logged and swallowed, so the function delegates stay null and
                // GetExternalFileBitmap returns an empty array.
                try
                {
                    _DllHandle = LoadLibrary(dllName);
                    if (_DllHandle == IntPtr.Zero)
                    {
                        throw new InvalidOperationException(string.Format(Resources.Library_NotLoaded, dllName));
                    }

                    // Each export is looked up by the delegate type's name, so these delegate
                    // names must match the exported function names exactly.
                    _ConvertToBitmapFileFunc = GetLibraryFunction<ConvertToBitmapFile>();
                    _GetResultContentFunc = GetLibraryFunction<GetResultContent>();
                    _ClearResultFunc = GetLibraryFunction<ClearResult>();
                }
                catch (Exception ex)
                {
                    Logger.Current.Error("Не удалось создать конвертер стороннего файла в растровое изображение.", ex.Message);
                }
            }
            
            ~ExternalFileConverter()
            {
                UnloadLibrary();
            }

            /// <summary>
            /// Преобразовать файл в растровое изображение с помощью библиотеки.
            /// </summary>
            /// <param name="fileName">Полный путь к преобразуемому файлу.</param>
            /// <param name="width">Ширина изображения (заданный размер изображения производится с сохранением пропорций).</param>
            /// <param name="height">Высота изображения (заданный размер изображения производится с сохранением пропорций).</param>
            /// <returns>Результат конвертации в формат растрового изображения.</returns>
            public byte[] GetExternalFileBitmap(string fileName, int width, int height)
            {
                // ClearResult is optional; the other two functions are required for any
                // conversion.
                if (_ConvertToBitmapFileFunc == null || _GetResultContentFunc == null)
                {
                    return Array.Empty<byte>();
                }

                try
                {
                    // Starts at zero so the finally block has an ID to clear even when the
                    // conversion call throws.
                    var resultId = 0;
                    try
                    {
                        bool converted = _ConvertToBitmapFileFunc(fileName, width, height, out resultId);
                        // The result buffer is read even when the conversion failed, because in
                        // that case it holds the error text.
                        if (_GetResultContentFunc(resultId, out int size, out nint pointer))
                        {
                            if (size > 0 && pointer != IntPtr.Zero)
                            {
                                byte[] content = new byte[size];
                                // The native buffer is copied into managed memory before
                                // ClearResult runs in the finally block and releases the result.
                                Marshal.Copy(pointer, content, 0, size);

                                if (converted)
                                {
                                    return content;
                                }

                                // On failure the buffer is decoded with code page 1251. If
                                // decoding fails, the message part stays empty and the exception
                                // is still thrown.
                                var exception = string.Empty;

                                try
                                {
                                    exception = System.Text.Encoding.GetEncoding(1251).GetString(content);
                                }
                                catch { }

                                Logger.Current.Error(string.Format(Resources.File_NotLoaded, fileName), exception);
                                throw new InvalidOperationException(
                                    string.Join(". ",
                                                new string[] {string.Format(Resources.File_NotLoaded, fileName), exception}));
                            }
                        }

                        // Reached when no result or an empty one was returned. The problem is
                        // logged and an empty array is returned instead of throwing.
                        Logger.Current.Error(string.Format(Resources.File_ConvertationResultNotReceived, fileName));
                    }
                    finally
                    {
                        _ClearResultFunc?.Invoke(resultId);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Current.Error($"Не удалось получить растровое изображение из файла {fileName}.", ex.Message);
                    throw;
                }

                return Array.Empty<byte>();
            }

            /// <summary>
            /// Выгрузить внешнюю библиотеку.
            /// </summary>
            public void UnloadLibrary()
            {
                try
                {
                    if (_DllHandle != IntPtr.Zero)
                    {
                        FreeLibrary(_DllHandle);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Current.Error("Не удалось выгрузить внешнюю библиотеку.", ex.Message);
                }
                finally
                {
                    _DllHandle = IntPtr.Zero;
                }
            }

            /// <summary>
            /// typeof(T).Name is passed as the procedure name. A missing export throws, which the
            /// constructor logs.
            /// </summary>
            private T GetLibraryFunction<T>() where T : Delegate
            {
                Type typeFunc = typeof(T);
                nint funcPointer = GetProcAddress(_DllHandle, typeFunc.Name);
                if (funcPointer == IntPtr.Zero)
                {
                    throw new InvalidOperationException(string.Format(Resources.LibraryFunction_NotFound, typeFunc.Name));
                }
                return (T)Marshal.GetDelegateForFunctionPointer(funcPointer, typeFunc);
            }

            [DllImport("kernel32.dll")]
            private static extern bool FreeLibrary(nint hModule);

            [DllImport("kernel32.dll")]
            private static extern nint GetProcAddress(nint hModule, string procedureName);

            [DllImport("kernel32.dll")]
            private static extern nint LoadLibrary(string dllToLoad);

            /// <summary>
            /// Under default delegate marshalling, strings are passed as ANSI and bool as a 4-byte
            /// Win32 BOOL, so the native signatures must match.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            private delegate bool ConvertToBitmapFile(string sourceFileName, int width, int height, out int resultId);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            private delegate bool GetResultContent(int id, out int size, out nint content);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            private delegate bool ClearResult(int id);

            ClearResult _ClearResultFunc;
            ConvertToBitmapFile _ConvertToBitmapFileFunc;
            GetResultContent _GetResultContentFunc;
            nint _DllHandle = IntPtr.Zero;
        }

        /// <summary>
        /// Finalizing any instance unloads the shared library and drops the cached converter, unless
        /// a conversion is using it; the next CanConvert loads it again.
        /// </summary>
        ~FileToImageOleConverter()
        {
            if (!_ConverterLock.TryEnterWriteLock(0))
            {
                return;
            }

            try
            {
                _Converter?.UnloadLibrary();
                _Converter = null;
            }
            catch (Exception ex)
            { 
                Logger.Current.Error("Не удалось выгрузить библиотеку конвертера внешних файлов в изображение.", ex.Message);
            }
            finally
            {
                _ConverterLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Проверяет, можно ли преобразовать указанный файл.
        /// </summary>
        /// <param name="fileName">Полный путь к файлу или его имя с расширением, которые представляют собой строку, фактическая длина которой находится в пределах от 1 знака до 260 знаков.</param>
        /// <returns>Признак того, возможно ли преобразование указанного файла в растровое изображение.</returns>
        public bool CanConvert(string fileName)
        {
            // The converter depends on kernel32 and a native DLL, so other platforms always report
            // false.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return false;
            }

            // Files recognised by this check are never converted here.
            if (KompasFileToImageConverterBase.IsKompasFile(fileName))
            {
                return false;
            }

            // After the first converter is created, every other file on Windows is reported
            // convertible without inspecting its format.
            if (_Converter != null)
            {
                return true;
            }

            try
            {
                _Converter = new ExternalFileConverter();
            }
            catch (Exception ex)
            {
                Logger.Current.Error("Не удалось создать экземпляр конвертера файлов в растровое изображение.", ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Конвертирует файл указанного формата к растровому формату.
        /// </summary>
        /// <param name="fileName">Полный путь к файлу, который необходимо конвертировать.</param>
        /// <param name="targetSize">Требуемые размеры растрового изображения.</param>
        /// <param name="bitmapResolution">Разрешающая способность создаваемого растрового изображения в точках на дюйм (не используется в текущей реализации).</param>
        /// <returns>Массив с данными растрового изображения.</returns>
        public byte[] Convert(string fileName, Size targetSize, double bitmapResolution)
        {
            // CanConvert also creates the converter on first use; a null converter here means
            // creation failed.
            if (!CanConvert(fileName) || _Converter == null)
            {
                return Array.Empty<byte>();
            }

            // A missing file throws, while an unsupported file returns an empty array.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(string.Format(Welletec.Resources.File_NotFound, fileName));
            }

            try
            {
                int width = System.Convert.ToInt32(targetSize.Width);
                int height = System.Convert.ToInt32(targetSize.Height);

                // Exceptions from here are logged a second time on top of the log entry inside
                // GetExternalFileBitmap, then rethrown.
                _ConverterLock.EnterReadLock();
                try
                {
                    var converter = _Converter;
                    return converter == null ? Array.Empty<byte>() : converter.GetExternalFileBitmap(fileName, width, height);
                }
                finally
                {
                    _ConverterLock.ExitReadLock();
                }
            }
            catch (Exception ex)
            {
                Logger.Current.Error("Не удалось получить растровое изображение из файла.", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Асинхронно конвертирует файл указанного формата к растровому формату.
        /// </summary>
        /// <param name="fileName">Полный путь к файлу, который необходимо конвертировать.</param>
        /// <param name="targetSize">Требуемые размеры растрового изображения.</param>
        /// <param name="bitmapResolution">Разрешающая способность создаваемого растрового изображения в точках на дюйм (не используется в текущей реализации).</param>
        /// <param name="cancellationToken">Токен для принудительного завершения задачи.</param>
        /// <returns>Задача для асинхронной конвертации файла.</returns>
        public async Task<byte[]> ConvertAsync(string fileName, Size targetSize, double bitmapResolution, CancellationToken cancellationToken) =>
            await Task.Run(() => Convert(fileName, targetSize, bitmapResolution), cancellationToken);
    }
}
