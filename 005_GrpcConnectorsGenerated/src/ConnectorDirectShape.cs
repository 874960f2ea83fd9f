/*
 * Defines a protobuf enum: the numbers go on the wire, and each OriginalName keeps the .proto
 * identifier for reflection and JSON.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace GrpcConnectors.Generated {

  #region Enums
  /// <summary>Holder for enum DirectShapeCreationMode</summary>
  public enum DirectShapeCreationMode {
    /// <summary>
    /// Zero is the proto3 default, so an unset field of this type reads as OneElement.
    /// </summary>
    [pbr::OriginalName("OneElement")] OneElement = 0,
    [pbr::OriginalName("TopLevelComponents")] TopLevelComponents = 1,
    [pbr::OriginalName("AllParts")] AllParts = 2,
  }

  #endregion

}

#endregion Designer generated code
