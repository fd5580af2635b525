/*
 * Places circles on a picked surface, each lying in the plane through the clicked point whose
 * normal is the surface normal there, with a live preview of the circle and its spacing ring.
 * RunCommand picks the surface once and stores it in a field that the preview handler also reads.
 * It then loops on a point prompt whose options set the size and the spacing, or switch into move
 * and delete modes that edit existing curves. Circles added by the point and move branches are
 * collected and grouped when Enter or Escape ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;


namespace BelreTor
{
  public class GemsONsurfaceCommand : Command
  {
    
    /// <summary>
    /// Set by RunCommand before any point prompt is shown; RefCircleDraw reads it, so it must be
    /// non-null while the preview runs.
    /// </summary>
    Surface surface;
    /// <summary>
    /// Set by the escape handler and reset at the start of each prompt iteration, then checked
    /// after Get to end the loop.
    /// </summary>
    bool m_escape_key_pressed = false;
    public GemsONsurfaceCommand()
    {
      Instance = this;
    }
    /// <summary>
    /// Gem diameter in model units; placed circles use half of it as their radius, and it is kept
    /// between prompts as the option default.
    /// </summary>
    double SizeGem = 1.0;
    /// <summary>
    /// Gap drawn around the gem in the preview only, so the outer radius is SizeGem/2 + Distance,
    /// e.g. 1.0 and 0.10 give 0.6.
    /// </summary>
    double Distance = 0.10;
    bool deleteBool = false;
    bool moveBool = false;
    
    ///<summary>The only instance of the GemsONsurfaceCommand command.</summary>
    public static GemsONsurfaceCommand Instance
    {
      get; private set;
    }

    public override string EnglishName
    {
      get { return "GemsONsurface"; }
    }

    /// <summary>
    /// Only records the press; the loop sees it once the current Get returns.
    /// </summary>
    void RhinoApp_EscapeKeyPressed(object sender, EventArgs e) {
      m_escape_key_pressed = true;
    }

    // draw cicle of the underlaying geo
    void RefCircleDraw(object sender, GetPointDrawEventArgs e) {

      // The tag is set to the picked object before Get, so drawing happens only on prompts that
      // RunCommand has set up.
      if (e.Source.Tag is RhinoObject) 
      {

        // set up a cirvle for the surface that is being used.


        // draw a refcircle ontop of the surface.

        Point3d p_0 = e.CurrentPoint;
 
        double u, v;

        surface.ClosestPoint(p_0, out u , out v); // gets closest surface point on surface

        Vector3d adaptivePlaneNormal = surface.NormalAt(u, v); // retrives normal of closest point

        // The plane is centred on the cursor and normal to the surface, so the circle sits tangent
        // to the surface at that point.
        Plane adaptivePlaneB = new Plane(p_0, adaptivePlaneNormal); // plane intilexed to the origiinal surface

        Circle refCircle = new Circle(adaptivePlaneB, p_0, 
          SizeGem/2);


        e.Display.DrawCircle(refCircle,
          color: Color.Indigo);

        // The second, larger ring shows the gem plus its spacing, so neighbours can be placed
        // without overlapping.
        Circle PreviewCircle = new Circle(adaptivePlaneB, p_0, 
          SizeGem / 2 + Distance);


        e.Display.DrawCircle(PreviewCircle,
          System.Drawing.Color.Chartreuse);

      }

    }

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      List<Guid> circleGuidList = new List<Guid>();

      double tol = doc.ModelAbsoluteTolerance;

      GetObject getBase = new GetObject();
      getBase.SetCommandPrompt("Surface to orient on");
      getBase.GeometryFilter = ObjectType.Surface;
      getBase.SubObjectSelect = true;
      getBase.DeselectAllBeforePostSelect = true;
      getBase.OneByOnePostSelect = true;
      getBase.Get();

      if (getBase.CommandResult() != Result.Success)
        return getBase.CommandResult();

      ObjRef objref = getBase.Object(0);
      RhinoObject rhinoObject = objref.Object();

      if (rhinoObject == null)
        return Result.Failure;

      surface = objref.Surface();

      // If the object is a surface use it
      if (surface == null)
        return Result.Failure;


      rhinoObject.Select(false);

      while (true)
      {
        m_escape_key_pressed = false;
        RhinoApp.EscapeKeyPressed += RhinoApp_EscapeKeyPressed;

        // setup the point picker
        GetPoint pt = new GetPoint();
        pt.SetCommandPrompt("Please select insert point(s) on surface.");
        // Keeps picked points on the surface, so the ClosestPoint calls below return that point's
        // own parameters.
        pt.Constrain(surface, false);

        var sizeGemOption = new OptionDouble(SizeGem);
        var distanceOption = new OptionDouble(Distance);
        var delete_opts = new OptionToggle(false, "Off", "On");


        var moveOn = new OptionToggle(false, "Off", "On");

        pt.AddOptionDouble("SizeGem" , ref sizeGemOption);
        pt.AddOptionDouble("Distance", ref distanceOption);
        pt.AddOptionToggle("Delete", ref delete_opts);
        pt.AddOptionToggle("Move", ref moveOn );

        pt.DynamicDraw += RefCircleDraw;
        pt.Tag = rhinoObject;

        // Enter makes Get return Nothing, which ends the loop, and typed text also ends Get
        // without giving a point.
        pt.AcceptString(true);
        pt.AcceptNothing(true);

        

        GetResult res = pt.Get(); 
        // Option clicks return Option and fall through, so the new values are stored without
        // adding a circle.
        if (res == GetResult.Nothing || m_escape_key_pressed)
          break;

        // retrive the Size values
        SizeGem = sizeGemOption.CurrentValue;
        Distance = distanceOption.CurrentValue;
        deleteBool = delete_opts.CurrentValue;
        moveBool = moveOn.CurrentValue;

        // Move mode picks a curve, reads its diameter and then reuses the point prompt for the new
        // location.
        if (moveBool)
        {
          while (true)
          {
            // setup for selection of old circle
            GetObject stoneSelect = new GetObject();
            stoneSelect.SetCommandPrompt("Select circle(s) to move. Press enter when done");
            stoneSelect.GeometryFilter = ObjectType.Curve;
            stoneSelect.SubObjectSelect = false;
            stoneSelect.DeselectAllBeforePostSelect = true;
            stoneSelect.AcceptNothing(true);

            // Enter or cancel leaves move mode.
            if (stoneSelect.Get() != Rhino.Input.GetResult.Object)
              break;

            // retrive the stone data
            ObjRef ObjRefStoneSelect = stoneSelect.Object(0);
            RhinoObject obj_base = ObjRefStoneSelect.Object();
            Curve curve_base = ObjRefStoneSelect.Curve();


            // attempt to convert curve to circle as a means to grab the attributes needed 
            // get attributes of the oblect

            Circle circle_base;
            // Curves that are not circles within the model tolerance are skipped and the prompt
            // repeats.
            if (!curve_base.TryGetCircle(out circle_base, tol))
              continue;

            // The new circle reuses the old diameter, and it also becomes the size for later
            // placements.
            SizeGem = circle_base.Diameter;

            // get the new point

            if (pt.Get() != GetResult.Point)
              break;

            // The old curve is removed only after a new point is given, so cancelling leaves it in
            // place.
            doc.Objects.Delete(obj_base, true);
            doc.Views.Redraw();

            Point3d p_0 = pt.Point();

            double u, v;

            surface.ClosestPoint(p_0, out u, out v);

            Vector3d adaptivePlaneNormal = surface.NormalAt(u, v);

            Plane adaptivePlaneB = new Plane(p_0, adaptivePlaneNormal);

            Circle adaptivecircle = new Circle(adaptivePlaneB, p_0, SizeGem / 2);
            Guid id_c = doc.Objects.AddCircle(adaptivecircle);
            circleGuidList.Add(id_c); // add to list of ids

            doc.Views.Redraw();

          }

          moveBool = false;
        }

        // Delete mode removes each picked curve until Enter; if a curve is a circle, its diameter
        // first becomes SizeGem.
        if (deleteBool)
        {
          while (true)
          {
            // setup for selection of old circle
            GetObject pickCircle = new GetObject();
            pickCircle.SetCommandPrompt("Select circle(s) to delete. Press enter when done");
            pickCircle.GeometryFilter = ObjectType.Curve;
            pickCircle.SubObjectSelect = false;
            pickCircle.DeselectAllBeforePostSelect = true;
            pickCircle.AcceptNothing(true);

            if (pickCircle.Get() != Rhino.Input.GetResult.Object)
              break;

            // retrive the stone data
            ObjRef ObjRefStoneSelect = pickCircle.Object(0);
            RhinoObject obj_base = ObjRefStoneSelect.Object();
            Curve curve_base = ObjRefStoneSelect.Curve();


            // attempt to convert curve to circle as a means to grab the attributes needed 
            // get attributes of the oblect

            Circle circle_base;
            if (curve_base.TryGetCircle(out circle_base, tol))
              SizeGem = circle_base.Diameter;
            doc.Objects.Delete(obj_base, true);
            doc.Views.Redraw();



          }

          deleteBool = false;
        }

        // Choosing a mode makes Get return Option, so a mode run does not also place a circle
        // here.
        if (res == GetResult.Point)
        {
          Point3d p_0 = pt.Point();

          double u, v;

          surface.ClosestPoint(p_0, out u , out v );

          Vector3d adaptivePlaneNormal = surface.NormalAt(u, v);

          Plane adaptivePlaneB = new Plane(p_0, adaptivePlaneNormal);

          Circle adaptivecircle = new Circle(adaptivePlaneB, p_0, SizeGem / 2);
          Guid id_c = doc.Objects.AddCircle(adaptivecircle);
          circleGuidList.Add(id_c); // add to list of ids

          doc.Views.Redraw();
        }

      }



      RhinoApp.EscapeKeyPressed -= RhinoApp_EscapeKeyPressed;

      // Groups every collected circle ID into one new group in the document.
      doc.Groups.Add(circleGuidList);

      return Result.Success;
    }
  }
}
