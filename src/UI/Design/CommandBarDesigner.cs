using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections;

using Janus.Windows.UI.CommandBars;

namespace Janus.Windows.UI.Design
{
	using BorderStyle = System.Windows.Forms.BorderStyle;
	/// <summary>
	/// Represents the ControlDesigner for the UICommandBar.
	/// </summary>
	public class CommandBarDesigner : System.Windows.Forms.Design.ControlDesigner
	{
		private const int WM_MOUSEMOVE = 0x0200;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_LBUTTONUP = 0x0202;
		private const int WM_MOUSELEAVE = 0x02A3;

		/// <summary>
		/// Initializes a new instance of the CommandBarDesigner.
		/// </summary>
		public CommandBarDesigner()
		{
		}

		/// <summary>
		/// Handles the occurrence of the SelectionChanged event.
		/// </summary>
		/// <param name="sender">The object that raises the event.</param>
		/// <param name="e">A EventArgs that contains the event data.</param>
		private void onSelectionChanged(object sender, System.EventArgs e)
		{
            if (Control != null)
            {
                UICommandBar cll = (UICommandBar)Control;
                if (cll.H())
                    cll.a((Janus.Windows.UI.Internal.UIContextMenuPopup)null);
            }
		}

		/// <summary>
		/// Handles the occurrence of the ActiveDesignerChanged event.
		/// </summary>
		/// <param name="sender">The object that raises the event.</param>
		/// <param name="e">An ActiveDesignerEventArgs that contains the event data.</param>
		private void onActiveDesignerChanged(object sender, ActiveDesignerEventArgs e)
		{
            if (Control != null)
            {
                UICommandBar cll = (UICommandBar)Control;
                if (cll.H())
                    cll.a((Janus.Windows.UI.Internal.UIContextMenuPopup)null);
            }
		}

		/// <summary>
		/// Gets a value that indicates the selection capabilities of the components associated with this designer.
		/// </summary>
		public override System.Windows.Forms.Design.SelectionRules SelectionRules
		{
			get
			{
				// No moving or sizing of the control.
				return SelectionRules.None;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether the elements within the control can be highlighted and selected.
		/// </summary>
		protected override bool EnableDragRect
		{
			get
			{
				// If this is enabled, then drag-n-drop
				// operations don't work correctly.
				return false;
			}
		}		

        /// <summary>
		/// Initializes the designer with the specified component.
		/// </summary>
		/// <param name="component">The component the designer is designing.</param>
		public override void Initialize(IComponent component)
		{
			// Call base-functionality.
			base.Initialize(component);
			
			// No drag-n-drop under design time.
            EnableDragDrop(false);

			// Subscribe events.
			ISelectionService ss = (ISelectionService)GetService(typeof(ISelectionService));
			if (ss != null)
				ss.SelectionChanged += new EventHandler(onSelectionChanged);	
		}

        /// <summary>
		/// Processes Windows messages.
		/// </summary>
		/// <param name="msg">The message to process.</param>		
		protected override void WndProc(ref Message msg)
		{
			switch (msg.Msg)
			{
				case WM_LBUTTONDOWN:
					// Select the control.
					ISelectionService ss = (ISelectionService)GetService(typeof(ISelectionService));
					if (ss != null)
					{
                        ArrayList list = new ArrayList();
                        list.Add(Control);
                        ss.SetSelectedComponents(list);    
					}
					// Call the default processing.
					DefWndProc(ref msg);
					break;
				case WM_MOUSEMOVE:
					// Default processing only.
					DefWndProc(ref msg);
					break;
				case WM_LBUTTONUP:
					// Default processing only.
					DefWndProc(ref msg);
					break;
				case WM_MOUSELEAVE:
                    UICommandBar cl = (UICommandBar)Control;
                    cl.e(false);
					base.WndProc(ref msg);
					break;
				default:
					base.WndProc(ref msg);
					break;
			}
        }
    }

	/// <summary>
	/// Represents the ComponentDesigner for the UICommandManager control.
	/// </summary>
	public class CommandManagerDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		/// <summary>
		/// Initializes a new instance of the CommandManagerDesigner.
		/// </summary>
		public CommandManagerDesigner()
		{
		}

        /// <summary>
		/// Initializes the designer with the specified component.
		/// </summary>
		/// <param name="component">The component the designer is designing.</param>
		public override void Initialize(IComponent component)
		{
			// Call base-functionality.
			base.Initialize(component);

			// Subscribe events.
			IDesignerHost dh = (IDesignerHost)GetService(typeof(IDesignerHost));
			if (dh != null)
			{
				UICommandManager ucm = (UICommandManager)Component;
                ucm.e(new System.EventHandler(onContainerControlChanged));
                
                dh.Deactivated += new EventHandler(onDeactivated);
				dh.Activated += new EventHandler(onActivated);
				
				// Set the ContainerControl.
				if (ucm.ContainerControl == null)
				{
					if ((dh.RootComponent) is ContainerControl)
						ucm.ContainerControl = (ContainerControl)dh.RootComponent;
                }
			}
		}	

		/// <summary>
		/// Gets the design-time verbs supported by the component associated with the designer.
		/// </summary>
		public override System.ComponentModel.Design.DesignerVerbCollection Verbs
		{
			get 
			{
				DesignerVerb[] verbs = new DesignerVerb[2];
                verbs[0] = new DesignerVerb(bm.a("¡¢£¤¥¦§ò"), new EventHandler(onSetEmpty));
				verbs[1] = new DesignerVerb(bm.a("\u001B85/."), new EventHandler(onEdit));
				return new DesignerVerbCollection(verbs);
			}
		}

		/// <summary>
		///  This method handles the Deactivated event of the IDesignerHost
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void onDeactivated(object sender, EventArgs e)
		{
			if (Component != null)
			{
				UICommandManager ucm = (UICommandManager)Component;
				foreach (FloatingBarWindow cb in ucm.z())
				{
                    cb.Hide();
				}
			}
		}

		/// <summary>
		///  This method handles the Activated event of the IDesignerHost
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void onActivated(object sender, EventArgs e)
		{
			if (Component != null)
			{
				UICommandManager ucm = (UICommandManager)Component;
				foreach (FloatingBarWindow cb in ucm.z())
				{
                    cb.Show();
				}
			}
		}

		/// <summary>
		/// Handles the edit event.
		/// </summary>
		/// <param name="sender">The object that raises the event.</param>
		/// <param name="e">A EventArgs that contains the event data.</param>
		private void onEdit(object sender, EventArgs e)
		{
			ManagerEditorForm frm = new ManagerEditorForm();
			frm.a((UICommandManager)Component);
		}				

		/// <summary>
		/// Handles the set empty event.
		/// </summary>
		/// <param name="sender">The object that raises the event.</param>
		/// <param name="e">A EventArgs that contains the event data.</param>
		private void onSetEmpty(object sender, EventArgs e)
		{
			if (Component is UICommandManager)
			{
				// Show dialog first.
				RebarLayoutForm frm = new RebarLayoutForm();
				UICommandManager ucm = (UICommandManager)Component;
                ucm.a(true);
				frm.a(ucm);
				if (frm.DialogResult == DialogResult.OK)
					onContainerControlChanged(sender, e);
                ucm.a(false);
			}
		}

		/// <summary>
		/// This method raises the change event for a property of the
		/// UICommandManager forcing Windows Forms designer to save it.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void onContainerControlChanged(object sender, EventArgs e)
		{
			PropertyDescriptor prop = TypeDescriptor.GetProperties(Component)[bm.a("\t3.?")];
			RaiseComponentChanging(prop);
			RaiseComponentChanged(prop, null, Component.Site);
		}
	}

    /// <summary>
    /// Represents the ScrollableControlDesigner for a UI container control.
    /// </summary>
    public class ContainerDesigner : System.Windows.Forms.Design.ScrollableControlDesigner
    {
        /// <summary>
        /// Initializes a new instance of the ContainerDesigner.
        /// </summary>
        public ContainerDesigner()
        {
        }

        /// <summary>
        /// This method initializes the designer.
        /// </summary>
        /// <param name="component"></param>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            DrawGrid = true;
        }
    }

	/// <summary>
	/// Represents a UITypeEditor for the Control property
	/// of UICommand and UIPager components.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Advanced), Browsable(false)]
	public class ControlEditor : System.Drawing.Design.UITypeEditor
	{
		/// <summary>
		/// Reference to editor service for controlling the drop down.
		/// </summary>
		private System.Windows.Forms.Design.IWindowsFormsEditorService edSvc = null;

		/// <summary>
		/// Initializes a new instance of the ControlEditor.
		/// </summary>
		public ControlEditor()
		{
		}

		/// <summary>
		/// Handles the occurrence of the MouseUp event.
		/// </summary>
		/// <param name="sender">The object that raises the event.</param>
		/// <param name="e">The MouseEventArgs that contains the event data.</param>
		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (edSvc != null)
				edSvc.CloseDropDown();
		}
		
		/// <summary>
		/// Fills the list with containers controls.
		/// </summary>
		/// <param name="init"></param>
		/// <param name="c"></param>
		/// <param name="lb"></param>
		/// <param name="except"></param>
		private void FillContainersList(Control init, Control c, System.Windows.Forms.ListBox lb, Control except)
		{
			// Iterate through the controls.
			foreach (Control ctrl in c.Controls)
			{
				// Ignore the rebar and the command bar.
				if (ctrl.GetType() != typeof(UIRebar) && 
					ctrl.GetType() != typeof(UICommandBar)&&
					ctrl != except)
				{
                    string name=ctrl.Name;
                    if (name != null && name.Length > 0)
					{
						lb.Items.Add(new ON(ctrl, name));

						// Do we have a container selected?
						if (init == ctrl)
							lb.SelectedIndex = lb.Items.Count - 1;

						// This way we can nest controls within controls.
						FillContainersList(init, ctrl, lb, except);
					}
				}
			}			
		}

		/// <summary>
		/// Fills the UIrebarBand containers collection to the supplied ListBox.
		/// </summary>
		/// <param name="band">The UIrebarBand to extract the control from.</param>
		/// <param name="lb">ListBox to fill.</param>
		private void FillUIRebarBandList(Janus.Windows.UI.CommandBars.UICommand band, System.Windows.Forms.ListBox lb)
		{
			// Add the None entry.
			lb.Items.Add(new ON(null, bm.a("r454?s")));

			// Fill the rest.
			if (band.CommandManager != null)
			{
				// We need to find the container control.
				Control container = band.CommandManager.GetParentForm();

				// If there is no container, then the
				// ContainerControl is the start guy
				// no matter it's name or type is. Because
				// otherwise they wouldn't have put
				// UIRebar in the first place.
				if (container == null)
					container = band.CommandManager.ContainerControl;
                
                FillContainersList(band.Control, container, lb, null);

				// Did we find it in the list?
				if (band.Control == null)
				{
					lb.SelectedIndex = 0;
				}
				else
				{
					if (lb.SelectedItem == null) // Maybe the container didn't have a name?
					{
                        string name=band.Control.Name;
                        if (name != null && name.Length > 0)
						{
							lb.Items.Add(new ON(band.Control, name));
							lb.SelectedIndex = lb.Items.Count - 1;
						}
					}
				}
			}

			// Set border.
			lb.BorderStyle = BorderStyle.None;
		}		

		/// <summary>
		/// Fills the UIPager containers collection to the supplied ListBox.
		/// </summary>
		/// <param name="pager">The UIpager to extract the control from.</param>
		/// <param name="lb">ListBox to fill.</param>
		private void FillUIPagerList(Janus.Windows.UI.Dock.UIPager pager, System.Windows.Forms.ListBox lb)
		{
			// Add the None entry.
			lb.Items.Add(new ON(null, bm.a("r454?s")));

			// Fill the rest.
			// We need to find the container control.
			Control container = pager.FindForm();

            // If there is no form, look up another container.
            if (container == null)
                container = UIHelper.b(pager);
			
			if (container != null)
            {
                FillContainersList(pager.ChildControl, container, lb, pager);

				// Did we find it in the list?
				if (pager.ChildControl == null)
				{
					lb.SelectedIndex = 0;
				}
				else
				{
					if (lb.SelectedItem == null) // Maybe the container didn't have a name?
					{
                        string name=pager.ChildControl.Name;
                        if (name != null && name.Length > 0)
						{
							lb.Items.Add(new ON(pager.ChildControl, name));
							lb.SelectedIndex = lb.Items.Count - 1;
						}
					}
				}
			}

			// Set border.
			lb.BorderStyle = BorderStyle.None;
		}

		/// <summary>
		/// Edits the value.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
		/// <param name="value">The object to edit.</param>
		/// <returns>The new value of the object.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) 
		{
			if (context != null && context.Instance != null && provider != null) 
			{
				// Access this.edSvc service.
				edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)
					provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));

				if (edSvc != null) 
				{
					// Init the list box
                    System.Windows.Forms.ListBox lb = new System.Windows.Forms.ListBox();
					lb.MouseUp += new MouseEventHandler(OnMouseUp);

					// Check to see if the source command is a UIRebarBand.
                    if (context.Instance is Janus.Windows.UI.CommandBars.UICommand)
					{
                        Janus.Windows.UI.CommandBars.UICommand com = (Janus.Windows.UI.CommandBars.UICommand)
							context.Instance;
						
						// Check to see if this control is a Container
						if (com.CommandType != CommandType.ControlContainer && com.CommandType != CommandType.ControlPopup)
							return null;

						// Fill right list.
						FillUIRebarBandList(com, lb);
					}
					else
					{
						if (context.Instance is Janus.Windows.UI.Dock.UIPager)
						{
                            Janus.Windows.UI.Dock.UIPager pager = (Janus.Windows.UI.Dock.UIPager)context.Instance;
							
							// Fill right list.
							FillUIPagerList(pager, lb);
						}
						else
						{
							throw new InvalidOperationException();
						}
					}

					// Display the control.
					edSvc.DropDownControl(lb);
					if (lb.SelectedItem != null)
						value = ((ON)lb.SelectedItem).Object;
				}
			}

			return value;
		}

		/// <summary>
		/// Gets the editor style used by the EditValue method.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <returns>A UITypeEditorEditStyle enumeration value. If the UITypeEditor does not support this method, then 
		/// GetEditStyle will return UITypeEditorEditStyle.None.</returns>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			if (context != null && context.Instance != null) {
				return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}
	}

    /// <summary>
    /// Represents a UITypeEditor for the Control property
    /// of UIStatusBarPanel components.
    /// </summary>
    [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
    public class StatusControlEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Reference to editor service for controlling the drop down.
        /// </summary>
        private System.Windows.Forms.Design.IWindowsFormsEditorService edSvc = null;

        /// <summary>
        /// Initializes a new instance of the StatusControlEditor.
        /// </summary>
        public StatusControlEditor()
        {
        }

        /// <summary>
        /// Fills the list with the controls.
        /// </summary>
        /// <param name="init"></param>
        /// <param name="c"></param>
        /// <param name="lb"></param>
        private void FillStatusControlList(Control init, Control c, System.Windows.Forms.ListBox lb)
        {
            // Iterate through the controls.
            foreach (Control ctrl in c.Controls)
            {
                lb.Items.Add(new ON(ctrl, ctrl.Name));

                // Do we have a control selected?
                if (init == ctrl)
                    lb.SelectedIndex = lb.Items.Count - 1;

                // This way we can nest controls within controls.
                FillStatusControlList(init, ctrl, lb);
            }
        }

        /// <summary>
        /// Fills the controls available to the status bar panel to the supplied ListBox.
        /// </summary>
        /// <param name="panel">The UIStatusBarPanel to extract the control from.</param>
        /// <param name="lb">ListBox to fill.</param>
        private void FillUIStatusBarPanelControlList(Janus.Windows.UI.StatusBar.UIStatusBarPanel panel, System.Windows.Forms.ListBox lb)
        {
            // Add the None entry.
            lb.Items.Add(new ON(null, bm.a("r454?s")));

            // Fill the rest.
            if (panel.fzn != null)
            {
				Control container = UIHelper.b(panel.fzn.fzo);
                if (panel.fzn != null && container!=null)
                {
                    FillStatusControlList(panel.Control, container, lb);

                    // Did we find it in the list?
                    if (panel.Control == null)
                    {
                        lb.SelectedIndex = 0;
                    }
                    else
                    {
                        if (lb.SelectedItem == null) // Maybe the control didn't have a name?
                        {
                            string name = panel.Control.Name;
                            if (name != null && name.Length > 0)
                            {
                                lb.Items.Add(new ON(panel.Control, name));
                                lb.SelectedIndex = lb.Items.Count - 1;
                            }
                        }
                    }
                }
            }

            // Set border.
            lb.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Occurs when the user releases the mouse pointer over a ListBox.
        /// </summary>
        /// <param name="sender">The object that raises the event.</param>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (edSvc != null)
                edSvc.CloseDropDown();
        }

        /// <summary>
        /// Edits the value.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                // Access this.edSvc service.
                edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)
                    provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));

                if (edSvc != null)
                {
                    // Init the list box
                    Janus.Windows.UI.StatusBar.UIStatusBarPanel panel = (Janus.Windows.UI.StatusBar.UIStatusBarPanel)
                        context.Instance;
                    System.Windows.Forms.ListBox lb = new System.Windows.Forms.ListBox();
                    lb.MouseUp += new MouseEventHandler(OnMouseUp);

                    // Fill right list.
                    FillUIStatusBarPanelControlList(panel, lb);

                    // Display the control.
                    edSvc.DropDownControl(lb);
                    if (lb.SelectedItem != null)
                        value = ((ON)lb.SelectedItem).Object;
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the editor style used by the EditValue method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <returns>A UITypeEditorEditStyle enumeration value. If the UITypeEditor does not support this method, then 
        /// GetEditStyle will return UITypeEditorEditStyle.None.</returns>
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }
    }

	/// <summary>
	/// Represents a UITypeEditor for the ContextMenus property
	/// of UICommandManager.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Advanced), Browsable(false)]
	public class ContextMenuEditor : System.Drawing.Design.UITypeEditor
	{
		/// <summary>
		/// Reference to editor service for controlling the drop down.
		/// </summary>
		private System.Windows.Forms.Design.IWindowsFormsEditorService edSvc = null;

		/// <summary>
		/// Initializes a new instance of the ContextMenuEditor.
		/// </summary>
		public ContextMenuEditor()
		{
		}

		/// <summary>
		/// Fills the context menu instances collection to the supplied ListBox.
		/// </summary>
		/// <param name="ucm">The UICommandManager to extract the ContextMenu from.</param>
		/// <param name="lb">ListBox to fill.</param>
        /// <param name="com">The UICommand or Component being designed.</param>
		private void FillUIContextMenuList(UICommandManager ucm, System.Windows.Forms.ListBox lb, 
            System.ComponentModel.Component com)
		{
			// Add the None entry.
			lb.Items.Add(new ON(null, bm.a("r454?s")));

			// Fill the rest.
			if (ucm != null && ucm.ContextMenus.Count > 0)
			{
				// Is we have a selected the context.
				int selectedIndex = -1;
   
                UIContextMenu contextMenu = ucm.GetContextMenu(com);
   
                string selectedContectName = null;
                if (contextMenu != null && contextMenu.Key.Length > 0)
                {
                    selectedContectName = contextMenu.Key;
                }
            
				foreach (UIContextMenu cmenu in ucm.ContextMenus)
				{
                    if (cmenu.Key.Length > 0)
					{
						lb.Items.Add(new ON(cmenu, cmenu.Key));
               
						if (selectedContectName != null && string.Compare(selectedContectName, cmenu.Key) == 0)
							selectedIndex = lb.Items.Count - 1;
					}
				}

				if (selectedIndex != -1)
					lb.SelectedIndex = selectedIndex;
				else
					lb.SelectedIndex = 0;
			}

			// Set border.
			lb.BorderStyle = BorderStyle.None;
		}
		
		/// <summary>
		/// Edits the value.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
		/// <param name="value">The object to edit.</param>
		/// <returns>The new value of the object.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) 
		{
			if (context != null && context.PropertyDescriptor != null && context.Container != null) 
			{
				// Access this.edSvc service.
				edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)
					provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));

				if (edSvc != null) 
				{
					// Get UICommandManager name.
					string cmdmgrName = context.PropertyDescriptor.DisplayName;
					char[] separators = new char[1];
					separators.SetValue(' ', 0);
					int separatorIndex = cmdmgrName.LastIndexOfAny(separators);
					cmdmgrName = cmdmgrName.Substring(separatorIndex + 1);

					// Check the display name of the property being edited.
					bool fromTag = false;
					if (context.PropertyDescriptor.DisplayName == bm.a("\u001E(5*\u001E5-4\u001954.?\".\u0017?4/"))
					{
						fromTag = true;
					}
					
					// Iterate through the components and find the
					// UICommandManager whose name matches the one
					// taken from the property name. Show its
					// context menus collection.
					foreach (IComponent ic in context.Container.Components)
					{
						UICommandManager ucm = null;
						if (ic != null && ic is UICommandManager) // Is the a UICommandManager?
						{
							ucm = (UICommandManager)ic;
							if (ucm != null)
							{
								if (fromTag || string.Compare(ucm.Site.Name, cmdmgrName) == 0)
								{
									// Init the list box
									System.Windows.Forms.ListBox lb = new System.Windows.Forms.ListBox();
									lb.MouseUp += new MouseEventHandler(OnMouseUp);

									// Fill right list.
                                    FillUIContextMenuList(ucm, lb, (System.ComponentModel.Component)context.Instance);

									// Display the control.
									edSvc.DropDownControl(lb);
									if (lb.SelectedItem != null)
										value = ((ON)lb.SelectedItem).Object;
								}
							}
						}
					}
				}
			}

			return value;
		}

		/// <summary>
		/// Occurs when the user releases the mouse pointer over a ListBox.
		/// </summary>
		/// <param name="sender">The object that raises the event.</param>
		/// <param name="e">A MouseEventArgs that contains the event data.</param>
		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (edSvc != null)
				edSvc.CloseDropDown();
		}
		
		/// <summary>
		/// Gets the editor style used by the EditValue method.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <returns>A UITypeEditorEditStyle enumeration value. If the UITypeEditor does not support this method, then 
		/// GetEditStyle will return UITypeEditorEditStyle.None.</returns>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			if (context != null && context.Instance != null) 
			{
				return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}
	}

	/// <summary>
	/// Represents a TypeConverter for the ContextMenu property
	/// of UICommandManager.
	/// </summary>
	public class ContextMenuConverter : System.ComponentModel.TypeConverter
	{
		/// <summary>
		/// Initializes a new instance of the ContextMenuConverter.
		/// </summary>
		public ContextMenuConverter()
		{
		}

        /// <summary>
		/// Returns a value indicating whether this converter can convert an object in the given 
		/// source type to the native type of the converter using the context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context, which can 
		/// be used to extract additional information about the environment from which 
		/// this converter is invoked.</param>
		/// <param name="destinationType">A Type that represents the type to which you want to convert.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string)) 
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Returns a string representation of the value passed.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context, which can 
		/// be used to extract additional information about the environment from which 
		/// this converter is invoked.</param>
		/// <param name="culture">A CultureInfo object. If a null reference (Nothing in Visual Basic) 
		/// is passed, the current culture is assumed.</param>
		/// <param name="value">The Object to convert.</param>
		/// <param name="destinationType">The Type to convert the value parameter to.</param>
		/// <returns>An Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) 
		{
			// We hare handling the string only.
			if (value == null) 
			{
                return bm.a("r454?s");
			}
			
			// Check if type is UIContextMenu.
			if (value.GetType() == typeof(UIContextMenu)) 
			{
				// Cast value to UIContextMenu, and simply return its key.
				UIContextMenu cmenu = (UIContextMenu)value;
				return cmenu.Key;
			}

			// Pass unhandled values to base Converter.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

    /// <summary>
	/// Represents a TypeConverter for the UIStatusBarPanel.
	/// </summary>
    public class UIStatusBarPanelConverter : System.ComponentModel.TypeConverter
    {
		/// <summary>
		/// Initializes a new instance of the UIStatusBarPanelConverter class.
		/// </summary>
        public UIStatusBarPanelConverter()
        {
        }

		/// <summary>
		/// Returns a value indicating whether this converter can 
		/// convert an object in the given source type to the native type 
		/// of the converter using the context.
		/// </summary>
		/// <param name="context">Formatter context, which can be used to extract additional information about the environment.</param>
		/// <param name="destinationType">The type to convert the value to.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) 
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given value to the destination type using the passed formatter context and culture information.
		/// </summary>
		/// <param name="context">Formatter context, which can be used to extract additional information about the environment this converter is being invoked from.</param>
		/// <param name="culture">The CultureInfo with which to perform the conversion. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
		/// <param name="destinationType">The type to convert the object to.</param>
		/// <returns>An object of the specified type that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                Type t = value.GetType();
                System.Reflection.ConstructorInfo ic = t.GetConstructor(new Type[0]);
                System.ComponentModel.Design.Serialization.InstanceDescriptor id = new System.ComponentModel.Design.Serialization.InstanceDescriptor(ic, new object[0], false);

                return id;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
	/// Represents a TypeConverter for the UICommand.
	/// </summary>
	public class UICommandConverter : System.ComponentModel.TypeConverter
	{
		/// <summary>
		/// Initializes a new instance of the UICommandConverter class.
		/// </summary>
        public UICommandConverter()
        {
        }

		/// <summary>
		/// Returns a value indicating whether this converter can 
		/// convert an object in the given source type to the native type 
		/// of the converter using the context.
		/// </summary>
		/// <param name="context">Formatter context, which can be used to extract additional information about the environment.</param>
		/// <param name="destinationType">The type to convert the value to.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) 
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given value to the destination type using the passed formatter context and culture information.
		/// </summary>
		/// <param name="context">Formatter context, which can be used to extract additional information about the environment this converter is being invoked from.</param>
		/// <param name="culture">The CultureInfo with which to perform the conversion. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
		/// <param name="destinationType">The type to convert the object to.</param>
		/// <returns>An object of the specified type that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                System.Reflection.PropertyInfo p = value.GetType().GetProperty(bm.a("\u0011?#"));
                string name = (string)p.GetValue(value, new object[0]);
                System.Reflection.ConstructorInfo ic = value.GetType().GetConstructor(new Type[] { typeof(string) });
                System.ComponentModel.Design.Serialization.InstanceDescriptor id = new System.ComponentModel.Design.Serialization.InstanceDescriptor(ic, new object[] { name }, false);

                return id;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
	}

    /// <summary>
	/// Represents a TypeConverter for the UICommandCategory.
	/// </summary>
    public class UICommandCategoryConverter : System.ComponentModel.TypeConverter
    {
		/// <summary>
		/// Initializes a new instance of the UICommandCategoryConverter class.
		/// </summary>
        public UICommandCategoryConverter()
        {
        }

		/// <summary>
		/// Returns a value indicating whether this converter can 
		/// convert an object in the given source type to the native type 
		/// of the converter using the context.
		/// </summary>
		/// <param name="context">Formatter context, which can be used to extract additional information about the environment.</param>
		/// <param name="destinationType">The type to convert the value to.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) 
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts the given value to the destination type using the passed formatter context and culture information.
		/// </summary>
		/// <param name="context">Formatter context, which can be used to extract additional information about the environment this converter is being invoked from.</param>
		/// <param name="culture">The CultureInfo with which to perform the conversion. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
		/// <param name="destinationType">The type to convert the object to.</param>
		/// <returns>An object of the specified type that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                Type t = value.GetType();
                System.Reflection.ConstructorInfo ic = t.GetConstructor(new Type[0]);
                System.ComponentModel.Design.Serialization.InstanceDescriptor id = new System.ComponentModel.Design.Serialization.InstanceDescriptor(ic, new object[0], false);

                return id;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
