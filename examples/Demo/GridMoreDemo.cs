using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace Demo
{
    public partial class MainForm
    {
        // The grid's further jobs: filter row, a format condition, editable columns, a child table,
        // a record navigator, a detail grid on the relation, card view, print preview, field chooser
        // and a layout saved and loaded back.
        private void AddGridMore()
        {
            DataSet data = new DataSet("Shop");
            DataTable orders = data.Tables.Add("Orders");
            orders.Columns.Add("Id", typeof(int));
            orders.Columns.Add("Customer", typeof(string));
            orders.Columns.Add("Date", typeof(DateTime));
            orders.Columns.Add("Quantity", typeof(int));
            orders.Columns.Add("Status", typeof(int));
            orders.Columns.Add("Paid", typeof(bool));
            DataTable lines = data.Tables.Add("Lines");
            lines.Columns.Add("OrderId", typeof(int));
            lines.Columns.Add("Item", typeof(string));
            lines.Columns.Add("Price", typeof(decimal));
            // The relation name OrderLines is what the data member path "Orders.OrderLines" uses
            // below.
            data.Relations.Add("OrderLines", orders.Columns["Id"], lines.Columns["OrderId"]);
            string[] customers = { "Ann", "Bob", "Carla", "Dan" };
            for (int i = 1; i <= 8; i++)
            {
                // Customers cycle by i % 4, so i = 1 gives Bob and i = 8 gives Ann. i = 1 is dated
                // 1 January with quantity 3, status 1 and Paid false. i = 8 has quantity 24,
                // status 2 and Paid true. Each order gets two lines priced 2.5 and 5.0.
                orders.Rows.Add(i, customers[i % 4], new DateTime(2026, 1, i), i * 3, i % 3, i % 2 == 0);
                for (int j = 1; j <= 2; j++)
                    lines.Rows.Add(i, "Item " + i + "." + j, 2.5m * j);
            }

            GridEX grid = new GridEX();
            grid.Hierarchical = true;
            grid.SetDataBinding(data, "Orders");
            // The column lookups below need the structure retrieved after binding.
            grid.RetrieveStructure(true);
            grid.FilterMode = FilterMode.Automatic;
            GridEXTable root = grid.RootTable;
            grid.AllowEdit = InheritableBoolean.True;
            grid.AllowAddNew = InheritableBoolean.True;
            grid.AllowDelete = InheritableBoolean.True;
            grid.RecordNavigator = true;
            root.Columns["Customer"].EditType = EditType.TextBox;
            root.Columns["Customer"].ButtonStyle = ButtonStyle.Ellipsis;
            grid.ColumnButtonClick += delegate(object sender, ColumnActionEventArgs e) { Report("Button of " + e.Column.Key + " clicked"); };
            root.Columns["Date"].EditType = EditType.CalendarCombo;
            grid.CalendarTodayText = "Today";
            grid.CalendarNoneText = "None";
            root.Columns["Quantity"].EditType = EditType.IntegerUpDown;
            GridEXColumn status = root.Columns["Status"];
            status.HasValueList = true;
            // Stored values 0 to 2 are shown as names. Status is i % 3, so every row falls in this
            // range.
            status.ValueList.Add(new GridEXValueListItem(0, "New", -1));
            status.ValueList.Add(new GridEXValueListItem(1, "Sent", -1));
            status.ValueList.Add(new GridEXValueListItem(2, "Closed", -1));
            status.EditType = EditType.DropDownList;
            root.Columns["Paid"].EditType = EditType.CheckBox;
            // Paints unpaid orders in red. These are the odd ids.
            GridEXFormatCondition unpaid = new GridEXFormatCondition(root.Columns["Paid"], ConditionOperator.Equal, false);
            unpaid.FormatStyle.ForeColor = Color.Red;
            root.FormatConditions.Add(unpaid);
            grid.FilterApplied += delegate { Report("Filter applied: " + grid.RowCount + " row(s)"); };
            grid.RecordUpdated += delegate { Report("Record updated"); };
            grid.RecordAdded += delegate { Report("Record added: " + orders.Rows.Count + " orders"); };

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Top;
            buttons.Height = 32;
            AddButton(buttons, "Card view", delegate
            {
                // Each click switches between table view and card view.
                grid.View = grid.View == Janus.Windows.GridEX.View.TableView ? Janus.Windows.GridEX.View.CardView : Janus.Windows.GridEX.View.TableView;
            });
            AddButton(buttons, "Print preview", delegate
            {
                // The preview dialog is disposed once the modal dialog closes.
                using (PrintPreviewDialog preview = new PrintPreviewDialog())
                {
                    GridEXPrintDocument document = new GridEXPrintDocument();
                    document.GridEX = grid;
                    // The print includes each order's child lines.
                    document.PrintHierarchical = true;
                    preview.Document = document;
                    preview.ShowDialog(this);
                }
            });
            AddButton(buttons, "Field chooser", delegate { grid.ShowFieldChooser(); });
            AddButton(buttons, "Save and load layout", delegate
            {
                // Round trip in memory. Position is reset to 0 because after saving the stream
                // sits at its end, and loading from there would read nothing.
                using (MemoryStream stream = new MemoryStream())
                {
                    grid.SaveLayoutFile(stream);
                    stream.Position = 0;
                    grid.LoadLayoutFile(stream);
                    Report("Layout saved (" + stream.Length + " bytes) and loaded back");
                }
            });

            // A second grid on the relation path follows the first grid's current order.
            GridEX orderLines = new GridEX();
            // The path follows the relation, so this grid lists the lines of the order that is
            // current in the first grid.
            orderLines.SetDataBinding(data, "Orders.OrderLines");
            orderLines.RetrieveStructure();
            orderLines.Dock = DockStyle.Bottom;
            orderLines.Height = 90;

            // The grid is added first so its Fill takes what the Top buttons and the Bottom detail
            // grid leave. WinForms docks the last-added control first.
            Panel panel = new Panel();
            grid.Dock = DockStyle.Fill;
            panel.Controls.Add(grid);
            panel.Controls.Add(orderLines);
            panel.Controls.Add(buttons);
            AddPart("GridEX features", panel);
        }

        /// <summary>
        /// Adds an auto-sized button to buttons with the given click handler.
        /// </summary>
        private static void AddButton(Control buttons, string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.AutoSize = true;
            button.Click += click;
            buttons.Controls.Add(button);
        }
    }
}
