/*
 * Builds comparers from delegates. ItComparer runs its own comparison, and only when that gives 0
 * and a next comparer is set does it defer to the next one, so then can chain any number of
 * tie-breakers. The double comparers map the Eq and Lt extensions to 0, -1 or 1. The equality
 * comparers pass a predicate and a hash function straight through.
 */
using System.Collections.Generic;
using System;

namespace Jalranix.ZALRERIO
{
  public static class ItComparerFactory
  {
    /// <summary>
    /// Example: byX.then(byY) comparing (1,5) with (1,2) gets 0 from byX, so byY decides and
    /// returns a positive value; a nonzero first result is returned without calling the next
    /// comparer.
    /// </summary>
    private class ItComparer<T> : IComparer<T>
    {
      private Func<T, T, int> compare;
      private IComparer<T> nextComparer;

      internal ItComparer(Func<T, T, int> comparer)
      {
        this.compare = comparer;
      }

      public ItComparer(IComparer<T> thisComparer, IComparer<T> nextComparer)
      {
        this.compare = thisComparer.Compare;
        this.nextComparer = nextComparer;
      }

      #region IComparer[T] Member

      /// <summary>
      /// A comparer built through getComparer with a null delegate only fails here, on its first
      /// Compare.
      /// </summary>
      public int Compare(T x, T y)
      {
        if (this.compare == null)
          throw new System.NullReferenceException("No comparer defined");

        int result = this.compare(x, y);
        if (this.nextComparer == null || result != 0)
          return result;
        return this.nextComparer.Compare(x, y);
      }

      #endregion

    }

    public static IComparer<T> getComparer<T>(Func<T, T, int> comparer)
    {
      return new ItComparer<T>(comparer);
    }

    public static IComparer<T> then<T>(this IComparer<T> first, IComparer<T> next)
    {
      return new ItComparer<T>(first, next);
    }

    private class ItEqualityComparer<T> : IEqualityComparer<T>
    {
      private Func<T, T, bool> compare;
      private Func<T, int> getHash;

      public ItEqualityComparer(Func<T, T, bool> comparer, Func<T ,int> hasher)
      {
        this.compare = comparer;
        this.getHash = hasher;
      }
      #region IEqualityComparer<T> Members

      public bool Equals(T x, T y)
      {
        return this.compare(x, y);
      }

      public int GetHashCode(T obj)
      {
        return this.getHash(obj);
      }

      #endregion
    }

    /// <summary>
    /// Values the Eq extension treats as equal within epsilon compare as 0; otherwise Lt chooses
    /// -1, and anything neither equal nor less counts as greater.
    /// </summary>
    public static IComparer<double> getDoubleComparer(double epsilon)
    {
      return getComparer<double>((dbl1, dbl2) =>
      {
        return (dbl1.Eq(dbl2, epsilon))
        ? 0
        : ((dbl1.Lt(dbl2, epsilon))
        ? -1
        : 1);
      });
    }

    /// <summary>
    /// Same scheme as the overload above, with -1 passed as the epsilon argument to Eq and Lt.
    /// </summary>
    public static IComparer<double> getDoubleComparer()
    {
      return getComparer<double>((dbl1, dbl2) =>
      {
        return (dbl1.Eq(dbl2, -1))
        ? 0
        : ((dbl1.Lt(dbl2, -1))
        ? -1
        : 1);
      });
    }

    public static IEqualityComparer<T> getEqualComparer<T>(Func<T, T, bool> comparer, Func<T, int> hasher)
    {
      return new ItEqualityComparer<T>(comparer, hasher);
    }
    /// <summary>
    /// The hash is constant, since two values equal within epsilon can straddle any bucket boundary,
    /// e.g. 0.0999 and 0.1001.
    /// </summary>
    public static readonly IEqualityComparer<double> doubleEqualityComparer = ItComparerFactory.getEqualComparer<double>((dbl1, dbl2) =>
    {
      return (dbl1.Eq(dbl2, -1));
    }, (dbl1) =>
    {
      return 0;
    });

    /// <summary>
    /// All values share one hash bucket regardless of epsilon, so values equal within epsilon
    /// always land in the same bucket.
    /// </summary>
    public static IEqualityComparer<double> getDoubleEqualityComparer(double epsilon)
    {
      return ItComparerFactory.getEqualComparer<double>((dbl1, dbl2) =>
      {
        return (dbl1.Eq(dbl2, epsilon));
      }, (dbl1) =>
      {
        return 0;
      });
    }

  }

}
