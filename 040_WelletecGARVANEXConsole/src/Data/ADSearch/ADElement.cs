/*
 * Splits a comma-separated distinguished name into its CN value and stacks of OU and DC values,
 * then exposes them as slash-joined paths and an OU depth. The stacks enumerate last-pushed first,
 * so the paths read from the top of the tree downward.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.GARVANEX.Console.Data.ADSearch;

public class ADElement
{
  public Stack<string>? ou { get; set; }
  public Stack<string>? dc { get; set; }
  public int ouLevel
  {
    get
    {
      if (ou == null) return 0;
      return ou.Count();
    }
  }
  public string ouPath
  {
    get
    {
      if (ou == null) return string.Empty;
      return string.Join('/', ou);
    }
  }
  public string ouName
  {
    get
    {
      if (ou == null) return string.Empty;      
      return (string.IsNullOrEmpty(cn) ? "" : cn + "/") +
            string.Join('/', ou);
    }
  }
  public string dcPath
  {
    get
    {
      if (dc == null) return string.Empty;
      return string.Join('/', dc);
    }
  }
  public int Index { get; set; } = 0;
  public string cn { get; set; } = string.Empty;

  /// <summary>
  /// For "CN=pc1,OU=Sales,OU=HQ,DC=corp,DC=local" this sets cn to pc1 and pushes Sales then HQ,
  /// giving ouPath "HQ/Sales", ouName "pc1/HQ/Sales" and dcPath "local/corp". Existing stacks are
  /// not cleared, so a second call appends; a space after a comma stops the prefix match.
  /// </summary>
  public void Parse(string path)
  {
    string[] vs = path.Split(",");
    if (vs.Count() > 0)
    {
      foreach (string v in vs)
      {
        if (v.StartsWith("CN="))
        {
          cn = v.Substring("CN=".Length);
        }
        if (v.StartsWith("OU="))
        {
          if (ou == null) ou = new();
          ou.Push(v.Substring("OU=".Length));
        }
        if (v.StartsWith("DC="))
        {
          if (dc == null) dc = new();
          dc.Push(v.Substring("DC=".Length));
        }
      }
    }
  }
}
