/*
 * Reads and adjusts an element's RenderTransform in two styles. One is a TransformGroup whose
 * rotate, translate and scale children are found by type and either set outright or changed by a
 * delta. The other is a single MatrixTransform changed in place by appending operations.
 * GetTransformGroup installs a default group of rotate, translate and scale when RenderTransform
 * is null, so the rotate and scale getters and setters build that group as a side effect. Group
 * methods do nothing when RenderTransform is some other transform, and matrix methods do nothing
 * unless it already is a MatrixTransform.
 */
using dalvilio.UI;
using NLog;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace dalvilio.Extensions
{
    public static class FrameworkElementExtension
    {
        private static ILogger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Each part adds to the current value instead of replacing it; scale is added too, so
        /// scalex 0.1 on a ScaleX of 1 gives 1.1.
        /// </summary>
        public static void ManipulateAt(this FrameworkElement element, double scalex, double scaley, double translatex, double translatey, double rotation)
        {
            element.TranslateAt(translatex, translatey);
            element.RotateAt(rotation);
            element.ScaleAt(scalex, scaley);
        }

        /// <summary>
        /// Matrix.Translate, RotateAt and ScaleAt each append after the existing matrix, so the
        /// move is applied first, then the rotation, then the uniform scale, both about center.
        /// </summary>
        public static void ManipulateAtMatrix(this FrameworkElement element, double scale, double translatex, double translatey, double rotation, Point center)
        {
            element.TranslateMatrix(translatex, translatey);
            element.RotateAtMatrix(rotation, center);
            element.ScaleAtMatrix(scale, center);
        }



        public static void ScaleAt(this FrameworkElement element, double scalex, double scaley)
        {
            ScaleTransform trans = element.GetScaleTransform();
            if (trans != null)
            {
                trans.ScaleX += scalex;
                trans.ScaleY += scaley;
            }
        }

        public static void Scale(this FrameworkElement element, double scalex, double scaley)
        {
            ScaleTransform trans = element.GetScaleTransform();
            if (trans != null)
            {
                trans.ScaleX = scalex;
                trans.ScaleY = scaley;
            }
        }

        public static void ScaleAtMatrix(this FrameworkElement element, double scale, Point center)
        {
            MatrixTransform trans = element.GetMatrixTransform();
            if (trans != null)
            {
                // Matrix is a struct, so the edited copy must be written back to trans.Matrix or
                // the change is lost; the same holds in the other matrix methods.
                Matrix matrix = trans.Matrix;
                matrix.ScaleAt(scale, scale, center.X, center.Y);
                trans.Matrix = matrix;
            }
        }

        public static void RotateAt(this FrameworkElement element, double rotation)
        {
            RotateTransform trans = element.GetRotateTransform();
            if (trans != null)
            {
                trans.Angle += rotation;
            }
        }


        public static void Rotate(this FrameworkElement element, double rotation)
        {
            RotateTransform trans = element.GetRotateTransform();
            if (trans != null)
            {
                trans.Angle = rotation;
            }
        }

        public static void RotateAtMatrix(this FrameworkElement element, double rotation, Point center)
        {
            MatrixTransform trans = element.GetMatrixTransform();
            if (trans != null)
            {
                Matrix matrix = trans.Matrix;
                matrix.RotateAt(rotation, center.X, center.Y);
                trans.Matrix = matrix;
            }
        }

        public static void TranslateAt(this FrameworkElement element, double translatex, double translatey)
        {
            TranslateTransform trans = element.GetTranslateTransform();
            if (trans != null)
            {
                trans.X += translatex;
                trans.Y += translatey;
            }
        }

        public static void Translate(this FrameworkElement element, double translatex, double translatey)
        {
            TranslateTransform trans = element.GetTranslateTransform();
            if (trans != null)
            {
                trans.X = translatex;
                trans.Y = translatey;
            }
        }

        public static void TranslateMatrix(this FrameworkElement element, double translatex, double translatey)
        {
            MatrixTransform trans = element.GetMatrixTransform();
            if (trans != null)
            {
                Matrix matrix = trans.Matrix;
                matrix.Translate(translatex, translatey);
                trans.Matrix = matrix;
            }
        }

        public static TranslateTransform GetTranslateTransform(this FrameworkElement element)
        {
            // Unlike the rotate and scale getters, a null RenderTransform yields null here instead
            // of creating the default group; a bare TranslateTransform is also accepted directly.
            if (element.RenderTransform == null) return null;
            if (element.RenderTransform is TranslateTransform) return element.RenderTransform as TranslateTransform;
            TransformGroup group = element.GetTransformGroup();
            if (group != null)
            {
                // Takes the first TranslateTransform child, or null if the group has none.
                return group.Children.Where(x => x is TranslateTransform)
                                     .FirstOrDefault() as TranslateTransform;
            }
            return null;
        }

        public static RotateTransform GetRotateTransform(this FrameworkElement element)
        {
            TransformGroup group = element.GetTransformGroup();
            if (group != null)
            {
                return group.Children.Where(x => x is RotateTransform)
                                     .FirstOrDefault() as RotateTransform;
            }
            return null;
        }

        public static void SetRotateTransform(this FrameworkElement element, RotateTransform trans)
        {
            TransformGroup group = element.GetTransformGroup();
            if (group != null)
            {
                group.Children.Remove(element.GetRotateTransform());
                // The replacement is appended at the end of the children, so it then comes after
                // translate and scale in the group's order.
                group.Children.Add(trans);
            }
        }

        public static ScaleTransform GetScaleTransform(this FrameworkElement element)
        {
            TransformGroup group = element.GetTransformGroup();
            if (group != null)
            {
                return group.Children.Where(x => x is ScaleTransform)
                                     .FirstOrDefault() as ScaleTransform;
            }
            return null;
        }


        public static MatrixTransform GetMatrixTransform(this FrameworkElement element)
        {
            if (element.RenderTransform != null)
            {
                // The as-cast gives null when RenderTransform is any other kind of transform.
                return element.RenderTransform as MatrixTransform;
            }
            return null;
        }

        public static TransformGroup GetTransformGroup(this FrameworkElement element)
        {
            if (element.RenderTransform == null)
            {
                // Children apply in this order, so the scale comes last and also scales the
                // translation offset, e.g. X 10 with ScaleX 2 moves the element 20.
                TransformGroup group = new TransformGroup();
                group.Children.Add(new RotateTransform());
                group.Children.Add(new TranslateTransform());
                group.Children.Add(new ScaleTransform());
                element.RenderTransform = group;
            }
            // Gives null when RenderTransform is a transform other than a TransformGroup.
            return element.RenderTransform as TransformGroup;
        }

        public static Size GetScaled(this FrameworkElement element, Size scalefactor)
        {
            // Multiplies RenderSize by the factor on each axis, e.g. 200×100 with 0.5×2 gives
            // 100×200; an empty or negative render size falls back to 1×1.
            if (element.RenderSize.IsEmpty ||
              element.RenderSize.Width < 0 || element.RenderSize.Height < 0)
            {
                return new Size(1, 1);
            }

            // A factor that DoubleUtil.IsZero treats as zero, or one that is negative, also yields
            // 1×1.
            if (DoubleUtil.IsZero(scalefactor.Width) || scalefactor.Width < 0 ||
            DoubleUtil.IsZero(scalefactor.Height) || scalefactor.Height < 0)
            {
                return new Size(1, 1);
            }

            return new Size(element.RenderSize.Width * scalefactor.Width, element.RenderSize.Height * scalefactor.Height);
        }
    }
}
