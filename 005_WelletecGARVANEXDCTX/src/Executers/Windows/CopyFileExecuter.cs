using System.Text;
using System.Text.RegularExpressions;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;


namespace Welletec.GARVANEX.DCTX.Executers.Windows;

public static class CopyFileExecuter
{
    public static string[] Execute(WinCopyFilesParameter copyFilesParameter)
    {
        string copyString = copyFilesParameter.CopySourcePath.TrimUndue();
        string pasteString = copyFilesParameter.CopyDestinationPath.TrimUndue();


        List<string> result = new List<string>();
        result.Add($"Будет выполнено копирование {copyString} в {pasteString}...");


        copyString = copyString.MaterializeEnvironment();
        pasteString = pasteString.MaterializeEnvironment();

        var copySourceIsDirectory = false;

        var associatedFileExtension = "";
        System.IO.FileAttributes attr = System.IO.File.GetAttributes(copyString);

        if ((attr & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory)
        {
            copySourceIsDirectory = true;
        }
        else
        {
            associatedFileExtension = System.IO.Path.GetExtension(copyString).ToLower();
        }

        string pathToCreate;
        bool isPasteFile = false;
        if (pasteString.EndsWith("\\") || pasteString.EndsWith("/"))//output is path for sure
        {
            pathToCreate = pasteString.Substring(0, pasteString.Length - 1);
            isPasteFile = true;
        }
        else if (String.IsNullOrEmpty(System.IO.Path.GetFileName(pasteString)))//it is may be path or file
        {
            isPasteFile = true;
            pathToCreate = pasteString;
        }
        else//it is have file extension - check if it is same as copy file and check for predifined extensions
        {
            string extension = System.IO.Path.GetExtension(pasteString).ToLower();
            string[] extensions = new[] { ".ini", ".config", ".txt", ".cfg", ".cf", ".conf" };
            if ((!String.IsNullOrEmpty(extension) && extension.Equals(associatedFileExtension))
                || extensions.Contains(extension))
             {
                pathToCreate = System.IO.Path.GetDirectoryName(pasteString);
               }
            else
            {
                isPasteFile = true;
                pathToCreate = pasteString;
            }

        }

        
        if (copySourceIsDirectory && !isPasteFile)
        {
            throw new Exception($"Ошибка: Невозможно скопировать директорию {copyFilesParameter.CopySourcePath} в файл {pasteString}");
        }

        if (isPasteFile && !copySourceIsDirectory)
        {
            pasteString = System.IO.Path.Combine(pasteString, System.IO.Path.GetFileName(copyString)) + "*";
        }

        try
        {
            if (!System.IO.Directory.Exists(pathToCreate))
            {
                result.Add($"Создать папку {pathToCreate}...");
                System.IO.Directory.CreateDirectory(pathToCreate);
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"Ошибка при попытке создать папку {pathToCreate}: {ex.Message}");
        }

        List<XCOPYARG> argsList = new List<XCOPYARG>();
        var args = copyFilesParameter.CopyArguments;
        if (!string.IsNullOrEmpty(args))
        {
            argsList = ParseXCOPYArgs(args);
            
            foreach (var arg in argsList)
            {
                //Скорее всего это из-за осутствия терминала
                if (arg.Arg == "p")
                    arg.SetExclude("Запрашивает подтверждение того, нужно ли создать каждый целевой файл");

                if (arg.Arg == "w")
                    arg.SetExclude("Отображает сообщение и ожидает ответа перед началом копирования файлов");

                if (arg.Arg == "b")
                    arg.SetExclude("Копирует символьную ссылку вместо файлов");

                if (arg.Arg == "?")
                    arg.SetExclude("Отображение справки в командной строке");

                if (arg.Arg == "l")
                    arg.SetExclude("Создаёт список файлов, которые копируются, но не копируются");
                
                if (arg.Arg == "u")
                    arg.SetExclude("Копирует файлы из источника, существующего только в месте назначения");

                if (arg.Arg == "-y")
                    arg.SetExclude("Запрашивает подтверждение того, что вы хотите перезаписать существующий целевой файл");

            }
        }

        if (!argsList.Any(arg => arg.Arg == "y"))
        {
            args += " /y";
        }

        if ((copySourceIsDirectory && isPasteFile))
        {
            if (!argsList.Any(arg => arg.Arg == "i"))
            {
                args += " /i";
            }
        }

        if (argsList.Any(arg => arg.Exclude))
        {
            StringBuilder sb = new StringBuilder(args);

            foreach (XCOPYARG arg in argsList.Where(arg => arg.Exclude))
            {
                result.Add($"Аргумент {arg.Arg} удален из списка аргументов: {arg.ExcludeReason}");
                for (int i = arg.StartIndex; i <= arg.EndIndex; i++)
                    sb[i] = '§';
            }

            args = sb.ToString();
            args = args.Replace("§", "");
        }

        var command = "xcopy";
        var arguments = $"{args} \"{copyString}\" \"{pasteString}\"";
        result.Add($"Выполняется {command} {arguments}");
        var (exit, log) = CXE.Execute(command, arguments);
        if (exit == 0)
        {
            result.Add(log);
            return result.ToArray();
        }
        else
        {
            throw new Exception(log);
        }
    }


    private static List<XCOPYARG> ParseXCOPYArgs(string str)
    {
        List<XCOPYARG> args = new List<XCOPYARG>();

        List<int> indexes = new List<int>();
       
        var switchRegex = new Regex(@"/[a-zA-Z\?]");
        var matches = switchRegex.Matches(str);
        foreach (Match match in matches)
        {
            indexes.Add(match.Index);
        }

        var dashSwitchRegex = new Regex(@"/\-[a-zA-Z]");
        matches = dashSwitchRegex.Matches(str);
        foreach (Match match in matches)
        {
            if (!indexes.Contains(match.Index))
                indexes.Add(match.Index);
        }

        indexes = indexes.OrderBy(i => i).ToList();

        int count = 0;

        foreach (int index in indexes)
        {
            XCOPYARG arg = new XCOPYARG();
            arg.StartIndex = index;
            if (count < indexes.Count - 1)
            {
                arg.EndIndex = indexes[++count] - 1;
            }
            else
            {
                //последний - переходим в конец
                arg.EndIndex = str.Length - 1;
            }

            string s = str.Substring(arg.StartIndex + 1, arg.EndIndex - arg.StartIndex);

            int pos = s.IndexOf(":");

            if (pos >= 0)
            {
                arg.Arg = s.Substring(0, pos).Trim().ToLower();
                arg.ArgData = s.Substring(pos + 1).Trim();
            }
            else
            {
                arg.Arg = s.Trim().ToLower();
            }

            args.Add(arg);
        }

        return args;
    }

    public class XCOPYARG
    {
        public string Arg { get; set; }
        public bool Missing { get; set; }
        public bool Exclude { get; set; }
        public string ExcludeReason { get; set; }
        public int StartIndex { get; set; }
        public int EndIndex { get; set; }
        public string ArgData { get; set; }

        public void SetExclude(string reason)
        {
            Exclude = true;
            ExcludeReason = reason;
        }
    }
}
