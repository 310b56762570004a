// Stand-in for the ObjectListView library (BrightIdeasSoftware), whose package is not served here:
// only the members this project uses, built on ListView. Each row is one object; each OLVColumn
// shows the property or field named by its AspectName. TreeListView shows the objects' tree as
// indented rows with a +/- box, expanded and collapsed by code. In VirtualMode the rows are handed
// to the ListView on request; OwnerDraw draws the cells here (and the tree's indent and box).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
	public class OLVColumn : ColumnHeader
	{
		public string AspectName { get; set; }
		public string AspectToStringFormat { get; set; }
		// Space kept around the text when the list draws its cells (Left, Top, Right, Bottom as X, Y, Width, Height).
		public Rectangle? CellPadding { get; set; }
		// This column takes the width that the other columns leave free.
		public bool FillsFreeSpace { get; set; }

		public string GetAspectText(object _Row)
		{
			if ((_Row == null) || string.IsNullOrEmpty(AspectName))
			{
				return "";
			}

			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			object value = null;
			PropertyInfo prop = _Row.GetType().GetProperty(AspectName, flags);
			if (prop != null)
			{
				value = prop.GetValue(_Row, null);
			}
			else
			{
				FieldInfo field = _Row.GetType().GetField(AspectName, flags);
				if (field != null)
				{
					value = field.GetValue(_Row);
				}
			}

			if (value == null)
			{
				return "";
			}
			return string.IsNullOrEmpty(AspectToStringFormat) ? value.ToString() : string.Format(AspectToStringFormat, value);
		}
	}

	// Only created by the tiles map viewer's designer; no list draws with it.
	public class ImageRenderer
	{
	}

	public class ObjectListView : ListView, ISupportInitialize
	{
		private List<OLVColumn> mAllColumns = new List<OLVColumn>();
		private IEnumerable mObjects;
		private bool mbInInit;
		private bool mbFitting;
		// The object of each row, in row order.
		protected List<object> mRows = new List<object>();

		public List<OLVColumn> AllColumns
		{
			get { return mAllColumns; }
		}

		public IEnumerable Objects
		{
			get { return mObjects; }
			set { SetObjects(value); }
		}

		public object SelectedObject
		{
			get
			{
				return (SelectedIndices.Count > 0) ? mRows[SelectedIndices[0]] : null;
			}
			set
			{
				int iIndex = (value == null) ? -1 : mRows.IndexOf(value);
				if ((SelectedIndices.Count == 1) && (SelectedIndices[0] == iIndex))
				{
					return;
				}
				SelectedIndices.Clear();
				if (iIndex >= 0)
				{
					SelectedIndices.Add(iIndex);
					EnsureVisible(iIndex);
				}
			}
		}

		public virtual void SetObjects(IEnumerable _Objects)
		{
			mObjects = _Objects;
			RebuildList();
		}

		public void BeginInit()
		{
			mbInInit = true;
		}

		public void EndInit()
		{
			mbInInit = false;
			RebuildList();
			FitFreeSpaceColumn();
		}

		// Lists the rows again from the objects, re-reading every aspect; the selected object stays selected.
		protected void RebuildList()
		{
			if (mbInInit)
			{
				return;
			}

			object selected = SelectedObject;
			BeginUpdate();
			SelectedIndices.Clear();
			mRows.Clear();
			BuildRows(mRows);
			if (VirtualMode)
			{
				VirtualListSize = mRows.Count;
				Invalidate();
			}
			else
			{
				Items.Clear();
				Items.AddRange(mRows.ConvertAll(new Converter<object, ListViewItem>(MakeItem)).ToArray());
			}
			EndUpdate();
			SelectedObject = selected;
		}

		protected virtual void BuildRows(List<object> _Rows)
		{
			if (mObjects != null)
			{
				foreach (object model in mObjects)
				{
					_Rows.Add(model);
				}
			}
		}

		private ListViewItem MakeItem(object _Row)
		{
			ListViewItem item = new ListViewItem(GetCellText(_Row, 0));
			item.Tag = _Row;
			for (int i = 1; i < Columns.Count; i++)
			{
				item.SubItems.Add(GetCellText(_Row, i));
			}
			return item;
		}

		private string GetCellText(object _Row, int _iColumn)
		{
			OLVColumn column = (_iColumn < Columns.Count) ? (Columns[_iColumn] as OLVColumn) : null;
			return (column != null) ? column.GetAspectText(_Row) : "";
		}

		protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
		{
			e.Item = MakeItem(mRows[e.ItemIndex]);
			base.OnRetrieveVirtualItem(e);
		}

		private void FitFreeSpaceColumn()
		{
			if (mbFitting || (View != View.Details))
			{
				return;
			}

			OLVColumn fill = null;
			int iUsed = 0;
			foreach (ColumnHeader column in Columns)
			{
				OLVColumn olvColumn = column as OLVColumn;
				if ((fill == null) && (olvColumn != null) && olvColumn.FillsFreeSpace)
				{
					fill = olvColumn;
				}
				else
				{
					iUsed += column.Width;
				}
			}

			// Room is left for a vertical scroll bar (Mono counts it in the client area).
			int iWidth = Math.Max(ClientSize.Width - iUsed - SystemInformation.VerticalScrollBarWidth, 30);
			if ((fill != null) && (fill.Width != iWidth))
			{
				mbFitting = true;
				fill.Width = iWidth;
				mbFitting = false;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			FitFreeSpaceColumn();
		}

		protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
		{
			base.OnColumnWidthChanged(e);
			FitFreeSpaceColumn();
		}

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
			base.OnDrawColumnHeader(e);
		}

		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			bool bSelected = SelectedIndices.Contains(e.ItemIndex);
			Rectangle rect = e.Bounds;
			using (SolidBrush back = new SolidBrush(bSelected ? SystemColors.Highlight : BackColor))
			{
				e.Graphics.FillRectangle(back, rect);
			}
			if (e.ColumnIndex == 0)
			{
				rect = DrawRowStart(e.Graphics, e.ItemIndex, rect);
			}

			OLVColumn column = Columns[e.ColumnIndex] as OLVColumn;
			Rectangle padding = ((column != null) && column.CellPadding.HasValue) ? column.CellPadding.Value : new Rectangle(3, 0, 3, 0);
			rect = new Rectangle(rect.X + padding.X, rect.Y + padding.Y,
				Math.Max(rect.Width - padding.X - padding.Width, 0), Math.Max(rect.Height - padding.Y - padding.Height, 0));
			TextRenderer.DrawText(e.Graphics, e.SubItem.Text, Font, rect, bSelected ? SystemColors.HighlightText : ForeColor,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
			base.OnDrawSubItem(e);
		}

		// Draws what comes before the first cell's text of a row and returns the space left for the text.
		protected virtual Rectangle DrawRowStart(Graphics _Graphics, int _iRow, Rectangle _Bounds)
		{
			return _Bounds;
		}
	}

	public class FastObjectListView : ObjectListView
	{
	}

	public class TreeListView : ObjectListView
	{
		private const int INDENT = 16;
		private HashSet<object> mExpanded = new HashSet<object>();
		// The tree depth of each row, in row order.
		private List<int> mDepths = new List<int>();

		public Func<object, bool> CanExpandGetter { get; set; }
		public Func<object, IEnumerable> ChildrenGetter { get; set; }

		private bool CanExpand(object _Model)
		{
			return (CanExpandGetter != null) && (ChildrenGetter != null) && CanExpandGetter(_Model);
		}

		public bool IsExpanded(object _Model)
		{
			return mExpanded.Contains(_Model);
		}

		// An object may be expanded while its parent is collapsed: it shows expanded once the parent is.
		public void Expand(object _Model)
		{
			if (CanExpand(_Model) && mExpanded.Add(_Model))
			{
				RebuildList();
			}
		}

		public void Collapse(object _Model)
		{
			if (mExpanded.Remove(_Model))
			{
				RebuildList();
			}
		}

		public void ExpandAll()
		{
			AddExpandable(Objects);
			RebuildList();
		}

		private void AddExpandable(IEnumerable _Models)
		{
			if (_Models == null)
			{
				return;
			}
			foreach (object model in _Models)
			{
				if (CanExpand(model))
				{
					mExpanded.Add(model);
					AddExpandable(ChildrenGetter(model));
				}
			}
		}

		public void CollapseAll()
		{
			mExpanded.Clear();
			RebuildList();
		}

		// The objects' aspects and children may have changed: the whole tree is read again from its
		// roots, which covers those objects and any child they gained or lost; expansion and
		// selection are kept.
		public void RefreshObjects(IList _Models)
		{
			RebuildList();
		}

		protected override void BuildRows(List<object> _Rows)
		{
			mDepths.Clear();
			AddRows(Objects, 0, _Rows);
		}

		private void AddRows(IEnumerable _Models, int _iDepth, List<object> _Rows)
		{
			if (_Models == null)
			{
				return;
			}
			foreach (object model in _Models)
			{
				_Rows.Add(model);
				mDepths.Add(_iDepth);
				if (IsExpanded(model) && CanExpand(model))
				{
					AddRows(ChildrenGetter(model), _iDepth + 1, _Rows);
				}
			}
		}

		protected override Rectangle DrawRowStart(Graphics _Graphics, int _iRow, Rectangle _Bounds)
		{
			int x = _Bounds.X + (mDepths[_iRow] * INDENT);
			object model = mRows[_iRow];
			if (CanExpand(model))
			{
				Rectangle box = new Rectangle(x + 3, _Bounds.Y + ((_Bounds.Height - 9) / 2), 8, 8);
				int iMidX = box.X + 4;
				int iMidY = box.Y + 4;
				_Graphics.FillRectangle(SystemBrushes.Window, box);
				_Graphics.DrawRectangle(SystemPens.ControlDark, box);
				_Graphics.DrawLine(SystemPens.ControlText, box.X + 2, iMidY, box.Right - 2, iMidY);
				if (!IsExpanded(model))
				{
					_Graphics.DrawLine(SystemPens.ControlText, iMidX, box.Y + 2, iMidX, box.Bottom - 2);
				}
			}
			x += INDENT;
			return new Rectangle(x, _Bounds.Y, Math.Max(_Bounds.Right - x, 0), _Bounds.Height);
		}
	}
}
