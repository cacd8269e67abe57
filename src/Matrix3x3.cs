namespace RgbaColorMixingDesktop
{
    /// <summary>
    /// Mutable 3x3 matrix of doubles. Transpose, Multiply, Cofactor and Inverse each build a new
    /// matrix and leave this one unchanged.
    /// </summary>
    public class Matrix3x3
    {
        /// <summary>
        /// Matrix at default row 0, column 0.
        /// </summary>
        public double M00
        {
            get
            {
                return m00;
            }
            set
            {
                m00 = value;
            }
        }
        /// <summary>
        /// Matrix at default row 0, column 1.
        /// </summary>
        public double M01
        {
            get
            {
                return m01;
            }
            set
            {
                m01 = value;
            }
        }
        /// <summary>
        /// Matrix at default row 0, column 2.
        /// </summary>
        public double M02
        {
            get
            {
                return m02;
            }
            set
            {
                m02 = value;
            }
        }
        /// <summary>
        /// Matrix at default row 1, column 0.
        /// </summary>
        public double M10
        {
            get
            {
                return m10;
            }
            set
            {
                m10 = value;
            }
        }
        /// <summary>
        /// Matrix at default row 1, column 1.
        /// </summary>
        public double M11
        {
            get
            {
                return m11;
            }
            set
            {
                m11 = value;
            }
        }
        /// <summary>
        /// Matrix at default row 1, column 2.
        /// </summary>
        public double M12
        {
            get
            {
                return m12;
            }
            set
            {
                m12 = value;
            }
        }
        /// <summary>
        /// Matrix at default row 2, column 0.
        /// </summary>
        public double M20
        {
            get
            {
                return m20;
            }
            set
            {
                m20 = value;
            }
        }
        /// <summary>
        /// Matrix at default row 2, column 1.
        /// </summary>
        public double M21
        {
            get
            {
                return m21;
            }
            set
            {
                m21 = value;
            }
        }
        /// <summary>
        /// Matrix at default row 2, column 2.
        /// </summary>
        public double M22
        {
            get
            {
                return m22;
            }
            set
            {
                m22 = value;
            }
        }

        /// <summary>
        /// Mrc is row r, column c. A new matrix is all zeros, so its determinant is 0 and Inverse
        /// returns null until entries are set.
        /// </summary>
        private double m00 = 0.0;
        private double m01 = 0.0;
        private double m02 = 0.0;
        private double m10 = 0.0;
        private double m11 = 0.0;
        private double m12 = 0.0;
        private double m20 = 0.0;
        private double m21 = 0.0;
        private double m22 = 0.0;

        /// <summary>
        /// Method to calculate Determinant value.
        /// </summary>
        /// <returns>Determinant value.</returns>
        public double Determinant()
        {
            // Cofactor expansion along row 0. Example: diag(2, 3, 4) gives 2 * 3 * 4 = 24, and the
            // identity gives 1.
            return (this.M00 * (this.M11 * this.M22 - this.M12 * this.M21) 
                - this.M01 * (this.M10 * this.M22 - this.M12 * this.M20) 
                + this.M02 * (this.M10 * this.M21 - this.M11 * this.M20));
        }
        /// <summary>
        /// Method to calculate Transpose matrix of this.
        /// </summary>
        /// <returns>Transpose matrix.</returns>
        public Matrix3x3 Transpose()
        {
            // Mirrors entries across the diagonal into a new matrix; the diagonal is copied
            // unchanged.
            Matrix3x3 mat = new Matrix3x3();
            mat.M00 = this.M00;
            mat.M01 = this.M10;
            mat.M02 = this.M20;
            mat.M10 = this.M01;
            mat.M11 = this.M11;
            mat.M12 = this.M21;
            mat.M20 = this.M02;
            mat.M21 = this.M12;
            mat.M22 = this.M22;
            return mat;
        }
        /// <summary>
        /// Method to calculate multiplcation of this with vector.
        /// </summary>
        /// <param name="vec">Vector to multiply.</param>
        /// <returns>Vector3 value.</returns>
        public Vector3 Multiply(Vector3 vec)
        {
            // Treats vec as a column vector, so result row i is the dot product of matrix row i
            // with vec. Example: the identity times (1, 2, 3) is (1, 2, 3).
            Vector3 final_vec = new Vector3();
            final_vec.V0 = (this.M00 * vec.V0) + (this.M01 * vec.V1) + (this.M02 * vec.V2);
            final_vec.V1 = (this.M10 * vec.V0) + (this.M11 * vec.V1) + (this.M12 * vec.V2);
            final_vec.V2 = (this.M20 * vec.V0) + (this.M21 * vec.V1) + (this.M22 * vec.V2);
            return final_vec;
        }
        /// <summary>
        /// Method to calculate multiplcation of this with matrix.
        /// </summary>
        /// <param name="mat">Matrix to multiply.</param>
        /// <returns>Matrix3x3 value.</returns>
        public Matrix3x3 Multiply(Matrix3x3 mat)
        {
            // Computes this * mat, not mat * this. Matrix products do not commute, so swapping the
            // operands changes the result.
            Matrix3x3 final_mat = new Matrix3x3();
            final_mat.M00 = (this.M00 * mat.M00) + (this.M01 * mat.M10) + (this.M02 * mat.M20);
            final_mat.M01 = (this.M00 * mat.M01) + (this.M01 * mat.M11) + (this.M02 * mat.M21);
            final_mat.M02 = (this.M00 * mat.M02) + (this.M01 * mat.M12) + (this.M02 * mat.M22);
            final_mat.M10 = (this.M10 * mat.M00) + (this.M11 * mat.M10) + (this.M12 * mat.M20);
            final_mat.M11 = (this.M10 * mat.M01) + (this.M11 * mat.M11) + (this.M12 * mat.M21);
            final_mat.M12 = (this.M10 * mat.M02) + (this.M11 * mat.M12) + (this.M12 * mat.M22);
            final_mat.M20 = (this.M20 * mat.M00) + (this.M21 * mat.M10) + (this.M22 * mat.M20);
            final_mat.M21 = (this.M20 * mat.M01) + (this.M21 * mat.M11) + (this.M22 * mat.M21);
            final_mat.M22 = (this.M20 * mat.M02) + (this.M21 * mat.M12) + (this.M22 * mat.M22);
            return final_mat;
        }
        /// <summary>
        /// Method to calculate Inverse of this.
        /// Based on Cofactor property.
        /// </summary>
        /// <returns>Inverse matrix.</returns>
        public Matrix3x3 Inverse()
        {
            double det = this.Determinant();

            // This is an exact zero test, so only a singular matrix yields null. A nearly singular
            // one still inverts, with very large entries.
            if (det == 0.0)
                return null;

            // The adjugate is the transposed cofactor matrix; dividing it by the determinant gives
            // the inverse.
            Matrix3x3 final_mat = this.Cofactor();
            final_mat = final_mat.Transpose();

            // Example: diag(2, 4, 5) has det 40 and adjugate diag(20, 10, 8), which gives
            // diag(0.5, 0.25, 0.2).
            final_mat.M00 = final_mat.M00 / det;
            final_mat.M01 = final_mat.M01 / det;
            final_mat.M02 = final_mat.M02 /det;
            final_mat.M10 = final_mat.M10 / det;
            final_mat.M11 = final_mat.M11 / det;
            final_mat.M12 = final_mat.M12 /det;
            final_mat.M20 = final_mat.M20 / det;
            final_mat.M21 = final_mat.M21 / det;
            final_mat.M22 = final_mat.M22 / det;

            return final_mat;
        }
        /// <summary>
        /// Method to calculate Cofactor of this.
        /// According to Wikipedia,
        /// A^-1 = 1/det(A) * C^T
        /// </summary>
        /// <returns>Cofactor matrix.</returns>
        public Matrix3x3 Cofactor()
        {
            Matrix3x3 mat = new Matrix3x3();
            // Entry rc is the 2x2 minor left after deleting row r and column c, negated when r + c
            // is odd.
            mat.M00 = (this.M11 * this.M22 - this.M21 * this.M12);
            mat.M01 = -(this.M10 * this.M22 - this.M12 * this.M20);
            mat.M02 = (this.M10 * this.M21 - this.M11 * this.M20);
            mat.M10 = -(this.M01 * this.M22 - this.M02 * this.M21);
            mat.M11 = (this.M00 * this.M22 - this.M02 * this.M20);
            mat.M12 = -(this.M00 * this.M21 - this.M01 * this.M20);
            mat.M20 = (this.M01 * this.M12 - this.M02 * this.M11);
            mat.M21 = -(this.M00 * this.M12 - this.M02 * this.M10);
            mat.M22 = (this.M00 * this.M11 - this.M01 * this.M10);
            return mat;
        }
    }
}
