// Stand-in for Material.Icons.Avalonia 3.0.2 (MaterialIconStyles), whose served package needs Avalonia 12.
// MaterialIcon draws itself, so there is nothing to style: the class only keeps App.axaml's include working.
using Avalonia.Styling;

namespace Material.Icons.Avalonia;

public class MaterialIconStyles : Styles
{
}
