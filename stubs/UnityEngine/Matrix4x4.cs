// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// An affine transform matrix; its bottom row is always (0, 0, 0, 1), so only the top three rows
    /// are kept (x, y, z: the linear part; w: the translation).
    /// </summary>
    public struct Matrix4x4
    {
        private Vector4 row0;
        private Vector4 row1;
        private Vector4 row2;

        private Matrix4x4(Vector4 row0, Vector4 row1, Vector4 row2)
        {
            this.row0 = row0;
            this.row1 = row1;
            this.row2 = row2;
        }

        /// <summary>
        /// Scales, then rotates, then translates.
        /// </summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            var x = q * new Vector3(s.x, 0f, 0f);
            var y = q * new Vector3(0f, s.y, 0f);
            var z = q * new Vector3(0f, 0f, s.z);
            return new Matrix4x4(
                new Vector4(x.x, y.x, z.x, pos.x),
                new Vector4(x.y, y.y, z.y, pos.y),
                new Vector4(x.z, y.z, z.z, pos.z));
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            return new Matrix4x4(Multiply(a.row0, b), Multiply(a.row1, b), Multiply(a.row2, b));
        }

        public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(Apply(row0, p), Apply(row1, p), Apply(row2, p));

        private static float Apply(Vector4 row, Vector3 p) => row.x * p.x + row.y * p.y + row.z * p.z + row.w;

        /// <summary>
        /// One row of a product: the row of the left matrix times the right matrix.
        /// </summary>
        private static Vector4 Multiply(Vector4 row, Matrix4x4 m)
        {
            return new Vector4(
                row.x * m.row0.x + row.y * m.row1.x + row.z * m.row2.x,
                row.x * m.row0.y + row.y * m.row1.y + row.z * m.row2.y,
                row.x * m.row0.z + row.y * m.row1.z + row.z * m.row2.z,
                row.x * m.row0.w + row.y * m.row1.w + row.z * m.row2.w + row.w);
        }
    }
}
