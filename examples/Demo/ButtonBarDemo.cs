using System.Windows.Forms;
using Janus.Windows.ButtonBar;

namespace Demo
{
    public partial class MainForm
    {
        /// <summary>
        /// Builds one group per array: the first name is the group caption and the rest are its
        /// items.
        /// </summary>
        private void AddButtonBar()
        {
            ButtonBar bar = new ButtonBar();
            string[][] groups =
            {
                new string[] { "Mail", "Inbox", "Outbox", "Sent Items" },
                new string[] { "Calendar", "Today", "This Week" },
                new string[] { "Contacts", "Customers", "Suppliers" },
            };
            foreach (string[] names in groups)
            {
                ButtonBarGroup group = new ButtonBarGroup();
                group.Text = names[0];
                // Starts at 1 because names[0] is the group caption. {"Calendar", "Today", "This
                // Week"} gives group "Calendar" with two items.
                for (int i = 1; i < names.Length; i++)
                {
                    ButtonBarItem item = new ButtonBarItem();
                    item.Text = names[i];
                    group.Items.Add(item);
                }
                bar.Groups.Add(group);
            }
            // Reads bar.SelectedGroup when the event fires, so it reports the group just selected.
            bar.GroupSelected += delegate { Report("ButtonBar: group " + bar.SelectedGroup.Text + " selected"); };
            bar.ItemClick += delegate(object sender, ItemEventArgs e) { Report("ButtonBar: item " + e.Item.Text + " clicked"); };
            bar.GroupClick += delegate(object sender, GroupEventArgs e) { Report("ButtonBar: group " + e.Group.Text + " clicked"); };
            bar.ItemRenamed += delegate(object sender, ItemEventArgs e) { Report("ButtonBar: item renamed to " + e.Item.Text); };
            AddPart("ButtonBar", bar);
        }
    }
}
