/*
 * Holds one special tile placed in a room: its pixel position, read by Load, and a properties
 * object that may be shared with other tiles. Center and Frame are derived from those properties.
 * Copy duplicates an array of tiles while keeping that sharing, so tiles that shared one
 * properties object in the source share one copy in the result.
 */
using System.IO;
using FMOD.Studio;

namespace ScourgeBringer {
  internal sealed class SpecialTileObject {
    int _objectX;
    int _objectY;
    int _startTile;
    SpecialTileProperties _properties;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Load(BinaryReader reader, SpecialTileProperties properties) {
      // Two 32-bit integers, X then Y. StartTile is not part of this record; it is set through its
      // property.
      _objectX = reader.ReadInt32();
      _objectY = reader.ReadInt32();
      _properties = properties;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public SpecialTileObject() {

    }

    public int StartTile {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _startTile; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { _startTile = value; }
    }
    public SpecialTileProperties Properties {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _properties; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { _properties = value; }
    }
    public int X { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _objectX; } }
    public int Y { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _objectY; } }
    public Microsoft.Xna.Framework.Vector2 Center {
      // ObjectWidth and ObjectHeight return 0 for tiles that override tiles, so Center is then the
      // position itself.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return new Microsoft.Xna.Framework.Vector2(_objectX + _properties.ObjectWidth / 2f, _objectY + _properties.ObjectHeight / 2f); }
    }

    /// <summary>
    /// The tiles of a room of its own: the objects, and the properties they share, copied.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static SpecialTileObject[] Copy(SpecialTileObject[] tiles) {
      var copies = new SpecialTileObject[tiles.Length];
      // Maps each source properties object to its copy, so a properties object shared by several
      // tiles is copied only once.
      var properties = new System.Collections.Generic.Dictionary<SpecialTileProperties, SpecialTileProperties>();
      for (int i = 0; i < tiles.Length; i++) {
        copies[i] = (SpecialTileObject)tiles[i].MemberwiseClone();
        // On a miss, TryGetValue writes null into the clone's field, and the assignment below
        // replaces it with a new copy. On a hit, the clone gets the copy made earlier.
        if (!properties.TryGetValue(tiles[i]._properties, out copies[i]._properties))
          properties[tiles[i]._properties] = copies[i]._properties = tiles[i]._properties.Copy();
      }
      return copies;
    }

    /// <summary>
    /// The frame lives in the properties, so all tiles sharing them show the same frame.
    /// </summary>
    public int Frame {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _properties.Frame; }
    }
  }
}
