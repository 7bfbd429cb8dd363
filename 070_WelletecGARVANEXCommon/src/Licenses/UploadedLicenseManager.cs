/*
 * Loads an assembly from a file, creates its license manager type through a parameterless
 * constructor and drives it by reflection. Every call goes through InvokeMethod, which looks up a
 * public method by name and returns null when the type, instance or method is missing or the call
 * throws. Login and Logout run InvokeLogin and InvokeLogout on a worker task under a timeout. Each
 * of those calls the manager and then GetStatus, which combines the status code, its description
 * and host details from GetInfo. Load failures are only logged and leave the fields null.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Common.Licenses
{
    public class UploadedLicenseManager
    {
        /// <summary>
        /// Stays null when the path is empty, the file is missing, loading fails or no type has
        /// that full name; InvokeMethod then returns null for every call.
        /// </summary>
        public Type LicenseManagerType;

        private Assembly DLL;
        private object Instance;
        private object Info;

        /// <summary>
        /// True whenever the assembly loaded, even if the manager type or its instance is missing.
        /// </summary>
        public bool AssemblyLoadContextBusy => DLL != null;

        public UploadedLicenseManager (string dllPath)
        {

            // An empty path skips loading entirely and leaves every field null.
            if (dllPath != "")
            {
                string fullPath = System.IO.Path.GetFullPath(dllPath);
                if (System.IO.File.Exists(fullPath))
                {
                    try
                    {
                        // Any exception during loading or type lookup is caught by the outer
                        // handler and only written to the console.
                        DLL = Assembly.LoadFrom(fullPath);
                        if (DLL != null)
                        {
                            if (DLL.GlobalAssemblyCache)
                            { Console.WriteLine($"Сборка {DLL.GetName().Version} загружена из GAC"); }

                            LicenseManagerType = DLL?.GetType("Welletec.LicenseManager");

                            if (LicenseManagerType != null)
                            {
                                try
                                {
                                    // Needs a public parameterless constructor. If creation
                                    // throws, Instance stays null but the type is kept, so AssInfo
                                    // receives null and prints only the assembly list.
                                    Instance = Activator.CreateInstance(LicenseManagerType);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine("Ошибка создания объекта " + LicenseManagerType.FullName + ": " + ex.Message);
                                }

                                AssInfo.WelletecNativeInfo(Instance?.GetType());
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"LoadDll error: {ex.GetType()} {ex.Message}");
                    }
                }
                
            }

        }

        public void UnloadDll()
        {
           
            bool IsDLL = DLL != null;

        }

        /// <summary>
        /// Returns "ip(name:port)" followed by any error message, or an empty string. Both info
        /// types must exist in the loaded assembly, and the GetInfo result and its Lm value must be
        /// exactly those types, not subclasses. Example: if Lm lacks all three host properties and
        /// ErrorMessage is "E", the result is "(:) E".
        /// </summary>
        public string GetInfo(int FeatureCode)
        {
            string sInfo = "";

            if (DLL != null && Instance != null)
            {
                var types = DLL.GetTypes();
               
                try
                {
                    var TypeInfo = DLL?.GetType("Welletec.Guardant.GuardantInfo");

                    var TypeLm = DLL?.GetType("Welletec.Guardant.Lm");

                    if (TypeInfo != null && TypeLm != null)
                    {
                        // FeatureCode is boxed and goes through the single-argument overload,
                        // which wraps it in a one-element array.
                        var info = InvokeMethod("GetInfo", FeatureCode);

                        if (info != null && info.GetType() == TypeInfo)
                        {
                            var errMsg = info?.GetType()?.GetProperty("ErrorMessage")?.GetValue(info)?.ToString() ?? "";

                            var lm = info?.GetType()?.GetProperty("Lm")?.GetValue(info);

                            if (lm != null)
                            {
                                lm.GetType();
                                if (lm.GetType() == TypeLm)
                                {
                                    var ip = lm.GetType()?.GetProperty("HostIp")?.GetValue(lm)?.ToString() ?? "";
                                    var hName = lm.GetType()?.GetProperty("HostName")?.GetValue(lm)?.ToString() ?? "";
                                    var port = lm.GetType()?.GetProperty("HostPort")?.GetValue(lm)?.ToString() ?? "";

                                    sInfo = $"{ip}({hName}:{port})";
                                }
                            }

                            // When only an error message exists, Trim drops the leading space, so
                            // sInfo is just the message.
                            if(!String.IsNullOrEmpty(errMsg))
                                    sInfo = (sInfo + " " + errMsg).Trim();
                        }
                    }
                }
                catch
                {
                    // Ignore "GetInfo(int) not found" 
                }
            }

            return sInfo;
        }

       /// <summary>
       /// GetMethod throws when the type has several overloads with that name. That exception, like
       /// one thrown by the invoked method, is logged and becomes a null result. The parameters
       /// must match the target signature in count and type.
       /// </summary>
       public object InvokeMethod(string strMethodName, object[] parameters)
        {
            if (LicenseManagerType != null)
            {
                if (Instance != null)
                {
                    try
                    {
                       MethodInfo? methodInfo = LicenseManagerType.GetMethod(strMethodName);
                       if (methodInfo != null) return methodInfo.Invoke(Instance, parameters);
                     }
                    catch (Exception ex)
                    {
                        Console.WriteLine("InvokeMethod(" + strMethodName + ") error: " + ex.Message);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps a single value in an array; an int or string argument lands here rather than in
        /// the array overload.
        /// </summary>
        public object InvokeMethod(string strMethodName, object parameter)
        {
            object[] parameters = new object[1];
            parameters[0] = parameter;

            return InvokeMethod(strMethodName, parameters);

       }

        /// <summary>
        /// Status is set only when GetStatus returns an int, and strStatus only when
        /// GetStatusDescription for that code returns a string. strInfo holds the GetInfo text, or
        /// a fixed note when that text is empty.
        /// </summary>
        private (int? Status, string? strStatus, string strInfo) GetStatus(int FeatureCode)
        {
            string strInfo = "";

            int? Status = null;
            string? strStatus = null;

            if (Instance != null)
            {
                try
                {
                    var stat = InvokeMethod("GetStatus", FeatureCode);
                    if (stat != null && stat is int)
                    {
                        int i = (int)stat;

                        Status = i;

                        stat = InvokeMethod("GetStatusDescription", i);

                        if (stat != null && stat is string)
                            strStatus = stat?.ToString();
                    }

                    var info = GetInfo(FeatureCode);
                   
                    if (!string.IsNullOrEmpty(info))
                        strInfo = (strInfo + " " + info).Trim();
                    else 
                        strInfo = (strInfo + " Метод GetInfo не найден").Trim(); 
                }
                catch (Exception ex)
                {
                    strInfo += ex.Message;
                    Console.WriteLine("GetStatus error: " + ex.Message);
                }
            }

            return (Status, strStatus, strInfo);
        }

        /// <summary>
        /// Runs InvokeLogin on a thread-pool task and waits up to TimeoutSec seconds. On timeout
        /// the task is not cancelled; the method returns the captured locals as they stand, with
        /// msg set to "Login Timeout".
        /// </summary>
        public (bool LicenseIsOk, int? Status, string? StatusDesc, string msg) Login(int FeatureCode, int TimeoutSec)
        {

                bool ResultIsOk = false;
                string msg = "";
                int? status = null;
                string? statusDesc = null;

                var task = Task.Run(() =>
                {
                    (bool Valid,
                        int? status,
                        string? statusDesc,
                        string msg) result = InvokeLogin(FeatureCode);

                    // These assignments reach the outer locals because the lambda captures them.
                    ResultIsOk = result.Valid;
                    status = result.status;
                    statusDesc = result.statusDesc;
                    msg = result.msg;
                });
            try
            {
                if (!task.Wait(TimeSpan.FromSeconds(TimeoutSec)))
                {
                    msg = "Login Timeout";
                    Console.WriteLine("Login Timeout");
                }
            }
            catch (TimeoutException)
            {
                msg = "Login Timeout";
                Console.WriteLine("Wait(Login) error: Timeout");
            }
            catch (Exception ex)
            {
                // If InvokeLogin throws, Wait rethrows it wrapped in an AggregateException, and
                // the wrapper's message becomes msg.
                msg = ex.Message;
                Console.WriteLine("Wait(Login) error: " + ex.Message);
            }

            return (ResultIsOk, status, statusDesc, msg);
        }

        /// <summary>
        /// Follows the same pattern as Login, but calls InvokeLogout and uses "Logout Timeout" as
        /// the timeout message.
        /// </summary>
        public (bool LicenseIsOk, int? Status, string? StatusDesc, string msg) Logout(int FeatureCode, int TimeoutSec)
        {
            bool ResultIsOk = false;
            string msg = "";
            int? status = null;
            string? statusDesc = null;

            var task = Task.Run(() =>
            {
                (bool Valid,
                    int? status,
                    string? statusDesc,
                    string msg) result = InvokeLogout(FeatureCode);

                ResultIsOk = result.Valid;
                status = result.status;
                statusDesc = result.statusDesc;
                msg = result.msg;
            });
            try
            {
                if (!task.Wait(TimeSpan.FromSeconds(TimeoutSec)))
                {
                    msg = "Logout Timeout";
                    Console.WriteLine("Logout Timeout");
                }
            }
            catch (TimeoutException)
            {
                msg = "Logout Timeout";
                Console.WriteLine("Wait(Logout) error: Timeout");
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                Console.WriteLine("Wai(Logout) error: " + ex.Message);
            }

            return (ResultIsOk, status, statusDesc, msg);
        }

        public (bool LicenseIsOk, int? Status, string? StatusDesc, string msg) InvokeLogin(int FeatureCode)
        {
            bool ResultIsOk = false;
            string msg = "";
            int? status = null;
            string? statusDesc = null;

            if (Instance != null)
            {
                // SetSection is sent before Login on every attempt, and its result is not checked.
                var res = InvokeMethod("SetSection", "Complex");
                try
                {
                    var logSt = InvokeMethod("Login", FeatureCode);
                }
                catch (Exception ex)
                {
                    msg = "Login error: " + ex.Message;
                    Console.WriteLine($"Login({FeatureCode}) error: {ex.Message}");
                }
                finally
                {
                    // Status is read in finally, so the result reflects the manager's state even
                    // when Login failed. Success means status 0; a status of 3 gives LicenseIsOk
                    // false with status 3.
                    var t1 = GetStatus(FeatureCode);
                    status = t1.Status;
                    statusDesc = t1.strStatus;
                    // msg joins the Login error text, if any, with the info text from GetStatus.
                    msg = (msg + " " + t1.strInfo).Trim();
                    ResultIsOk = status != null && status == 0;
                }
            }

            return (ResultIsOk, status, statusDesc, msg);
        }


        public (bool LicenseIsOk, int? Status, string? StatusDesc, string msg) InvokeLogout(int FeatureCode)
        {
            bool ResultIsOk = false;
            string msg = "";
            int? status = null;
            string? statusDesc = null;

            if (Instance != null)
            {
                try
                {
                    var logOtSt = InvokeMethod("Logout", FeatureCode);
                }
                catch (Exception ex)
                {
                    msg = "Logout error: " + ex.Message;
                    Console.WriteLine($"Logout({FeatureCode}) error: {ex.Message}");
                }
                finally
                {
                    // Unlike InvokeLogin, this does not add the status info text to msg, which
                    // holds only a Logout error message if one occurred.
                    var t1 = GetStatus(FeatureCode);
                    status = t1.Status;
                    statusDesc = t1.strStatus;

                    // A status of 0 after Logout is reported as LicenseIsOk true.
                    ResultIsOk = status != null && status == 0;
                }
             }

            return (ResultIsOk, status, statusDesc, msg);
        }
    }
}
