/*
 * Matrix helpers: a field-by-field copy, and a conversion of a WPF Transform into its matrix.
 */
using System;
using System.Windows.Media;

namespace dalvilio.Extensions
{
    public static class MatrixExtension
    {
        public static Matrix Copy(this Matrix matrix)
        {
            return new Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);
        }

        public static Matrix GetTransformValue(this Matrix matrix, Transform transform)
        {

            // The receiver matrix is never read. Null and any unlisted transform type fall through
            // to the identity.
            Matrix gridTransformMatrix = Matrix.Identity;
            if (transform is TransformGroup)
            {
                // A group's Value composes all of its children in order.
                gridTransformMatrix = (transform as TransformGroup).Value;
            }
            else if (transform is RotateTransform)
            {
                // Degrees to radians, e.g. 90° gives π/2 and then M11 0, M12 1, M21 -1, M22 0.
                // CenterX and CenterY are not read, so the rotation is about the origin.
                Double radians = ((transform as RotateTransform).Angle * Math.PI) / 180.0;
                gridTransformMatrix.M11 = Math.Cos(radians);
                gridTransformMatrix.M12 = Math.Sin(radians);
                gridTransformMatrix.M21 = -gridTransformMatrix.M12;
                gridTransformMatrix.M22 = gridTransformMatrix.M11;
            }
            else if (transform is TranslateTransform)
            {
                TranslateTransform trans = transform as TranslateTransform;
                gridTransformMatrix.OffsetX = trans.X;
                gridTransformMatrix.OffsetY = trans.Y;
            }
            else if (transform is ScaleTransform)
            {
                ScaleTransform trans = transform as ScaleTransform;
                // Scale likewise ignores the transform's center, scaling about the origin.
                gridTransformMatrix.M11 = trans.ScaleX;
                gridTransformMatrix.M12 = 0;
                gridTransformMatrix.M21 = 0;
                gridTransformMatrix.M22 = trans.ScaleY;
            }
            else if (transform is SkewTransform)
            {
                // A SkewTransform raises an exception instead of returning a matrix.
                throw new Exception("Sorry Skew not implemented");
            }
            return gridTransformMatrix;
        }
    }
}
