/*
 * Holds one computer found in the directory: its parsed path, display name, operating system,
 * address, a HostId and selection flags, plus the inherited OU and DC stacks.
 */
using System;

namespace Welletec.GARVANEX.Console.Data.ADSearch;

public class ADComputer : ADElement
{
  public string Path { get; set; } = string.Empty;
  public string FullName { get; set; } = string.Empty;
  public string OS { get; set; } = string.Empty;
  public string IP { get; set; } = string.Empty;
  public int HostId { get; set; } = 0;
  public bool IsSelected { get; set; } = false;
  public bool? Linux { get; set; }
}
