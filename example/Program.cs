// Does Rhino's part: loads the plug-in, runs its command on a document with a sphere, and lists what it left.
using System;
using BelreTor;
using Rhino;
using Rhino.Geometry;

var doc = new RhinoDoc();
doc.Objects.AddSurface(new Sphere(new Point3d(0, 0, 0), 10));
new GemsONsurfacePlugIn();
var command = new GemsONsurfaceCommand();
// Run makes doc the active document.
Console.WriteLine($"{command.EnglishName}: {command.Run(doc)}");
// Lists each curve as its circle; the sphere is a surface and is skipped.
foreach (var obj in doc.Objects)
  if (obj.Geometry is Curve curve && curve.TryGetCircle(out Circle circle, doc.ModelAbsoluteTolerance))
    Console.WriteLine($"Circle {circle}");
foreach (Guid[] group in doc.Groups)
  Console.WriteLine($"Group of {group.Length} object(s)");
