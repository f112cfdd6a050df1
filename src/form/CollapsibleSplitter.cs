using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

namespace rsscreator.form
{
	public enum VisualStyles
	{
		Office2003
	}

	/// <summary>
	/// A splitter above a docked pane: a click on it collapses ControlToHide and the next click
	/// restores it; a drag resizes the pane as a plain Splitter does.
	/// </summary>
	public class CollapsibleSplitter : System.Windows.Forms.Splitter
	{
		#region Member Variables
		private int _animationDelay;
		private int _animationStep;
		private Border3DStyle _borderStyle3D;
		private Control _controlToHide;
		private bool _expandParentForm;
		private bool _useAnimations;
		private VisualStyles _visualStyle;
		private int _expandedHeight;
		private Point _mouseDownPosition;
		#endregion

		public CollapsibleSplitter()
		{
			ResizeRedraw = true;
		}

		#region Properties
		public int AnimationDelay
		{
			get { return _animationDelay; }
			set { _animationDelay = value; }
		}

		public int AnimationStep
		{
			get { return _animationStep; }
			set { _animationStep = value; }
		}

		public Border3DStyle BorderStyle3D
		{
			get { return _borderStyle3D; }
			set
			{
				_borderStyle3D = value;
				Invalidate();
			}
		}

		public Control ControlToHide
		{
			get { return _controlToHide; }
			set { _controlToHide = value; }
		}

		/// <summary>
		/// Kept as the designer gives it; the program sets false, so the form keeps its size.
		/// </summary>
		public bool ExpandParentForm
		{
			get { return _expandParentForm; }
			set { _expandParentForm = value; }
		}

		public bool UseAnimations
		{
			get { return _useAnimations; }
			set { _useAnimations = value; }
		}

		public VisualStyles VisualStyle
		{
			get { return _visualStyle; }
			set
			{
				_visualStyle = value;
				Invalidate();
			}
		}

		protected override Size DefaultSize
		{
			get { return new Size(8, 8); }
		}
		#endregion

		#region Mouse and painting
		protected override void OnMouseDown(MouseEventArgs e)
		{
			_mouseDownPosition = Control.MousePosition;
			// A collapsed pane has nothing to resize.
			if(!IsCollapsed)
				base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if(!IsCollapsed)
				base.OnMouseUp(e);
			// A press and release in one place is a click, not a drag.
			if(e.Button == MouseButtons.Left && Control.MousePosition == _mouseDownPosition)
				ToggleState();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle bounds = ClientRectangle;
			if(bounds.Width == 0 || bounds.Height == 0)
				return;

			// Office2003: a light to dark band with a row of grip dots in the middle.
			using(LinearGradientBrush brush = new LinearGradientBrush(bounds, SystemColors.ControlLightLight, SystemColors.Control, LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(brush, bounds);
			}
			int left = bounds.Width / 2 - 40;
			for(int x = left; x < left + 80; x += 4)
			{
				e.Graphics.FillRectangle(SystemBrushes.ControlLightLight, x + 1, bounds.Height / 2 - 1, 2, 2);
				e.Graphics.FillRectangle(SystemBrushes.ControlDark, x, bounds.Height / 2 - 2, 2, 2);
			}
			ControlPaint.DrawBorder3D(e.Graphics, bounds, _borderStyle3D);
		}
		#endregion

		#region Collapsing
		private bool IsCollapsed
		{
			get { return _controlToHide != null && !_controlToHide.Visible; }
		}

		private void ToggleState()
		{
			if(_controlToHide == null)
				return;

			if(IsCollapsed)
			{
				_controlToHide.Height = _useAnimations ? 0 : _expandedHeight;
				_controlToHide.Visible = true;
				while(_controlToHide.Height < _expandedHeight)
					Animate(Math.Min(_animationStep, _expandedHeight - _controlToHide.Height));
			}
			else
			{
				_expandedHeight = _controlToHide.Height;
				while(_useAnimations && _controlToHide.Height > _animationStep)
					Animate(-_animationStep);
				_controlToHide.Visible = false;
				_controlToHide.Height = _expandedHeight;
			}
		}

		private void Animate(int step)
		{
			_controlToHide.Height += step;
			_controlToHide.Parent.Update();
			Thread.Sleep(_animationDelay);
		}
		#endregion
	}
}
