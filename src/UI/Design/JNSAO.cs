/*
 * Shows either a command manager or a panel manager as a tree at design time, and edits the object
 * behind the selected node in a pane docked beside the tree. Setting either manager through
 * IManagerObjectsPane refills the layout list and rebuilds the tree. The command manager is used
 * whenever it is non-null, and the panel manager otherwise. Each node carries its object in Tag.
 * Selecting a node sends that object through SetSelectedObject, which picks an editor type and
 * passes it to SetEditor. SetEditor commits the current editor before replacing it, so a failed
 * commit keeps both the editor and the selected object, while editor events are relayed as
 * DataChanged and DisableCancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace Janus.Windows.UI.Design
{
    /// <summary>
    /// ToolboxItem(false) keeps the control out of the designer toolbox, and its constructor is
    /// internal, so it is created only from code in this assembly.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    internal class JNSAO : System.Windows.Forms.UserControl, IManagerObjectsPane
    {
        /// <summary>
        /// Key for the SelectTab handlers in the inherited Events list; because it is static, one
        /// key object serves every instance.
        /// </summary>
        static object selectTabEventKey = new object();
        System.ComponentModel.IContainer components;
        System.Windows.Forms.Label layoutLabel;
        System.Windows.Forms.ComboBox layoutComboBox;
        System.EventHandler dataChangedHandler;
        System.EventHandler disableCancelHandler;
        System.Windows.Forms.ImageList treeImages;
        System.Windows.Forms.Label titleLabel;
        System.Windows.Forms.Panel bodyPanel;
        System.Windows.Forms.Panel editorPanel;
        System.Windows.Forms.Splitter splitter;
        System.Windows.Forms.TreeView tree;
        /// <summary>
        /// Object handed to the editor, normally the Tag of the selected node; it changes only
        /// inside SetSelectedObject, which may also restore the previous value.
        /// </summary>
        object selectedObject;
		/// <summary>
		/// Current editor, also used as a Control hosted in editorPanel; this pane disposes it when
		/// it is replaced.
		/// </summary>
		IObjectEditorPane editor;
		/// <summary>
		/// When both managers are set, commandManager decides the tree, the layouts, the title and
		/// the editor site in every branch below.
		/// </summary>
		Janus.Windows.UI.Dock.UIPanelManager panelManager = null;
		Janus.Windows.UI.CommandBars.UICommandManager commandManager = null;
		/// <summary>
		/// True only while SelectNodeByText moves the selection, so OnTreeAfterSelect leaves the
		/// selected object and the editor as they are.
		/// </summary>
		bool selectingByText = false;

		internal JNSAO()
        {
            // init
            this.InitializeComponent();
        }

		protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// The accessors are synchronized, so add and remove lock on the instance while they
		/// combine or remove the delegate.
		/// </summary>
		public event EventHandler DataChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                dataChangedHandler = (EventHandler)System.Delegate.Combine(dataChangedHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                dataChangedHandler = (EventHandler)System.Delegate.Remove(dataChangedHandler, value);
            }
        }

		/// <summary>
		/// Raised for editor changes, for tree refresh requests and after a layout switch.
		/// </summary>
		protected virtual void OnDataChanged(EventArgs e)
        {
            if (dataChangedHandler != null)
            {
                dataChangedHandler(this, e);
            }
        }

		/// <summary>
		/// Relays the editor's DisableCancel to whoever hosts this pane.
		/// </summary>
		public event EventHandler DisableCancel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                disableCancelHandler = (EventHandler)System.Delegate.Combine(disableCancelHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                disableCancelHandler = (EventHandler)System.Delegate.Remove(disableCancelHandler, value);
            }
        }

		protected virtual void OnDisableCancel(EventArgs e)
        {
            if (disableCancelHandler != null)
            {
                disableCancelHandler(this, e);
            }
        }

		/// <summary>
		/// Assigning a different manager runs OnManagerChanged, which refills layouts and rebuilds
		/// the tree; assigning the same reference does nothing.
		/// </summary>
		Janus.Windows.UI.Dock.UIPanelManager IManagerObjectsPane.PanelManager
		{
			set
			{
				if (this.panelManager != value)
				{
					this.panelManager = value;
					this.OnManagerChanged();
				}
			}
			get
			{
				return this.panelManager;
			}
		}
		/// <summary>
		/// Same rule as PanelManager; once this is non-null it takes precedence over the panel
		/// manager.
		/// </summary>
		Janus.Windows.UI.CommandBars.UICommandManager IManagerObjectsPane.CommandManager
		{
			set
			{
				if (this.commandManager != value)
				{
					this.commandManager = value;
					this.OnManagerChanged();
				}
			}
			get
			{
				return this.commandManager;
			}
		}

		/// <summary>
		/// Goes through SetEditor, which commits and disposes the editor; if the commit fails, the
		/// editor stays.
		/// </summary>
		void IManagerObjectsPane.Unload()
		{
			this.SetEditor((IObjectEditorPane)null);
		}

		/// <summary>
		/// True when no editor is open; otherwise the editor's own commit result.
		/// </summary>
		System.Boolean IManagerObjectsPane.CommitChanges()
		{
			return ((this.editor == null) || this.editor.CommitChanges());
		}

		/// <summary>
		/// Fills the layout combo with a first entry whose value is null, then every layout of the
		/// active manager depth-first, and selects the manager's current layout or no row.
		/// </summary>
		void FillLayouts()
		{
			// Detached so that assigning DataSource below cannot run OnLayoutChanged and switch
			// layouts while the list is still being built.
			this.layoutComboBox.SelectedValueChanged -= new System.EventHandler(this.OnLayoutChanged);
			System.Collections.ArrayList items = new System.Collections.ArrayList();
			items.Add(new ON(null, bm.a("r454?s")));
			if (this.commandManager != null)
			{
				this.AddLayouts(items, this.commandManager.Layouts, 0);
			}
			else
			{
				this.AddLayouts(items, this.panelManager.Layouts, 0);
			}
			// OnLayoutChanged casts SelectedValue to a layout, so the value member must give back
			// the layout passed to each ON.
			this.layoutComboBox.ValueMember = bm.a("\u001580?9.");
			this.layoutComboBox.DisplayMember = bm.a("\u0014;7?");
			this.layoutComboBox.DataSource = items;
			// Reattached before the selection is set, so the assignments below do reach
			// OnLayoutChanged. The value there equals CurrentLayout, so nothing switches. With no
			// current layout, index -1 gives a null SelectedValue, which also matches.
			this.layoutComboBox.SelectedValueChanged += new System.EventHandler(this.OnLayoutChanged);
			if (this.commandManager != null)
			{
				if (this.commandManager.CurrentLayout != null)
				{
					this.layoutComboBox.SelectedValue = this.commandManager.CurrentLayout;
					return;
				}
				else
				{
					this.layoutComboBox.SelectedIndex = -1;
				}
			}
			else
			{
				if (this.panelManager.CurrentLayout != null)
				{
					this.layoutComboBox.SelectedValue = this.panelManager.CurrentLayout;
					return;
				}
				else
				{
					this.layoutComboBox.SelectedIndex = -1;
				}
			}
		}

		/// <summary>
		/// Adds each layout and then its child layouts before moving on, indenting three spaces per
		/// level. For example, a layout at level 2 gets six spaces before its GetLayoutText label.
		/// The index is the layout's position in its own collection, not in the flat list.
		/// </summary>
		void AddLayouts(System.Collections.ArrayList items, Janus.Windows.UI.Dock.UIPanelLayoutCollection layouts, System.Int32 level)
		{
			System.Collections.IEnumerator enumerator;
			enumerator = layouts.GetEnumerator();
			while (enumerator.MoveNext())
			{
				Janus.Windows.UI.Dock.UIPanelLayout layout;
				layout = ((Janus.Windows.UI.Dock.UIPanelLayout)(enumerator.Current));
				items.Add(new ON(layout, new System.String(' ', level * 3) + this.GetLayoutText(layouts.IndexOf(layout), layout.Key)));
				this.AddLayouts(items, layout.ChildLayouts, level + 1);
			}
		}

		/// <summary>
		/// Same depth-first walk and indentation for command bar layouts.
		/// </summary>
		void AddLayouts(System.Collections.ArrayList items, Janus.Windows.UI.CommandBars.UICommandBarsLayoutCollection layouts, System.Int32 level)
		{
			System.Collections.IEnumerator enumerator;
			enumerator = layouts.GetEnumerator();
			while (enumerator.MoveNext())
			{
				Janus.Windows.UI.CommandBars.UICommandBarsLayout layout;
				layout = ((Janus.Windows.UI.CommandBars.UICommandBarsLayout)(enumerator.Current));
				items.Add(new ON(layout, new System.String(' ', level * 3) + this.GetLayoutText(layouts.IndexOf(layout), layout.Key)));
				this.AddLayouts(items, layout.ChildLayouts, level + 1);
			}
		}

		/// <summary>
		/// Builds the label from the layout's index and key, placed between fixed strings.
		/// </summary>
		System.String GetLayoutText(System.Int32 index, System.String key)
		{
			return bm.a("\u0001") + ((System.Object)(index)) + bm.a("`a") + key + bm.a("}");
		}

		/// <summary>
		/// Both layout controls become visible and the title is set for the active manager kind.
		/// Reload then replaces the tree for the new manager.
		/// </summary>
		void OnManagerChanged()
		{
			this.layoutLabel.Visible = (true);
			this.layoutComboBox.Visible = (true);
			this.FillLayouts();
			if (this.commandManager != null)
			{
				this.titleLabel.Text = bm.a("{^eBdxyq");
			}
			else
			{
				this.titleLabel.Text = bm.a("pN++<brut \\*");
			}
			this.Reload();
		}

		/// <summary>
		/// The selection is cleared first, so the old editor is committed and dropped before its
		/// nodes are removed. The root manager node is then selected, which loads an editor for it
		/// through OnTreeAfterSelect.
		/// </summary>
		void Reload()
		{
			this.SetSelectedObject(null);
			this.BuildTree();
			if (this.commandManager != null)
			{
				this.SelectNode(this.commandManager);
				return;
			}
			else
			{
				this.SelectNode(this.panelManager);
			}
		}

		/// <summary>
		/// Selecting by Tag raises AfterSelect, so the selected object and the editor follow the
		/// new node.
		/// </summary>
		void SelectNode(System.Object target)
		{
			this.SelectNodeByTag(this.tree.Nodes, target);
		}

		/// <summary>
		/// Depth-first search for the first node with the given text. Because the flag is set
		/// around the selection, the current object and editor are kept. Returns false and leaves
		/// the selection alone when nothing matches.
		/// </summary>
		System.Boolean SelectNodeByText(System.Windows.Forms.TreeNodeCollection nodes, System.String text)
		{
			foreach (System.Windows.Forms.TreeNode node in nodes)
			{
				if (node.Text == text)
				{
					this.selectingByText = true;
					this.tree.SelectedNode = node;
					if (node != null)
					{
						node.EnsureVisible();
						node.Expand();
					}
					this.selectingByText = false;
					return true;
				}
				if (this.SelectNodeByText(node.Nodes, text))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Like SelectNodeByText, but it compares Tag by reference and lets AfterSelect update the
		/// selected object.
		/// </summary>
		System.Boolean SelectNodeByTag(System.Windows.Forms.TreeNodeCollection nodes, System.Object target)
		{
			foreach (System.Windows.Forms.TreeNode node in nodes)
			{
				if (node.Tag == target)
				{
					this.tree.SelectedNode = node;
					if (node != null)
					{
						node.EnsureVisible();
						node.Expand();
					}
					return true;
				}
				if (this.SelectNodeByTag(node.Nodes, target))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Replaces all nodes with a single root for the active manager.
		/// </summary>
		void BuildTree()
		{
			this.tree.Nodes.Clear();
			if (this.commandManager != null)
			{
				this.tree.Nodes.Add(this.CreateManagerNode(this.commandManager));
			}
			else
			{
				this.tree.Nodes.Add(this.CreateManagerNode(this.panelManager));
			}
			// The width is set to zero and then restored, so it ends unchanged but the control
			// goes through two size changes after the rebuild.
			System.Int32 width = this.tree.Width;
			this.tree.Width = 0;
			this.tree.Width = width;
		}

		/// <summary>
		/// Used for items whose node creators build their own label, so those creators ignore this
		/// default text.
		/// </summary>
		System.Windows.Forms.TreeNode CreateNode(System.Object item)
		{
			return this.CreateNode(item, bm.a("odyB"));
		}

		/// <summary>
		/// Dispatches on the item's runtime type in the order shown; only state styles, format
		/// styles and popup settings use text. The item is then stored as the node's Tag, replacing
		/// any Tag the creator set.
		/// </summary>
		System.Windows.Forms.TreeNode CreateNode(System.Object item, System.String text)
		{
			System.Windows.Forms.TreeNode node = null;
			if (item is Janus.Windows.UI.CommandBars.UICommandManager)
			{
				node = this.CreateManagerNode((Janus.Windows.UI.CommandBars.UICommandManager)item);
			}
			else
			{
				if (item is Janus.Windows.UI.CommandBars.UICommandBarCollection)
				{
					node = this.CreateCommandBarsNode((Janus.Windows.UI.CommandBars.UICommandBarCollection)item);
				}
				else
				{
					if (item is Janus.Windows.UI.CommandBars.UICommandBar)
					{
						node = this.CreateCommandBarNode((Janus.Windows.UI.CommandBars.UICommandBar)item);
					}
					else
					{
						if (item is Janus.Windows.UI.CommandBars.UICommand)
						{
							node = this.CreateCommandNode((Janus.Windows.UI.CommandBars.UICommand)item);
						}
						else
						{
							if (item is Janus.Windows.UI.CommandBars.UICommandCollection)
							{
								node = this.CreateCommandsNode((Janus.Windows.UI.CommandBars.UICommandCollection)item);
							}
							else
							{
								if (item is Janus.Windows.UI.CommandBars.UIContextMenuCollection)
								{
									node = this.CreateContextMenusNode((Janus.Windows.UI.CommandBars.UIContextMenuCollection)item);
								}
								else
								{
									if (item is Janus.Windows.UI.CommandBars.UIContextMenu)
									{
										node = this.CreateContextMenuNode((Janus.Windows.UI.CommandBars.UIContextMenu)item);
									}
									else
									{
										if (item is UIStateStyles)
										{
											node = this.CreateStateStylesNode((UIStateStyles)item, text);
										}
										else
										{
											if (item is UIFormatStyle)
											{
												node = this.CreateFormatStyleNode((UIFormatStyle)item, text);
											}
											else
											{
												if (item is Janus.Windows.UI.CommandBars.UIPopupSettings)
												{
													node = this.CreatePopupSettingsNode((Janus.Windows.UI.CommandBars.UIPopupSettings)item, text);
												}
												else
												{
													if (item is Janus.Windows.UI.CommandBars.UICommandCategoryCollection)
													{
														node = this.CreateCategoriesNode((Janus.Windows.UI.CommandBars.UICommandCategoryCollection)item);
													}
													else
													{
														if (item is Janus.Windows.UI.CommandBars.UICommandCategory)
														{
															node = this.CreateCategoryNode((Janus.Windows.UI.CommandBars.UICommandCategory)item);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			node.Tag = item;
			return node;
		}

		/// <summary>
		/// The label comes from the caller. One child is added per state's format style, and each
		/// reaches CreateFormatStyleNode through CreateNode.
		/// </summary>
		System.Windows.Forms.TreeNode CreateStateStylesNode(UIStateStyles styles, System.String text)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(text, 14, 14);
			node.Nodes.Add(this.CreateNode(styles.DisabledFormatStyle, bm.a("\u001E3);86?>\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(styles.FormatStyle, bm.a("\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(styles.HotFormatStyle, bm.a("\u00125.\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(styles.PressedFormatStyle, bm.a("\n(?))?>\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(styles.SelectedFormatStyle, bm.a("\t?6?9.?>\u001C5(7;.\t.#6?")));
			return node;
		}

		/// <summary>
		/// Leaf node with image 11. SetSelectedObject recognises its Tag and opens BuiltInTextsPane
		/// on the manager's texts.
		/// </summary>
		System.Windows.Forms.TreeNode CreateBuiltInTextsNode(Janus.Windows.UI.CommandBars.BuiltInTextList texts)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(bm.a("ie/k`./bz°"), 11, 11);
			node.Tag = texts;
			return node;
		}

		/// <summary>
		/// Same leaf for the panel manager's built-in text list type.
		/// </summary>
		System.Windows.Forms.TreeNode CreateBuiltInTextsNode(Janus.Windows.UI.Dock.BuiltInTextList texts)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(bm.a("ie/k`./bz°"), 11, 11);
			node.Tag = texts;
			return node;
		}

		/// <summary>
		/// Categories node with image 12; each category becomes a leaf through CreateCategoryNode.
		/// </summary>
		System.Windows.Forms.TreeNode CreateCategoriesNode(Janus.Windows.UI.CommandBars.UICommandCategoryCollection categories)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(bm.a("\u0019;.?=5(3?)"), 12, 12);
			node.Tag = categories;
			foreach (Janus.Windows.UI.CommandBars.UICommandCategory category in categories)
			{
				node.Nodes.Add(this.CreateNode(category));
			}
			return node;
		}

		/// <summary>
		/// Label comes from UIHelper.a. Before its node is built, each command is passed the
		/// collection's owner through a. Each command node nests its own Commands, so the recursion
		/// stops only at empty collections.
		/// </summary>
		System.Windows.Forms.TreeNode CreateCommandsNode(Janus.Windows.UI.CommandBars.UICommandCollection commands)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(UIHelper.a(this.commandManager, commands), 3, 3);
			foreach (Janus.Windows.UI.CommandBars.UICommand command in commands)
			{
				command.a(commands.owner);
				node.Nodes.Add(this.CreateNode(command));
			}
			return node;
		}

		/// <summary>
		/// A group becomes a group node that holds a further panels node for its own panels, so
		/// nested groups give nested subtrees; other panels are leaves. Every panels node carries
		/// the same fixed label, which OnEditorRefreshTree relies on.
		/// </summary>
		System.Windows.Forms.TreeNode CreatePanelsNode(Janus.Windows.UI.Dock.UIPanelCollection panels)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(bm.a("\n;4?6)"), 19, 19);
			foreach (Janus.Windows.UI.Dock.UIPanelBase panel in (System.Collections.IEnumerable)panels)
			{
				if (panel is Janus.Windows.UI.Dock.UIPanelGroup)
				{
					node.Nodes.Add(this.CreatePanelGroupNode(panel as Janus.Windows.UI.Dock.UIPanelGroup));
				}
				else
				{
					node.Nodes.Add(this.CreatePanelNode(panel));
				}
			}
			node.Tag = panels;
			return node;
		}

		System.Windows.Forms.TreeNode CreatePanelGroupNode(Janus.Windows.UI.Dock.UIPanelGroup group)
		{
			// The label is the designer site name, so the group must be sited.
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(group.Site.Name, 18, 18);
			node.Nodes.Add(this.CreatePanelsNode(group.Panels));
			node.Tag = group;
			return node;
		}

		/// <summary>
		/// Image 1 for the collection and one child per command bar, each of which nests its
		/// commands.
		/// </summary>
		System.Windows.Forms.TreeNode CreateCommandBarsNode(Janus.Windows.UI.CommandBars.UICommandBarCollection commandBars)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(UIHelper.a(this.commandManager, commandBars), 1, 1);
			foreach (Janus.Windows.UI.CommandBars.UICommandBar commandBar in commandBars)
			{
				node.Nodes.Add(this.CreateNode(commandBar));
			}
			return node;
		}

		System.Windows.Forms.TreeNode CreateContextMenusNode(Janus.Windows.UI.CommandBars.UIContextMenuCollection contextMenus)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(UIHelper.a(this.commandManager, contextMenus), 5, 5);
			foreach (Janus.Windows.UI.CommandBars.UIContextMenu contextMenu in contextMenus)
			{
				node.Nodes.Add(this.CreateNode(contextMenu));
			}
			return node;
		}

		/// <summary>
		/// Leaf; category nodes get no children here.
		/// </summary>
		System.Windows.Forms.TreeNode CreateCategoryNode(Janus.Windows.UI.CommandBars.UICommandCategory category)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(UIHelper.a(this.commandManager, category), 13, 13);
			return node;
		}

		System.Windows.Forms.TreeNode CreateCommandBarNode(Janus.Windows.UI.CommandBars.UICommandBar commandBar)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(UIHelper.a(this.commandManager, commandBar), 2, 2);
			node.Nodes.Add(this.CreateNode(commandBar.Commands));
			return node;
		}

		System.Windows.Forms.TreeNode CreatePanelNode(Janus.Windows.UI.Dock.UIPanelBase panel)
		{
			// Leaf labelled with the panel's site name, so the panel must be sited.
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(panel.Site.Name, 21, 21);
			node.Tag = panel;
			return node;
		}

		System.Windows.Forms.TreeNode CreateContextMenuNode(Janus.Windows.UI.CommandBars.UIContextMenu contextMenu)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(UIHelper.a(this.commandManager, contextMenu), 6, 6);
			node.Nodes.Add(this.CreateNode(contextMenu.Commands));
			return node;
		}

		/// <summary>
		/// Every command gets a commands child, even an empty one. Selecting that child gives a
		/// CommandsPane enabled by the command's AllowChangeCollectionByUser.
		/// </summary>
		System.Windows.Forms.TreeNode CreateCommandNode(Janus.Windows.UI.CommandBars.UICommand command)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(UIHelper.a(this.commandManager, command), 4, 4);
			node.Nodes.Add(this.CreateNode(command.Commands));
			return node;
		}

		/// <summary>
		/// Leaf; the style is reached only through the Tag that CreateNode sets.
		/// </summary>
		System.Windows.Forms.TreeNode CreateFormatStyleNode(UIFormatStyle style, System.String text)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(text, 9, 9);
			return node;
		}

		/// <summary>
		/// Adds three format styles and one state styles node, each built through CreateNode with
		/// its own label.
		/// </summary>
		System.Windows.Forms.TreeNode CreatePopupSettingsNode(Janus.Windows.UI.CommandBars.UIPopupSettings settings, System.String text)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(text, 10, 10);
			node.Nodes.Add(this.CreateNode(settings.ImageAreaFormatStyle, bm.a("\u00137;=?\u001B(?;\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(settings.InfrequentItemsFormatStyle, bm.a("\u00134<(?+/?4.\u0013.?7)\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(settings.SidebarFormatStyle, bm.a("\t3>?\u0018;(\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(settings.StateStyles, bm.a("\t.;.?\t.#6?)")));
			return node;
		}

		/// <summary>
		/// Root for a command manager, with six children. Any exception while building is shown in
		/// a message box and null is returned.
		/// </summary>
		System.Windows.Forms.TreeNode CreateManagerNode(Janus.Windows.UI.CommandBars.UICommandManager manager)
		{
			try
			{
				System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(UIHelper.a(manager, this.commandManager), 0, 0);
				node.Nodes.Add(this.CreateNode(manager.CommandBars));
				node.Nodes.Add(this.CreateNode(manager.Commands));
				node.Nodes.Add(this.CreateNode(manager.ContextMenus));
				node.Nodes.Add(this.CreateBuiltInTextsNode(manager.BuiltInTexts));
				node.Nodes.Add(this.CreateNode(manager.Categories));
				node.Nodes.Add(this.CreateStylesNode(manager));
				node.Tag = manager;
				node.Expand();
				node.Expand();
				return node;
			}
			catch (System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.ToString());
				return null;
			}
		}

		/// <summary>
		/// Root for a panel manager. Panels and default settings come from this.panelManager, while
		/// built-in texts and styles come from the argument. The settings node is built directly
		/// and tagged with DefaultPanelSettings. Exceptions are shown in a message box and give
		/// null.
		/// </summary>
		System.Windows.Forms.TreeNode CreateManagerNode(Janus.Windows.UI.Dock.UIPanelManager manager)
		{
			try
			{
				System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(bm.a("fWRMT&"), 15, 15);
				node.Nodes.Add(this.CreatePanelsNode(this.panelManager.Panels));
				System.Windows.Forms.TreeNode settingsNode = new System.Windows.Forms.TreeNode(bm.a("\u001E?<;/6.\n;4?6\t?..34=)"), 15, 15);
				settingsNode.Tag = this.panelManager.DefaultPanelSettings;
				node.Nodes.Add(settingsNode);
				node.Nodes.Add(this.CreateBuiltInTextsNode(manager.BuiltInTexts));
				node.Nodes.Add(this.CreateStylesNode(manager));
				node.Tag = manager;
				node.Expand();
				node.Expand();
				return node;
			}
			catch (System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.ToString());
				return null;
			}
		}

		/// <summary>
		/// Image 7 marks styles nodes, and OnTreeAfterExpand and OnTreeAfterCollapse swap it with
		/// 8.
		/// </summary>
		System.Windows.Forms.TreeNode CreateStylesNode(Janus.Windows.UI.CommandBars.UICommandManager manager)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(bm.a("\n(?>?<34?>z\t.#6?)"), 7, 7);
			node.Nodes.Add(this.CreateNode(manager.CommandBarsFormatStyle, bm.a("@p~piOwv+wiÎώ")));
			node.Nodes.Add(this.CreateNode(manager.CommandsStateStyles, bm.a("BnepepzPwv+wiÎώ")));
			node.Nodes.Add(this.CreateNode(manager.PopupSettings, bm.a("\n5*/*z\t?..34=)")));
			return node;
		}

		/// <summary>
		/// Nine style entries; all but the tab strip style and the tabbed MDI state styles come
		/// from DefaultPanelSettings.
		/// </summary>
		System.Windows.Forms.TreeNode CreateStylesNode(Janus.Windows.UI.Dock.UIPanelManager manager)
		{
			System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(bm.a("\n(?>?<34?>z\t.#6?)"), 7, 7);
			node.Nodes.Add(this.CreateNode(manager.DefaultPanelSettings.ActiveCaptionFormatStyle, bm.a("\u001B9.3,?\u0019;*.354\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(manager.DefaultPanelSettings.CaptionFormatStyle, bm.a("\u0019;*.354\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(manager.DefaultPanelSettings.DarkCaptionFormatStyle, bm.a("\u001E;(1\u0019;*.354\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(manager.DefaultPanelSettings.LightCaptionFormatStyle, bm.a("\u00163=2.\u0019;*.354\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(manager.DefaultPanelSettings.InnerContainerFormatStyle, bm.a("\u001344?(\u001954.;34?(\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(manager.DefaultPanelSettings.InfoTextFormatStyle, bm.a("\u00134<5\u000E?\".\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(manager.TabStripFormatStyle, bm.a("\u000E;8\t.(3*\u001C5(7;.\t.#6?")));
			node.Nodes.Add(this.CreateNode(manager.DefaultPanelSettings.TabStateStyles, bm.a("\u000E;8)z\t.;.?\t.#6?)")));
			node.Nodes.Add(this.CreateNode(manager.TabbedMdiSettings.TabStateStyles, bm.a("biRyR@p~pwv+wiÎώ")));
			return node;
		}

		/// <summary>
		/// bodyPanel holds editorPanel, splitter and tree. Docking runs from the last control in
		/// the collection to the first, so the tree takes the left side, the splitter sits against
		/// it and editorPanel fills the rest. Tree images load from this type's resources, and the
		/// node creators index into them. The combo handler attached here is the one FillLayouts
		/// detaches while refilling.
		/// </summary>
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(JNSAO));
			this.treeImages = new System.Windows.Forms.ImageList(this.components);
			this.titleLabel = new System.Windows.Forms.Label();
			this.bodyPanel = new System.Windows.Forms.Panel();
			this.editorPanel = new System.Windows.Forms.Panel();
			this.splitter = new System.Windows.Forms.Splitter();
			this.tree = new System.Windows.Forms.TreeView();
			this.layoutComboBox = new System.Windows.Forms.ComboBox();
			this.layoutLabel = new System.Windows.Forms.Label();
			this.bodyPanel.SuspendLayout();
			this.SuspendLayout();
			this.treeImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.treeImages.ImageSize = new System.Drawing.Size(16, 16);
			this.treeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("esr.ImageStream")));
			this.treeImages.TransparentColor = System.Drawing.Color.Transparent;
			this.titleLabel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.titleLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.titleLabel.Font = new System.Drawing.Font(bm.a("\u000E;257;"), 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.titleLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.titleLabel.Name = bm.a("686\u0014;7?");
			this.titleLabel.Size = new System.Drawing.Size(672, 24);
			this.titleLabel.TabIndex = 3;
			this.titleLabel.Text = "";
			this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.bodyPanel.Controls.AddRange(new System.Windows.Forms.Control[] {this.editorPanel, this.splitter, this.tree});
			this.bodyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.bodyPanel.DockPadding.All = 4;
			this.bodyPanel.Location = new System.Drawing.Point(0, 24);
			this.bodyPanel.Name = bm.a("85>#\n;4?6");
			this.bodyPanel.Size = new System.Drawing.Size(672, 392);
			this.bodyPanel.TabIndex = 4;
			this.editorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editorPanel.Location = new System.Drawing.Point(216, 4);
			this.editorPanel.Name = bm.a("(3=2.\n;4?6");
			this.editorPanel.Size = new System.Drawing.Size(452, 384);
			this.editorPanel.TabIndex = 2;
			this.splitter.Location = new System.Drawing.Point(208, 4);
			this.splitter.Name = bm.a(")*63..?(k");
			this.splitter.Size = new System.Drawing.Size(8, 384);
			this.splitter.TabIndex = 1;
			this.splitter.TabStop = false;
			this.tree.Dock = System.Windows.Forms.DockStyle.Left;
			this.tree.HideSelection = false;
			this.tree.ImageList = this.treeImages;
			this.tree.Location = new System.Drawing.Point(4, 4);
			this.tree.Name = bm.a(".(??");
			this.tree.Size = new System.Drawing.Size(204, 384);
			this.tree.TabIndex = 0;
			this.tree.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeAfterExpand);
			this.tree.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler (this.OnTreeAfterCollapse);
			this.tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeAfterSelect);
			this.layoutComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.layoutComboBox.BackColor = System.Drawing.SystemColors.Window;
			this.layoutComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.layoutComboBox.ForeColor = System.Drawing.SystemColors.WindowText;
			this.layoutComboBox.Location = new System.Drawing.Point(520, 4);
			this.layoutComboBox.Name = bm.a("\u00195785\u00185\"k");
			this.layoutComboBox.Size = new System.Drawing.Size(148, 21);
			this.layoutComboBox.TabIndex = 0;
			this.layoutComboBox.SelectedValueChanged += new System.EventHandler(this.OnLayoutChanged);
			this.layoutLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ;
			this.layoutLabel.AutoSize = true;
			this.layoutLabel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.layoutLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.layoutLabel.Location = new System.Drawing.Point(476, 6);
			this.layoutLabel.Name = bm.a("6;#5/.\u0016;8?6");
			this.layoutLabel.Size = new System.Drawing.Size(42, 14);
			this.layoutLabel.TabIndex = 0;
			this.layoutLabel.Text = bm.a("\u0016;#5/.`");
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.layoutLabel, this.layoutComboBox, this.bodyPanel, this.titleLabel});
			this.Font = new System.Drawing.Font(bm.a("\u000E;257;"), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = bm.a("\u001D?4?(;6\n;=?");
			this.Size = new System.Drawing.Size(672, 416);
			this.bodyPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Ignored while selectingByText is set; otherwise the new node's Tag becomes the selected
		/// object, or null when no node is selected.
		/// </summary>
		void OnTreeAfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (!this.selectingByText)
			{
				if (this.tree.SelectedNode != null)
				{
					this.SetSelectedObject(this.tree.SelectedNode.Tag);
					return;
				}
				this.SetSelectedObject(null);
			}
		}

		object GetSelectedObject()
		{
			return this.selectedObject;
		}

		/// <summary>
		/// Does nothing for the current object. A non-collection gets BuiltInTextsPane for either
		/// built-in text list and ObjectEditorPane otherwise. A UICommandCollection gets
		/// TabPagesEditorControl under the manager root and CommandsPane elsewhere. Any other
		/// collection gets TabPagesEditorControl for the active manager, and null drops the editor.
		/// </summary>
		void SetSelectedObject(object value)
		{
			if (this.selectedObject != value)
			{
				object previous = this.selectedObject;
				IObjectEditorPane previousEditor = this.editor;
				this.selectedObject = value;
				if (this.selectedObject == null)
				{
					this.SetEditor((IObjectEditorPane)null);
				}
				else
				{
					if (!(typeof(System.Collections.ICollection).IsAssignableFrom(this.selectedObject.GetType())))
					{
						if (this.selectedObject is Janus.Windows.UI.CommandBars.BuiltInTextList || this.selectedObject is Janus.Windows.UI.Dock.BuiltInTextList)
						{
							if (this.commandManager != null)
							{
								this.SetEditor((IObjectEditorPane)new BuiltInTextsPane(this.commandManager.BuiltInTexts));
							}
							else
							{
								this.SetEditor((IObjectEditorPane)new BuiltInTextsPane(this.panelManager.BuiltInTexts));
							}
						}
						else
						{
							this.SetEditor((IObjectEditorPane)new ObjectEditorPane());
						}
					}
					else
					{
						// This branch reads the selected node's parent, so it expects the
						// collection to sit under a parent node, as every commands node built here
						// does.
						if (this.selectedObject is Janus.Windows.UI.CommandBars.UICommandCollection)
						{
							if (this.tree.SelectedNode.Parent.Tag is Janus.Windows.UI.CommandBars.UICommandManager)
							{
								this.SetEditor((IObjectEditorPane)new TabPagesEditorControl(this.commandManager));
							}
							else
							{
								// Enabled is taken from AllowChangeCollectionByUser when the
								// parent is a command, command bar or context menu; for other
								// parents it is left as constructed.
								CommandsPane commandsEditor = new CommandsPane(this.commandManager);
								if (this.tree.SelectedNode.Parent.Tag is Janus.Windows.UI.CommandBars.UICommand)
								{
									commandsEditor.Enabled = ((Janus.Windows.UI.CommandBars.UICommand)this.tree.SelectedNode.Parent.Tag).AllowChangeCollectionByUser();
								}
								else
								{
									if (this.tree.SelectedNode.Parent.Tag is Janus.Windows.UI.CommandBars.UICommandBar)
									{
										commandsEditor.Enabled = ((Janus.Windows.UI.CommandBars.UICommandBar)this.tree.SelectedNode.Parent.Tag).AllowChangeCollectionByUser();
									}
									else
									{
										if (this.tree.SelectedNode.Parent.Tag is Janus.Windows.UI.CommandBars.UIContextMenu)
										{
											commandsEditor.Enabled = ((Janus.Windows.UI.CommandBars.UIContextMenu)this.tree.SelectedNode.Parent.Tag).AllowChangeCollectionByUser();
										}
									}
								}
								this.SetEditor((IObjectEditorPane)commandsEditor);
							}
						}
						else
						{
							if (this.commandManager != null)
							{
								this.SetEditor((IObjectEditorPane)new TabPagesEditorControl(this.commandManager));
							}
							else
							{
								this.SetEditor((IObjectEditorPane)new TabPagesEditorControl(this.panelManager));
							}
						}
					}
				}
				// An editor that cannot commit its changes stays, and so does its object.
				if (previousEditor != null && this.editor == previousEditor)
				{
					// Reselecting the previous node raises AfterSelect with the object just
					// restored, so SetSelectedObject returns at once and the kept editor is not
					// rebuilt.
					this.selectedObject = previous;
					this.SelectNode(previous);
					return;
				}
				// SetEditor has already shown a replaced editor; this call sets SelectedObject
				// again and repeats the add to editorPanel.
				this.ShowEditor();
			}
		}

		/// <summary>
		/// Depth-first search by Tag reference that returns the first match or null; unlike
		/// SelectNodeByTag, it leaves the selection unchanged.
		/// </summary>
		System.Windows.Forms.TreeNode FindNode(System.Windows.Forms.TreeNodeCollection nodes, object target)
		{
			foreach (System.Windows.Forms.TreeNode node in nodes)
			{
				if (node.Tag == target)
				{
					return node;
				}
				System.Windows.Forms.TreeNode found = this.FindNode(node.Nodes, target);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		IObjectEditorPane GetEditor()
		{
			return this.editor;
		}

		/// <summary>
		/// Passing the same reference does nothing. If the old editor's CommitChanges fails, the
		/// method returns before anything changes, which SetSelectedObject detects. Otherwise the
		/// old editor is unsited, unhooked and disposed before the new one is set up.
		/// </summary>
		void SetEditor(IObjectEditorPane value)
		{
			if (this.editor != value)
			{
				if (this.editor != null)
				{
					if (!this.editor.CommitChanges())
					{
						return ;
					}
					this.editor.SetSite(null);
					this.editor.DisableCancel -= new System.EventHandler(this.OnEditorDisableCancel);
					this.editor.SelectedObjectChanged -= new System.EventHandler(this.OnEditorSelectedObjectChanged);
					this.editor.RefreshTree -= new System.EventHandler(this.OnEditorRefreshTree);
					this.editor.DataChanged -= new System.EventHandler(this.OnEditorDataChanged);
					((System.Windows.Forms.Control)(object)this.editor).Dispose();
				}
				this.editor = value;
				if (this.editor != null)
				{
					((System.Windows.Forms.Control)(object)this.editor).Dock = System.Windows.Forms.DockStyle.Fill;
					try
					{
						// ImageIndex + 1 picks the image after the node's own. A missing selected
						// node or an index past the list throws, and the image is then skipped.
						this.editor.ItemImage = this.treeImages.Images[this.tree.SelectedNode.ImageIndex + 1];
					}
					catch
					{
					}
					// Handlers are attached after SelectedObject is assigned, so events raised by
					// that assignment are not relayed.
					this.editor.SelectedObject = this.GetSelectedObject();
					this.editor.DisableCancel += new System.EventHandler(this.OnEditorDisableCancel);
					this.editor.SelectedObjectChanged += new System.EventHandler(this.OnEditorSelectedObjectChanged);
					this.editor.RefreshTree += new System.EventHandler(this.OnEditorRefreshTree);
					this.editor.DataChanged += new System.EventHandler(this.OnEditorDataChanged);
					// The site comes from the command manager when it is set, otherwise from the
					// panel manager; with neither, the editor stays unsited.
					if (this.commandManager != null)
					{
						this.editor.SetSite(this.commandManager.Site);
					}
					else
					{
						if (this.panelManager != null)
						{
							this.editor.SetSite(this.panelManager.Site);
						}
					}
				}
				this.ShowEditor();
			}
		}

		/// <summary>
		/// Gives the editor the current object and adds it to editorPanel. It also runs whenever
		/// the editor reports that its own selected object changed.
		/// </summary>
		void ShowEditor()
		{
			if (this.editor != null)
			{
				((System.Windows.Forms.Control)(object)this.editor).Dock = System.Windows.Forms.DockStyle.Fill;
				this.editor.SelectedObject = this.GetSelectedObject();
				this.editorPanel.Controls.Add(((System.Windows.Forms.Control)(object)this.editor));
			}
		}

		void OnEditorDataChanged(object sender, System.EventArgs e)
		{
			this.OnDataChanged(e);
		}

		void OnEditorSelectedObjectChanged(object sender, System.EventArgs e)
		{
			this.ShowEditor();
		}

		void OnEditorDisableCancel(object sender, System.EventArgs e)
		{
			this.OnDisableCancel(e);
		}

		/// <summary>
		/// Raises DataChanged, then rebuilds the tree and tries to select the same place again.
		/// </summary>
		void OnEditorRefreshTree(object sender, System.EventArgs e)
		{
			this.OnDataChanged(System.EventArgs.Empty);
			object current = this.selectedObject;
			// Panel arrays and a null object are found again by text. Every panels node shares one
			// label, so for that label the parent's Tag is remembered and the search runs only
			// under the parent; other text takes the first match in the whole tree. Selecting the
			// parent goes through AfterSelect and changes the object and editor, while the text
			// selection after it does not.
			if (current is Janus.Windows.UI.Dock.UIPanelBase[] || current == null)
			{
				string text = this.tree.SelectedNode.Text;
				object parent = null;
				if (text == bm.a("\n;4?6)"))
				{
					parent = this.tree.SelectedNode.Parent.Tag;
				}
				this.BuildTree();
				if (parent == null)
				{
					this.SelectNodeByText(this.tree.Nodes, text);
					return ;
				}
				this.SelectNode(parent);
				this.SelectNodeByText(this.tree.SelectedNode.Nodes, text);
				return ;
			}
			// Other objects are reselected by reference; if the object is no longer in the tree,
			// the root manager node is selected instead.
			this.BuildTree();
			this.SelectNode(current);
			if (this.tree.SelectedNode == null)
			{
				if (this.commandManager != null)
				{
					this.SelectNode(this.commandManager);
					return ;
				}
				this.SelectNode(this.panelManager);
			}
		}

		/// <summary>
		/// Acts only when the combo's value differs from the current layout, and a failed commit
		/// leaves the current layout in place. Otherwise the editor is dropped, Update is called on
		/// the old layout, the combo's layout becomes current (null for the first entry) and the
		/// tree is reloaded.
		/// </summary>
		void OnLayoutChanged(object sender, System.EventArgs e)
		{
			if ((this.commandManager != null))
			{
				if ((this.commandManager.CurrentLayout != ((Janus.Windows.UI.CommandBars.UICommandBarsLayout) this.layoutComboBox.SelectedValue)))
				{
					if (((this.editor != null) && (!this.GetEditor().CommitChanges())))
					{
						return;
					}
					this.SetEditor(null);
					if ((this.commandManager.CurrentLayout != null))
					{
						this.commandManager.CurrentLayout.Update();
					}
					this.commandManager.CurrentLayout = ((Janus.Windows.UI.CommandBars.UICommandBarsLayout) this.layoutComboBox.SelectedValue);
					this.Reload();
					this.OnDataChanged(System.EventArgs.Empty);
				}
			}
			else
			{
				if ((this.panelManager.CurrentLayout != ((Janus.Windows.UI.Dock.UIPanelLayout) this.layoutComboBox.SelectedValue)))
				{
					if (((this.editor != null) && (!this.GetEditor().CommitChanges())))
					{
						return;
					}
					this.SetEditor(null);
					if ((this.panelManager.CurrentLayout != null))
					{
						this.panelManager.CurrentLayout.Update();
					}
					this.panelManager.CurrentLayout = ((Janus.Windows.UI.Dock.UIPanelLayout) this.layoutComboBox.SelectedValue);
					this.Reload();
					this.OnDataChanged(System.EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Only nodes showing image 8, the expanded styles nodes, switch back to 7 on collapse.
		/// </summary>
		void OnTreeAfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if ((e.Node.ImageIndex == 8))
			{
				e.Node.ImageIndex = 7;
				e.Node.SelectedImageIndex = 7;
			}
		}

		/// <summary>
		/// Styles nodes show image 8 while expanded, so SetEditor's ImageIndex + 1 then picks image
		/// 9 for them.
		/// </summary>
		void OnTreeAfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if ((e.Node.ImageIndex == 7))
			{
				e.Node.ImageIndex = 8;
				e.Node.SelectedImageIndex = 8;
			}
		}

		/// <summary>
		/// Handlers are kept in the inherited Events list under selectTabEventKey.
		/// </summary>
		event EventHandler IManagerObjectsPane.SelectTab
		{
			add
			{
				this.Events.AddHandler(selectTabEventKey, value);
			}

			remove
			{
				this.Events.RemoveHandler(selectTabEventKey, value);
			}
		}
	}
}
