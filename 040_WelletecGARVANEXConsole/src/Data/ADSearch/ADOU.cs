/*
 * Describes one organizational unit with its display name, path, depth and the computers assigned
 * to it. The three counts split that list by whether HostId is zero, and each returns 0 while
 * Computers is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.GARVANEX.Console.Data.ADSearch;

public class ADOU : ADElement
{
  public string Name { get; set; } = "";
  public string Path { get; set; } = "";
  public int Level { get; set; } = 0;
  public bool IsSelected { get; set; } = false;

  public int GroupId { get; set; } = 0;

  public List<ADComputer>? Computers { get; set; }

  public int WithoutAgents
  {
    get
    {
      if (Computers != null)
        return Computers.Where(c => c.HostId == 0).Count();
      else
        return 0;
    }
  }
  public int AgentsCount
  {
    get
    {
      if (Computers != null)
        return Computers.Where(c => c.HostId != 0).Count();
      else
        return 0;
    }
  }
  public int ComputersCount
  {
    get
    {
      if (Computers != null)
        return Computers.Count();
      else
        return 0;
    }
  }
}
