using System.IO;
using FMOD.Studio;

namespace ScourgeBringer {
  /// <summary>
  /// One placed special tile: its position comes from the map file, and its properties can be
  /// shared with other instances.
  /// </summary>
  internal sealed class SpecialTileObject {
    int _objectX;
    int _objectY;
    int _startTile;
    SpecialTileProperties _properties;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Load(BinaryReader reader, SpecialTileProperties properties) {
      _objectX = reader.ReadInt32();
      _objectY = reader.ReadInt32();
      _properties = properties;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public SpecialTileObject() {

    }

    public int StartTile {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { _startTile = value; }
    }
    public SpecialTileProperties Properties {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { _properties = value; }
    }

    /// <summary>
    /// Reads the frame from the properties. Load or Properties must set them first.
    /// </summary>
    public int Frame {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _properties.Frame; }
    }
  }
}
