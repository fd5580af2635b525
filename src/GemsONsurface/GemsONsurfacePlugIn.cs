using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;


using Rhino.DocObjects;

using Rhino.PlugIns;




namespace BelreTor
{
  ///<summary>
  /// <para>Every RhinoCommon .rhp assembly must have one and only one PlugIn-derived
  /// class. DO NOT create instances of this class yourself. It is the
  /// responsibility of Rhino to create an instance of this class.</para>
  ///</summary>
  public class GemsONsurfacePlugIn : Rhino.PlugIns.PlugIn
  {
    /// <summary>
    /// Rhino creates the single instance at load; the constructor publishes it.
    /// </summary>
    public GemsONsurfacePlugIn()
    {
      Instance = this;
    }
    
    
    ///<summary>Gets the only instance of the GemsONsurfacePlugIn plug-in.</summary>
    public static GemsONsurfacePlugIn Instance
    {
      get; private set;
    }
  }
}
