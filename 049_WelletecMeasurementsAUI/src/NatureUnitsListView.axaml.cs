using System.ComponentModel;
using System.Linq;
using Avalonia.Controls;

namespace Welletec.Measurements.AUI;

/// <summary>
/// Представление списка единиц измерения.
/// </summary>
public partial class NatureUnitsListView : UserControl
{
    /// <summary>
    /// Конструктор по умолчанию.
    /// </summary>
    public NatureUnitsListView()
    {
        InitializeComponent();
    }

    private void OnUnitContextMenuOpening(object sender, CancelEventArgs e)
    {
        // With no units listed, the copy item has no unit to act on, so the menu stays closed.
        if (!_UnitsListBox.Items.Any())
        {
            e.Cancel = true;
        }
    }
}
