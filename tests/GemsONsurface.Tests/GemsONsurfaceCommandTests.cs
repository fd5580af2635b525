/*
 * Runs the plug-in command through the stub console on a sphere of radius 10, typing lines at its
 * prompts, then checks the command result, the preview drawn or the circles left in the document.
 * A line "x,y,z" is a click, "Name=value" sets an option, an empty line is Enter, and "Esc" or the
 * end of input cancels the prompt. GroupedCircles also requires that the circles form one group,
 * in document order.
 */
using System;
using System.IO;
using System.Linq;
using BelreTor;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Xunit;

namespace GemsONsurface.Tests
{
  // These tests redirect the console, so they stay in this one class, which xunit runs one test at a time.
  public class GemsONsurfaceCommandTests
  {
    // Runs the command as the example does, on a sphere of radius 10, with the lines given as typed input.
    static (Result result, RhinoDoc doc, string output) Run(params string[] lines)
    {
      var doc = new RhinoDoc();
      doc.Objects.AddSurface(new Sphere(new Point3d(0, 0, 0), 10));
      var output = new StringWriter();
      // The final newline lets the last line be read; after it ReadLine gives null, which the stub
      // getter treats like Esc.
      Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
      Console.SetOut(output);
      new GemsONsurfacePlugIn();
      return (new GemsONsurfaceCommand().Run(doc), doc, output.ToString());
    }

    // The document's circles, after asserting that they are the one group made.
    static string[] GroupedCircles(RhinoDoc doc)
    {
      var curves = doc.Objects.Where(o => o.Geometry is Curve).ToArray();
      Assert.Equal(curves.Select(o => o.Id), doc.Groups.Single());
      return curves.Select(o => ((Curve)o.Geometry).TryGetCircle(out Circle c, 0.001) ? c.ToString() : "").ToArray();
    }

    [Fact]
    public void PlacesGemsOfTheSizeSetOnTheSurfaceAndGroupsThem()
    {
      // The first click picks the sphere; 0,0,20 then lands on the pole 0,0,10 with diameter 1,
      // and after SizeGem=2 the click 20,0,0 lands at 10,0,0.
      var (result, doc, _) = Run("0,0,20", "0,0,20", "SizeGem=2", "20,0,0", "");
      Assert.Equal(Result.Success, result);
      Assert.Equal(new[] { "at 0,0,10, diameter 1, normal 0,0,1", "at 10,0,0, diameter 2, normal 1,0,0" }, GroupedCircles(doc));
    }

    [Fact]
    public void PreviewDrawsTheGemAndItsSpacingOnTheSurfacePlane()
    {
      var (_, _, output) = Run("0,0,20", "Distance=0.5", "0,20,0", "");
      Assert.Contains("Draw Indigo circle at 0,10,0, diameter 1, normal 0,1,0\n"
        + "Draw Chartreuse circle at 0,10,0, diameter 2, normal 0,1,0\n", output);
    }

    [Fact]
    public void MoveReplacesThePickedCircleAtTheNewPointWithItsDiameter()
    {
      // After Move=On, the click 0,0,10 picks the diameter-3 circle and 20,0,0 puts it at 10,0,0;
      // with no new point after the pick, the second run keeps the circle at the pole.
      var (_, doc, _) = Run("0,0,20", "SizeGem=3", "0,0,20", "Move=On", "0,0,10", "20,0,0", "", "");
      Assert.Equal(new[] { "at 10,0,0, diameter 3, normal 1,0,0" }, GroupedCircles(doc));
      Assert.Equal(new[] { "at 0,0,10, diameter 1, normal 0,0,1" }, GroupedCircles(Run("0,0,20", "0,0,20", "Move=On", "0,0,10", "").doc));
    }

    [Fact]
    public void DeleteRemovesThePickedCirclesUntilEnter()
    {
      // Circles are made at the pole, at 10,0,0 and at 0,10,0, and the two picks after Delete=On
      // leave only the one at 10,0,0.
      var (_, doc, _) = Run("0,0,20", "0,0,20", "20,0,0", "0,20,0", "Delete=On", "0,0,10", "0,10,0", "", "");
      Assert.Equal(new[] { "at 10,0,0, diameter 1, normal 1,0,0" }, GroupedCircles(doc));
    }

    [Fact]
    public void EscapeAtTheSurfacePromptCancelsAndAddsNothing()
    {
      var (result, doc, _) = Run("Esc");
      Assert.Equal(Result.Cancel, result);
      Assert.Single(doc.Objects);
      Assert.Empty(doc.Groups);
    }

    [Fact]
    public void EndOfInputAtThePointPromptGroupsTheCirclesMade()
    {
      var (result, doc, _) = Run("0,0,20", "0,0,20");
      Assert.Equal(Result.Success, result);
      Assert.Equal(new[] { "at 0,0,10, diameter 1, normal 0,0,1" }, GroupedCircles(doc));
    }
  }
}
