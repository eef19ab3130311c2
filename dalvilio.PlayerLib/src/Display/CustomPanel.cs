using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using dalvilio.Extensions;
using dalvilio.UI;
using NLog;

namespace dalvilio.PlayerLib.Display
{
    /// <summary>
    /// Hosts one child inside a private ContainerVisual and scales that container. The child keeps
    /// laying out at its natural size while it is shown fitted to the panel according to
    /// ContentStretch and the content alignments.
    /// </summary>
    public class CustomPanel : Decorator
    {
        #region member

        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        ////fürs scalen kann nur das ContainerVisual gedreht werden
        private ContainerVisual _internalVisual;

        #endregion

        #region DependencyProperties

        /// <summary>
        ///     Identifies the <see cref="VerticalContentAlignment" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty VerticalContentAlignmentProperty = DependencyProperty.Register(
            "VerticalContentAlignment", typeof(VerticalAlignment), typeof(CustomPanel),
            new PropertyMetadata(VerticalAlignment.Top));

        /// <summary>
        ///     Gets or sets the vertical alignment of the content.
        /// </summary>
        /// <value>One of the <see cref="VerticalAlignment" /> values. The default is Top.</value>
        /// <seealso cref="VerticalContentAlignmentProperty" />
        public VerticalAlignment VerticalContentAlignment
        {
            get => (VerticalAlignment)GetValue(VerticalContentAlignmentProperty);
            set
            {
                SetValue(VerticalContentAlignmentProperty, value);
                // Only this CLR setter copies the alignment onto the child itself. Bindings,
                // styles and SetValue bypass it, and a child assigned later does not receive it.
                // The panel's own arrange offset uses the property either way.
                if (InternalChild is FrameworkElement element)
                {
                    element.VerticalAlignment = value;
                }
            }
        }

        /// <summary>
        ///     Identifies the <see cref="HorizontalContentAlignment" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register(
            "HorizontalContentAlignment",
            typeof(HorizontalAlignment),
            typeof(CustomPanel),
            new PropertyMetadata(HorizontalAlignment.Left));

        /// <summary>
        ///     Gets or sets the horizontal alignment of the content.
        /// </summary>
        /// <value>
        ///     One of the <see cref="HorizontalAlignment" /> values. The default is <see cref="HorizontalAlignment.Left" />.
        /// </value>
        /// <seealso cref="HorizontalContentAlignmentProperty" />
        public HorizontalAlignment HorizontalContentAlignment
        {
            get => (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty);
            set
            {
                SetValue(HorizontalContentAlignmentProperty, value);
                // As with the vertical setter, only assignments through this property reach the
                // child itself.
                if (InternalChild is FrameworkElement element)
                {
                    element.HorizontalAlignment = value;
                }
            }
        }

        /// <summary>
        ///     Identifies the <see cref="ScaleX" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register(
            "ScaleX", typeof(double), typeof(CustomPanel), new PropertyMetadata(0d));

        /// <summary>
        ///     Gets or sets the scalex of the content.
        /// </summary>
        /// <value>
        ///     Wert zum Vergrößern oder Verkleinern des horizontalen Anteils
        /// </value>
        ///
        /// <seealso cref="ScaleXProperty" />
        public double ScaleX
        {
            get => (double)GetValue(ScaleXProperty);
            // Overwritten by every arrange pass that has a child with a usable size, so values set
            // from outside do not persist.
            set => SetValue(ScaleXProperty, value);
        }

        /// <summary>
        ///     Identifies the <see cref="ScaleY" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register(
            "ScaleY", typeof(double),
            typeof(CustomPanel), new PropertyMetadata(0d));

        /// <summary>
        ///     Gets or sets the scaley of the content.
        /// </summary>
        /// <value>
        ///     Wert zum Vergrößern oder Verkleinern des vertikalen Anteils
        /// </value>
        ///
        /// <seealso cref="ScaleYProperty" />
        public double ScaleY
        {
            get => (double)GetValue(ScaleYProperty);
            set => SetValue(ScaleYProperty, value);
        }

        /// <summary>
        ///     Identifies the <see cref="ContentStretch" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentStretchProperty = DependencyProperty.Register(
            "ContentStretch",
            typeof(Stretch),
            typeof(CustomPanel),
            new PropertyMetadata(Stretch.None));

        /// <summary>
        ///     Gets or sets the stretch of the content.
        /// </summary>
        /// <value>
        ///     One of the <see cref="Stretch" /> values. The default is <see cref="Stretch.None" />.
        /// </value>
        /// <seealso cref="ContentStretchProperty" />
        public Stretch ContentStretch
        {
            get => (Stretch)GetValue(ContentStretchProperty);
            set => SetValue(ContentStretchProperty, value);
        }


        /// <summary>
        ///     Identifies the <see cref="AlignmentPoint" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty AlignmentPointProperty =
            DependencyProperty.Register(
                "AlignmentPoint",
                typeof(Point),
                typeof(CustomPanel),
                new PropertyMetadata(new Point()));


        /// <summary>
        ///     Gets or sets the alignmentpoint of the content.
        /// </summary>
        /// <value>
        ///     Punkt auf double Ebene im Ziellayer auf welchem ausgerichtet wurde
        /// </value>
        ///
        /// <seealso cref="AlignmentPointProperty" />
        public Point AlignmentPoint
        {
            get => (Point)GetValue(AlignmentPointProperty);
            // Holds the offset after conversion into unscaled child coordinates, not the on-screen
            // offset.
            set => SetValue(AlignmentPointProperty, value);
        }

        #endregion

        #region InternalChild


        ////Das Kind wird der Collection hinzugefügt
        private ContainerVisual InternalVisual
        {
            get
            {
                // Created on first access and registered as this panel's only visual child;
                // everything rendered goes through it.
                if (_internalVisual == null)
                {
                    _internalVisual = new ContainerVisual();
                    AddVisualChild(_internalVisual);
                }

                return _internalVisual;
            }
        }

        private UIElement InternalChild
        {
            get { return (InternalVisual.Children.Count != 0) ? InternalVisual.Children[0] as UIElement : null; }
            set
            {
                // Cleared before adding so the container never holds more than one element; the
                // getter relies on index 0.
                VisualCollection col = InternalVisual.Children;
                if (col.Count != 0)
                {
                    col.Clear();
                }

                col.Add(value);
            }
        }

        public override UIElement Child
        {
            get { return InternalChild; }
            set
            {
                UIElement oldvalue = InternalChild;
                // The early return keeps the same element from being removed and re-added as
                // logical child.
                if (object.Equals(oldvalue, value))
                {
                    return;
                }

                RemoveLogicalChild(oldvalue);

                if (value != null)
                {
                    AddLogicalChild(value);
                }

                InternalChild = value;
                // The desired size depends entirely on the child, so a new child requires a fresh
                // measure.
                InvalidateMeasure();
            }
        }

        protected override int VisualChildrenCount
        {
            // Always one: the container is the visual child even when there is no content, and
            // GetVisualChild creates it on demand.
            get { return 1; }
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                if (InternalChild == null)
                {
                    return EmptyEnumerator.Instance;
                }

                return new SingleChildEnumerator(InternalChild);
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException("index", index, "");
            }

            return InternalVisual;
        }

        #endregion


        protected override Size MeasureOverride(Size constraint)
        {
            UIElement element = InternalChild;
            Size parentSizeOfChild = new Size();
            if (element != null)
            {
                Size sizeOfChild = new Size(0, 0);
                // Infinite space makes the child report its natural size. Fitting is done later by
                // the scale transform, not by constraining the child.
                Size measureSize = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
                ////call measure - with no limits on size
                ////inside it any objects inherited from Visual are added, through the AddVisualChild() method.
                ////So what measure does is visits each Visual that was registered in the AddVisualChild, including
                ////checking their Visibility property. We don't need to do anything here to get ScatterViewItem page
                ////measured.
                try
                {
                    element.Measure(measureSize);
                    sizeOfChild = element.DesiredSize;
                }
                catch (Exception e)
                {
                    // A failing child measure is logged, and the child size is then treated as 0,0
                    // instead of breaking the layout pass.
                    ClassLogger.Error(e);
                }

                parentSizeOfChild.Width = sizeOfChild.Width;
                parentSizeOfChild.Height = sizeOfChild.Height;
            }

            // Without a usable finite constraint the panel sizes to its child, falling back to 0,0
            // if the child size is not finite. Otherwise it claims the whole offered space so the
            // child can be aligned inside it.
            if (DoubleUtil.IsZeroOrNanOrInfinity(constraint.Width, constraint.Height))
            {
                if (DoubleUtil.IsNanOrInfinity(parentSizeOfChild.Width, parentSizeOfChild.Height))
                {
                    return new Size(0, 0);
                }

                return parentSizeOfChild;
            }
            else
            {
                return constraint;
            }
        }

        public CustomPanel()
        {
            // The registered default is 0, which as a scale would make the content vanish, so the
            // panel starts at identity.
            ScaleX = 1;
            ScaleY = 1;
        }

        private void ApplyScale(Size arrangeSize)
        {
            //// einmal ausrichten falls Media grösser scalieren
            ClassLogger.Debug(string.Format("Scale arrangesize= {0}:{1}  Child.DesiredSize= {2}:{3}  Stretch={4}",
                arrangeSize.Width,
                arrangeSize.Height, InternalChild.DesiredSize.Width, InternalChild.DesiredSize.Height, ContentStretch ));
            // The factor compares the available size with the child's unscaled desired size, so
            // measure must have run first.
            Size scaleFactor = UiHelper.ComputeScaleFactor(arrangeSize, InternalChild.DesiredSize,
                ContentStretch,
                StretchDirection.Both);
            ScaleX = scaleFactor.Width;
            ScaleY = scaleFactor.Height;
            //// null ergibt sonst er kann nicht arrangieren/ ändert nicht die GRösse
            if (ScaleX <= 0)
            {
                ScaleX = 1;
            }

            if (ScaleY <= 0)
            {
                ScaleY = 1;
            }
            ClassLogger.Debug("Scale {0} - {1}", ScaleX, ScaleY);
            // Scaling around 0,0 keeps the top-left corner fixed, which the offset math in
            // ArrangeOverride assumes.
            InternalVisual.Transform = new ScaleTransform(ScaleX, ScaleY, 0, 0);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // INFO : https://msdn.microsoft.com/de-de/library/ms754012(v=vs.110).aspx
            UIElement element = InternalChild;
            if( InternalChild == null )
            {
                //// ohne kind alles so lassen
                return arrangeSize;
            }

            // A zero or non-finite child size cannot yield a scale factor, so the previous
            // transform and AlignmentPoint stay as they are.
            if( DoubleUtil.IsZeroOrNanOrInfinity( InternalChild.DesiredSize.Width, InternalChild.DesiredSize.Height ) )
            {
                //// ungültiges kind alles so lassen
                return arrangeSize;
            }


            //// Alignment rechnen und durchf. gewünschte grösse holen
            Size parentSizeOfChild = element.DesiredSize;
            ApplyScale(arrangeSize);

            // From here on sizes are in panel space, giving the on-screen extent of the child
            // after scaling.
            parentSizeOfChild.Width *= ScaleX;
            parentSizeOfChild.Height *= ScaleY;

            //// center zum Panel addieren
            Point arrange = new Point();
            Point childCenter = parentSizeOfChild.Center();
            Point panelCenter = arrangeSize.Center();

            //// Muss noch gerechnet werden fals es kleiner ist als das Panel
            switch (HorizontalContentAlignment)
            {
                case HorizontalAlignment.Left:
                    //// einfach den abst. zum Panel rausrechn.
                    arrange.X = 0;
                    break;

                case HorizontalAlignment.Center:
                    //// center zum Panel rausrechn.
                    arrange.X = panelCenter.X - childCenter.X;
                    break;

                case HorizontalAlignment.Right:
                    //// von rechts aus rein rücken
                    arrange.X = arrangeSize.Width - parentSizeOfChild.Width;
                    break;

                case HorizontalAlignment.Stretch:
                    // Stretch is placed like Left; filling the area is left to ContentStretch.
                    arrange.X = 0;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            switch (VerticalContentAlignment)
            {
                case VerticalAlignment.Top:
                    arrange.Y = 0;
                    break;

                case VerticalAlignment.Center:
                    arrange.Y = panelCenter.Y - childCenter.Y;
                    break;

                case VerticalAlignment.Bottom:
                    arrange.Y = arrangeSize.Height - parentSizeOfChild.Height;
                    break;

                case VerticalAlignment.Stretch:
                    arrange.Y = 0;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The offset is in panel space, but the child sits inside the scaled container, whose
            // transform scales it again. Converting back keeps the on-screen position; for
            // example, 360 at ScaleX 1.5 becomes 240.
            arrange = arrange.ScaleInverse(ScaleX, ScaleY);
            // Arranged at its unscaled desired size; the container's transform produces the
            // visible size.
            element.Arrange(new Rect(arrange, element.DesiredSize));
            AlignmentPoint = arrange;

            return arrangeSize;
        }

        private class SingleChildEnumerator : IEnumerator
        {
            private readonly int _count;

            private readonly object _child;

            object IEnumerator.Current
            {
                // Yields the child only while positioned on the single element. Before MoveNext
                // and after the end it returns null instead of throwing.
                get { return (_index != 0) ? null : _child; }
            }

            private int _index = -1;

            internal SingleChildEnumerator(object child)
            {
                _child = child;

                _count = (child == null) ? 0 : 1;
            }

            bool IEnumerator.MoveNext()
            {
                _index++;
                return _index < _count;
            }

            void IEnumerator.Reset()
            {
                _index = -1;
            }

        }

        private class EmptyEnumerator : IEnumerator
        {
            private static IEnumerator _instance;

            public static IEnumerator Instance
            {
                get { return _instance ?? (_instance = new EmptyEnumerator()); }
            }

            public object Current
            {
                // There is never a current element, so reading Current is always invalid.
                get { throw new InvalidOperationException(); }
            }

            private EmptyEnumerator() { }

            public void Reset()
            {
            }

            public bool MoveNext()
            {
                return false;
            }
        }
    }
}
