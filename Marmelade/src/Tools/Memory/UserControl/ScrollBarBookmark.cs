using System;
using System.Drawing;
using System.ComponentModel;

namespace Marmelade.Tools.Memory.UserControl
{
    /// <summary>
    /// Derived types decide how Width and Height are stored. X and Y are protected internal, so
    /// only derived types or this assembly can set them.
    /// </summary>
    public abstract class ScrollBarBookmark
    {
        #region Public Properties

        /// <summary>
        /// DefaultValue only tells the designer and serializer what counts as the default; it
        /// assigns nothing, so every constructor sets these properties itself.
        /// </summary>
        [
            DefaultValue(""),
        ]
        public string Name { get; set; }

        [
            DefaultValue(0),
        ]
        public decimal Value { get; set; }

        [
            DefaultValue(ScrollBarBookmarkAlignment.Left),
        ]
        public ScrollBarBookmarkAlignment Alignment { get; set; }


        [
            DefaultValue(null)
        ]
        public object Tag { get; set; }
        #endregion

        #region Protected\Internal Properties
        /// <summary>
        /// Height of Bookmark Image
        /// </summary>
        /// <value>The height.</value>
        public abstract int Height { get; set; }
        /// <summary>
        /// Width of Bookmark Image
        /// </summary>
        /// <value>The width.</value>
        public abstract int Width { get; set; }
        /// <summary>
        /// X-coordinate of Bookmark Image top-left angle
        /// </summary>
        /// <value>The X.</value>
        protected internal int X { get; set; }
        /// <summary>
        /// Y-coordinate of Bookmark Image top-left angle
        /// </summary>
        /// <value>The Y.</value>
        protected internal int Y { get; set; }
        #endregion

    }

    /// <summary>
    /// Size always follows Image. The parameterless constructor leaves Image null, and reading
    /// Width or Height then throws NullReferenceException, so set Image before the bookmark is
    /// measured.
    /// </summary>
    [
        Serializable,
        RefreshProperties(RefreshProperties.All),
    ]
    public class ImageScrollBarBookmark : ScrollBarBookmark
    {
        public ImageScrollBarBookmark()
        {
            Name = "";
            Image = null;
            Value = 0;
            Alignment = ScrollBarBookmarkAlignment.Left;
            Tag = null;
        }

        /// <param name="Image">The image associated with this bookmark.</param>
        /// <param name="Value">The value of the bookmark on the scroll bar.</param>
        /// <param name="Alignment">The position of the bookmark relative to the scroll bar.</param>
        public ImageScrollBarBookmark(string Name, decimal Value, System.Drawing.Image Image, ScrollBarBookmarkAlignment Alignment, object Tag)
        {
            this.Name = Name;
            this.Image = Image;
            this.Value = Value;
            this.Alignment = Alignment;
            this.Tag = Tag;
        }

        /// <summary>
        /// Image to show inside scrollbar
        /// </summary>
        /// <value>The image.</value>
        public System.Drawing.Image Image { get; set; }

        /// <summary>
        /// Width of Bookmark Image
        /// </summary>
        /// <value>The width.</value>
        public override int Width
        {
            get { return this.Image.Width; }
            set
            {
                // Always throws, so code that sets Width or Height through ScrollBarBookmark must
                // not be given an image bookmark.
                throw new Exception("'Width' setter is not implemented for ImageScrollBarBookmark. if you want to change size of 'Image' in ImageScrollBarBokmark resize image before passing it into Bookmark.");
            }
        }

        /// <summary>
        /// Height of Bookmark Image
        /// </summary>
        /// <value>The height.</value>
        public override int Height
        {
            get { return this.Image.Height; }
            set
            {
                throw new Exception("'Height' setter is not implemented for ImageScrollBarBookmark. if you want to change size of 'Image' in ImageScrollBarBokmark resize image before passing it into Bookmark.");
            }
        }
    }

    [
        Serializable,
        RefreshProperties(RefreshProperties.All),
    ]
    public class BasicShapeScrollBarBookmark : ScrollBarBookmark
    {
        private int m_Width;
        private int m_Height;
        /// <summary>
        /// Starts as Empty, so the first Color assignment in a constructor always counts as a
        /// change.
        /// </summary>
        private System.Drawing.Color m_Color = Color.Empty;
        /// <summary>
        /// GDI+ pens and brushes are not serializable. These fields are skipped and come back null
        /// after deserialization, just as after a color change.
        /// </summary>
        [NonSerialized()]
        private System.Drawing.Pen m_Pen;
        [NonSerialized()]
        private System.Drawing.Brush m_Brush;

        #region Public Methods (2)
        public BasicShapeScrollBarBookmark()
        {
            Name = "";
            Value = 0;
            Alignment = ScrollBarBookmarkAlignment.Left;
            Height = 5;
            Width = 5;
            Shape = ScrollbarBookmarkShape.Rectangle;
            Color = Color.Orange;
            FillBookmarkShape = true;
            Stretch = false;
            Tag = null;
        }

        /// <param name="ScrollValue">The value of the bookmark on the scroll bar.</param>
        /// <param name="Position">The position of the bookmark relative to the scroll bar.</param>
        /// <param name="Height">The height of the bookmark in pixels.</param>
        /// <param name="Width">The width of the bookmark in pixels.</param>
        /// <param name="Shape">The shape of the bokkmark.</param>
        /// <param name="Color">The color of the bookmark</param>
        /// <param name="FillBookmarkShape">If set to false, only the outline of the bookart is drawn, and not it's fill</param>
        /// <param name="StretchToScrollBarWidth">If set to true, bookmark will jump to export width of scrollbar (value of Height or Width is ignored depending on the bookmark alignment)</param>
        public BasicShapeScrollBarBookmark(
            string Name,
            decimal ScrollValue,
            ScrollBarBookmarkAlignment Position,
            int Height,
            int Width,
            ScrollbarBookmarkShape Shape,
            System.Drawing.Color Color,
            bool FillBookmarkShape,
            bool StretchToScrollBarWidth,
            object Tag)
        {
            this.Name = Name;
            this.Value = ScrollValue;
            this.Alignment = Position;
            this.Height = Height;
            this.Width = Width;
            this.Shape = Shape;
            this.Color = Color;
            this.FillBookmarkShape = FillBookmarkShape;
            this.Stretch = StretchToScrollBarWidth;
            this.Tag = Tag;
        }
        #endregion Public Methods


        #region Public Properties (4)

        /// <summary>
        /// The designer default is 4 while the parameterless constructor sets 5, so a new
        /// bookmark's size counts as changed and is serialized.
        /// </summary>
        [
            DefaultValue(4)
        ]
        public override int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        [
            DefaultValue(4),
        ]
        public override int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        [
            DefaultValue(false),
        ]
        public bool Stretch { get; set; }

        [
            DefaultValue(ScrollbarBookmarkShape.Rectangle),
        ]
        public ScrollbarBookmarkShape Shape { get; set; }

        [
            DefaultValue(true),
        ]
        public bool FillBookmarkShape { get; set; }

        [
            DefaultValue(typeof(System.Drawing.Color), "Orange"),
        ]
        public System.Drawing.Color Color
        {
            get { return m_Color; }
            set
            {
                // Only a real change drops the cached pen and brush; assigning the same color
                // keeps them.
                if (m_Color != value)
                {
                    m_Color = value;
                    this.Pen = null;
                    this.Brush = null;
                }
            }
        }

        protected internal System.Drawing.Pen Pen
        {
            get { return m_Pen; }
            set { m_Pen = value; }
        }

        protected internal System.Drawing.Brush Brush
        {
            get { return m_Brush; }
            set { m_Brush = value; }
        }
        #endregion Public Properties

    }

    /// <summary>
    /// A bar from Value to EndValue; the parameterized constructor always makes it a rectangle.
    /// </summary>
    [
        Serializable,
        RefreshProperties(RefreshProperties.All),
    ]
    public class ValueRangeScrollBarBookmark : BasicShapeScrollBarBookmark
    {
        /// <summary>
        /// Separate from the base class's private fields of the same name; the overrides below read
        /// and write only these.
        /// </summary>
        int m_Width;
        int m_Height;

        public ValueRangeScrollBarBookmark()
        {
            Name = "";
            Value = 0;
            // With both values at 0, the range covers a single point.
            EndValue = 0;
            Alignment = ScrollBarBookmarkAlignment.Left;
            Height = 5;
            Width = 5;
            Shape = ScrollbarBookmarkShape.Rectangle;
            Color = Color.Orange;
            FillBookmarkShape = true;
            Stretch = false;
            Tag = null;
        }

        /// <param name="StartValue">Bookmark begin in scrollbar actual value</param>
        /// <param name="EndValue">Bookmark End in scrollbar actual value</param>
        /// <param name="Alignment">The position of the bookmark relative to the scroll bar.</param>
        /// <param name="Depth">The width of the bookmark in pixels.</param>
        /// <param name="Color">The color of the bookmark</param>
        /// <param name="FillBookmarkShape">If set to false, only the outline of the bookart is drawn, and not it's fill</param>
        /// <param name="StretchToScrollBarWidth">If set to true, bookmark will jump to export width of scrollbar (value of Height or Width is ignored depending on the bookmark alignment)</param>
        public ValueRangeScrollBarBookmark(
            string Name,
            decimal StartValue,
            decimal EndValue,
            ScrollBarBookmarkAlignment Alignment,
            int Depth,
            System.Drawing.Color Color,
            bool FillBookmarkShape,
            bool StretchToScrollBarWidth,
            object Tag) : base(
            Name,
            StartValue,
            Alignment,
            0, Depth,
            ScrollbarBookmarkShape.Rectangle,
            Color,
            FillBookmarkShape,
            StretchToScrollBarWidth,
            Tag)
        {
            // The base call passes 0 as Height and Depth as Width. The base constructor assigns
            // them through the virtual overrides, so they land in this class's fields.
            this.EndValue = EndValue;
        }

        /// <summary>
        /// Bokmark value in scrollBar scale
        /// </summary>
        /// <value>The end value.</value>
        public decimal EndValue { get; set; }


        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        [DefaultValue(4)]
        [Description("ValueRangeScrollBarBookmark Height (for vertical) or Width (for horizontal) are calculated every time scrollbar is repainted.Value will change every time Minimum, Maximum or scrollbar size change.")]
        public override int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        [DefaultValue(4)]
        [Description("ValueRangeScrollBarBookmark Height (for vertical) or Width (for horizontal) are calculated every time scrollbar is repainted.Value will change every time Minimum, Maximum or scrollbar size chage.")]
        public override int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
    }
}
