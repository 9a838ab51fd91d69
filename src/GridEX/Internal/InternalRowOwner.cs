using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX.Internal
{
	internal interface InternalRowOwner
	{
		InternalRow ParentRow { get; }

		InternalRowList ParentList { get; }

		ChildTableRows RowChildrenOwner { get; }

		GridEXTable Table { get; }

		bool HasChildren { get; }

		bool HasIndexedRows { get; }

		NewRowPosition NewRowPosition { get; }

		object GetDataRow(InternalRow row);

		DataManager DataManager { get; }

		RowManager GetRowManager();
	}
}
