// Stand-in for ReaLTaiizor's LostForm: a borderless form that draws its own header (image, text
// and colours), can be dragged by the header, closed from it and, when Sizable, resized from its
// lower right corner.
using System.Drawing.Drawing2D;

namespace ReaLTaiizor.Forms
{
    public class LostForm : Form
    {
        private const int HeaderHeight = 30;
        private const int GripSize = 12;
        private Point? _dragOrigin;
        private bool _resizing;
        private Image? _image;

        public LostForm()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            FormBorderStyle = FormBorderStyle.None;
            BackColor = Color.FromArgb(34, 39, 46);
            ForeColor = Color.White;
            Padding = new Padding(2, 36, 2, 2);
            StartPosition = FormStartPosition.CenterScreen;
        }

        public Color BorderColor { get; set; } = Color.FromArgb(0, 126, 108);

        public Color HeaderColor { get; set; } = Color.FromArgb(21, 25, 31);

        public ButtonBorderStyle BorderStyle { get; set; } = ButtonBorderStyle.Solid;

        public bool Sizable { get; set; } = true;

        public Image? Image
        {
            get => _image;
            set { _image = value; Invalidate(); }
        }

        private Rectangle CloseBox => new(Width - HeaderHeight, 0, HeaderHeight, HeaderHeight);

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            using (var header = new SolidBrush(HeaderColor))
                g.FillRectangle(header, 0, 0, Width, HeaderHeight);

            var textLeft = 10;
            if (_image != null)
            {
                g.DrawImage(_image, new Rectangle(8, 5, 20, 20));
                textLeft = 34;
            }

            TextRenderer.DrawText(g, Text, Font, new Rectangle(textLeft, 0, Width - textLeft - HeaderHeight, HeaderHeight), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);

            if (ControlBox)
                TextRenderer.DrawText(g, "✕", Font, CloseBox, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

            ControlPaint.DrawBorder(g, ClientRectangle, BorderColor, BorderStyle);
            if (Sizable)
            {
                using var grip = new Pen(BorderColor);
                for (var i = 4; i < GripSize; i += 4)
                    g.DrawLine(grip, Width - i, Height - 2, Width - 2, Height - i);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;

            if (ControlBox && CloseBox.Contains(e.Location))
                Close();
            else if (Sizable && e.X >= Width - GripSize && e.Y >= Height - GripSize)
                _resizing = true;
            else if (e.Y < HeaderHeight)
                _dragOrigin = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_resizing)
                Size = new Size(Math.Max(e.X, MinimumSize.Width), Math.Max(e.Y, MinimumSize.Height));
            else if (_dragOrigin is { } origin)
                Location = new Point(Location.X + e.X - origin.X, Location.Y + e.Y - origin.Y);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _dragOrigin = null;
            _resizing = false;
        }
    }
}
