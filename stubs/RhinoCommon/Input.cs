// Stand-in for the Rhino CAD host's RhinoCommon API: the getters, which read Rhino's command line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Input
{
  public enum GetResult { NoResult, Cancel, Nothing, Option, Point, Object, String }
}

namespace Rhino.Input.Custom
{
  public class OptionDouble(double initialValue)
  {
    public double CurrentValue { get; set; } = initialValue;
  }

  public class OptionToggle(bool initialValue, string offValue, string onValue)
  {
    internal readonly string Off = offValue, On = onValue;

    public bool CurrentValue { get; set; } = initialValue;
  }

  public abstract class GetBaseClass
  {
    string prompt;
    bool acceptNothing, acceptString;
    GetResult result;
    readonly Dictionary<string, object> options = new();

    public object Tag { get; set; }
    public void SetCommandPrompt(string prompt) => this.prompt = prompt;
    public void AcceptNothing(bool enable) => acceptNothing = enable;
    public void AcceptString(bool enable) => acceptString = enable;
    public void AddOptionDouble(string englishName, ref OptionDouble numberValue) => options[englishName] = numberValue;
    public void AddOptionToggle(string englishName, ref OptionToggle toggleValue) => options[englishName] = toggleValue;

    public Result CommandResult() =>
      result == GetResult.Cancel ? Result.Cancel : result == GetResult.Nothing ? Result.Nothing : Result.Success;

    static double Number(string text) =>
      double.TryParse(text, CultureInfo.InvariantCulture, out double number) ? number : double.NaN;

    static string Value(object option) =>
      option is OptionToggle t ? (t.CurrentValue ? t.On : t.Off) : Point3d.Format(((OptionDouble)option).CurrentValue);

    // False where the text is none of the option's values.
    static bool Set(object option, string text)
    {
      if (option is OptionToggle t && (text == t.On || text == t.Off))
        t.CurrentValue = text == t.On;
      else if (option is OptionDouble d && !double.IsNaN(Number(text)))
        d.CurrentValue = Number(text);
      else
        return false;
      return true;
    }

    // Writes the prompt and its options, then reads lines until one is taken.
    public GetResult Get()
    {
      while (true)
      {
        Console.WriteLine(prompt + string.Concat(options.Select(o => $" {o.Key}={Value(o.Value)}")));
        string line = Console.ReadLine();
        string[] words = line?.Split('=');
        double[] xyz = line?.Split(',').Select(Number).ToArray();
        if (line == null || line == "Esc")
        {
          RhinoApp.PressEscape();
          result = GetResult.Cancel;
        }
        else if (line == "")
          result = acceptNothing ? GetResult.Nothing : GetResult.NoResult;
        else if (words.Length == 2 && options.TryGetValue(words[0], out object option))
          result = Set(option, words[1]) ? GetResult.Option : GetResult.NoResult;
        else if (xyz.Length == 3 && !xyz.Any(double.IsNaN))
          result = Click(new Point3d(xyz[0], xyz[1], xyz[2]));
        else
          result = acceptString ? GetResult.String : GetResult.NoResult;
        if (result != GetResult.NoResult)
          return result;
      }
    }

    // NoResult where the getter takes no click there.
    protected abstract GetResult Click(Point3d point);
  }

  public class GetPoint : GetBaseClass
  {
    Surface surface;
    Point3d point;

    public event EventHandler<GetPointDrawEventArgs> DynamicDraw;

    /// <summary>
    /// allowPickingPointOffObject is ignored and Click always moves the point onto the surface,
    /// while in RhinoCommon passing true lets the point be picked off the surface.
    /// </summary>
    public void Constrain(Surface surface, bool allowPickingPointOffObject) => this.surface = surface;

    public Point3d Point() => point;

    protected override GetResult Click(Point3d point)
    {
      if (surface != null && surface.ClosestPoint(point, out double u, out double v))
        point = surface.PointAt(u, v);
      this.point = point;
      DynamicDraw?.Invoke(this, new GetPointDrawEventArgs { Source = this, CurrentPoint = point });
      return GetResult.Point;
    }
  }

  public class GetPointDrawEventArgs : EventArgs
  {
    public GetPoint Source { get; internal init; }
    public Point3d CurrentPoint { get; internal init; }
    public DisplayPipeline Display { get; } = new DisplayPipeline();
  }

  public class GetObject : GetBaseClass
  {
    ObjRef picked;

    public ObjectType GeometryFilter { get; set; }
    /// <summary>
    /// SubObjectSelect, DeselectAllBeforePostSelect and OneByOnePostSelect are only stored in this
    /// stub, while in RhinoCommon they change how objects get selected.
    /// </summary>
    public bool SubObjectSelect { get; set; }
    public bool DeselectAllBeforePostSelect { get; set; }
    public bool OneByOnePostSelect { get; set; }

    /// <summary>
    /// The index is ignored and the last picked object is returned, unlike RhinoCommon, where the
    /// index chooses among the objects selected.
    /// </summary>
    public ObjRef Object(int index) => picked;

    // Picks the active document's nearest object of the GeometryFilter's type.
    protected override GetResult Click(Point3d point)
    {
      RhinoObject nearest = RhinoDoc.ActiveDoc.Objects
        .Where(o => GeometryFilter == ObjectType.Surface ? o.Geometry is Surface : o.Geometry is Curve)
        .OrderBy(o => o.Geometry.DistanceTo(point)).FirstOrDefault();
      if (nearest == null)
        return GetResult.NoResult;
      picked = new ObjRef(nearest);
      return GetResult.Object;
    }
  }
}
