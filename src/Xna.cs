/*
 * Small 2D helpers over XNA math: a scalar cross product, and matrices chaining scale or rotation
 * with translation, the last two about a pivot. XNA multiplies row vectors, so the leftmost matrix
 * in each product acts first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace M2AF
{
    public static class XnaVector2Helper
    {
        /// <summary>
        /// Z of the 3D cross product: (1,0) with (0,1) gives 1*1 - 0*0 = 1, the swapped order gives
        /// -1, and parallel vectors give 0.
        /// </summary>
        public static float Cross(Vector2 v1, Vector2 v2)
        {
            return v1.X*v2.Y - v1.Y*v2.X;
        }
    }

    /* MatrixHelper */

    public static class MatrixHelper
    {
        public static Matrix From_TRS(Vector2 translation, Vector2 rotation, Vector2 scale)
        {
            Vector3 translationPart = new Vector3(translation, 0);
            Vector3 rotationPart = new Vector3(rotation, 0);
            // Scale z is 1 so z values are kept and the matrix can be inverted.
            Vector3 scalePart = new Vector3(scale, 1);

            Matrix translationMatrix = Matrix.CreateTranslation(translationPart);
            // rotationPart.Z is always 0, so the X rotation is identity; rotation.X turns in the
            // plane and rotation.Y turns about the Y axis.
            Matrix rotationMatrix = Matrix.CreateRotationZ(rotationPart.X)*Matrix.CreateRotationY(rotationPart.Y)*Matrix.CreateRotationX(rotationPart.Z);
            Matrix scaleMatrix = Matrix.CreateScale(scalePart);

            // With scale (2,2), rotation (π/2,0) and translation (10,0), point (1,0) goes to
            // (2,0), then (0,2), then (10,2).
            return scaleMatrix*rotationMatrix*translationMatrix;
        }

        /// <summary>
        /// Angle π/2, pivot (1,1) and position (0,0) take (2,1) to (1,0), (0,1), then (1,2); the
        /// pivot itself stays put.
        /// </summary>
        public static Matrix CreateRotation(float rotation, Vector2 position, Vector2 pivot) // Order Deslacement -> Rotation -> ReDeslacement
        {
            Vector3 translationPart = new Vector3(position, 0);
            Vector3 rotationPart = new Vector3(rotation, 0, 0);
            Vector3 pivotPart = new Vector3(pivot, 0);

            Matrix translationMatrix1 = Matrix.CreateTranslation(-pivotPart);
            Matrix rotationMatrix = Matrix.CreateRotationZ(rotationPart.X)*Matrix.CreateRotationY(rotationPart.Y)*Matrix.CreateRotationX(rotationPart.Z);
            Matrix translationMatrix2 = Matrix.CreateTranslation(translationPart+pivotPart);
            return translationMatrix1*rotationMatrix*translationMatrix2;
        }

        /// <summary>
        /// Scale (2,2) about pivot (1,1) takes (2,1) to (1,0), (2,0), then (3,1), while (1,1) stays
        /// fixed.
        /// </summary>
        public static Matrix CreateScale(Vector2 scale, Vector2 position, Vector2 pivot) // Order Deslacement -> Scale -> ReDeslacement
        {
            Vector3 translationPart = new Vector3(position, 0);
            Vector3 scalePart = new Vector3(scale, 1);
            Vector3 pivotPart = new Vector3(pivot, 0);

            Matrix translationMatrix1 = Matrix.CreateTranslation(-pivotPart);
            Matrix scaleMatrix = Matrix.CreateScale(scalePart);
            Matrix translationMatrix2 = Matrix.CreateTranslation(translationPart+pivotPart);
            return translationMatrix1*scaleMatrix*translationMatrix2;
        }
    }
}
