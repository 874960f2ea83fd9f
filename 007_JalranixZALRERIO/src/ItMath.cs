using System     .Collections.Generic;
using System     .Linq               ;
using System     .Diagnostics        ;

namespace Jalranix.ZALRERIO
{
  public static class ItMath
  {
    /// <summary>
    /// Solves the linear system of equations ax=b for x (a * x = b) for x (Gauss, columns form a single point)
    /// </summary>
    /// <param name="a">Array with arrays with values for x located in different rows</param>
    /// <param name="b">Array with constant values for each line</param>
    /// <param name="x">Return value that contains the solution if there is one</param>
    /// <returns>true if there was a unique solution, false if there was no unique solution</returns>
    public static bool solve(double[][] a, double[] b, out double[] x)
    {
      // An empty a is reported as ArgumentNullException too.
      if (a == null || b == null || a.Length == 0)
      {
        throw new System.ArgumentNullException();
      }

      x = new double[a.Length];

      if (a.Length != b.Length)
      {
        return false;
      }

      // Checks only the first row's width against b.
      if (a[0].Length != b.Length)
      {
        return false;
      }

      if (a.Length == 2)
      {
        // chekc if one of the values is 0, means other value is easy to solve
        double xx  = a[0][0];
        double yx  = a[1][0];
        double xy  = a[0][1];
        double yy  = a[1][1];
        double c1  = b[0];
        double c2  = b[1];
        double xv  = double.NaN;
        double yv  = double.NaN;
        // Each branch takes a matrix with one zero coefficient, solving one unknown directly and
        // substituting it.
        if (xx.Eq(0, -1) && yx.Ne(0, -1) && xy.Ne(0, -1)) 
        {
          yv = c1 / yx;
          xv = (c2 - yy * yv) / xy;
        }            
        else if (yx.Eq(0, -1) && xx.Ne(0, -1) && yy.Ne(0, -1) )
        {
          xv = c1 / xx;
          yv = (c2 - xy * xv) / yy;
        }
        else if (xy.Eq(0, -1) && xx.Ne(0, -1) && yy.Ne(0, -1))
        {
          yv = c2 / yy;
          xv = (c1 - yx * yv) / xx;
        }
        else if (yy.Eq(0, -1) && yx.Ne(0, -1) && xy.Ne(0, -1))
        {
          xv = c2 / xy;
          yv = (c1 - xx * xv) / yx;
        }

        // entwder ursprüngliche werte so wie oben
        // oder einer davon ist 0
        // oder komplizierte formel die mit dmanchen sonderfällen nicht funktioniert
        // point solution brauchen wir sowieso nicht, deshalb ein wenig som it
        else
        {
          // General case, e.g. xx=1, xy=2, yx=3, yy=4: detA = 4 - 6 = -2.
          double detA = yy * xx - yx * xy;
          if (detA.Eq(0, -1)) return false;

          yv = (c2 * xx - xy * c1) / detA;
          // Divides by xx; reached only when no single coefficient is zero, so xx is non-zero
          // here.
          xv = (c1 - yx * yv) / xx;

          x[0] = xv;
          x[1] = yv;

          return true;
        }

        x[0] = xv;
        x[1] = yv;

        return true;
      }

      return false;
    }

    public static double Min(params double[] values)
    {
      // Throws InvalidOperationException when called with no values.
      return values.Min();
    }

    public static int Min(params int[] values)
    {
      return values.Min();
    }

    public static double Max(params double[] values)
    {
      return values.Max();
    }

    public static int Max( params int[] values )
    {
      return values.Max();
    }
  }
}
