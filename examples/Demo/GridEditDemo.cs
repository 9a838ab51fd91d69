using System;
using System.Windows.Forms;
using Janus.Windows.GridEX.EditControls;

namespace Demo
{
    public partial class MainForm
    {
        // The grid's edit controls: a masked box, a numeric box and a numeric edit box with a button.
        private void AddGridEdit()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.FlowDirection = FlowDirection.TopDown;

            MaskEdit mask = new MaskEdit();
            mask.Mask = "(jjj) jjj-jjjj";
            mask.Width = 160;
            // Set as ten bare digits. The handler shows the masked Text next to UnmaskedText.
            mask.Text = "5551234567";
            mask.TextChanged += delegate { Report("MaskEdit: " + mask.Text + " (unmasked " + mask.UnmaskedText + ")"); };

            NumericEdit number = new NumericEdit();
            number.FormatMask = NumericEditFormatMask.Currency;
            number.Width = 160;
            number.Value = 1234.5m;
            number.ValueChanged += delegate { Report("NumericEdit: " + number.Value); };

            NumericEditBox box = new NumericEditBox();
            // Int32 values, so the box holds whole numbers such as 42.
            box.ValueType = NumericEditValueType.Int32;
            box.ButtonType = EditButtonType.SingleButton;
            box.Width = 160;
            box.Value = 42;
            box.ValueChanged += delegate { Report("NumericEditBox: " + box.Value); };
            // The button reports the value at the moment it is clicked.
            box.ButtonClick += delegate { Report("NumericEditBox button: " + box.Value); };

            panel.Controls.Add(mask);
            panel.Controls.Add(number);
            panel.Controls.Add(box);
            AddPart("Grid edit controls", panel);
        }
    }
}
