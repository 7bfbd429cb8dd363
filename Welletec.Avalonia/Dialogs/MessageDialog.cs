using Avalonia.Controls;
using Avalonia.Layout;
using Welletec.Avalonia.Controls;

namespace Welletec.Avalonia.Dialogs;

/// <summary>Modal window with a message and an OK button.</summary>
public class MessageDialog : CustomWindow
{
    public MessageDialog(string message, string title)
    {
        Title = title ?? string.Empty;
        Width = 360;
        SizeToContent = SizeToContent.Height;
        CanResize = false;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        Padding = new global::Avalonia.Thickness(16);

        var button = new Button { Content = "OK", IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Center };
        button.Click += (_, _) => Close();
        Content = new StackPanel
        {
            Spacing = 16,
            Children = { new TextBlock { Text = message, TextWrapping = global::Avalonia.Media.TextWrapping.Wrap }, button }
        };
    }

    /// <summary>Shows the message over <paramref name="owner"/> and waits until it is closed.</summary>
    public static Task ShowMessageAsync(Window owner, string message, string title = null) =>
        new MessageDialog(message, title ?? owner?.Title).ShowDialog(owner);
}
