// Stand-in for the Rhino CAD host's RhinoCommon API: points, vectors, planes, circles, curves and surfaces.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
  public readonly record struct Point3d(double X, double Y, double Z)
  {
    public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);

    // Rounded to 3 decimals, with no minus sign on a zero.
    internal static string Format(double d) => (Math.Round(d, 3) + 0.0).ToString(CultureInfo.InvariantCulture);
    /// <summary>
    /// RhinoCommon prints the coordinates unrounded, while this stub rounds them to 3 decimals.
    /// </summary>
    public override string ToString() => $"{Format(X)},{Format(Y)},{Format(Z)}";
  }

  public readonly record struct Vector3d(double X, double Y, double Z)
  {
    public double Length => Math.Sqrt(this * this);

    public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
    public static Vector3d operator *(Vector3d v, double t) => new Vector3d(v.X * t, v.Y * t, v.Z * t);
    public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public override string ToString() => new Point3d(X, Y, Z).ToString();
  }

  public readonly record struct Plane(Point3d Origin, Vector3d Normal);

  public readonly struct Circle
  {
    public Circle(Plane plane, Point3d center, double radius) => (Center, Normal, Radius) = (center, plane.Normal, radius);

    public Point3d Center { get; }
    public Vector3d Normal { get; }
    public double Radius { get; }
    public double Diameter => 2 * Radius;
    public override string ToString() => $"at {Center}, diameter {Point3d.Format(Diameter)}, normal {Normal}";
  }

  public abstract class GeometryBase
  {
    // For picking the object nearest a click.
    internal abstract double DistanceTo(Point3d p);
  }

  // A circle, as the document's AddCircle makes it.
  public class Curve : GeometryBase
  {
    readonly Circle circle;

    internal Curve(Circle circle) => this.circle = circle;

    public bool TryGetCircle(out Circle circle, double tolerance)
    {
      // The tolerance is ignored and the result is always true, since a curve here is always a
      // circle, while RhinoCommon returns false for a curve that is not a circle within the
      // tolerance.
      circle = this.circle;
      return true;
    }

    internal override double DistanceTo(Point3d p)
    {
      Vector3d d = p - circle.Center;
      double axial = d * circle.Normal;
      double radial = (d - circle.Normal * axial).Length - circle.Radius;
      return Math.Sqrt(axial * axial + radial * radial);
    }
  }

  public abstract class Surface : GeometryBase
  {
    public abstract bool ClosestPoint(Point3d testPoint, out double u, out double v);
    public abstract Vector3d NormalAt(double u, double v);
    public abstract Point3d PointAt(double u, double v);
  }

  // A sphere: u is the longitude, v the latitude.
  public class Sphere(Point3d center, double radius) : Surface
  {
    public override bool ClosestPoint(Point3d testPoint, out double u, out double v)
    {
      Vector3d d = testPoint - center;
      u = Math.Atan2(d.Y, d.X);
      v = Math.Atan2(d.Z, Math.Sqrt(d.X * d.X + d.Y * d.Y));
      return true;
    }

    public override Vector3d NormalAt(double u, double v) => new Vector3d(Math.Cos(u) * Math.Cos(v), Math.Sin(u) * Math.Cos(v), Math.Sin(v));
    public override Point3d PointAt(double u, double v) => center + NormalAt(u, v) * radius;
    internal override double DistanceTo(Point3d p) => Math.Abs((p - center).Length - radius);
  }
}
