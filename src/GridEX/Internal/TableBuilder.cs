using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// Builds a grid's table structure from the properties of its bound list: a column per
	/// property, and a child table per related list when child tables are asked for.
	/// </summary>
	internal class TableBuilder
	{
		internal TableBuilder(GridEX gridEX)
		{
		}

		/// <summary>
		/// The root table for the list of currencyManager.
		/// </summary>
		internal GridEXTable BuildTable(CurrencyManager currencyManager, bool retrieveChildTables)
		{
			GridEXTable table = new GridEXTable();
			ITypedList typed = currencyManager.List as ITypedList;
			string name = typed == null ? "" : typed.GetListName(null);
			table.Key = name;
			table.Caption = name;
			this.AddColumns(table, currencyManager.List, new PropertyDescriptor[0], currencyManager.GetItemProperties(), retrieveChildTables);
			return table;
		}

		private void AddColumns(GridEXTable table, object list, PropertyDescriptor[] path, PropertyDescriptorCollection properties, bool retrieveChildTables)
		{
			if (properties == null)
				return;
			foreach (PropertyDescriptor property in properties)
			{
				// Bytes (a bound image) are a value, not a child list.
				if (property.PropertyType != typeof(byte[]) && (typeof(IList).IsAssignableFrom(property.PropertyType) || typeof(IListSource).IsAssignableFrom(property.PropertyType)))
				{
					if (retrieveChildTables && path.Length < 8)
					{
						GridEXTable child = new GridEXTable();
						child.Key = property.Name;
						child.Caption = property.DisplayName;
						child.DataMember = property.Name;
						PropertyDescriptor[] childPath = new PropertyDescriptor[path.Length + 1];
						path.CopyTo(childPath, 0);
						childPath[path.Length] = property;
						PropertyDescriptorCollection childProperties = ListBindingHelper.GetListItemProperties(list, childPath);
						this.AddColumns(child, list, childPath, childProperties, true);
						table.ChildTables.Add(child);
					}
					continue;
				}
				GridEXColumn column = new GridEXColumn(property.Name, property.DisplayName, property.Name, property.PropertyType, true);
				table.Columns.Add(column);
			}
		}
	}
}
