using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace grdlic
{
    /// <summary>
    /// Calls one exported function of a native library, found by name at the first call
    /// (<see cref="NativeLibrary"/>), through an unmanaged function pointer. Pointer parameters
    /// are passed as <see cref="IntPtr"/>, enum values as their underlying integers. When the
    /// library or the function can't be found, or the arguments don't fit the signature, Invoke
    /// returns <see cref="Status.DLL_NOT_FOUND"/>, <see cref="Status.FUNCTION_NOT_FOUND"/> or
    /// <see cref="Status.MANAGE_ERROR"/> instead of calling.
    /// </summary>
    public sealed class PlatformInvoker
    {
        private delegate object Caller(IntPtr function, object[] args);

        private readonly string _FunctionName;
        private readonly string _LibraryName;
        private readonly Type _ReturnType;
        private readonly Type[] _NativeArgumentTypes;
        private readonly Type _NativeReturnType;
        private readonly CallingConvention _CallingConvention;
        private readonly CharSet _CharSet;
        private readonly object _Sync = new object();

        private IntPtr _Function;
        private Caller _Caller;

        public PlatformInvoker(string functionName, string libraryName, Type returnType, Type[] argumentTypes, CallingConvention callingConvention, CharSet charSet)
        {
            _FunctionName = functionName ?? throw new ArgumentNullException(nameof(functionName));
            _LibraryName = libraryName ?? throw new ArgumentNullException(nameof(libraryName));
            _ReturnType = returnType ?? typeof(void);
            _NativeArgumentTypes = (argumentTypes ?? Type.EmptyTypes).Select(ToNativeType).ToArray();
            _NativeReturnType = ToNativeType(_ReturnType);
            _CallingConvention = callingConvention == CallingConvention.Winapi
                ? (OperatingSystem.IsWindows() && IntPtr.Size == 4 ? CallingConvention.StdCall : CallingConvention.Cdecl)
                : callingConvention;
            _CharSet = charSet;
        }

        /// <summary>
        /// Calls the function with the given arguments and returns its result boxed as the
        /// return type given to the constructor (null for void).
        /// </summary>
        public object Invoke(object[] args)
        {
            args ??= Array.Empty<object>();

            lock (_Sync)
            {
                if (_Function == IntPtr.Zero)
                {
                    if (!TryLoadLibrary(out var library))
                    {
                        return Status.DLL_NOT_FOUND;
                    }

                    if (!TryGetFunction(library, out _Function))
                    {
                        return Status.FUNCTION_NOT_FOUND;
                    }

                    _Caller = BuildCaller();
                }
            }

            if (args.Length != _NativeArgumentTypes.Length)
            {
                return Status.MANAGE_ERROR;
            }

            var nativeArgs = new object[args.Length];
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    nativeArgs[i] = ToNativeValue(args[i], _NativeArgumentTypes[i]);
                }
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is OverflowException || ex is FormatException)
            {
                return Status.MANAGE_ERROR;
            }

            var result = _Caller(_Function, nativeArgs);
            if (_ReturnType == typeof(void))
            {
                return null;
            }

            return _ReturnType.IsEnum ? Enum.ToObject(_ReturnType, result) : result;
        }

        private bool TryLoadLibrary(out IntPtr library)
        {
            // A bare name is searched like a DllImport of this assembly (its folder first); a
            // name with a folder is loaded from there.
            if (Path.GetFileName(_LibraryName) == _LibraryName)
            {
                return NativeLibrary.TryLoad(_LibraryName, typeof(PlatformInvoker).Assembly, null, out library);
            }

            return NativeLibrary.TryLoad(_LibraryName, out library);
        }

        private bool TryGetFunction(IntPtr library, out IntPtr function)
        {
            if (NativeLibrary.TryGetExport(library, _FunctionName, out function))
            {
                return true;
            }

            // As DllImport without ExactSpelling: the "W" (Unicode) or "A" (ANSI) entry point.
            bool unicode = _CharSet == CharSet.Unicode || (_CharSet == CharSet.Auto && OperatingSystem.IsWindows());
            return _CharSet != CharSet.None && NativeLibrary.TryGetExport(library, _FunctionName + (unicode ? "W" : "A"), out function);
        }

        private Caller BuildCaller()
        {
            var method = new DynamicMethod("Invoke_" + _FunctionName, typeof(object), new[] { typeof(IntPtr), typeof(object[]) }, typeof(PlatformInvoker).Module, true);
            var il = method.GetILGenerator();
            for (int i = 0; i < _NativeArgumentTypes.Length; i++)
            {
                il.Emit(OpCodes.Ldarg_1);
                il.Emit(OpCodes.Ldc_I4, i);
                il.Emit(OpCodes.Ldelem_Ref);
                il.Emit(OpCodes.Unbox_Any, _NativeArgumentTypes[i]);
            }

            il.Emit(OpCodes.Ldarg_0);
            il.EmitCalli(OpCodes.Calli, _CallingConvention, _NativeReturnType, _NativeArgumentTypes);
            if (_NativeReturnType == typeof(void))
            {
                il.Emit(OpCodes.Ldnull);
            }
            else
            {
                il.Emit(OpCodes.Box, _NativeReturnType);
            }

            il.Emit(OpCodes.Ret);
            return (Caller)method.CreateDelegate(typeof(Caller));
        }

        private static Type ToNativeType(Type type)
        {
            if (type.IsPointer || type.IsByRef)
            {
                return typeof(IntPtr);
            }

            return type.IsEnum ? Enum.GetUnderlyingType(type) : type;
        }

        private static object ToNativeValue(object value, Type nativeType)
        {
            if (nativeType == typeof(IntPtr))
            {
                return value switch
                {
                    null => IntPtr.Zero,
                    IntPtr ptr => ptr,
                    UIntPtr uptr => (IntPtr)(long)(ulong)uptr,
                    Pointer pointer => PointerToIntPtr(pointer),
                    _ => (IntPtr)Convert.ToInt64(value)
                };
            }

            if (value is Enum)
            {
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            }

            if (value != null && value.GetType() == nativeType)
            {
                return value;
            }

            // Integers are converted to the parameter's integer type keeping their bits, so an
            // unsigned and a signed value of one size pass alike (e.g. 0xFFFFFFFF as Int32 -1).
            if (value is sbyte or byte or short or ushort or int or uint or long or ulong)
            {
                ulong b = value is sbyte or short or int or long ? unchecked((ulong)Convert.ToInt64(value)) : Convert.ToUInt64(value);
                switch (Type.GetTypeCode(nativeType))
                {
                    case TypeCode.SByte: return unchecked((sbyte)b);
                    case TypeCode.Byte: return unchecked((byte)b);
                    case TypeCode.Int16: return unchecked((short)b);
                    case TypeCode.UInt16: return unchecked((ushort)b);
                    case TypeCode.Int32: return unchecked((int)b);
                    case TypeCode.UInt32: return unchecked((uint)b);
                    case TypeCode.Int64: return unchecked((long)b);
                    case TypeCode.UInt64: return b;
                }
            }

            return Convert.ChangeType(value, nativeType);
        }

        private static unsafe IntPtr PointerToIntPtr(Pointer pointer)
        {
            return (IntPtr)Pointer.Unbox(pointer);
        }
    }
}
