using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using Microsoft.Win32;

namespace Welletec.GARVANEX.Updater._4._8.Static
{
  public static class UpCommonFunc
  {
    /// <summary>Добавление значения в начало массива</summary>
    public static T[] AppendToStart<T>(ref T[] array, T value)
    {
      // Returns a new array one element longer; the passed array is not changed. For [a, b] and x
      // the result is [x, a, b].
      var res = new T[array.Length + 1];
      res[0] = value; 
      for (int i = 0;i< array.Length; i++)
      {
        res[i+1] = array[i];
      }
      return res;
    }

    /// <summary>Асинхронный метод получения информации о версии Центра Обслуживания из файла</summary>
    /// <param name="url">Url-файла</param>
    /// <param name="maxLen">Максимальный размер считываемых данных</param>
    /// <returns>Строка файла. Если возникли ошибки, то возвращается сообщение от ошибки</returns>
    public static async Task<(bool Success, string Content)> GetHttpString(string url, int maxLen = 1500)
    {
      // Content holds the body, cut to maxLen characters when maxLen > 0, or the exception message
      // on failure. A body is returned even when Success is false.
      var content = "";
      var success = false;
      try
      {
        using (HttpClient Http = new HttpClient() { Timeout = TimeSpan.FromSeconds(120) })
        {
          using (HttpResponseMessage response = await Http.GetAsync(url))
          {
            try {
              content = await response.Content.ReadAsStringAsync();
              if (maxLen > 0 && content.Length > maxLen)
                content = content.Substring(0, maxLen);
            }
            catch { }
            // Only status 200 counts as success; other 2xx codes such as 204 return false.
            if (response.StatusCode == HttpStatusCode.OK) success = true;
          }
        }
      }
      catch (Exception ex)
      {
        content = ex.Message;
      }
      return (success, content);
    }
  }
}
