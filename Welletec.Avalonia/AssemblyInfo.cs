using Avalonia.Metadata;

// SwitchConverter and Case are written in the default Avalonia namespace of the views.
[assembly: XmlnsDefinition("https://github.com/avaloniaui", "Welletec.Avalonia")]
