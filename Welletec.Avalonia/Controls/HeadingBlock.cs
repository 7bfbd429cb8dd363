using Avalonia.Controls;
using Avalonia.Media;

namespace Welletec.Avalonia.Controls;

/// <summary>Text of a caption: semi-bold, on one line, trimmed with an ellipsis.</summary>
public class HeadingBlock : TextBlock
{
    protected override Type StyleKeyOverride => typeof(TextBlock);

    public HeadingBlock()
    {
        FontWeight = FontWeight.SemiBold;
        TextTrimming = TextTrimming.CharacterEllipsis;
    }
}
