using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.ExplorerBar;

namespace Demo
{
    public partial class MainForm
    {
        // An ExplorerBar with a few groups; its events go to the status line.
        private void AddExplorerBar()
        {
            ExplorerBar bar = new ExplorerBar();
            // Two 16x16 images are drawn at run time. Each circle is inset by 1 pixel, at 1,1 with
            // size 14x14, so it fits inside the bitmap.
            bar.ImageList = new ImageList();
            foreach (Color color in new Color[] { Color.Goldenrod, Color.SeaGreen })
            {
                Bitmap image = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(image))
                    g.FillEllipse(new SolidBrush(color), 1, 1, 14, 14);
                bar.ImageList.Images.Add(image);
            }

            ExplorerBarGroup tasks = new ExplorerBarGroup();
            tasks.Text = "&Tasks";
            tasks.SpecialGroup = true;
            tasks.Items.Add(new ExplorerBarItem("New folder"));
            tasks.Items.Add(new ExplorerBarItem("Rename"));
            tasks.Items.Add(new ExplorerBarItem("Delete"));

            ExplorerBarGroup places = new ExplorerBarGroup();
            places.Text = "&Places";
            // The close button is what lets GroupClosed fire for this group.
            places.ShowCloseButton = true;
            places.Items.Add(new ExplorerBarItem("Documents"));
            places.Items.Add(new ExplorerBarItem("Pictures"));
            places.Items.Add(new ExplorerBarItem("Network"));
            // i % 2 alternates the two images: Documents gets 0, Pictures 1 and Network 0.
            for (int i = 0; i < places.Items.Count; i++)
                places.Items[i].ImageIndex = i % 2;

            ExplorerBarGroup details = new ExplorerBarGroup();
            details.Text = "&Details";
            // Details starts collapsed, so the first click on it raises GroupExpanded.
            details.Expanded = false;
            // The item is created as a description, not as a clickable task.
            details.Items.Add(new ExplorerBarItem("3 folders, 12 files", ItemType.Description));

            bar.Groups.Add(tasks);
            bar.Groups.Add(places);
            bar.Groups.Add(details);

            bar.ItemClick += delegate(object sender, ItemEventArgs e) { Report("ExplorerBar ItemClick: " + e.Item.Text); };
            bar.GroupClick += delegate(object sender, GroupEventArgs e) { Report("ExplorerBar GroupClick: " + e.Group.Text); };
            bar.GroupExpanded += delegate(object sender, GroupEventArgs e) { Report("ExplorerBar GroupExpanded: " + e.Group.Text); };
            bar.GroupCollapsed += delegate(object sender, GroupEventArgs e) { Report("ExplorerBar GroupCollapsed: " + e.Group.Text); };
            bar.GroupClosed += delegate(object sender, GroupEventArgs e) { Report("ExplorerBar GroupClosed: " + e.Group.Text); };

            AddPart("ExplorerBar", bar);
        }
    }
}
