/*
 * Provides a drop-down property-grid editor for flag enumerations that shows each enum value as a
 * check box. EditValue gets the Windows Forms editor service, fills a CheckedListBox through
 * SetEditorProps, shows it, and then ORs the checked items back into a value. While the list is
 * open, editor_ItemCheck uses the noneValue and allValue fields to keep the none and all entries
 * apart from the others. Those fields and the rebuilt result are set only for ThemedArea values,
 * so other types come back unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design ;

namespace Janus.Windows.CalendarCombo
{ 
	[EditorBrowsable(EditorBrowsableState.Advanced), Browsable(false)]
	public class FlagsEnumEditor : UITypeEditor
	{
		private object noneValue;
        private object allValue;
		// Display the DropDown editor for it
		private IWindowsFormsEditorService editorService = null;
		public FlagsEnumEditor()
		{
		}
		
		/// <summary>
		/// Items are added in Enum.GetValues order, so list index i matches values index i. A
		/// nonzero item is checked when all of its bits are in value: with value 5, item 4 gives 5
		/// &amp; 4 = 4 and is checked, while item 2 gives 0 and is not. A zero item is checked only
		/// when value itself is zero.
		/// </summary>
		protected virtual void SetEditorProps(object value, CheckedListBox editor)
		{
			// Get the type of the enum
			Type type = value.GetType();
			// Get the values in the enumeration
			Array values = Enum.GetValues(type);
			// Add all the enumerations into the listbox
			for (int i = 0; i < values.Length; i++)
			{
				editor.Items.Add(values.GetValue(i));

                if ((int)values.GetValue(i) != 0)
                {
                    if ((((int)value) & (int)values.GetValue(i)) == (int)values.GetValue(i)) editor.SetItemChecked(i, true);
                }
                else if ((int)value == 0)
                {
                    editor.SetItemChecked(i, true);
                }
			}
			editor.BorderStyle = System.Windows.Forms.BorderStyle.None;
		}
		
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value )
		{
			// If we got an instance and a provider
			if ( context != null && context.Instance != null && provider != null )
			{
				editorService = (IWindowsFormsEditorService)
					provider.GetService( typeof( IWindowsFormsEditorService ) );
				// If we got the service
				if ( editorService != null )
				{
                    if (value.GetType() == typeof(ThemedArea)) 
                    {
                        noneValue = ThemedArea.None;
                        allValue = ThemedArea.All;
                    }
					// Create an instance of our dropdown list
                    CheckedListBox editor = new CheckedListBox();
					editor.CheckOnClick = true;

                    editor.ItemCheck += new ItemCheckEventHandler(editor_ItemCheck);

						// Set the editors Properties
					SetEditorProps(value, editor);
						// Show the dropdown list
					editorService.DropDownControl(editor);

                   

                    // Starts from None and ORs in each checked item, so checked items with values
                    // 1 and 4 give 5. Bits of the original value whose items were left unchecked
                    // are dropped.
                    if (value.GetType() == typeof(ThemedArea))
                    {
                       ThemedArea val = ThemedArea.None;
                        for (int i = 0; i < editor.CheckedItems.Count; i++)
                        {
                         val = val | (ThemedArea)editor.CheckedItems[i];
                        }
                        value = val;
                    }
				}
			}
			return value;
		}

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if ( context != null && context.Instance != null )
				return UITypeEditorEditStyle.DropDown;
			return base.GetEditStyle(context);
        }

        /// <summary>
        /// ItemCheck is raised before the state changes, so e.NewValue holds the state the clicked
        /// item is about to take. Each SetItemChecked call here raises this handler again for the
        /// item it changes.
        /// </summary>
        private void editor_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            CheckedListBox editor = (CheckedListBox)sender;
            object val = editor.Items[e.Index];

            // Checking the all item unchecks the none item and checks every other item. Unchecking
            // it leaves the rest alone.
            if (CalendarUtils.SafeCompare(allValue, val, null, Application.CurrentCulture) == 0)
            {
                if (e.NewValue == CheckState.Checked)
                {
                    for (int i = 0; i < editor.Items.Count; i++)
                    {
                        if (CalendarUtils.SafeCompare(editor.Items[i], noneValue, null, Application.CurrentCulture) == 0)
                        {
                            editor.SetItemChecked(i, false);
                            continue;
                        }

                        if (CalendarUtils.SafeCompare(editor.Items[i], allValue, null, Application.CurrentCulture) != 0)
                        {
                            editor.SetItemChecked(i, true); 
                        }
                    }

                    return;
                }                
            }
            else if (CalendarUtils.SafeCompare(val, noneValue, null, Application.CurrentCulture) == 0)
            {
                // Checking the none item unchecks every other item.
                if (e.NewValue == CheckState.Checked)
                {
                    for (int i = 0; i < editor.Items.Count; i++)
                    {
                        if (CalendarUtils.SafeCompare(editor.Items[i], noneValue, null, Application.CurrentCulture) == 0) continue;
                        editor.SetItemChecked(i, false);
                    }

                    return;
                }                
            }
            else
            {
                // Clicking any other item clears the first and last list entries, whether it is
                // being checked or unchecked.
                editor.SetItemChecked(0, false);
                editor.SetItemChecked(editor.Items.Count -1, false);
            }
        }
    }
}
