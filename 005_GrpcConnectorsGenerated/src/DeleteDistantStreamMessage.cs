/*
 * Defines a protobuf enum whose zero value, Quiet, is what an unset field reads as.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace GrpcConnectors.Generated {

  #region Enums
  /// <summary>Holder for enum ProgressStyle</summary>
  public enum ProgressStyle {
    [pbr::OriginalName("Quiet")] Quiet = 0,
    /// <summary>
    /// The C# name is Utf8, but OriginalName keeps the .proto spelling UTF8 for reflection and
    /// JSON.
    /// </summary>
    [pbr::OriginalName("UTF8")] Utf8 = 1,
    [pbr::OriginalName("Base64")] Base64 = 2,
  }

  #endregion

}

#endregion Designer generated code
