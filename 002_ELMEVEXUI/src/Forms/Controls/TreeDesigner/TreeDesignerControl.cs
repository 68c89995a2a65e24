/*
 * Draws and edits a scrollable tree in which each node has a round button and one or more text
 * lines of clickable items. TreeDesignerControl reads nodes from its TreeDesignerSurface in
 * pre-order, gives each a position in RecalculateLayoutInner, then paints the visible nodes, their
 * dotted connector lines and their items. Mouse and key input is hit-tested or routed to the
 * surface's selected item, then bubbles from item to line to node until an element sets Handled.
 * Elements find their surface by walking up their Parent chain, and a change to any node, line or
 * item collection asks the owning control to lay out again. Editor items open a child control on
 * the surface, and each layout pass places that control over the item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.ComponentModel;
using ELMEVEX.Text;
using ELMEVEX.UI.Forms.Design;
using ELMEVEX.UI.Resources;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Forms.Controls.TreeDesigner
{
	/// <summary>
	/// Owner-drawn host for a TreeDesignerSurface: it lays out nodes, paints them, hit-tests the
	/// mouse and moves the selection from the keyboard.
	/// </summary>
	public class TreeDesignerControl : ScrollableControl
	{
		TreeDesignerSurface	_surface;
		readonly TreeDesignerStyle	_style;

		/// <summary>
		/// Element under the mouse from the last move or press, used to paint the hovered button
		/// gold and underline a hovered non-static item.
		/// </summary>
		TreeDesignerElement m_mouseOver;

		public TreeDesignerControl()
		{
			// All painting is done in OnPaint on a double-buffered surface, and ResizeRedraw
			// repaints the whole control on every resize.
			this.SetStyle( ControlStyles.DoubleBuffer, true );
			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			this.SetStyle( ControlStyles.UserPaint, true );
			this.SetStyle( ControlStyles.SupportsTransparentBackColor, false );
			this.SetStyle( ControlStyles.Opaque, false );
			this.SetStyle( ControlStyles.OptimizedDoubleBuffer, true );
			this.SetStyle( ControlStyles.ResizeRedraw, true );

			TabStop = true;
			base.BackColor = Color.White;
			// Padding.Left and Padding.Top are the origin of the layout, so the root node starts
			// at (5, 5).
			Padding = new Padding( 5 );

			_style = new TreeDesignerStyle();
			_surface = new TreeDesignerSurface() { Owner = this };
		}

		public TreeDesignerSurface Surface
		{
			get { return _surface; }
			// Swapping surfaces clears Owner on the old one and sets it on the new one, so
			// elements of the detached surface no longer reach this control through Designer.
			set
			{
				if( _surface != value )
				{
					if( _surface != null )
						_surface.Owner = null;
					_surface = value;
					if( _surface != null )
						_surface.Owner = this;

					if( IsHandleCreated )
						Invalidate();
					if( IsHandleCreated )
						RecalculateLayout();
				}
			}
		}

		internal TreeDesignerStyle Style
		{
			get { return _style; }
		}

		/// <summary>
		/// Matches the White set in the constructor, so a designer treats White as the default
		/// value.
		/// </summary>
		[DefaultValue( "White" )]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		readonly Image	m_imageAdd = Icons.add_12x12;
		readonly Image	m_imageRemove = Icons.remove_12x12;

		#region Overrides

		protected override void OnCreateControl()
		{
			// The first layout runs here without Invalidate, before the control is first shown.
			RecalculateLayoutInner( false );
			base.OnCreateControl();
		}

		protected virtual void OnElementClick( TreeDesignerElement element, MouseEventArgs e )
		{
			using( new ObjectSuspender( this ) )
			{}
		}

		protected override void OnMouseMove( MouseEventArgs e )
		{
			base.OnMouseMove( e );

			var old = m_mouseOver;
			// A repaint is requested only when the hovered element changes, not on every move.
			m_mouseOver = HitTest( e.Location );
			if( old != m_mouseOver )
				Invalidate();
			Cursor = m_mouseOver != null  ?  Cursors.Hand  :  Cursors.Default;
		}
		protected override void OnMouseDown( MouseEventArgs e )
		{
			base.OnMouseDown( e );
			Focus();

			var old = m_mouseOver;
			m_mouseOver = HitTest( e.Location );
			if( old != m_mouseOver )
				Invalidate();

			// The press is routed inside an ObjectSuspender scope, the same type whose
			// ExecuteWhenRelease is used by RecalculateLayout.
			using( new ObjectSuspender( this ) )
			{
				if( m_mouseOver != null )
				{
					// Only a line item becomes the selection; pressing a node button leaves the
					// selection as it is, and the event below still goes to whatever item is
					// selected.
					if( m_mouseOver is TreeDesignerNodeLineItem )
						Surface.SelectedItem = ( TreeDesignerNodeLineItem )m_mouseOver;

					var si = Surface.SelectedItem;
					if( si != null )
					{
						// One args object is passed from item to line to node, and the first
						// element that sets Handled stops the rest.
						var args = new TreeDesignerElementMouseEventArgs( e );
						si.OnMouseDown( args );
						if( !args.Handled )
						{
							var l = si.Line;
							if( l != null )
							{
								l.OnMouseDown( args );
								if( !args.Handled )
								{
									var n = l.Node;
									if( n != null )
										n.OnMouseDown( args );
								}
							}
						}
					}
				}
				else if( Surface != null )
					Surface.CloseEditor();
			}
		}

		protected override void OnMouseUp( MouseEventArgs e )
		{
			base.OnMouseUp( e );
		}

		/// <summary>
		/// Returns the node button or line item under a client point, or null when there is none.
		/// </summary>
		protected TreeDesignerElement HitTest( Point p )
		{
			// AutoScrollPosition is zero or negative, so subtracting it maps client to content
			// coordinates; scrolled down 40 pixels, a click at Y 10 is tested at Y 50.
			p.X -= AutoScrollPosition.X;
			p.Y -= AutoScrollPosition.Y;

			if( Surface != null )
			{
				foreach( var n in Surface.Nodes.GetPreOrder() )
				{
					// Pre-order nodes are laid out top to bottom, so once a node starts below the
					// point no later node can contain it.
					if( p.Y < n.Layout.Location.Y )
						break;
					if( p.Y < n.Layout.Location.Y + n.Layout.Height )
					{
						Rectangle r = n.NodeButton.Layout.DisplayRectangle;
						if( r.Contains( p ) )
							return n.NodeButton;

						foreach( var l in n.ContentLines )
						{
							foreach( var li in l.Items )
							{
								r = li.Layout.DisplayRectangle;
								if( r.Contains( p ) )
									return li;
							}
						}

						// Only the node whose row band holds the point is searched; if neither its
						// button nor an item is hit, the result is null.
						break;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Tab and the arrow keys are taken here, before normal key handling; returning true marks
		/// them as used. Only Tab and Shift+Tab wrap around the ends.
		/// </summary>
		protected override Boolean ProcessDialogKey( Keys keyData )
		{
			if( keyData == Keys.Tab )
				SelectNextItem( 1, false, true );
			else if( keyData == ( Keys.Tab | Keys.Shift ) )
				SelectNextItem( -1, false, true );
			else if( keyData == Keys.Up )
				SelectNextItem( -1, true );
			else if( keyData == Keys.Down )
				SelectNextItem( +1, true );
			else if( keyData == Keys.Left )
				SelectNextItem( -1, false );
			else if( keyData == Keys.Right )
				SelectNextItem( +1, false );
			else
				return base.ProcessDialogKey( keyData );
			return true;
		}

		protected override void OnKeyDown( KeyEventArgs e )
		{
			if( Surface != null )
			{
				var i = Surface.SelectedItem;
				if( i != null )
				{
					// Uses the same item, then line, then node bubbling with Handled as
					// OnMouseDown.
					var args = new TreeDesignerElementKeyboardEventArgs( e );
					using( new ObjectSuspender( this ) )
					{
						i.OnKeyDown( args );
						if( !args.Handled )
						{							
							var l = i.Line;
							if( l != null )
							{
								l.OnKeyDown( args );
								if( !args.Handled )
								{
									var n = l.Node;
									if( n != null )
										n.OnKeyDown( args );
								}
							}
						}
					}
				}
			}

			base.OnKeyDown( e );
		}

		bool SelectAnyNode()
		{
			// A shift of 0 selects the first non-static item when nothing is selected, and
			// otherwise reselects the current item.
			return SelectNextItem( 0, false );
		}
		/// <summary>
		/// Moves the selection among non-static items in pre-order, by whole lines when row is true
		/// or by single items otherwise; force makes the move wrap instead of stopping at an end.
		/// </summary>
		bool SelectNextItem( int shift, bool row, bool force = false )
		{
			if( Surface == null )
				return false;

			var c = Surface.SelectedItem;
			if( c == null )
			{
				// With no current selection, the first non-static item is chosen and no shift is
				// applied.
				c = Surface.Nodes.GetPreOrder().
					SelectMany( i => i.ContentLines ).
					SelectMany( i => i.Items ).
					Where( i => !i.IsStatic ).
					FirstOrDefault();

				Surface.SelectedItem = c;
				return c != null;
			}

			if( row )
			{
				// Builds one entry per line that has at least one non-static item, so lines
				// holding only static items are skipped when moving by row.
				var items = Surface.Nodes.GetPreOrder().
					SelectMany( i => i.ContentLines ).
					Select( i => new { Line = i, Items = i.Items.Where( x => !x.IsStatic ).ToList() } ).
					Where( i => i.Items.Count > 0 ).ToList();
				if( items.Count == 0 )
					return false;

				int ri = 0;
				int ii = 0;
				var found = false;
				if( c != null )
					for( int r = 0; r < items.Count && !found; r++ )
						for( int i = 0; i < items[ r ].Items.Count && !found; i++ )
							if( items[ r ].Items[ i ] == c )
							{
								found = true;
								ri = r;
								ii = i;
								break;
							}
				if( found )
				{
					ri += shift;
					// Moving by row always lands on the first non-static item of the target line,
					// whatever column the old item was in.
					ii = 0;

					if( force  &&  ri >= items.Count )
						ri %= items.Count;
					if( force  &&  ri < 0 )
						ri = items.Count + ( ri % items.Count );
					else
						ri = DataHelper.ValueToRange( ri, 0, items.Count - 1 );
				}

				// If the current item was not found, ri and ii are still 0, so the first item of
				// the first line is selected.
				Surface.SelectedItem = items[ ri ].Items[ ii ];
				return true;
			}
			else
			{
				var si = Surface.Nodes.GetPreOrder().
					SelectMany( i => i.ContentLines ).
					SelectMany( i => i.Items ).
					Where( i => !i.IsStatic ).
					ToList();
				if( si.Count == 0 )
					return false;

				// IndexOf returns -1 when the selected item is no longer among the non-static
				// items, for example after it was removed.
				var i = si.IndexOf( c );
				if( i != -1 )
				{
					i += shift;
					if( force  &&  i >= si.Count )
						i %= si.Count;
					if( force  &&  i < 0 )
						i = si.Count + ( i % si.Count );
					else
						i = DataHelper.ValueToRange( i, 0, si.Count - 1 );
				}
				else
				{
					// That case falls back to the index last chosen here, bounded to the list, so
					// the selection stays near its old position.
					i = DataHelper.ValueToRange( m_lastSelectedItem, 0, si.Count - 1 );
				}

				Surface.SelectedItem = si[ i ];
				m_lastSelectedItem = i;

				return true;
			}
		}

		/// <summary>
		/// Index in the flat non-static item list most recently selected by item-wise movement.
		/// </summary>
		private int m_lastSelectedItem;

		#endregion

		internal void RecalculateLayout()
		{
			// Layout work is routed through ObjectSuspender.ExecuteWhenRelease rather than being
			// called directly.
			ObjectSuspender.ExecuteWhenRelease( this, RecalculateLayoutInner );
		}
		void RecalculateLayoutInner()
		{
			RecalculateLayoutInner( true );
		}
		void RecalculateLayoutInner( bool invalidate )
		{
			// Each layout pass first makes sure some item is selected whenever one exists.
			SelectAnyNode();

			if( Surface == null )
			{
				AutoScrollMinSize = Size.Empty;
				Controls.Clear();
				if( invalidate )
					Invalidate();
				return;
			}

			var x = Padding.Left;
			var y = Padding.Top;
			var maxWidth = 0;

			foreach( var i in Surface.Nodes.GetPreOrder() )
			{
				// Cached widths of the node and its lines are cleared so that changed items are
				// measured again.
				i.Layout.NeedRecalculateSize();
				var l = i.Level;
				// Each tree level indents by 17 pixels; a level-2 node with a left padding of 5
				// starts at X 39. Nodes are stacked with no gap, each beginning at the previous
				// node's bottom.
				i.Layout.SetLocation( new Point( l * 17 + x, y ) );
				var r = i.Layout.DisplayRectangle;
				y = r.Bottom;
				maxWidth = Math.Max( maxWidth, r.Right );
			}
			// The scroll area covers the widest node and the last bottom plus 5 pixels of margin.
			AutoScrollMinSize = new Size( maxWidth, y + 5 );

			var e = Surface.EditItem;
			if( e != null )
			{
				var ec = Surface.EditControl;
				var location = e.Layout.Location;
				// Item layouts are in content coordinates, while child controls use client
				// coordinates, so the scroll offset is added back.
				ec.Location = new Point( location.X + AutoScrollPosition.X, location.Y + AutoScrollPosition.Y );

				// The editor is re-added only when it is not already the only child control, so a
				// repeated layout does not remove and add it again.
				if( Controls.Count != 1  ||  Controls[ 0 ] != ec )
				{
					Controls.Clear();
					Controls.Add( ec );
				}
			}
			else
			{
				Controls.Clear();
			}

			if( invalidate )
				Invalidate();
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );
			if( Surface == null )
				return;

			var disp = DisplayRectangle;
			// When scrolled, DisplayRectangle has a negative X and Y; their absolute values give
			// the visible area in content coordinates.
			disp.X = Math.Abs( disp.X );
			disp.Y = Math.Abs( disp.Y );

			// Everything after this is drawn in content coordinates, the same as the layouts.
			e.Graphics.TranslateTransform( AutoScrollPosition.X, AutoScrollPosition.Y );

			var nodes = new List<TreeDesignerNode>();
			foreach( var n in Surface.Nodes.GetPreOrder() )
			{
				var loc = n.Layout.Location;
				// Nodes wholly above the view are skipped, and the first node below it ends the
				// loop, so only visible nodes are drawn.
				if( loc.Y + n.Layout.Height < disp.Top )
					continue;
				if( loc.Y > disp.Bottom )
					break;

				nodes.Add( n );
			}

			using( var penLines = new Pen( Brushes.Silver, 1f ) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot } )
			{
				for( int i = 0; i < nodes.Count; i++ )
				{
					var node = nodes[ i ];
					if( node.Parent != null )
					{
						// The vertical connector starts at the parent button's child join point,
						// or at the row of the previous sibling so that siblings share one stepped
						// line.
						var linePoint = node.Parent.NodeButton.Layout.ChildJoinPoint;
						var	nodeIndex = node.Parent.Nodes.IndexOf( node );
						if( nodeIndex > 0 )
							linePoint.Y = node.Parent.Nodes[ nodeIndex - 1 ].NodeButton.Layout.ParentJoinPoint.Y;

						var p = node.NodeButton.Layout.ParentJoinPoint;
						// The elbow point joins a vertical segment down to this node's row with a
						// horizontal segment to its button.
						var p3 = new Point( linePoint.X, p.Y );
						e.Graphics.DrawLine( penLines, linePoint, p3 );
						e.Graphics.DrawLine( penLines, p, p3 );
					}

					// The last visible node with children gets a line to the bottom of the view,
					// so links to children below the view still show.
					if( node.Nodes.Count > 0  &&  i + 1 == nodes.Count )
					{
						var joinPoint = node.NodeButton.Layout.ChildJoinPoint;
						var end = new Point( joinPoint.X, disp.Bottom );
						e.Graphics.DrawLine( penLines, joinPoint, end );
					}
				}
			}

			foreach( var n in nodes )
			{
				var buttonColor = n.NodeButton == m_mouseOver  ?  Brushes.Gold  :  Brushes.Silver;
				e.Graphics.FillEllipse( buttonColor, n.NodeButton.Layout.DisplayRectangle );

				foreach( var l in n.ContentLines )
				{
					foreach( var i in l.Items )
					{
						// The item being edited is not drawn, since its editor control covers that
						// place.
						if( Surface.EditItem != i )
						{
							var r = i.Layout.DisplayRectangle;
							// Hovered non-static items are drawn with an underlined copy of the
							// node item font.
							var f = i == m_mouseOver  &&  !i.IsStatic  ?  new Font( Style.NodeItemFont, Style.NodeItemFont.Style | FontStyle.Underline )  :  Style.NodeItemFont;
							// A dotted box marks the selected item only while the control has
							// focus.
							if( Focused  &&  i == Surface.SelectedItem )
							{
								using( var p = new Pen( Color.Gray, 1f ) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot } )
									e.Graphics.DrawRectangle( p, r );
							}

							e.Graphics.DrawString( i.ToString(), f, Style.GetBrush( i.Color ), r, Style.NodeItemStringFormat );
						}
					}
				}
			}
		}

		void DrawButtonAdd( Graphics g, Rectangle rect, bool addButton, bool mouseOver )
		{
			var img = addButton ? m_imageAdd : m_imageRemove;
			g.DrawImageUnscaled( img, rect.Left + ( rect.Width - img.Width ) / 2, rect.Top + ( rect.Height - img.Height ) / 2 );
		}
	}

	public abstract class TreeDesignerElement : TreeRelationObject
	{
		#region Inner classes

		/// <summary>
		/// Size and position of an element in content coordinates; subclasses supply Location,
		/// Width and Height.
		/// </summary>
		protected internal abstract class LayoutInfoBase
		{
			public abstract Point Location { get; }
			public abstract Int32 Width { get; }
			public abstract Int32 Height { get; }

			public Rectangle DisplayRectangle
			{
				get { return new Rectangle( Location.X, Location.Y, Width, Height ); }
			}
			/// <summary>
			/// Same rectangle in client coordinates of the owning control, or unshifted when the
			/// element has no surface or the surface has no control.
			/// </summary>
			public Rectangle DisplayRectangleWithOffset
			{
				get
				{
					TreeDesignerSurface surface = Owner.Surface;
					if( surface == null )
						return DisplayRectangle;

					TreeDesignerControl designer = surface.Owner;
					if( designer == null )
						return DisplayRectangle;

					Rectangle r = DisplayRectangle;
					r.X += designer.AutoScrollPosition.X;
					r.Y += designer.AutoScrollPosition.Y;
					return r;
				}
			}

			readonly TreeDesignerElement _owner;
			public TreeDesignerElement Owner
			{
				get { return _owner; }
			}

			internal LayoutInfoBase( TreeDesignerElement owner )
			{
				Guard.ArgumentNotNull( owner, "owner" );
				_owner = owner;
			}
		}

		#endregion

		TreeDesignerSurface _surface;
		public TreeDesignerSurface Surface
		{
			get
			{
				// The Parent chain is walked past designer elements to the first other object,
				// which is used if it is a TreeDesignerSurface. Only a found surface stays cached;
				// a null result is looked up again next time.
				if( _surface == null )
				{
					TreeRelationObject node = Parent;
					while( node != null  &&  node is TreeDesignerElement )
						node = ( ( TreeDesignerElement )node ).Parent;
					_surface = node as TreeDesignerSurface;
				}
				return _surface;
			}
		}

		public TreeDesignerControl Designer
		{
			get
			{
				TreeDesignerSurface surface = Surface;
				return surface != null ? surface.Owner : null;
			}
		}

		internal abstract LayoutInfoBase CreateLayoutInfo();
		LayoutInfoBase _layout;
		/// <summary>
		/// Created on first use by the subclass's CreateLayoutInfo and kept for the element's
		/// lifetime.
		/// </summary>
		protected LayoutInfoBase Layout
		{
			get
			{
				if( _layout == null )
					_layout = CreateLayoutInfo();
				return _layout;
			}
		}

		protected internal virtual void OnMouseDown( TreeDesignerElementMouseEventArgs e )
		{
		}
		protected internal virtual void OnKeyDown( TreeDesignerElementKeyboardEventArgs e )
		{
		}

		/// <summary>
		/// Does nothing while the element is not attached to a surface that has an owning control.
		/// </summary>
		protected void NeedPerformLayout()
		{
			TreeDesignerSurface surface = Surface;
			if( surface == null )
				return;

			var designer = surface.Owner;
			if( designer == null )
				return;

			designer.RecalculateLayout();
		}
	}

	/// <summary>
	/// Shared base for routed element events; setting Handled stops the event from going on to the
	/// line and node.
	/// </summary>
	public class TreeDesignerElementEventArgs
	{
		public Boolean Handled { get; set; }

		internal TreeDesignerElementEventArgs()
		{
		}
	}
	public class TreeDesignerElementMouseEventArgs : TreeDesignerElementEventArgs
	{
		public MouseEventArgs Mouse { get; private set; }

		internal TreeDesignerElementMouseEventArgs( MouseEventArgs mouse )
		{
			Mouse = mouse;
		}
	}
	public class TreeDesignerElementKeyboardEventArgs : TreeDesignerElementEventArgs
	{
		public KeyEventArgs Keyboard { get; private set; }

		internal TreeDesignerElementKeyboardEventArgs( KeyEventArgs keyboard )
		{
			Keyboard = keyboard;
		}
	}

	public class TreeDesignerNode : TreeDesignerElement
	{
		TreeDesignerNodeCollection	_nodes;
		BindingListCollection<TreeDesignerNodeLine>	_contentLines;
		public TreeDesignerNodeButton	_nodeButton;

		public new TreeDesignerNode Parent
		{
			get { return base.Parent as TreeDesignerNode; }
		}

		public TreeDesignerNodeCollection Nodes
		{
			get
			{
				if( _nodes == null )
				{
					// A subclass may return null from CreateNodeCollection, in which case an empty
					// read-only collection is used.
					_nodes = CreateNodeCollection();
					if( _nodes == null )
						_nodes = new ReadOnlyNodeCollection( this );
					// Adding or removing child nodes triggers a new layout of the owning control.
					_nodes.ListChanged += ( s, e ) => NeedPerformLayout();
				}
				return _nodes;
			}
		}
		public BindingListCollection<TreeDesignerNodeLine> ContentLines
		{
			get
			{
				if( _contentLines == null )
				{
					_contentLines = new BindingChildCollection<TreeDesignerNodeLine>( this );
					_contentLines.ListChanged += ( s, e ) => NeedPerformLayout();
				}
				return _contentLines;
			}
		}

		public TreeDesignerNodeButton NodeButton
		{
			get{ return _nodeButton; }
			private set { SetValue( "NodeButton", ref _nodeButton, value ); }
		}

		public TreeDesignerNode()
		{
			NodeButton = new TreeDesignerNodeButton();
		}

		protected virtual TreeDesignerNodeCollection CreateNodeCollection()
		{
			return new TreeDesignerNodeCollection( this );
		}

		public Int32 Level
		{
			get
			{
				// Counts TreeDesignerNode ancestors, so a root node is level 0.
				Int32 level = 0;
				TreeDesignerNode node = Parent;
				while( node != null )
				{
					level++;
					node = node.Parent;
				}
				return level;
			}
		}

		#region Layout

		protected internal new LayoutInfo Layout
		{
			get { return ( LayoutInfo )base.Layout; }
		}

		protected internal class LayoutInfo : TreeDesignerElement.LayoutInfoBase
		{
			public new TreeDesignerNode Owner
			{
				get { return ( TreeDesignerNode )base.Owner; }
			}

			public override Point Location
			{
				get { return m_location; }
			}

			Int32 m_width = -1;
			public override Int32 Width
			{
				get
				{
					// Width is cached after the first read until NeedRecalculateSize clears it,
					// which each layout pass does.
					if( m_width == -1 )
						m_width = Owner.NodeButton.Layout.Width + 4 + Owner.ContentLines.Sum( x => x.Layout.Width );
					return m_width;
				}
			}
			public override Int32 Height
			{
				// Each line is 21 pixels high, and a node with no lines still takes one row: 3
				// lines give 63, none gives 21.
				get { return Math.Max( 1, Owner.ContentLines.Count ) * 21; }
			}

			internal void NeedRecalculateSize()
			{
				m_width = -1;
				foreach( var line in Owner.ContentLines )
					line.Layout.NeedRecalculateSize();
			}

			Point m_location;
			internal void SetLocation( Point newLocation )
			{
				m_location = newLocation;
			}

			internal LayoutInfo( TreeDesignerNode owner )
				: base( owner )
			{
			}
		}

		internal override LayoutInfoBase CreateLayoutInfo()
		{
			return new LayoutInfo( this );
		}

		/// <summary>
		/// Fallback used when CreateNodeCollection returns null; IsReadOnly always reports true.
		/// </summary>
		sealed class ReadOnlyNodeCollection : TreeDesignerNodeCollection
		{
			public override Boolean IsReadOnly
			{
				get { return true; }
			}

			public ReadOnlyNodeCollection( TreeDesignerNode owner ) : base( owner )
			{
			}
		}

		#endregion
	}

	public sealed class TreeDesignerNodeLine : TreeDesignerElement
	{
		readonly ItemCollection _items;

		public TreeDesignerNode Node
		{
			get { return Parent as TreeDesignerNode; }
		}

		public ItemCollection Items
		{
			get { return _items; }
		}

		public TreeDesignerNodeLine()
		{
			_items = new ItemCollection( this );
			// Any change to the items triggers a new layout, just as node and line collections do.
			_items.ListChanged += ( s, e ) => NeedPerformLayout();
		}

		public class ItemCollection : BindingChildCollection<TreeDesignerNodeLineItem>
		{
			internal ItemCollection( TreeDesignerNodeLine owner )
				: base( owner )
			{
			}

			/// <summary>
			/// Wraps plain text in a TreeDesignerNodeLineItemText, adds it and returns it so the
			/// caller can set it up further.
			/// </summary>
			public TreeDesignerNodeLineItemText Add( String text )
			{
				var item = new TreeDesignerNodeLineItemText( text );
				base.Add( item );
				return item;
			}
		}

		public void Add( TreeDesignerNodeLineItem item )
		{
			Items.Add( item );
		}

		#region Layout

		internal new LayoutInfo Layout
		{
			get { return ( LayoutInfo )base.Layout; }
		}

		internal override LayoutInfoBase CreateLayoutInfo()
		{
			return new LayoutInfo( this );
		}

		internal class LayoutInfo : TreeDesignerElement.LayoutInfoBase
		{
			public new TreeDesignerNodeLine Owner
			{
				get { return ( TreeDesignerNodeLine )base.Owner; }
			}

			public override Point Location
			{
				get
				{
					var index = Owner.Node.ContentLines.IndexOf( Owner );
					return new Point( Owner.Node.NodeButton.Layout.DisplayRectangle.Right + 4, Owner.Node.Layout.Location.Y + index * 21 );
				}
			}

			Int32 m_width = -1;
			public override Int32 Width
			{
				get {
					// Sum of the item widths, cached until NeedRecalculateSize clears it during
					// layout.
					if( m_width == -1 )
						m_width = Owner.Items.Sum( x => x.Layout.Width );
					return m_width;
				}
			}
			public override Int32 Height
			{
				get { return 21; }
			}

			internal void NeedRecalculateSize()
			{
				m_width = -1;
			}

			internal LayoutInfo( TreeDesignerNodeLine owner )
				: base( owner )
			{
			}
		}

		#endregion
	}

	/// <summary>
	/// Line item that edits its value through a child control the surface shows over the item.
	/// </summary>
	public abstract class TreeDesignerNodeLineItemEditor : TreeDesignerNodeLineItem
	{
		protected abstract Control CreateEditor();

		public Boolean IsEditMode
		{
			get
			{
				TreeDesignerSurface surface = Surface;
				return surface != null && surface.EditItem == this;
			}
		}
		internal Control Editor
		{
			get
			{
				TreeDesignerSurface surface = Surface;
				if( surface.EditItem == this )
					return surface.EditControl;
				else
					return null;
			}
		}

		/// <summary>
		/// A click opens the editor.
		/// </summary>
		protected internal override void OnClick()
		{
			OpenEditor();
		}

		public void OpenEditor()
		{
			TreeDesignerSurface surface = Surface;
			// Returns at once when there is no surface or this item is already being edited.
			if( surface == null || surface.EditItem == this )
				return;

			Control editor = CreateEditor();
			if( editor != null )
				surface.OpenEditor( this, editor );
		}
		public void CloseEditor()
		{
			if( Surface != null )
				Surface.CloseEditor();
		}
		public override String ToString()
		{
			// Text drawn for the item when a subclass provides nothing better.
			return "<value>";
		}
	}

	public class TreeDesignerNodeLineItemDynamicEditor : TreeDesignerNodeLineItemEditor
	{
		public Object	DataSource { get; set; }
		public String	DataMember { get; set; }

		/// <summary>
		/// No editor is made unless both DataSource and DataMember are set; otherwise
		/// ControlDataTemplate.CreateControl builds one from them.
		/// </summary>
		protected override Control CreateEditor()
		{
			if( DataSource == null || DataMember == null )
				return null;

			return ControlDataTemplate.CreateControl( DataSource, DataMember );
		}
		public override string ToString()
		{
			if( DataSource != null )
			{
				if( DataMember != null )
				{
					// The painted text is the current value of the DataMember property, read by
					// reflection; a null value falls back to the base text.
					var val = DataSource.GetType().GetProperty( DataMember ).GetValue( DataSource, null );
					if( val != null )
						return val.ToString();
					else
						return base.ToString();
				}
				return DataSource.ToString();
			}
			return base.ToString();
		}
	}
}
