/*
 * A column-major 2x2 matrix: ex and ey are its columns, so Mul returns ex*v.x + ey*v.y.
 */
namespace SolneDex.Bubble
{ 
public struct Matrix2x2
{
    public UnityEngine.Vector2 ex;
	public UnityEngine.Vector2 ey;
	public Matrix2x2(bool zero = true)
	{
		ex = UnityEngine.Vector2.zero;
		ey = UnityEngine.Vector2.zero;
	}


	/// <summary>
	/// Uses the closed form 1/det times [d -b; -c a]. When the determinant is zero, det stays 0, so
	/// every entry of the result is zero.
	/// </summary>
	public Matrix2x2 GetInverse()
    {
        var a = ex.x;
        var b = ey.x;
        var c = ex.y;
        var d = ey.y;

        Matrix2x2 B = new Matrix2x2();

        var det = a * d - b * c;
        if (det != 0.0f)
        {
            det = 1.0f / det;
        }

        B.ex.x = det * d;
        B.ey.x = -det * b;

        B.ex.y = -det * c;
        B.ey.y = det * a;
		return B;
	}

	public UnityEngine.Vector2 Mul(UnityEngine.Vector2 v)
	{
		return new UnityEngine.Vector2(ex.x * v.x + ey.x * v.y, ex.y * v.x + ey.y * v.y);
	}
}

}
