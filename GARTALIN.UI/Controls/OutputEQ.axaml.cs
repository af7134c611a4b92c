/*
 * Avalonia user control whose constructor only loads its markup-defined layout.
 */
using Avalonia.Controls;
using GARTALIN.UI.Controls.EQ;


namespace GARTALIN.UI.Controls;

    public partial class OutputEQ : UserControl
    {
        public OutputEQ()
        {
            InitializeComponent();

        }
    }
