// STAND-IN for MetroFramework, which NuGet does not serve here: only the form, the controls, their properties
// and the enums that the management app's forms use, built on the Windows Forms controls so that they work.
// It draws no Metro theme: the controls look like the plain Windows Forms ones.
using System.Drawing;
using System.Windows.Forms;

namespace MetroFramework
{
    public enum MetroColorStyle
    {
        Default,
        White
    }

    public enum MetroLabelWeight
    {
        Light,
        Regular,
        Bold
    }

    public enum MetroTextBoxSize
    {
        Small,
        Medium,
        Tall
    }
}

namespace MetroFramework.Drawing
{
    public enum MetroBorderStyle
    {
        None,
        FixedSingle
    }
}

namespace MetroFramework.Forms
{
    public class MetroForm : Form
    {
        private MetroFramework.Drawing.MetroBorderStyle _borderStyle;

        public MetroFramework.Drawing.MetroBorderStyle BorderStyle
        {
            get => _borderStyle;
            set
            {
                _borderStyle = value;
                FormBorderStyle = value == MetroFramework.Drawing.MetroBorderStyle.None ? FormBorderStyle.None : FormBorderStyle.FixedSingle;
            }
        }
    }
}

namespace MetroFramework.Controls
{
    public class MetroLabel : Label
    {
        private MetroLabelWeight _fontWeight = MetroLabelWeight.Regular;

        // the label keeps its ForeColor when this is set, as Metro's own theme colour does not apply here
        public bool CustomForeColor { get; set; }

        public MetroLabelWeight FontWeight
        {
            get => _fontWeight;
            set
            {
                _fontWeight = value;
                Font = new Font(Font, value == MetroLabelWeight.Bold ? FontStyle.Bold : FontStyle.Regular);
            }
        }
    }

    public class MetroTextBox : TextBox
    {
        public bool CustomBackground { get; set; }

        public bool CustomForeColor { get; set; }

        // shown by Metro while the box is empty
        public string PromptText { get; set; } = "";

        public MetroColorStyle Style { get; set; }

        public MetroTextBoxSize FontSize { get; set; } = MetroTextBoxSize.Small;
    }

    // Metro's combo box takes no typed text: the user only picks one of its items
    public class MetroComboBox : ComboBox
    {
        public MetroComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }
    }

    public class MetroCheckBox : CheckBox
    {
    }

    public class MetroButton : Button
    {
    }
}
