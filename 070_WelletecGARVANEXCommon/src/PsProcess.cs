/*
 * Decides whether a PowerShell script may run, then runs it and returns its captured output.
 * ExecutePowershell first asks powershell.exe for the execution policy and weighs it against the
 * CommonData environment flags. It then probes the shell's output code pages and reads the
 * script's Authenticode signature as JSON, and each stage can set ok, set ignoreStatus or throw.
 * Only when ok ends up true does it build a wrapper command that runs the script under Bypass and
 * collects every stream into a UTF-8 temp file. The static code-page fields are shared by all
 * calls, and the step string gathers a trail for the log and error messages.
 */
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Welletec.GARVANEX.Common;

public static class PsProcess
{
    /// <summary>
    /// Fallback code pages written into the wrapper command when no probe has set the matching
    /// field.
    /// </summary>
    private const int outCodePageDefault = 866;
    private const int soutCodePageDefault = 20127;
    /// <summary>
    /// -1 means not yet probed; once the first successful probe sets a value, it is kept for the
    /// life of the process and reused by every later call.
    /// </summary>
    private static int outCodePage = -1;
    private static int soutCodePage = -1;

    public static string ExecutePowershell(string filePath, string arguments = "")
    {
        //filePath - файл скрипта, который планируется проверить и выполнить
        string step = "start";
        var ok = false;
        // A path starting with two backslashes is a UNC share and is treated as remote by the
        // RemoteSigned rules below.
        var network = filePath.StartsWith(@"\\");
        Encoding encoding = null;
        var checkMsg = "";
        var executionPolicy = "";
        // When true, signature problems become notes in checkMsg instead of exceptions; it is set
        // only for Restricted under Staging or Development, and for AllSigned or RemoteSigned
        // under Development.
        var ignoreStatus = false;
        var exceptionMsg = "Возможны проблемы при выполнении скрипта: ";
        var psCodePage = 65001;
        // Messages indexed by the numeric Status from Get-AuthenticodeSignature; index 2 is the
        // unsigned case, and 0 and 7 are the statuses accepted below.
        var scriptSignatureStatus = new[]
        {
            "Подпись верифицирована",
            "Недействительный сертификат",
            "Скрипт не подписан",
            "Неизвестная ошибка",
            "Сертификат отозван",
            "Срок действия сертификата истек",
            "Ненадежный издатель",
            "Доверенный издетель",
            "Нет найденной подписи (???)",
            "Подпись не верифицирована"
        };

        step = "Get-ExecutionPolicy";
        var command = @"Get-ExecutionPolicy";
        executionPolicy = OrdinaryProcess.RunScript("powershell.exe", "& {" + command + "}", 1).output.Trim();
        step += ": " + executionPolicy;
        // Only Unrestricted, and RemoteSigned for a local path outside Development, set ok here;
        // every other policy leaves ok false, so the signature block must set it, and an unlisted
        // policy falls through with an empty checkMsg.
        if (executionPolicy == "Unrestricted")
        {
            checkMsg = @"Разрешено выполнение сценариев (скриптов) powershell";
            ok = true;
        }
        else if (executionPolicy == "Restricted")
        {
            // Production fails before any further PowerShell launches.
            if (CommonData.Production)
                throw new Exception("Текущими политиками запрещено выполнение любых сценариев (скриптов) powershell");

            checkMsg = @"Запрещено выполнение любых сценариев (скриптов) powershell";
            if (CommonData.Staging)
            {
                checkMsg += ", но в режиме Staging скрипт будет выполнен, если он подписан \U0001F603";
                ignoreStatus = true;
            }
            else if (CommonData.Development)
            {
                checkMsg += ", но в режиме Development скрипт будет выполнен \U0001F603";
                ignoreStatus = true;
            }
        }
        else if (executionPolicy == "AllSigned")
        {
            checkMsg = @"Разрешено выполнение только подписанных сценариев (скриптов) powershell";
            if (CommonData.Development)
            {
                checkMsg += ", но в режиме Development даже неподписанный скрипт будет выполнен \U0001F603";
                ignoreStatus = true;
            }
        }
        else if (executionPolicy == "RemoteSigned")
        {
            checkMsg = @"Разрешено выполнение локальных сценариев (скриптов) и удаленных подписанных сценариев";
            if (CommonData.Development)
            {
                checkMsg += ", но в режиме Development даже неподписанный скрипт будет выполнен \U0001F603";
                ignoreStatus = true;
            }
            else
            {
                // A local script is allowed at once, while a UNC script waits on its signature;
                // for example, C:\s.ps1 gives ok true and \\srv\s.ps1 gives ok false.
                ok = !network;
            }
        }

        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); //при .NET Core для работы GetEncoding требуется зарегистрироваться

        var cultEncoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.OEMCodePage);
        Console.WriteLine($"CultureEncoding: {cultEncoding.CodePage} ({cultEncoding.EncodingName})");


        command = @"$OutputEncoding.CodePage";
        step += @"; OutputEncoding.CodePage";
        var x = OrdinaryProcess.RunScript("powershell.exe", "& {" + command + "}", 1);
        if (!string.IsNullOrEmpty(x.output))
        {
            if (int.TryParse(x.output, out psCodePage))
            {
                // Only the first successful parse fills soutCodePage, which later sets
                // $OutputEncoding in the wrapper.
                if (soutCodePage == -1) soutCodePage = psCodePage;
                encoding = Encoding.GetEncodings().ToList().Find(enc => enc.CodePage == psCodePage)?.GetEncoding();
                step += ": " + (encoding?.EncodingName ?? "???");
            }
            else
                step += ": no parse " + x.output;
        }
        else
        {
            step += ": empty";
        }


        command = @"[Console]::OutputEncoding.CodePage";
        step += @"; OutputEncoding.CodePage";
        x = OrdinaryProcess.RunScript("powershell.exe", "& {" + command + "}", 1);
        if (!string.IsNullOrEmpty(x.output))
        {
            if (int.TryParse(x.output, out psCodePage))
            {
                // Only the first successful parse fills outCodePage, which later sets
                // [Console]::OutputEncoding in the wrapper.
                if (outCodePage == -1) outCodePage = psCodePage;
                encoding = Encoding.GetEncodings().ToList().Find(enc => enc.CodePage == psCodePage)?.GetEncoding();
                step += ": " + (encoding?.EncodingName ?? "???");
            }
            else
            {
                step += ": no parse " + x.output;
            }
        }
        else
        {
            step += ": empty";
        }

        // Checked only after the three PowerShell probes above have run.
        if (!File.Exists(filePath)) throw new Exception("Файл не найден: " + filePath);

        // The path goes inside single quotes after SQLEscape, and ConvertTo-Json turns the
        // signature object into text that is parsed below.
        command = @"Get-AuthenticodeSignature '" + filePath.SQLEscape() + @"' | ConvertTo-Json";

        step += @"; Get-AuthenticodeSignature";
        // Defaults to the unsigned index, so output without a Status property is treated as an
        // unsigned script.
        var statusCode = 2;
        var statusMessage = "";
        var z = OrdinaryProcess.RunScript("powershell.exe", "& {" + command + "}", 2);
        if (!string.IsNullOrEmpty(z.output))
        {
            // Malformed JSON throws here and ends the call.
            var jsonResult = JsonSerializer.Deserialize<JsonObject>(z.output);
            if (jsonResult is { })
            {
                step += ": json OK";
                if (jsonResult.TryGetPropertyValue("Status", out var stat) && stat is { })
                {
                    int.TryParse(stat.ToString().Trim(), out statusCode);
                }

                if (jsonResult.TryGetPropertyValue("StatusMessage", out stat) && stat is { })
                {
                    statusMessage = stat.ToString().Trim();
                }

                step += $", status {statusCode}";

                // An unsigned script is blocked, unless ignoreStatus is set, under AllSigned or
                // under RemoteSigned from a UNC path; under any other policy, Restricted included,
                // it is allowed. Example: RemoteSigned with \\srv\s.ps1 outside Development
                // throws.
                if (statusCode == 2)
                {
                    if (executionPolicy == "RemoteSigned" & network || executionPolicy == "AllSigned")
                    {
                        if (ignoreStatus)
                        {
                            checkMsg = checkMsg + "\n" + exceptionMsg + scriptSignatureStatus[statusCode] + ", но скрипт будет отправлен на выполнение";
                            ok = true;
                        }
                        else
                        {
                            throw new Exception($"Скрипт не будет выполнен({scriptSignatureStatus[statusCode]}): {statusMessage}. {checkMsg}");
                        }
                    }
                    else
                    {
                        ok = true;
                    }
                }


                // A JSON null SignerCertificate fails the is-check, so ok keeps whatever was
                // decided so far.
                if (jsonResult.TryGetPropertyValue("SignerCertificate", out var sig) && sig is { })
                {
                    // Statuses 0 and 7 always allow the run and log the certificate subject when
                    // one is present.
                    if (statusCode == 0 || statusCode == 7)
                    {
                        ok = true;
                        stat = CommonFunc.GetNode(sig, "Subject");
                        if (stat is { })
                        {
                            CommonData.LogInfo(scriptSignatureStatus[statusCode] + ". Издатель: " + stat.ToString().Trim());
                        }
                        else
                        {
                            CommonData.LogWarning(scriptSignatureStatus[statusCode] + ". Не найдена секция SignerCertificate.Subject");
                        }
                    }
                    else if (executionPolicy == "RemoteSigned" || executionPolicy == "AllSigned")
                    {
                        // The range check keeps the lookup inside the ten array entries; any other
                        // code gets a generic message.
                        if (statusCode >= 0 && statusCode <= 9)
                        {
                            if (ignoreStatus)
                            {
                                checkMsg = checkMsg + "\n" + exceptionMsg + scriptSignatureStatus[statusCode] + ", но скрипт будет отправлен на выполнение";
                                ok = true;
                            }
                            else
                            {
                                throw new Exception($"Скрипт не будет выполнен({scriptSignatureStatus[statusCode]}): {statusMessage}. {checkMsg}");
                            }
                        }
                        else if (ignoreStatus)
                        {
                            checkMsg = checkMsg + "\n" + exceptionMsg + "Неизвестный статус подписи, но скрипт будет отправлен на выполнение";
                            ok = true;
                        }
                        else
                        {
                            throw new Exception("Скрипт не будет выполнен (Неизвестный статус подписи). " + checkMsg);
                        }
                    }
                    else
                    {
                        ok = true;
                    }
                }
            }
            else
            {
                step += ": json fail";
            }
        }
        else
        {
            // Without signature information ok is left untouched, so the policy result alone
            // decides.
            checkMsg += "\nНе удалось получить информацию о цифровой подписи скрипта";
            step += ": empty";
        }


        if (ok)
        {
            if (ignoreStatus) step += ", ignore status >> ";
            step += " run allow true ))";

            // The wrapper writes the script's output to this file, and it is read back after the
            // run.
            var tempFilePath = CommonFunc.GetDestinationPath(Path.GetTempPath(), "psout.log", checkUniqueness: true);
            encoding = Encoding.UTF8;

            var tempCmdFile = CommonFunc.GetDestinationPath(Path.GetTempPath(), "run.ps1", checkUniqueness: true);

            // *>&1 merges all PowerShell streams into $o, so errors and warnings also reach the
            // log file; the code-page lines use the probed values or the defaults.
            command = $@"   
                            [Console]::OutputEncoding = [System.Text.Encoding]::GetEncoding({(outCodePage == -1 ? outCodePageDefault : outCodePage)})
                            $OutputEncoding = [System.Text.Encoding]::GetEncoding({(soutCodePage == -1 ? soutCodePageDefault : soutCodePage)})
                            $o = @()
                            $o += & '{filePath.SQLEscape()}' {arguments} *>&1 
                            $o | Out-File -Encoding UTF8 -FilePath '{tempFilePath.SQLEscape()}' -Force";

            // Bypass applies only to this wrapper process; the checks above are what decide
            // whether the run happens.
            command = "-NoProfile -NonInteractive -ExecutionPolicy Bypass -Command \"" + command + "\"";

            step += "\r\n>> Run command: \r\n" + command;
            (string, string output, string, int exitCode) res = ("", "", "", -1);
            // Blocks the calling thread until the asynchronous run finishes.
            res = AsyncHelper.RunSync(() => OrdinaryProcess.RunScriptAsync("powershell.exe", command, 30));
            // The wrapper's console output comes first, then the log file text or a note that the
            // file is missing.
            var sout = res.output.Empty() ? "" : res.output + "\r\n";
            if (File.Exists(tempFilePath))
            {
                sout += File.ReadAllText(tempFilePath);
            }
            else
            {
                sout += "Не найден файл выходных данных процесса выполнения скрипта " + tempFilePath;
            }

            // Exit code 0 returns checkMsg followed by the output, or a fixed success message if
            // the output is empty; any other code throws with the step trail and the output
            // shortened by Left(450).
            if (res.exitCode == 0)
            {
                sout = checkMsg + "\n" + (string.IsNullOrEmpty(sout) ? "Выполнение скрипта завершено без ошибок" : sout);
                CommonData.LogInfo(
                    $"Выполнение скрипта завершено с кодом {res.exitCode}:\r\n>> Details: {step}\r\n>> Выходные данные:\r\n{sout.Left(450)}");
                return sout;
            }

            throw new Exception(
                $"Выполнение скрипта завершено с кодом {res.exitCode}:\r\n>> Details: {step}\r\n>> Выходные данные:\r\n{sout.Left(450)}");
        }

        // Reached whenever no check set ok, for example AllSigned with a script whose signature
        // query returned nothing.
        throw new Exception(@"Скрипт не выполнен: " + checkMsg);
    }
}
