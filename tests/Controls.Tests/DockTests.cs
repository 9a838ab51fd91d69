using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.UI.Dock;
using Xunit;

namespace Controls.Tests
{
    public class DockTests
    {
        private static UIPanelManager NewManager(Control container)
        {
            UIPanelManager manager = Notices.Dismissing(() => new UIPanelManager());
            manager.ContainerControl = container;
            return manager;
        }

        private static UIPanel NewPanel(string text, PanelDockStyle dock)
        {
            UIPanel panel = new UIPanel();
            panel.Text = text;
            panel.DockStyle = dock;
            panel.InnerContainer.Controls.Add(new TextBox { Dock = DockStyle.Fill, Text = text });
            return panel;
        }

        [Fact]
        public void Scratch()
        {
            using (Form form = new Form())
            {
                form.Size = new Size(800, 600);
                TextBox main = new TextBox { Multiline = true, Dock = DockStyle.Fill };
                form.Controls.Add(main);
                UIPanelManager manager = NewManager(form);
                UIPanel left = NewPanel("Left", PanelDockStyle.Left);
                UIPanel right = NewPanel("Right", PanelDockStyle.Right);
                UIPanel bottom = NewPanel("Bottom", PanelDockStyle.Bottom);
                UIPanel a = NewPanel("A", PanelDockStyle.Top);
                UIPanel b = NewPanel("B", PanelDockStyle.Top);
                UIPanelGroup group = new UIPanelGroup();
                group.GroupStyle = PanelGroupStyle.Tab;
                group.DockStyle = PanelDockStyle.Top;
                group.Panels.Add(a);
                group.Panels.Add(b);
                manager.Panels.Add(left);
                manager.Panels.Add(right);
                manager.Panels.Add(bottom);
                manager.Panels.Add(group);
                Console.WriteLine("after add parent=" + left.Parent + " " + group.Parent);
                form.Show();
                Console.WriteLine("after show parent=" + left.Parent + " " + group.Parent);
                form.Show();
                for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
                foreach (Control c in form.Controls) Console.WriteLine("C " + c.GetType().Name + " " + c.Text + " " + c.Bounds + " dock=" + c.Dock + " vis=" + c.Visible);
                foreach (UIPanelBase p in manager.Panels) Console.WriteLine("P " + p.Text + " " + p.Bounds + " parent=" + (p.Parent == null ? "null" : p.Parent.GetType().Name) + " state=" + p.DockState);
                Console.WriteLine("inner left " + left.InnerContainer.Bounds + " a=" + a.Bounds + " b=" + b.Bounds + " sel=" + group.SelectedPanel.Text);
                using (Bitmap bmp = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
                {
                    using (Graphics g = Graphics.FromImage(bmp)) g.CopyFromScreen(form.PointToScreen(Point.Empty), Point.Empty, form.ClientSize);
                    bmp.Save("/tmp/dock1.png");
                }
            }
        }
    }
}
