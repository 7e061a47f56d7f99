// Stand-in for the third-party tree with columns (Aga.Controls.Tree), which no registry serves: a
// model of nodes, and a painted control that shows each node's properties in columns, expands,
// gives tooltips and reports double-clicks. Model changes made on another thread reach the control
// on its UI thread.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
	public class Node
	{
		public Node() : this(string.Empty) { }

		public Node(string text)
		{
			Text = text;
			Nodes = new NodeCollection(this);
		}

		public string Text { get; set; }
		public object Tag { get; set; }
		public Node Parent { get; internal set; }
		public Collection<Node> Nodes { get; private set; }
		internal TreeModel Model { get; set; }

		/// <summary>Redraws the node's row.</summary>
		protected void NotifyModel()
		{
			Node top = this;
			while (top.Parent != null)
				top = top.Parent;
			top.Model?.OnChanged();
		}

		internal void Notify() { NotifyModel(); }

		private class NodeCollection : Collection<Node>
		{
			private readonly Node m_Owner;

			public NodeCollection(Node owner) { m_Owner = owner; }

			protected override void InsertItem(int index, Node item)
			{
				item.Parent = m_Owner;
				base.InsertItem(index, item);
				m_Owner.Notify();
			}

			protected override void RemoveItem(int index)
			{
				this[index].Parent = null;
				base.RemoveItem(index);
				m_Owner.Notify();
			}
		}
	}

	public class TreeModel
	{
		public TreeModel()
		{
			Root = new Node { Model = this };
		}

		public Node Root { get; private set; }

		public Collection<Node> Nodes
		{
			get { return Root.Nodes; }
		}

		internal event EventHandler Changed;

		internal void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class TreeColumn
	{
		public string Header { get; set; }
		public int Width { get; set; }
		public SortOrder SortOrder { get; set; }
		public string TooltipText { get; set; }
		public bool Sortable { get; set; }
	}

	public interface IToolTipProvider
	{
		string GetToolTip(TreeNodeAdv node, NodeControl nodeControl);
	}

	public enum GridLineStyle { None, Horizontal, Vertical, HorizontalAndVertical }

	/// <summary>A row of the view; Tag is the model node.</summary>
	public class TreeNodeAdv
	{
		private readonly TreeViewAdv m_Tree;

		internal TreeNodeAdv(TreeViewAdv tree, Node node)
		{
			m_Tree = tree;
			Tag = node;
		}

		public object Tag { get; private set; }
		public bool IsExpanded { get; private set; }

		public IList<TreeNodeAdv> Children
		{
			get
			{
				List<TreeNodeAdv> children = new List<TreeNodeAdv>();
				Node node = (Node)Tag;
				for (int i = 0; node != null && i < node.Nodes.Count; i++)
					children.Add(m_Tree.GetRow(node.Nodes[i]));
				return children;
			}
		}

		public void Expand()
		{
			IsExpanded = true;
			m_Tree.RequestRedraw();
		}

		internal void Toggle()
		{
			IsExpanded = !IsExpanded;
			m_Tree.RequestRedraw();
		}
	}

	public class TreeNodeAdvMouseEventArgs : MouseEventArgs
	{
		public TreeNodeAdvMouseEventArgs(MouseEventArgs e, TreeNodeAdv node) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
		{
			Node = node;
		}

		public TreeNodeAdv Node { get; private set; }
	}

	public class TreeViewAdv : UserControl
	{
		private const int Indent = 16;
		private readonly Dictionary<Node, TreeNodeAdv> m_Rows = new Dictionary<Node, TreeNodeAdv>();
		private readonly ToolTip m_ToolTip = new ToolTip();
		private string m_ToolTipText;
		private TreeModel m_Model;
		private int m_Updating;

		public TreeViewAdv()
		{
			DoubleBuffered = true;
			AutoScroll = true;
			RowHeight = 18;
			Root = new TreeNodeAdv(this, null);
		}

		public List<TreeColumn> Columns { get; } = new List<TreeColumn>();
		public List<NodeControl> NodeControls { get; } = new List<NodeControl>();
		public TreeNodeAdv Root { get; private set; }
		public int RowHeight { get; set; }
		public bool ShowNodeToolTips { get; set; }
		public IToolTipProvider DefaultToolTipProvider { get; set; }
		/// <summary>
		/// AutoRowHeight, DragDropMarkColor, FullRowSelect, LoadOnDemand and UseColumns are only
		/// stored in this stub; painting always draws columns, even when UseColumns is false,
		/// whereas Aga's tree hides them in that case.
		/// </summary>
		public bool AutoRowHeight { get; set; }
		public Color DragDropMarkColor { get; set; }
		public bool FullRowSelect { get; set; }
		public GridLineStyle GridLineStyle { get; set; }
		public Color LineColor { get; set; }
		public bool LoadOnDemand { get; set; }
		/// <summary>
		/// Setting SelectedNode draws no highlight in this stub, unlike Aga's tree, which marks the
		/// selected row.
		/// </summary>
		public TreeNodeAdv SelectedNode { get; set; }
		public bool UseColumns { get; set; }

		public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseDoubleClick;

		public TreeModel Model
		{
			get { return m_Model; }
			set
			{
				if (m_Model != null)
					m_Model.Changed -= OnModelChanged;
				m_Model = value;
				lock (m_Rows)
					m_Rows.Clear();
				Root = new TreeNodeAdv(this, m_Model?.Root);
				if (m_Model != null)
					m_Model.Changed += OnModelChanged;
				RequestRedraw();
			}
		}

		internal TreeNodeAdv GetRow(Node node)
		{
			lock (m_Rows)
			{
				TreeNodeAdv row;
				if (!m_Rows.TryGetValue(node, out row))
					m_Rows[node] = row = new TreeNodeAdv(this, node);
				return row;
			}
		}

		public void BeginUpdate() { m_Updating++; }

		public void EndUpdate()
		{
			if (m_Updating > 0)
				m_Updating--;
			RequestRedraw();
		}

		private void OnModelChanged(object sender, EventArgs e)
		{
			RequestRedraw();
		}

		/// <summary>Redraws on the UI thread, whichever thread asks.</summary>
		internal void RequestRedraw()
		{
			if (m_Updating > 0 || IsDisposed)
				return;
			if (InvokeRequired)
				BeginInvoke(new MethodInvoker(RequestRedraw));
			else
			{
				AutoScrollMinSize = new Size(ColumnLeft(Columns.Count), (VisibleRows().Count + 1) * RowHeight);
				Invalidate();
			}
		}

		/// <summary>The expanded rows from the top, each with its level.</summary>
		private List<KeyValuePair<TreeNodeAdv, int>> VisibleRows()
		{
			List<KeyValuePair<TreeNodeAdv, int>> rows = new List<KeyValuePair<TreeNodeAdv, int>>();
			AddRows(rows, Root, 0);
			return rows;
		}

		private void AddRows(List<KeyValuePair<TreeNodeAdv, int>> rows, TreeNodeAdv parent, int level)
		{
			foreach (TreeNodeAdv row in parent.Children)
			{
				rows.Add(new KeyValuePair<TreeNodeAdv, int>(row, level));
				if (row.IsExpanded)
					AddRows(rows, row, level + 1);
			}
		}

		private int ColumnLeft(int column)
		{
			int left = 0;
			for (int i = 0; i < column; i++)
				left += Columns[i].Width;
			return left;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
			List<KeyValuePair<TreeNodeAdv, int>> rows = VisibleRows();
			for (int c = 0; c < Columns.Count; c++)
			{
				Rectangle header = new Rectangle(ColumnLeft(c), 0, Columns[c].Width, RowHeight);
				ControlPaint.DrawButton(g, header, ButtonState.Normal);
				TextRenderer.DrawText(g, Columns[c].Header, Font, header, ForeColor, TextFormatFlags.VerticalCenter);
			}
			for (int r = 0; r < rows.Count; r++)
			{
				int y = (r + 1) * RowHeight;
				for (int c = 0; c < Columns.Count; c++)
				{
					int x = ColumnLeft(c);
					int right = x + Columns[c].Width;
					if (c == 0)
					{
						x += rows[r].Value * Indent;
						if (rows[r].Key.Children.Count > 0)
							TextRenderer.DrawText(g, rows[r].Key.IsExpanded ? "-" : "+", Font, new Point(x, y + 2), ForeColor);
						x += 12;
					}
					foreach (NodeControl control in NodeControls)
					{
						if (control.ParentColumn != Columns[c])
							continue;
						x += control.LeftMargin;
						object value = control.GetValue(rows[r].Key);
						if (control is NodeIcon)
						{
							if (value is Image)
								g.DrawImage((Image)value, x, y + 1, 16, 16);
							x += 16;
						}
						else if (value != null)
						{
							using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { Trimming = ((NodeTextBox)control).Trimming, LineAlignment = StringAlignment.Center })
							using (Brush brush = new SolidBrush(ForeColor))
								g.DrawString(value.ToString(), Font, brush, new RectangleF(x, y, Math.Max(right - x, 0), RowHeight), format);
						}
					}
					// Any style but None gives only a vertical line at the right edge of each cell
					// in this stub, so Horizontal draws no lines between rows as it does in Aga's
					// tree.
					if (GridLineStyle != GridLineStyle.None)
						using (Pen pen = new Pen(LineColor))
							g.DrawLine(pen, right - 1, y, right - 1, y + RowHeight);
				}
			}
		}

		private TreeNodeAdv RowAt(Point location, out int level)
		{
			List<KeyValuePair<TreeNodeAdv, int>> rows = VisibleRows();
			int r = (location.Y - AutoScrollPosition.Y) / RowHeight - 1;
			level = r >= 0 && r < rows.Count ? rows[r].Value : 0;
			return r >= 0 && r < rows.Count ? rows[r].Key : null;
		}

		private int ColumnAt(int x)
		{
			for (int c = 0; c < Columns.Count; c++)
			{
				if (x - AutoScrollPosition.X < ColumnLeft(c + 1))
					return c;
			}
			return -1;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			int level;
			TreeNodeAdv row = RowAt(e.Location, out level);
			SelectedNode = row;
			if (row != null && ColumnAt(e.X) == 0 && e.X - AutoScrollPosition.X < (level + 1) * Indent)
				row.Toggle();
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			int level;
			TreeNodeAdv row = RowAt(e.Location, out level);
			if (row != null)
				NodeMouseDoubleClick?.Invoke(this, new TreeNodeAdvMouseEventArgs(e, row));
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			m_ToolTipText = null;
			m_ToolTip.Hide(this);
		}

		/// <summary>The tooltip of the first node control in the column under the mouse that gives one.</summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int level, column = ColumnAt(e.X);
			TreeNodeAdv row = RowAt(e.Location, out level);
			string text = null;
			foreach (NodeControl control in NodeControls)
			{
				IToolTipProvider provider = control.ToolTipProvider ?? DefaultToolTipProvider;
				if (text == null && row != null && column >= 0 && control.ParentColumn == Columns[column] && provider != null && ShowNodeToolTips)
					text = provider.GetToolTip(row, control);
			}
			if (text == m_ToolTipText)
				return;
			m_ToolTipText = text;
			if (text == null)
				m_ToolTip.Hide(this);
			else
				m_ToolTip.Show(text, this, e.X, e.Y + 20);
		}
	}
}

namespace Aga.Controls.Tree.NodeControls
{
	/// <summary>Shows the model node's property named DataPropertyName in its ParentColumn.</summary>
	public abstract class NodeControl
	{
		public string DataPropertyName { get; set; }
		public int LeftMargin { get; set; }
		public TreeColumn ParentColumn { get; set; }
		public IToolTipProvider ToolTipProvider { get; set; }

		internal object GetValue(TreeNodeAdv node)
		{
			System.Reflection.PropertyInfo property = node.Tag?.GetType().GetProperty(DataPropertyName);
			return property?.GetValue(node.Tag, null);
		}
	}

	public class NodeIcon : NodeControl
	{
	}

	public class NodeTextBox : NodeControl
	{
		/// <summary>
		/// EditEnabled and IncrementalSearchEnabled are only stored in this stub: no cell editor
		/// opens and typing searches nothing, unlike Aga's NodeTextBox, which edits the text in
		/// place when editing is enabled.
		/// </summary>
		public bool EditEnabled { get; set; }
		public bool IncrementalSearchEnabled { get; set; }
		public StringTrimming Trimming { get; set; }
	}
}
