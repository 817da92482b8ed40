// Stand-in for UnityEngine.Matrix4x4: affine transforms (translation, rotation, scale).
using System;

namespace UnityEngine
{
    /// <summary>
    /// The sixteen entries are stored row-major in an array that is made on the first write.
    /// </summary>
    [Serializable]
    public struct Matrix4x4
    {
        // Row-major storage: m[row * 4 + column].
        private float[] m;

        private float this[int row, int column]
        {
            // A matrix whose array was never made, such as default(Matrix4x4), reads as identity
            // here, while in Unity default(Matrix4x4) is all zeros.
            get => m == null ? (row == column ? 1f : 0f) : m[row * 4 + column];
            set { m ??= Identity(); m[row * 4 + column] = value; }
        }

        private static float[] Identity() => new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

        public static Matrix4x4 identity => new Matrix4x4 { m = Identity() };

        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            var result = identity;
            Vector3[] axes = { rotation * Vector3.right * scale.x, rotation * Vector3.up * scale.y, rotation * Vector3.forward * scale.z };
            for (int column = 0; column < 3; column++)
            {
                result[0, column] = axes[column].x;
                result[1, column] = axes[column].y;
                result[2, column] = axes[column].z;
            }
            result[0, 3] = position.x;
            result[1, 3] = position.y;
            result[2, 3] = position.z;
            return result;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var result = identity;
            for (int row = 0; row < 4; row++)
            for (int column = 0; column < 4; column++)
            {
                float sum = 0;
                for (int k = 0; k < 4; k++) sum += a[row, k] * b[k, column];
                result[row, column] = sum;
            }
            return result;
        }

        /// <summary>The inverse of an affine matrix: the inverted 3x3 part and the translation taken back.</summary>
        public Matrix4x4 inverse
        {
            // Only the upper 3x3 and the translation are used, and the bottom row is taken as
            // 0,0,0,1, whereas Unity inverts any 4x4 matrix.
            get
            {
                float a = this[0, 0], b = this[0, 1], c = this[0, 2];
                float d = this[1, 0], e = this[1, 1], f = this[1, 2];
                float g = this[2, 0], h = this[2, 1], i = this[2, 2];
                float det = a * (e * i - f * h) - b * (d * i - f * g) + c * (d * h - e * g);
                var result = identity;
                float[] inv =
                {
                    (e * i - f * h) / det, (c * h - b * i) / det, (b * f - c * e) / det,
                    (f * g - d * i) / det, (a * i - c * g) / det, (c * d - a * f) / det,
                    (d * h - e * g) / det, (b * g - a * h) / det, (a * e - b * d) / det
                };
                for (int row = 0; row < 3; row++)
                {
                    for (int column = 0; column < 3; column++) result[row, column] = inv[row * 3 + column];
                    result[row, 3] = -(inv[row * 3] * this[0, 3] + inv[row * 3 + 1] * this[1, 3] + inv[row * 3 + 2] * this[2, 3]);
                }
                return result;
            }
        }

        public Vector3 MultiplyPoint3x4(Vector3 point) => new Vector3(
            this[0, 0] * point.x + this[0, 1] * point.y + this[0, 2] * point.z + this[0, 3],
            this[1, 0] * point.x + this[1, 1] * point.y + this[1, 2] * point.z + this[1, 3],
            this[2, 0] * point.x + this[2, 1] * point.y + this[2, 2] * point.z + this[2, 3]);
    }
}
