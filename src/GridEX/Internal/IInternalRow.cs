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
	internal interface IInternalRow
	{
		GridEXTable Table { get; }

		ChildTableRows RowChildrenOwner { get; }

		InternalRow RowListOwnerParentRow { get; }

		void SetRowList(InternalRowList list);
	}
}
