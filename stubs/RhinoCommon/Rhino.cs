// Stand-in for the Rhino CAD host's RhinoCommon API: the document, its tables, commands and plug-ins.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino
{
  public static class RhinoApp
  {
    public static event EventHandler EscapeKeyPressed;

    internal static void PressEscape() => EscapeKeyPressed?.Invoke(null, EventArgs.Empty);
  }

  public class RhinoDoc
  {
    public RhinoDoc() => Groups = new GroupTable(Objects);

    // The document that a command runs on, and that GetObject picks from.
    public static RhinoDoc ActiveDoc { get; set; }
    /// <summary>
    /// Fixed here; Rhino reads it from the document's settings.
    /// </summary>
    public double ModelAbsoluteTolerance => 0.001;
    public ObjectTable Objects { get; } = new();
    public ViewTable Views { get; } = new();
    public GroupTable Groups { get; }
  }
}

namespace Rhino.Commands
{
  public enum Result { Success, Cancel, Nothing, Failure }

  public enum RunMode { Interactive }

  public abstract class Command
  {
    public abstract string EnglishName { get; }

    protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

    // How the host runs the command on a document.
    public Result Run(RhinoDoc doc)
    {
      RhinoDoc.ActiveDoc = doc;
      return RunCommand(doc, RunMode.Interactive);
    }
  }
}

namespace Rhino.PlugIns
{
  public abstract class PlugIn
  {
  }
}

namespace Rhino.Display
{
  // Stands in for the viewport: writes a line for each circle drawn.
  public class DisplayPipeline
  {
    public void DrawCircle(Circle circle, Color color) => Console.WriteLine($"Draw {color.Name} circle {circle}");
  }
}

namespace Rhino.DocObjects
{
  public enum ObjectType { Surface, Curve }

  public class RhinoObject(GeometryBase geometry)
  {
    public Guid Id { get; } = Guid.NewGuid();
    public GeometryBase Geometry { get; } = geometry;

    // Nothing is drawn selected here.
    public void Select(bool on)
    {
    }
  }

  public class ObjRef(RhinoObject obj)
  {
    public RhinoObject Object() => obj;
    public Surface Surface() => obj.Geometry as Surface;
    public Curve Curve() => obj.Geometry as Curve;
  }
}

namespace Rhino.DocObjects.Tables
{
  public class ObjectTable : List<RhinoObject>
  {
    Guid Add(GeometryBase geometry)
    {
      base.Add(new RhinoObject(geometry));
      return this[^1].Id;
    }

    public Guid AddSurface(Surface surface) => Add(surface);
    public Guid AddCircle(Circle circle) => Add(new Curve(circle));
    public bool Delete(RhinoObject obj, bool quiet) => Remove(obj);
  }

  public class ViewTable
  {
    /// <summary>
    /// Does nothing here, unlike Rhino, which redraws the views.
    /// </summary>
    public void Redraw()
    {
    }
  }

  // Each group is the ids of its objects.
  public class GroupTable(ObjectTable objects) : List<Guid[]>
  {
    // Groups those of the ids whose objects are in the document.
    public int Add(IEnumerable<Guid> ids)
    {
      base.Add(ids.Where(id => objects.Any(o => o.Id == id)).ToArray());
      return Count - 1;
    }
  }
}
