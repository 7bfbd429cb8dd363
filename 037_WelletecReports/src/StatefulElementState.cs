using System.Runtime.InteropServices;

namespace Welletec.Reports;

/// <summary>
/// Exposed to COM with a fixed Guid, so member order and values must stay the same for COM clients.
/// </summary>
[Guid("59DF07DE-45B5-45D1-9DD9-71A156EAFDF7")]
[ComVisible(true)]
public enum StatefulElementState
{
    Normal,
    New,
    Changed,
    Destroyed,
    // Saved or freshly loaded: nothing edited since.
    NotEdited = Normal
}
